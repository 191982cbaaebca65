/*
 * Shows the account's saved phone number and lets the user unlink it from the server. The
 * constructor fills the label, sizes the grid columns by device type and sets the nav bar buttons.
 * Each time the page appears, it pads the nav bar for the iOS safe area and refreshes the
 * sidebar's notification count. The detach handler checks the network, calls the service, clears
 * the stored number and then resets the app to a new home page.
 */
using System;
using welrerio.Resources;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;
using Xamarin.Essentials;

namespace welrerio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetachMobile : ContentPage
    {
        /// <summary>
        /// Shows the account's linked number and lets the user unlink it; the label reflects
        /// the saved number at construction time only.
        /// </summary>
        public DetachMobile()
        {
            InitializeComponent();
            // If "PhoneNumber" is missing, the label gets null and shows nothing.
            AlreadyTextLabel.Text = Preferences.Get("PhoneNumber", null);

            SideBar.updateSelected(5);

            // Phones give the main column 120 star parts to the sidebar's 1.5; iOS tablets split
            // 77:23; other tablets keep the XAML star ratio.
            if (Device.Idiom != TargetIdiom.Tablet)
            {
                MainColumn.Width = new GridLength(120, GridUnitType.Star);
                // The negative left margin shifts the content 7 units toward the sidebar on
                // phones.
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

        protected override void OnAppearing()
        {
            base.OnAppearing();

            var safeInsets = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<iOS>());
            // The top safe-area inset is increased by 5. For example, an inset of 44 gives a
            // padding of 49.
            NavBar.SetTopPadding(safeInsets.Top + 5);

            SideBar.UpdateNotificationCount();
        }

        public async void DetachButtonClicked(object sender, EventArgs e)
        {
            // With no connection, the user is alerted and nothing is called or changed.
            if (!CrossConnectivity.Current.IsConnected)
            {
                await Application.Current.MainPage.DisplayAlert("", AppLanguage.no_internet_alert, AppLanguage.okay);
                return;
            }

            var res = await App.WelrerioService.Pharmacy.DetachMobileNumber();
            // On failure the stored number is kept, and the page is popped without animation.
            if (!res.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("", AppLanguage.unexpected_error, AppLanguage.okay);
                await Navigation.PopAsync(false);
                return;
            }
            // Both the persisted copy and the in-memory copy are cleared, so neither still holds
            // the unlinked number.
            Preferences.Remove("PhoneNumber");
            App.PhoneNumber = null;
            await Application.Current.MainPage.DisplayAlert(
                AppLanguage.AlertViewNumberDetachedOkTitle,
                AppLanguage.AlertViewNumberDetachedOkMessage,
                AppLanguage.AlertViewNumberDetachedOkButton);

            // Replacing MainPage discards the current navigation stack, so Back cannot return to
            // this page.
            Application.Current.MainPage = new NavigationPage(new HomePage());
        }
    }
}
