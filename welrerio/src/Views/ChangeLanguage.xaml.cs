/*
 * Lets the user switch the app between English and Dutch and shows which one is active. The
 * constructor sizes the grid columns by device idiom, sets up the navigation bar, and highlights
 * the current culture. When no culture is set, it treats the app as en-US and stores that. Picking
 * a language saves its code under the "AppLanguage" preference, applies it through App.SetCulture,
 * and then replaces the main page with a new home page.
 */
using System;
using System.Globalization;
using welrerio.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using welrerio.Controls;

namespace welrerio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeLanguage : ContentPage
    {
        public ChangeLanguage()
        {
            InitializeComponent();
            SideBar.updateSelected(5);

            // Non-tablets give the main column 120 star parts to the sidebar's 1.5; iPad splits
            // 77:23. Other tablets keep the 1.5* and 8.5* star widths from the XAML.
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
            // Any culture other than null or en-US takes the Dutch branch, so both nl-NL and fr-FR
            // would highlight Dutch.
            if (AppLanguage.Culture == null || AppLanguage.Culture.Name == "en-US")
            {
                AppLanguage.Culture = new CultureInfo("en-US");
                English.TextColor = ((Color)Application.Current.Resources["ThemeColor"]);
                IsEnglishSelected.IsVisible = true;
            }
            else
            {
                Dutch.TextColor = ((Color)Application.Current.Resources["ThemeColor"]);
                IsDutchSelected.IsVisible = true;
            }
        }

        /// <summary>
        /// Method triggers when the page appears
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The top safe-area inset plus 5 becomes the navigation bar's top padding, so an inset
            // of 44 gives a padding of 49.
            Thickness padding = On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets();
            NavBar.SetTopPadding(padding.Top + 5);
            SideBar.UpdateNotificationCount();
        }

        /// <summary>
        /// Method is called when the English option is selected
        /// </summary>
        public void ChangeToEnglish(object sender, EventArgs e)
        {
            Preferences.Set("AppLanguage", "en-US");
            App.SetCulture("en-US");

            // Assigning MainPage discards the current navigation stack, so the user lands on a
            // newly built home page with no way back to this page.
            Application.Current.MainPage = new NavigationPage(new HomePage());
        }

        /// <summary>
        /// Method is called when the Dutch option is selected
        /// </summary>
        public void ChangeToDutch(object sender, EventArgs e)
        {
            Preferences.Set("AppLanguage", "nl-NL");
            App.SetCulture("nl-NL");

            Application.Current.MainPage = new NavigationPage(new HomePage());
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
        }
    }
}
