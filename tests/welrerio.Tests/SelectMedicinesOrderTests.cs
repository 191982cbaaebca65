/*
 * Continues from the repeat prescription logins onto SelectPharmacy and reads the Medicines and
 * Locations lists through their ItemsSource on the UI thread. Selected gives the names of the
 * selected lines, and SelectAll finds the header's toggle. PlaceOrder taps the order button and
 * waits for either the given page or an alert, so each test asserts whichever outcome arrived. The
 * tests cover choosing lines and a pickup location, the confirmation page, choices remembered for
 * the next start, a remark on a single line, and the ways an order is refused, including an
 * unreachable server and a stop with no saved birth year.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using welrerio.APIServices.Models;
using welrerio.model;
using welrerio.Resources;
using welrerio.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static welrerio.Tests.AppDriver;
using static welrerio.Tests.RepeatPrescriptionTests;

namespace welrerio.Tests
{
    /// <summary>Choosing medicines and where to get them on SelectPharmacy, ordering, and OrderConfirmation.</summary>
    public class SelectMedicinesOrderTests
    {
        /// <summary>
        /// Copies the bound models into a new list, so callers can read IsSelected off the UI
        /// thread.
        /// </summary>
        static List<MedicineLineModel> Lines() => HeadlessHost.Invoke(() => ((IEnumerable<MedicineLineModel>)Find<ListView>("Medicines").ItemsSource).ToList());

        static List<string> Selected() => Lines().Where(m => m.IsSelected).Select(m => m.MedicineName).ToList();

        /// <summary>
        /// The toggle is the first child of the header's first child layout.
        /// </summary>
        static View SelectAll() => HeadlessHost.Invoke(() => ((Layout<View>)Find<StackLayout>("SelectAllMedicineHeader").Children[0]).Children[0]);

        static void PlaceOrder(Type page)
        {
            Tap(AppLanguage.place_order);
            // Waits for either outcome, so a refusal ends the wait at once instead of running it
            // out.
            WaitFor(() => page.IsInstanceOfType(CurrentPage) || Alert != null);
        }

        [Fact]
        public void ChosenMedicinesAreOrderedForAPickupLocationAndConfirmed()
        {
            OpenForm();
            RequestSeveral("1975", "700001", "123456782");
            WaitFor(() => CurrentPage is SelectPharmacy && Texts().Contains("OMEPRAZOL 20MG CAPSULE MSR"));
            // The first tap clears the selection the list starts with, so ordering then alerts
            // that no medicine was chosen.
            Tap(SelectAll());
            Assert.Empty(Selected());
            PlaceOrder(typeof(OrderConfirmation));
            Assert.Equal(AppLanguage.selected_medicine_alert, Alert);
            Answer();
            // Select-all picks only lines that can be ordered: the stopped SIMVASTATINE line stays
            // out.
            Tap(SelectAll());
            Assert.Contains("OMEPRAZOL 20MG CAPSULE MSR", Selected());
            Assert.DoesNotContain("SIMVASTATINE 40MG TABLET", Selected());
            Tap(SelectAll());
            // After clearing everything, tapping row 1 leaves exactly that row's line selected.
            TapRow(Find<ListView>("Medicines"), 1);
            Assert.Equal(new[] { "OMEPRAZOL 20MG CAPSULE MSR" }, Selected());
            TapRow(Find<ListView>("Locations"), 1);
            // The chosen pickup row's index is saved as a string.
            Assert.Equal("1", Preferences.Get("SelectedPickupLocation", null));

            PlaceOrder(typeof(OrderConfirmation));
            // The pharmacy's own thanks text is used, with the line, its repeat number and today's
            // date filled in.
            Assert.Equal($"Bedankt! Uw aanvraag voor OMEPRAZOL 20MG CAPSULE MSR (herhaalnummer 700002) is ontvangen op {DateTime.Today:dd-MM-yyyy}.U krijgt bericht zodra het klaarligt.\n\n",
                Find<Label>("SuccessMessage").Text);
            Assert.Contains("3562 JT, Utrecht", Texts());
            Tap(AppLanguage.route);
            // The route opens a maps address built from the location's street and city, with
            // transit directions.
            Assert.Equal("http://maps.google.com/maps?saddr= 40 Zamenhofdreef Utrecht &directionsmode=transit", Launcher.Opened.Last().OriginalString);
            Tap(AppLanguage.opening_hours);
            Assert.True(Find<StackLayout>("TimingPopup").IsVisible);
            Assert.Equal("08:30 - 12:30", Find<Label>("WednesdayTimings").Text);
            Tap(AppLanguage.place_a_new_order);
            // The ordered line comes back as Requested once the list reloads.
            WaitFor(() => CurrentPage is SelectPharmacy && Lines().Single(m => m.MedicineName == "OMEPRAZOL 20MG CAPSULE MSR").Status == MedicineRequestLineStatus.Requested);
        }

        [Fact]
        public void TheChosenMedicinesAreRememberedForTheNextVisitAndThePickupListFolds()
        {
            OpenForm();
            RequestSeveral("1960", "800001", "111222333");
            WaitFor(() => CurrentPage is SelectPharmacy && Texts().Contains("LISINOPRIL 10MG TABLET"));
            Assert.Equal("\uF106", Find<Label>("LocationsToggleIcon").Text);
            Tap(Find<Label>("LocationsToggleIcon"));
            Assert.False(Find<ListView>("Locations").IsVisible);
            // One tap hides the pickup list and changes the toggle's glyph.
            Assert.Equal("\uF107", Find<Label>("LocationsToggleIcon").Text);

            // Clearing everything saves an empty selection. Each pass restarts, expects the
            // selection saved before it, then taps row 0: the first pass selects LISINOPRIL, and
            // the second expects it and deselects it again, so the saved state ends as it began.
            Tap(SelectAll());
            foreach (var chosen in new[] { new string[0], new[] { "LISINOPRIL 10MG TABLET" } })
            {
                StartSignedIn();
                TapSideBar(AppLanguage.VCMenuMenuRepeatPrescription);
                WaitFor(() => CurrentPage is SelectPharmacy && Texts().Contains("LISINOPRIL 10MG TABLET"));
                Assert.Equal(chosen, Selected());
                TapRow(Find<ListView>("Medicines"), 0);
            }
        }

        [Fact]
        public void OneLineWithARemarkIsDeliveredAndThankedWithTheBuiltInTextWhenThePharmacyHasNone()
        {
            OpenForm();
            RequestOne("1975", "700001");
            WaitFor(() => CurrentPage is SelectPharmacy);
            // Row 2 is expected below to be the "Bezorgen" option, which has no pickup details.
            TapRow(Find<ListView>("Locations"), 2);
            Type(Find<Editor>("Comment"), "Graag na 17 uur");
            // "Graag na 17 uur" is 15 characters including spaces.
            Assert.Equal("15/255", Find<Label>("WordCount").Text);
            // Removing the pharmacy's thanks text makes the confirmation fall back to the app's
            // own strings.
            HeadlessHost.Invoke(() => App.AppData.Setting.ResourceStrings.Remove("nl-AanvraagBedankt"));

            PlaceOrder(typeof(OrderConfirmation));
            Assert.Equal(AppLanguage.your_prescription + " PARACETAMOL 500MG TABLET" + AppLanguage.has_been_requested, Find<Label>("SuccessMessage").Text);
            Assert.False(Find<StackLayout>("PickupDetails").IsVisible);
            // Reloads the dossier from the server to check that the remark was sent with the
            // order.
            var dossier = App.WelrerioService.Pharmacy.RequestSeveralMedicine(1001, 700001, 1975, "123456782").GetAwaiter().GetResult();
            Assert.Equal("Graag na 17 uur", dossier.MedicineLines.Single(l => l.RepeatNumber == 700001).Remarks);

            Tap(AppLanguage.place_a_new_order);
            // No birth year is typed because it was remembered. The pickup row and the pharmacy
            // name come back as chosen, while the remark starts empty.
            RequestOne(null, "700002");
            WaitFor(() => CurrentPage is SelectPharmacy);
            Assert.True(HeadlessHost.Invoke(() => ((IList<LocationModel>)Find<ListView>("Locations").ItemsSource)[2].IsSelected));
            Assert.Equal("Bezorgen", HeadlessHost.Invoke(() => ((ViewModels.SelectPharmacyViewModel)CurrentPage.BindingContext).SelectedPharmacyName));
            Assert.Equal("", Find<Editor>("Comment").Text);
        }

        [Fact]
        public void ARefusedLineShowsTheReasonThePharmacyGivesForIt()
        {
            OpenForm();
            RequestOne("1975", "700003");
            WaitFor(() => CurrentPage is SelectPharmacy);
            PlaceOrder(typeof(OrderConfirmation));
            // 700003 was already requested on the server, so the refusal names the line and the
            // date of that request.
            Assert.Equal("METFORMINE 500MG TABLET (herhaalnummer 700003) is al aangevraagd op 30-05-2025.\n\n", Alert);
            Answer();
            // An order that gets no answer is told as an unexpected error.
            HeadlessHost.Invoke(() => ((APIServices.WebServices.WelrerioService)App.WelrerioService).BaseUri = new Uri("http://127.0.0.1:1/"));
            PlaceOrder(typeof(OrderConfirmation));
            Assert.Equal(AppLanguage.unexpected_error + "\n\n", Alert);
            Answer();

            // A pickup row saved past the current list falls back to the first location.
            OpenForm();
            // Set after OpenForm has cleared the key and before the login reads it.
            Preferences.Set("SelectedPickupLocation", "9");
            RequestSeveral("1960", "800001", "111222333");
            WaitFor(() => CurrentPage is SelectPharmacy && Texts().Contains("LISINOPRIL 10MG TABLET"));
            PlaceOrder(typeof(OrderConfirmation));
            // This patient may not order through the app. After the alert the list stays, and no
            // birth year is saved.
            Assert.Equal("U kunt via de app geen herhaalmedicatie aanvragen. Neem contact op met de apotheek.\n\n", Alert);
            Answer();
            Assert.IsType<SelectPharmacy>(CurrentPage);
            Assert.False(Preferences.ContainsKey("BirthYear"));

            // Without the birth year a stop is refused, and the reload leads back to the form.
            var errors = HeadlessHost.Errors.Count;
            // The birth year was never saved, and a stop needs it, so the app returns to the form
            // with the credentials alert.
            MedicineInformationTests.Open("LISINOPRIL 10MG TABLET");
            Tap(Find<Button>("StopMedicationButton"));
            WaitFor(() => CurrentPage is RepeatPrescription && Alert == AppLanguage.credentials_alert);
            Answer();
            // This path must not log a new error.
            Assert.Equal(errors, HeadlessHost.Errors.Count);
        }
    }
}
