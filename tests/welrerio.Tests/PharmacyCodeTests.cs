/*
 * Drives the pharmacy code page from a start with no privacy code and no pharmacy code saved. The
 * first test enters a valid code. It expects the code and the push token to be saved, and the
 * server messages to be merged with a locally stored push message in App.MessageList. On the next
 * start a changed saved token must be replaced, and the app must sign in without asking. The
 * second test enters four bad codes in turn, answers each alert, and expects the page to stay and
 * nothing to be saved.
 */
using System.Linq;
using System.Threading.Tasks;
using welrerio.Data;
using welrerio.model;
using welrerio.Resources;
using welrerio.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static welrerio.Tests.AppDriver;

namespace welrerio.Tests
{
    public class PharmacyCodeTests
    {
        [Fact]
        public async Task AGoodCodeIsSavedRegistersTheDeviceLoadsMessagesAndSignsInByItselfNextTime()
        {
            var local = new Message { Title = "Ophalen", Content = "Uw medicijnen liggen klaar.", isPushAsyncNotification = true };
            // A push message saved before the start must show up next to the server messages once
            // loading completes. It is deleted at the end of the test.
            await (await MessageDatabase.Instance).SaveItemAsync(local);
            // Clearing LoadingCompleted makes the wait below track this start's message load.
            Start(() => { Preferences.Remove("PrivacyCode"); Preferences.Remove("PharmacyCode"); Preferences.Remove("Token"); App.LoadingCompleted = false; });
            Type(All<Entry>().Single(), "1001");
            Tap(AppLanguage.VCPharmacyCodeSignIn);
            WaitFor(() => CurrentPage is HomePage && App.LoadingCompleted);
            Assert.Equal("1001", Preferences.Get("PharmacyCode", null));
            Assert.Equal(App.Token, Preferences.Get("Token", null));
            Assert.Contains(App.MessageList, m => m.Id == 102 && !m.isPushAsyncNotification);
            Assert.Contains(App.MessageList, m => m.Id == local.Id && m.isPushAsyncNotification);

            // Next start: the saved code signs in, and a push token that changed is registered anew.
            Start(() => Preferences.Set("Token", "token-before-refresh"));
            // The wait ends only when the saved token equals App.Token again, so a start that kept
            // the old token would never end it.
            WaitFor(() => CurrentPage is HomePage && Preferences.Get("Token", null) == App.Token);
            await (await MessageDatabase.Instance).DeleteItemAsync(local);
        }

        [Fact]
        public void EmptyNonNumericUnknownAndInactiveCodesAlertAndNothingIsSaved()
        {
            Start(() => { Preferences.Remove("PrivacyCode"); Preferences.Remove("PharmacyCode"); });
            // Empty, non-numeric and unknown codes share one alert, and an inactive pharmacy has
            // its own alert.
            foreach (var (code, alert) in new[] { ("", AppLanguage.pharmacy_code_alert), ("10o1", AppLanguage.pharmacy_code_alert),
                ("9999", AppLanguage.pharmacy_code_alert), ("1002", AppLanguage.pharmacy_inactive_alert) })
            {
                Type(All<Entry>().Single(), code);
                Tap(AppLanguage.VCPharmacyCodeSignIn);
                WaitFor(() => Alert != null);
                Assert.Equal(alert, Alert);
                Answer();
                Assert.IsType<PharmacyCodePage>(CurrentPage);
            }
            Assert.False(Preferences.ContainsKey("PharmacyCode"));
        }
    }
}
