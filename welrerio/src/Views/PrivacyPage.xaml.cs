/*
 * A settings page that shows whether a privacy code is stored in Preferences and lets the user add
 * one through the PrivacyCode page or remove it. Which panel shows is decided from the
 * "PrivacyCode" key, and removing the key restarts navigation at a new HomePage.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace welrerio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivacyPage : ContentPage
    {
        public PrivacyPage()
        {
            InitializeComponent();

            SideBar.updateSelected(5);

            // Phones and other non-tablets widen the main column. Tablets on platforms other than
            // iOS keep the widths set in the layout.
            if (Device.Idiom != TargetIdiom.Tablet)
            {
                this.MainColumn.Width = new GridLength(120, GridUnitType.Star);
                this.MainStackLayout.Margin = new Thickness(-7, 0, 0, 0);
            }
            else if (Device.Idiom == TargetIdiom.Tablet && Device.RuntimePlatform == Device.iOS)
            {
                this.MainColumn.Width = new GridLength(77, GridUnitType.Star);
                this.SidebarColumn.Width = new GridLength(23, GridUnitType.Star);
            }

            NavBar.HideNotificationButton = true;
            NavBar.HideBackButton = false;
            NavBar.HideSignOutButton = true;

            // The key is checked only at construction, so OnAppearing does not refresh these
            // panels.
            AlreadySet.IsVisible = Preferences.ContainsKey("PrivacyCode");
            NotSet.IsVisible = !Preferences.ContainsKey("PrivacyCode");
        }

        public void AddPrivacyCode(object sender, EventArgs e)
        {
            this.Navigation.PushAsync(new PrivacyCode(), false);
        }

        public async void RemovePrivacyCode(object sender, EventArgs e)
        {
            Preferences.Remove("PrivacyCode");
            await Application.Current.MainPage.DisplayAlert(welrerio.Resources.AppLanguage.VCSecurityPincodeAlertRemovedTitle, welrerio.Resources.AppLanguage.VCSecurityPincodeAlertRemovedMessage, welrerio.Resources.AppLanguage.VCSecurityPincodeAlertRemovedButton);
            // Replacing MainPage drops this page's whole navigation stack, so its stale panels are
            // never shown again.
            Application.Current.MainPage = new NavigationPage(new HomePage());
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // On iOS this returns the safe-area insets, and the nav bar is padded 5 units below
            // the top inset.
            var safeAreaTopPadding = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(this.On<Xamarin.Forms.PlatformConfiguration.iOS>());
            NavBar.SetTopPadding(safeAreaTopPadding.Top + 5);
            SideBar.UpdateNotificationCount();
        }
    }
}
