/*
 * Checks the contact-info tab of the tabbed home page and the appointment form, which is driven
 * against the backend. The first test reads the pharmacy's address and phone number, opens the
 * opening hours, and moves to the settings tab. The second test steps through each refusal of the
 * appointment form until a valid practitioner, day and time slot are picked and saved.
 */
using System.Linq;
using Android.Graphics.Drawables;
using welrerio.Resources;
using welrerio.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static welrerio.Tests.AppDriver;
using static welrerio.Tests.SettingsDriver;

namespace welrerio.Tests
{
    public class ContactInfoTests
    {
        [Fact]
        public void ContactInfoShowsThePharmacyWithItsOpeningHoursAndActions()
        {
            // Signs in, opens settings, and opens the contact-info tab from there.
            StartSignedIn();
            Tap(AppLanguage.VCMenuMenuSettings);
            Tap(AppLanguage.contact_info);
            // Contact info is a child page of HomePageTabbed, so the check is made on the page's
            // parent.
            Assert.IsType<HomePageTabbed>(CurrentPage.Parent);
            Assert.Contains("12 , Lindelaan, 3511 AB, Utrecht", Texts());
            Assert.Contains("030-2345678", Texts());
            // The opening hours stay hidden until their header is tapped; the DropDown label's
            // glyph changes along with them.
            Assert.DoesNotContain("08:00 - 21:00", Texts());
            Tap(AppLanguage.VCContactInfoOpeningHours);
            Assert.Contains("08:00 - 21:00", Texts());
            Assert.Equal("\uF106", Find<Label>("DropDown").Text);
            // The second tab is selected by setting the TabbedPage's CurrentPage, as picking that
            // tab would.
            HeadlessHost.Invoke(() => { var tabs = (TabbedPage)CurrentPage.Parent; tabs.CurrentPage = tabs.Children[1]; });
            Tap(AppLanguage.VCSettingsMenuChangePharmacyCode);
            Assert.IsType<ChangePharmacyCode>(CurrentPage);
        }

        [Fact]
        public void AnAppointmentIsMadeFromTheBackendsSlotsAfterTheDetailsAndASlotAreChecked()
        {
            // The appointment form opens from contact info.
            StartSignedIn();
            Tap(AppLanguage.contact_info);
            Tap(AppLanguage.VCMenuMenuMakeAppointment);
            // An empty form is refused with the credentials alert.
            Tap(AppLanguage.to_check);
            Assert.Equal(AppLanguage.credentials_alert, Alert);
            Answer();
            Type(Find<Entry>("YearOfBirth"), "1975");
            Type(Find<Entry>("RedialNumber"), "700001");
            Type(Find<Entry>("ByName"), "Jansen");
            Tap(AppLanguage.to_check);
            // This time the alert comes only after the backend answers, hence WaitFor: those
            // details are refused.
            WaitFor(() => Alert != null);
            Assert.Equal(AppLanguage.credentials_alert, Alert);
            Answer();
            // A birth year that is not numeric is refused as well.
            Type(Find<Entry>("YearOfBirth"), "19x5");
            Tap(AppLanguage.to_check);
            Assert.Equal(AppLanguage.credentials_alert, Alert);
            Answer();
            Type(Find<Entry>("YearOfBirth"), "1975");
            Type(Find<Entry>("ByName"), "de Vries");
            Tap(AppLanguage.to_check);
            // Matching details reveal MoreInformation, with pickers for the practitioner, the day
            // and the time slot.
            WaitFor(() => Find<StackLayout>("MoreInformation").IsVisible);
            var pickers = new[] { "Practitioner", "Day", "TimeSlot" }.Select(Find<Picker>).ToList();
            Assert.Equal(new[] { "Sanne Visser", "Pieter de Groot" }, pickers[0].Items);
            // The renderer's type name and its GradientDrawable background show that the bordered
            // custom picker renderer is in use.
            var renderer = HeadlessHost.Invoke(() => Platform.GetRenderer(pickers[0]));
            Assert.Equal("BorderedPickerAndroid", renderer.GetType().Name);
            Assert.IsType<GradientDrawable>(((PickerRenderer)renderer).Control.Background);
            // Saving with no slot picked gives the please-select alert.
            Tap(AppLanguage.to_check);
            Assert.Equal(AppLanguage.please_select_your_slot, Alert);
            Answer();
            // Idle after each pick lets the next picker fill in, based on the choice before it.
            foreach (var picker in pickers)
            {
                HeadlessHost.Invoke(() => picker.SelectedIndex = 0);
                Idle();
            }
            Assert.Equal("09:00", pickers[2].SelectedItem);
            // Another practitioner drops the time picked for the first one.
            HeadlessHost.Invoke(() => pickers[0].SelectedIndex = 1);
            Idle();
            Tap(AppLanguage.to_check);
            Assert.Equal(AppLanguage.please_select_your_slot, Alert);
            Answer();
            // Skip(1) picks the day and slot again while keeping the second practitioner.
            foreach (var picker in pickers.Skip(1))
            {
                HeadlessHost.Invoke(() => picker.SelectedIndex = 0);
                Idle();
            }
            Tap(AppLanguage.to_check);
            WaitFor(() => Alert != null);
            Assert.Equal(AppLanguage.appointment_saved_alert, Alert);
            Answer();
            // After saving, the app returns to the tabbed home page.
            Assert.IsType<HomePageTabbed>(CurrentPage.Parent);
        }
    }
}
