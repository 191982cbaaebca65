/*
 * Starts on CheckPrivacy with a saved PIN and no pharmacy code. An empty entry and a wrong PIN
 * each alert and keep the page, and the saved PIN opens PharmacyCodePage. The PIN is removed
 * afterwards.
 */
using welrerio.Resources;
using welrerio.Views;
using Xamarin.Essentials;
using Xunit;
using static welrerio.Tests.AppDriver;
using static welrerio.Tests.SettingsDriver;

namespace welrerio.Tests
{
    public class PrivacyPinTests
    {
        [Fact]
        public void OnlyTheSavedPinOpensThePharmacyCodePage()
        {
            Start(() => { Preferences.Set("PrivacyCode", "2580"); Preferences.Remove("PharmacyCode"); });
            Tap(AppLanguage.confirm);
            Assert.Equal(AppLanguage.enter_valid_pin, Alert);
            Answer();
            EnterCode("2581");
            Tap(AppLanguage.confirm);
            Assert.Equal(AppLanguage.enter_valid_pin, Alert);
            Answer();
            Assert.IsType<CheckPrivacy>(CurrentPage);
            EnterCode("2580");
            Tap(AppLanguage.confirm);
            Assert.IsType<PharmacyCodePage>(CurrentPage);
            Preferences.Remove("PrivacyCode");
        }
    }
}
