/*
 * Lets the user submit a new mobile number and then go on to PIN verification. The constructor
 * marks this page in the sidebar, sizes the columns for the device type and sets which navigation
 * bar buttons show. VerifyPhoneNumber checks the number's length and the network, registers the
 * number through the shared service, stores it on App and pushes VerifyPinCode. OnAppearing
 * adjusts the bar's top padding and refreshes the sidebar's notification count each time the page
 * shows.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;
using Application = Xamarin.Forms.Application;

namespace welrerio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePhoneNumber : ContentPage
    {
        public ChangePhoneNumber()
        {
            InitializeComponent();

            SideBar.updateSelected(5);

            // Phones widen the main column and pull the stack left by 7; iOS tablets split 77/23
            // between main and sidebar; other tablets keep the XAML widths.
            if (Device.Idiom != TargetIdiom.Tablet)
            {
                MainColumn.Width = new GridLength(120, GridUnitType.Star);
                MainStackLayout.Margin = new Thickness(-7, 0, 0, 0);
            }
            else if (Device.Idiom == TargetIdiom.Tablet && Device.RuntimePlatform == Device.iOS)
            {
                MainColumn.Width = new GridLength(77, GridUnitType.Star);
                SidebarColumn.Width = new GridLength(23, GridUnitType.Star);
            }

            NavBar.HideNotificationButton = true;
            NavBar.HideBackButton = false;
            NavBar.HideSignOutButton = true;
        }

        async void VerifyPhoneNumber(System.Object sender, System.EventArgs e)
        {
            string mobileNumber = MobileNumberEntry.Text;

            // Only the length is checked, not the characters, so any 12-character text passes; an
            // empty entry (null) gets the invalid-number alert.
            if (mobileNumber == null || mobileNumber.Length != 12)
            {
                await Application.Current.MainPage.DisplayAlert(welrerio.Resources.AppLanguage.AlertViewInvalidMobileNumberTitle, welrerio.Resources.AppLanguage.AlertViewInvalidMobileNumberMessage, welrerio.Resources.AppLanguage.AlertViewInvalidMobileNumberButton);
            }
            else
            {
                // Being offline returns before the service call, so no registration is attempted.
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await Application.Current.MainPage.DisplayAlert("", welrerio.Resources.AppLanguage.no_internet_alert, welrerio.Resources.AppLanguage.okay);
                    return;
                }

                // On a false result nothing is shown and the page stays; App.PhoneNumber is set
                // only on success, before navigating.
                if (await App.WelrerioService.Pharmacy.RegisterMobileNumber(mobileNumber))
                {
                    App.PhoneNumber = mobileNumber;

                    await Navigation.PushAsync(new VerifyPinCode(), false);
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Set Top Padding for iOS iPhone X Phone
            var insets = On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets();
            // The top safe-area inset plus 5 gives the bar's top padding.
            NavBar.SetTopPadding(insets.Top + 5);

            SideBar.UpdateNotificationCount();
        }
    }
}
