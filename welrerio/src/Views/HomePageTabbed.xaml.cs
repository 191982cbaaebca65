/*
 * Builds the tabbed home page and fills its pharmacy icon, code, opening-hours and contact labels
 * from App.AppData and App.PharmacyCode. It also sets the app-wide ThemeColor and
 * ThemeBackgroundColor resources from a comma-separated RGB setting. The navigation handlers push
 * another page onto the stack without animation, and the hours expander handler swaps the arrow
 * icon and resizes a box view.
 */
using FFImageLoading.Forms;
using welrerio.Controls;
using welrerio.Theme;
using System;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace welrerio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePageTabbed : TabbedPage
    {
        public HomePageTabbed()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because the named XAML elements it writes to are
            // only assigned there.
            UpdateValues();

            if(Device.Idiom == TargetIdiom.Tablet)
            {
                //remove navigation bar for tablet
                ToolbarItems.Clear();
            }
        }

        private void UpdateValues()
        {
            PharmacyImage.Source = App.AppData.Setting.IconUrl;
            PharmacyImageInfo.Source = App.AppData.Setting.IconUrl;
            PharmacyCode.Text = App.PharmacyCode;

            // Expects "r,g,b". For example, "0,128,255" gives red 0, green 128 and blue 255. With
            // fewer than three parts, indexing throws. A non-numeric part makes int.Parse throw,
            // and either exception comes out of the constructor.
            var colors = App.AppData.Setting.Color.Split(',');
            var red = int.Parse(colors[0]);
            var green = int.Parse(colors[1]);
            var blue = int.Parse(colors[2]);
            // Writing into Application.Current.Resources updates every element bound to these keys
            // with DynamicResource.
            Application.Current.Resources["ThemeColor"] = Color.FromRgb(red, green, blue);
            // Alpha 20 out of 255 is about 8% opacity, a faint tint of the theme color.
            Application.Current.Resources["ThemeBackgroundColor"] = Color.FromRgba(red, green, blue, 20);

            MondayTimings.Text = App.AppData.Pharmacy.OpeningMonday;
            TuesdayTimings.Text = App.AppData.Pharmacy.OpeningTuesday;
            WednesdayTimings.Text = App.AppData.Pharmacy.OpeningWednesday;
            ThursdayTimings.Text = App.AppData.Pharmacy.OpeningThursday;
            FridayTimings.Text = App.AppData.Pharmacy.OpeningFriday;
            SaturdayTimings.Text = App.AppData.Pharmacy.OpeningSaturday;
            SundayTimings.Text = App.AppData.Pharmacy.OpeningSunday;

            Telephone.Text = App.AppData.Pharmacy.Telephone;
            Website.Text = App.AppData.Pharmacy.Website;
            Email.Text = App.AppData.Pharmacy.Email;
            Address.Text = App.AppData.Pharmacy.Address;
        }

        private async void ChangeLanguage(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new ChangeLanguage(), false);
        }

        private async void RepeatPrescription(object sender, System.EventArgs e)
        {
            // Clears the stored flag so it is absent when the repeat prescription page opens.
            Xamarin.Essentials.Preferences.Remove("IsChatClicked");
            await Navigation.PushAsync(new RepeatPrescription(), false);
        }

        private async void ChangePharmacyCode(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new ChangePharmacyCode(), false);
        }

        private async void SetPrivacy(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new PrivacyPage(), false);
        }

        private void HoursExpander_Tapped(object sender, EventArgs e)
        {
            // The expander's current IsExpanded value decides the arrow icon and whether the box
            // view is 0 or 1 unit tall.
            if (HoursExpander.IsExpanded)
            {
                OpeningBoxView.HeightRequest = 0;
                DropDown.Text = FontIcons.DropUp;
            }
            else
            {
                OpeningBoxView.HeightRequest = 1;
                DropDown.Text = FontIcons.DropDown;
            }
        }

        private async void ChangeMobileNumber(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ChangePhoneNumber(), false);
        }

        private async void MakeAnAppointmentClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new MakeAnAppointment(), false);
        }
    }
}
