/*
 * Builds each page listed below in turn, places it in a NavigationPage set as the main page, and
 * lets it appear. Beforehand the test signs in with saved patient details and loads a dossier, a
 * user and a location, because page constructors read that App state. Each construction and each
 * MainPage change runs on the UI thread through HeadlessHost.Invoke, and Idle lets the appearing
 * handlers run. The test stops at the first page that adds to HeadlessHost.Errors and reports its
 * type and the last error.
 */
using System;
using System.Linq;
using welrerio.APIServices.Models;
using welrerio.Controls;
using welrerio.model;
using welrerio.Views;
using welrerio.Views.Popups;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static welrerio.Tests.AppDriver;

namespace welrerio.Tests
{
    public class PagesTests
    {
        /// <summary>Every page the app opens builds and appears, with the state a real sign-in and login leave.</summary>
        [Fact]
        public void EveryPageBuildsAndAppearsAfterALogin()
        {
            StartSignedIn(SettingsDriver.SavePatientDetails);
            // .Result blocks on the request, so App.patientDossier is set before any page is
            // built.
            App.patientDossier = App.WelrerioService.Pharmacy.RequestSeveralMedicine(1001, 700001, 1975, "123456782").Result;
            App.SelectedUser = App.AppData.Pharmacy.Users[0];
            // Counts the errors raised by the sign-in first, so only errors raised by the pages
            // make the check fail.
            var errors = HeadlessHost.Errors.Count;
            var line = App.patientDossier.MedicineLines[0];
            var location = new LocationModel(App.AppData.Pharmacy.Locations[0], true, true);
            Func<Page>[] pages =
            {
                () => new HomePage(), () => new HomePageTabbed(), () => new SettingsPage(), () => new ChangeLanguage(),
                () => new ChangePharmacyCode(), () => new ChangePhoneNumber(), () => new DetachMobile(), () => new PrivacyPage(),
                () => new PrivacyCode(), () => new VerifyPinCode(), () => new CheckPrivacy(), () => new Messages(),
                () => new MessageDetail(new Message { Title = "Titel", Content = "Inhoud" }), () => new RepeatPrescription(),
                () => new SelectPharmacy(), () => new MedicineInformation(new MedicineLineModel(line, true)),
                () => new OrderConfirmation(location, new AddRequestResult(line.RepeatNumber, AddAanvraagCmdResultStatus.AanvraagGelukt), false),
                () => new VideoWebView("http://127.0.0.1/video"), () => new ChatWebView("http://127.0.0.1/"), () => new Chat(),
                () => new MainChatPage(), () => new MakeAnAppointment(), () => new ModalPopup("Apotheek"),
                () => new PatientNotAllowedPopup(), () => new OpeningHoursPopup(location)
            };
            foreach (var page in pages)
            {
                var shown = HeadlessHost.Invoke(() => page());
                HeadlessHost.Invoke(() => Xamarin.Forms.Application.Current.MainPage = new NavigationPage(shown));
                Idle();
                // The count is compared with the one taken before the loop, so a pass means
                // neither this page nor any earlier one added an error.
                Assert.True(HeadlessHost.Errors.Count == errors, $"{shown.GetType().Name}: {HeadlessHost.Errors.LastOrDefault()}");
            }
        }
    }
}
