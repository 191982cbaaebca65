/*
 * Shows a page where a code is typed into four entry boxes and checked against a code saved in
 * Preferences under "PrivacyCode". ChangeFocus moves focus from box to box as they are filled.
 * LogIn joins the four digits and compares them with the saved value. A match replaces the app's
 * main page with PharmacyCodePage, and a mismatch shows an alert. The constructor hides the nav
 * bar buttons and enlarges the boxes on tablets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace welrerio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckPrivacy : ContentPage
    {
        /// <summary>
        /// Set on each ChangeFocus call to the children of the sender's parent layout.
        /// </summary>
        public IList<View> list;
        public CheckPrivacy()
        {
            InitializeComponent();
            NavBar.HideBackButton = true;
            NavBar.HideNotificationButton = true;
            NavBar.HideSignOutButton = true;
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                CodeDigit1.HeightRequest = 50;
                CodeDigit2.HeightRequest = 50;
                CodeDigit3.HeightRequest = 50;
                CodeDigit4.HeightRequest = 50;

                CodeDigit1.WidthRequest = 70;
                CodeDigit2.WidthRequest = 70;
                CodeDigit3.WidthRequest = 70;
                CodeDigit4.WidthRequest = 70;
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            var safeInsets = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<Xamarin.Forms.PlatformConfiguration.iOS>());
            // Pads the nav bar by the iOS top safe-area inset plus 5.
            NavBar.SetTopPadding(safeInsets.Top + 5);
        }

        private void ChangeFocus(object sender, EventArgs e)
        {
            // Expects sender to be a BorderedEntry whose parent is a StackLayout.
            BorderedEntry currentEntry = sender as BorderedEntry;
            list = (currentEntry.Parent as StackLayout).Children;
            int thisEntryPosition = list.IndexOf(currentEntry);
            // Wraps to index 0 past the last child, for example index 3 of 4 gives 0.
            int nextEntryPosition = thisEntryPosition + 1 >= list.Count ? 0 : thisEntryPosition + 1;
            View nextEntry = list.ElementAt(nextEntryPosition);
            // The fourth box (index 3) keeps focus rather than jumping back to the first.
            if (thisEntryPosition != 3)
            {
                nextEntry?.Focus();// focus on next entry
            }
        }

        public async void LogIn(object sender, EventArgs e)
        {
            // Any box whose Text was never set stops the check with an alert.
            if (CodeDigit1.Text == null || CodeDigit2.Text == null || CodeDigit3.Text == null || CodeDigit4.Text == null)
            {
                await Application.Current.MainPage.DisplayAlert("", welrerio.Resources.AppLanguage.enter_valid_pin, welrerio.Resources.AppLanguage.okay);
                return;
            }

            // With no saved code this is null, and the joined text below is never null, so the
            // check fails.
            string code = Preferences.Get("PrivacyCode", null);

            // Boxes "1", "2", "3", "4" give "1234".
            string EnteredCode = CodeDigit1.Text + CodeDigit2.Text + CodeDigit3.Text + CodeDigit4.Text;

            if (code == EnteredCode)
            {
                // Replacing MainPage, rather than pushing a page, leaves no back path to this
                // page.
                Application.Current.MainPage = new PharmacyCodePage();
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("", welrerio.Resources.AppLanguage.enter_valid_pin, welrerio.Resources.AppLanguage.okay);
            }
        }
    }
}
