/*
 * Supplies steps that other test classes import: OpenForm clears the saved prescription details
 * and opens the form, RequestOne and RequestSeveral fill and submit the single-line or
 * several-lines variant, and TapSideBar taps a sidebar entry by its text. The tests check that a
 * successful request leads to SelectPharmacy and what it saves for the next start. They also check
 * that each invalid field or refused login gives its own alert and saves nothing. Field checks
 * alert at once, while server refusals come after a call and are waited for.
 */
using System.Linq;
using welrerio.Resources;
using welrerio.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static welrerio.Tests.AppDriver;

namespace welrerio.Tests
{
    /// <summary>The repeat prescription form, one line or several, against the backend stand-in.</summary>
    public class RepeatPrescriptionTests
    {
        /// <summary>Signs in to pharmacy 1001 with no repeat prescription details saved and opens the form from the home tile.</summary>
        internal static void OpenForm()
        {
            StartSignedIn(() =>
            {
                // These keys hold what an earlier successful request saved. Removing them keeps
                // the form empty instead of letting it skip ahead.
                foreach (var key in new[] { "RepeatNumber", "Bsn", "BirthYear", "SelectedPickupLocation", "SelectedMedicineRows", "SingleOrderRemark" })
                    Preferences.Remove(key);
            });
            Tap(AppLanguage.VCMenuMenuRepeatPrescription);
            Assert.IsType<RepeatPrescription>(CurrentPage);
        }

        /// <summary>Taps a sidebar item: the sidebar comes first on every page.</summary>
        internal static void TapSideBar(string text) => Tap(HeadlessHost.Invoke(() => (View)All<Label>().First(l => l.Text == text).Parent));

        internal static void RequestOne(string birthYear, string repeatNumber)
        {
            // With a null birth year nothing is typed, so the entry keeps whatever it already
            // held.
            if (birthYear != null) Type(Find<Entry>("birthYearEntrySingle"), birthYear);
            Type(Find<Entry>("repeatNumberEntrySingle"), repeatNumber);
            Tap(AppLanguage.request_medication);
        }

        internal static void RequestSeveral(string birthYear, string repeatNumber, string bsn)
        {
            // Switches to the several-lines variant first, because its entries have their own
            // names.
            Tap(AppLanguage.VCRequestStartAanvragenMultipleHeader);
            Type(Find<Entry>("birthYearEntrySeveral"), birthYear);
            Type(Find<Entry>("repeatNumberEntrySeveral"), repeatNumber);
            Type(Find<Entry>("bsn"), bsn);
            Tap(AppLanguage.VCRequestStartAanvragenSingle);
        }

        [Fact]
        public void OneLineOpensItsPharmacySelectionAndTheBirthYearIsRemembered()
        {
            OpenForm();
            RequestOne("1975", "700001");
            WaitFor(() => CurrentPage is SelectPharmacy);
            // After a single-line request, App.repeatNumber holds the number as an int.
            Assert.Equal(700001, App.repeatNumber);
            Assert.Contains("De Linde Centrum", Texts());

            StartSignedIn();
            Tap(AppLanguage.VCMenuMenuRepeatPrescription);
            // After a restart the birth year is prefilled, but the form still opens.
            Assert.Equal("1975", Find<Entry>("birthYearEntrySingle").Text);
        }

        [Fact]
        public void SeveralLinesAreSavedSoTheNextVisitSkipsTheFormAndLoadsTheDossier()
        {
            OpenForm();
            RequestSeveral("1975", "700001", "123456782");
            WaitFor(() => CurrentPage is SelectPharmacy && Texts().Contains("SIMVASTATINE 40MG TABLET"));
            // A several-lines login saves the BSN. On the next start the sidebar entry then goes
            // straight to SelectPharmacy with the dossier loaded.
            Assert.Equal("123456782", Preferences.Get("Bsn", null));

            StartSignedIn();
            TapSideBar(AppLanguage.VCMenuMenuRepeatPrescription);
            WaitFor(() => CurrentPage is SelectPharmacy && Texts().Contains("PARACETAMOL 500MG TABLET"));
        }

        [Fact]
        public void OneLineAlertsForAMissingFieldAWrongCombinationAndOtherRefusals()
        {
            OpenForm();
            // Local field checks alert at once without a server call. A letter in either number
            // counts as invalid.
            RequestOne(null, "700001");
            Assert.Equal(AppLanguage.AlertViewInvalidBirthYearMessage, Alert);
            Answer();
            RequestOne("1975", "");
            Assert.Equal(AppLanguage.AlertViewInvalidPrescriptionNumberMessage, Alert);
            Answer();
            RequestOne("1975", "7000o1");
            Assert.Equal(AppLanguage.AlertViewInvalidPrescriptionNumberMessage, Alert);
            Answer();
            RequestOne("19x5", "700001");
            Assert.Equal(AppLanguage.AlertViewInvalidBirthYearMessage, Alert);
            Answer();
            // A well-formed but unknown repeat number is refused by the server, so the test waits
            // for the alert.
            RequestOne("1975", "799999");
            WaitFor(() => Alert != null);
            Assert.Equal(AppLanguage.invalid_redial_number_message, Alert);
            Answer();
            // A known number with the wrong birth year gives the credentials alert.
            RequestOne("1980", "700001");
            WaitFor(() => Alert != null);
            Assert.Equal(AppLanguage.credentials_alert, Alert);
            Answer();
            Assert.IsType<RepeatPrescription>(CurrentPage);
            // No refused attempt saved the birth year.
            Assert.False(Preferences.ContainsKey("BirthYear"));
        }

        [Fact]
        public void SeveralLinesAlertForAMissingBsnAndARefusedLoginReturnsToAnEmptyForm()
        {
            OpenForm();
            RequestSeveral("1975", "700001", "");
            Assert.Equal(AppLanguage.AlertViewInvalidBSNMessage, Alert);
            Answer();
            // A BSN containing a letter gets the same alert as an empty one.
            RequestSeveral("1975", "700001", "12345678a");
            Assert.Equal(AppLanguage.AlertViewInvalidBSNMessage, Alert);
            Answer();
            RequestSeveral("19x5", "700001", "123456782");
            Assert.Equal(AppLanguage.AlertViewInvalidBirthYearMessage, Alert);
            Answer();
            // A well-formed BSN that the server does not accept is refused after the call.
            RequestSeveral("1975", "700001", "999999999");
            WaitFor(() => Alert != null);
            Assert.Equal(AppLanguage.credentials_alert, Alert);
            Answer();
            Assert.IsType<RepeatPrescription>(CurrentPage);
            // No further alert follows, and the BSN was not saved.
            Assert.Null(Alert);
            Assert.False(Preferences.ContainsKey("Bsn"));
        }
    }
}
