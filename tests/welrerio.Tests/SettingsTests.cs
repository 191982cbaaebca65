/*
 * Drives the settings screens end to end through the app's visible controls. Each test starts the
 * app signed in, sometimes after a preferences setup action, and taps menu items and table rows by
 * their localized text. It then checks the resulting page, the alert text and the stored
 * Preferences keys. SettingsDriver adds row tapping, four-digit code entry and sidebar inspection,
 * running UI lookups through HeadlessHost.Invoke. Preferences and AppLanguage.Culture are shared
 * by the whole process, so the language test resets both in a finally block and several tests
 * reset keys through StartSignedIn's setup action.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using welrerio.Controls;
using welrerio.Resources;
using welrerio.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static welrerio.Tests.AppDriver;
using static welrerio.Tests.SettingsDriver;

namespace welrerio.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void DutchIsShownOnTheNewPagesAndKeptAtTheNextStart()
        {
            // Removing the saved language before the start keeps the App constructor from applying
            // a culture chosen earlier.
            StartSignedIn(() => Preferences.Remove("AppLanguage"));
            try
            {
                Tap(AppLanguage.VCMenuMenuSettings);
                TapCell(AppLanguage.VCSettingsMenuChangeLanguage);
                TapCell("Dutch");
                Assert.IsType<HomePage>(CurrentPage);
                Assert.Contains("Herhaalrecept", Texts());
                // Clearing the resource culture mimics a fresh process, so Dutch text after the
                // restart can only come from the AppLanguage preference that the App constructor
                // reads.
                AppLanguage.Culture = null; // a new process
                StartSignedIn();
                Assert.Contains("Instellingen", Texts());
                // Lists the keys defined directly in one culture's resource set; with tryParents
                // false the neutral resources do not fill gaps, so only that culture's own entries
                // appear.
                string[] Keys(string culture) => AppLanguage.ResourceManager.GetResourceSet(new CultureInfo(culture), true, false).Cast<DictionaryEntry>().Select(e => (string)e.Key).ToArray();
                // Except leaves the invariant-culture keys that the nl set lacks, and there must
                // be none.
                Assert.Empty(Keys("").Except(Keys("nl")));
            }
            finally { Preferences.Remove("AppLanguage"); AppLanguage.Culture = null; }
        }

        [Fact]
        public void AnUnknownPharmacyCodeAlertsAndAGoodOneClearsThePatientDetails()
        {
            // The patient keys are saved before the start so their removal can be checked at the
            // end.
            StartSignedIn(SavePatientDetails);
            Tap(AppLanguage.VCMenuMenuSettings);
            TapCell(AppLanguage.VCSettingsMenuChangePharmacyCode);
            Type(Find<Entry>("NewCode"), "4242");
            Tap(AppLanguage.change_pharmacy_code);
            // The alert is waited for before its text is compared.
            WaitFor(() => Alert != null);
            Assert.Equal(AppLanguage.pharmacy_code_alert, Alert);
            Answer();
            // After the alert is answered the same entry takes a second code, which must be
            // accepted.
            Type(Find<Entry>("NewCode"), "1001");
            Tap(AppLanguage.change_pharmacy_code);
            WaitFor(() => CurrentPage is HomePage);
            // An accepted code returns to the home page and removes the three patient keys saved
            // at setup.
            Assert.False(Preferences.ContainsKey("RepeatNumber") || Preferences.ContainsKey("BirthYear") || Preferences.ContainsKey("Bsn"));
        }

        [Fact]
        public void APrivacyPinIsSetInTwoMatchingStepsAndRemoved()
        {
            StartSignedIn();
            Tap(AppLanguage.VCMenuMenuSettings);
            TapCell(AppLanguage.VCSettingsMenuPincode);
            TapCell(AppLanguage.VCSecurityMenuSetupAccessCode);
            EnterCode("1357");
            Tap(AppLanguage.done);
            // The second entry swaps the last two digits of the first, so confirming must give the
            // no-match alert.
            EnterCode("1375");
            Tap(AppLanguage.confirm);
            Assert.Equal(AppLanguage.VCSecurityPincodeAlertNoMatchMessage, Alert);
            Answer();
            // Only the confirmation is repeated; a match with the first entry stores 1357 as
            // PrivacyCode.
            EnterCode("1357");
            Tap(AppLanguage.confirm);
            Assert.Equal(AppLanguage.VCSecurityPincodeAlertSuccessMessage, Alert);
            Answer();
            Assert.Equal("1357", Preferences.Get("PrivacyCode", null));
            TapCell(AppLanguage.VCSettingsMenuPincode);
            TapCell(AppLanguage.VCSecurityMenuDeleteAccessCode);
            // Answering the delete prompt returns to the home page and removes PrivacyCode, so a
            // later start skips the PIN check.
            Answer();
            Assert.IsType<HomePage>(CurrentPage);
            Assert.False(Preferences.ContainsKey("PrivacyCode"));
        }

        [Fact]
        public void AMobileNumberIsAttachedWithTheTextedCodeOnlyAndDetachedAfterARestart()
        {
            StartSignedIn(() => Preferences.Remove("PhoneNumber"));
            Tap(AppLanguage.VCMenuMenuSettings);
            TapCell(AppLanguage.VCSettingsMenuMobile);
            // A number without the international prefix must be refused with the invalid-number
            // alert.
            Type(Find<Entry>("MobileNumberEntry"), "0612345678");
            Tap(AppLanguage.verify);
            Assert.Equal(AppLanguage.AlertViewInvalidMobileNumberMessage, Alert);
            Answer();
            // Two rounds with the international number: first the wrong code 0000, which must give
            // the invalid-code alert, then null, which takes the code from the server log and must
            // attach the number.
            foreach (var (code, alert) in new[] { ("0000", AppLanguage.AlertViewInvalidVerificationCodeMessage), (null, AppLanguage.AlertViewNumberAttachedOkMessage) })
            {
                // After a round the app may have left the mobile page, so the menu path is tapped
                // again.
                if (!(CurrentPage is ChangePhoneNumber)) { Tap(AppLanguage.VCMenuMenuSettings); TapCell(AppLanguage.VCSettingsMenuMobile); }
                Type(Find<Entry>("MobileNumberEntry"), "+31612345678");
                Tap(AppLanguage.verify);
                WaitFor(() => CurrentPage is VerifyPinCode);
                // While the code is entered, the sidebar marks item 5, the settings item.
                Assert.Equal(5, MarkedSideBarItem());
                EnterCode(code ?? TestEnvironment.LastSmsCode());
                Tap(AppLanguage.VCMobileVerify);
                WaitFor(() => Alert != null);
                Assert.Equal(alert, Alert);
                Answer();
            }

            // Clearing the static App.PhoneNumber at the restart means the number shown next must
            // come from what was stored.
            StartSignedIn(() => App.PhoneNumber = null); // a new process
            Tap(AppLanguage.VCMenuMenuSettings);
            TapCell(AppLanguage.VCSettingsMenuMobile);
            Assert.Contains("+31612345678", Texts());
            Assert.True(Find<ColumnDefinition>("MainColumn").Width.IsStar); // a phone's sidebar takes a share, not the rest
            Tap(AppLanguage.VCMobileDetach);
            WaitFor(() => Alert != null);
            Assert.Equal(AppLanguage.AlertViewNumberDetachedOkMessage, Alert);
            Answer();
            Assert.False(Preferences.ContainsKey("PhoneNumber"));
        }

        [Fact]
        public void LogOutForgetsThePharmacyAndSignOutInTheNavigationBarEndsTheSession()
        {
            StartSignedIn(SavePatientDetails);
            // Selecting a loaded user gives the repeat prescription page a medication list, and
            // gives sign-out a selection to clear.
            App.SelectedUser = App.AppData.Pharmacy.Users[0];
            Tap(AppLanguage.VCMenuMenuRepeatPrescription);
            WaitFor(() => Texts().Contains("PARACETAMOL 500MG TABLET"));
            Tap(AppLanguage.signout);
            WaitFor(() => CurrentPage is HomePage);
            // Sign-out ends the session: the patient keys and the selected user are gone.
            Assert.False(Preferences.ContainsKey("RepeatNumber") || Preferences.ContainsKey("BirthYear") || Preferences.ContainsKey("Bsn"));
            Assert.Null(App.SelectedUser);

            Tap(AppLanguage.VCMenuMenuSettings);
            TapCell(AppLanguage.log_out);
            Assert.IsType<PharmacyCodePage>(CurrentPage);
            // Log out goes further and also removes PharmacyCode, returning to code entry.
            Assert.False(Preferences.ContainsKey("PharmacyCode"));
        }
    }

    /// <summary>Settings rows, digit boxes and the sidebar, as a finger uses them.</summary>
    static class SettingsDriver
    {
        /// <summary>Taps the table row that shows this text.</summary>
        public static void TapCell(string text)
        {
            // The search runs on the UI thread; Idle afterwards lets the selection's effects
            // settle.
            HeadlessHost.Invoke(() =>
            {
                // Every TableView is searched; a row matches as a TextCell with this text or as a
                // ViewCell holding such a Label anywhere in its tree, and the first match is
                // selected through the table model as a tap would.
                foreach (var table in All<TableView>())
                    foreach (var cell in table.Root.SelectMany(section => section))
                        if ((cell as TextCell)?.Text == text || cell is ViewCell view && Walk(view.View).OfType<Label>().Any(l => l.Text == text))
                        {
                            ((ITableViewController)table).Model.RowSelected(cell);
                            return;
                        }
                // With no match, the error names the current page for diagnosis.
                throw new InvalidOperationException($"No row shows '{text}' on {CurrentPage.GetType().Name}");
            });
            Idle();
        }

        /// <summary>Anna's details, as saved by a repeat prescription for several lines.</summary>
        public static void SavePatientDetails()
        {
            // These three keys are the ones that sign-out, log out and a new pharmacy code are
            // expected to remove.
            Preferences.Set("RepeatNumber", "700001");
            Preferences.Set("BirthYear", "1975");
            Preferences.Set("Bsn", "123456782");
        }

        /// <summary>Types one digit into each of the four code boxes.</summary>
        public static void EnterCode(string digits)
        {
            // digits needs at least four characters; characters one to four go to CodeDigit1 to
            // CodeDigit4 and any further ones are ignored.
            for (var i = 0; i < 4; i++) Type(Find<Entry>("CodeDigit" + (i + 1)), digits[i].ToString());
        }

        static Layout<View> SideBarItems => (Layout<View>)Find<SideBar>("SideBar").Content;

        /// <summary>
        /// The marked item is the first child with a non-transparent background, counted from 1;
        /// with none marked FindIndex gives -1, so the result is 0.
        /// </summary>
        public static int MarkedSideBarItem() => HeadlessHost.Invoke(() => SideBarItems.Children.ToList().FindIndex(v => v.BackgroundColor != Color.Transparent) + 1);

        /// <summary>
        /// Numbers are 1-based like MarkedSideBarItem, so item 1 is child 0.
        /// </summary>
        public static void TapSideBarItem(int item) => Tap(HeadlessHost.Invoke(() => SideBarItems.Children[item - 1]));
    }
}
