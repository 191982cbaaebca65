/*
 * Shows one location's opening hours for each weekday in a popup page, copying them once from the
 * model into labels when it is built; the close handler removes it from the popup stack.
 */
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace welrerio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpeningHoursPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        public OpeningHoursPopup(APIServices.Models.LocationModel PharmacyLocation)
        {
            // Creates the named labels, so it must run before they are assigned; PharmacyLocation
            // must not be null.
            InitializeComponent();
            MondayTimings.Text = PharmacyLocation.OpeningMonday;
            TuesdayTimings.Text = PharmacyLocation.OpeningTuesday;
            WednesdayTimings.Text = PharmacyLocation.OpeningWednesday;
            ThursdayTimings.Text = PharmacyLocation.OpeningThursday;
            FridayTimings.Text = PharmacyLocation.OpeningFriday;
            SaturdayTimings.Text = PharmacyLocation.OpeningSaturday;
            SundayTimings.Text = PharmacyLocation.OpeningSunday;

        }
        private void ClosePopup(object Sender, EventArgs e)
        {
            // Pops without animation and is not awaited.
            PopupNavigation.Instance.PopAsync(false);
        }
    }
}
