/*
 * Code-behind for the settings screen. The constructor sizes the grid columns and toggles the
 * bottom bar by device idiom and platform, drops one table section when the CM module is off, and
 * fills labels from stored preferences. OnAppearing pads the bars around iOS safe-area insets.
 * Most handlers push a detail page onto the navigation stack. Log-out and the home and contact
 * buttons instead replace the application's main page, discarding the current stack.
 */
using System;
using welrerio.APIServices.Models;
using welrerio.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using PageiOS = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Application = Xamarin.Forms.Application;
using NavigationPage = Xamarin.Forms.NavigationPage;

namespace welrerio.Views
{
    public partial class SettingsPage : ContentPage
    {
        public SettingsPage()
        {
            InitializeComponent();
            SideBar.updateSelected(5);

            // Phones widen only the main column. iOS tablets split the star space 77 to 23, giving
            // the main column 77% of it. All tablets hide the bottom bar.
            if (Device.Idiom != TargetIdiom.Tablet)
            {
                MainColumn.Width = new GridLength(120, GridUnitType.Star);
                MainStackLayout.Margin = new Thickness(-7, 0, 0, 0);
            }
            else if (Device.Idiom == TargetIdiom.Tablet && Device.RuntimePlatform == Device.iOS)
            {
                MainColumn.Width = new GridLength(77, GridUnitType.Star);
                SidebarColumn.Width = new GridLength(23, GridUnitType.Star);
                BottomBar.IsVisible = false;
            }
            else
            {
                BottomBar.IsVisible = false;
            }

            if (!App.AppData.Pharmacy.IsModuleEnabled(ApplicatieModule.CM))
            {
                // Removes the section by position, so reordering sections in the XAML changes
                // which one disappears.
                TableSection.RemoveAt(3);
            }

            // Falls back to null when no number is stored, which leaves the label empty.
            MobileNumberCurrent.Text = Preferences.Get("PhoneNumber", null);
            PharmacyCodeCurrent.Text = App.PharmacyCode;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            var insets = PageiOS.SafeAreaInsets(On<iOS>());

            // Insets above 10 points get extra padding. For example, Top 44 and Bottom 0 give a
            // nav bar top padding of 49 and a bottom bar bottom padding of 10.
            if (insets.Top > 10)
            {
                insets.Top += 5;
                if (insets.Bottom == 0)
                {
                    insets.Bottom = 10;
                }

                NavBar.Padding = new Thickness(15, insets.Top, 15, 20);
                BottomBar.Padding = new Thickness(10, 15, 10, insets.Bottom);
            }
        }

        private async void ChangeLanguage(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ChangeLanguage(), false);
        }

        private void LogOut(object sender, EventArgs e)
        {
            // Clears the four stored login values but keeps PhoneNumber, so a linked mobile number
            // survives logging out.
            Preferences.Remove("PharmacyCode");
            Preferences.Remove("RepeatNumber");
            Preferences.Remove("BirthYear");
            Preferences.Remove("Bsn");
            Application.Current.MainPage = new PharmacyCodePage();
        }

        private async void RepeatPrescription(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new RepeatPrescription(), false);
        }

        private async void ChangePharmacyCode(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ChangePharmacyCode(), false);
        }

        private async void SetPrivacy(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new PrivacyPage(), false);
        }

        private async void ChangeMobileNumber(object sender, EventArgs e)
        {        
            // Shows the detach page when a number is already stored, otherwise the page for
            // entering one.
            if (Preferences.ContainsKey("PhoneNumber"))
            {
                await Navigation.PushAsync(new DetachMobile(), false);
            }
            else
            {
                await Navigation.PushAsync(new ChangePhoneNumber(), false);
            }
        }

        private void GoToHomePage(object sender, EventArgs e)
        {
            Application.Current.MainPage = new NavigationPage(new HomePage());           
        }

        private void GoToContactPage(object sender, EventArgs e)
        {
            Application.Current.MainPage = new NavigationPage(new HomePageTabbed());
        }
    }
}
