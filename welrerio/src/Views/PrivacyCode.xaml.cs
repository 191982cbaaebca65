/*
 * Lets the user set a code by typing it twice into four entry boxes, then saves it to Preferences
 * under "PrivacyCode". The State string drives a two-pass button handler. The first pass joins and
 * stores the boxes' text in Code and clears them. The second pass compares against Code and, on a
 * match, saves it and replaces the main page with a settings page. ChangeFocus advances the cursor
 * through the boxes' parent StackLayout, and the constructor adjusts layout per idiom and
 * platform.
 */
using welrerio.Resources;
using System;
using System.Linq;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using welrerio.Controls;

namespace welrerio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivacyCode : ContentPage
    {

        /// <summary>
        /// Holds "EnterCode" or "ConfirmCode" and picks the branch in PrivacyButtonClicked; any
        /// other value makes the button do nothing.
        /// </summary>
        public string State;
        public string Code;
        public string ConfirmCode;
        /// <summary>
        /// Filled by ChangeFocus with the children of the most recently edited entry's parent
        /// layout.
        /// </summary>
        public IList<View> list;

        public PrivacyCode()
        {

            InitializeComponent();

            SideBar.updateSelected(5);

            // Tablet and desktop idioms widen the main column; phones split by platform below.
            if (Device.Idiom != TargetIdiom.Phone)
            {
                MainColumn.Width = new GridLength(120, GridUnitType.Star);
                MainStackLayout.Margin = new Thickness(-7, 0, 0, 0);
            }
            else if (Device.Idiom == TargetIdiom.Phone && Device.RuntimePlatform == Device.iOS)
            {
                MainColumn.Width = new GridLength(77, GridUnitType.Star);
                SidebarColumn.Width = new GridLength(23, GridUnitType.Star);
            }
            else
            {
                // Non-iOS phones keep the XAML column widths and instead get fixed-size digit
                // boxes.
                CodeDigit1.HeightRequest = 50;
                CodeDigit2.HeightRequest = 50;
                CodeDigit3.HeightRequest = 50;
                CodeDigit4.HeightRequest = 50;
                CodeDigit1.WidthRequest = 70;
                CodeDigit2.WidthRequest = 70;
                CodeDigit3.WidthRequest = 70;
                CodeDigit4.WidthRequest = 70;
            }


            NavBar.HideNotificationButton = true;
            NavBar.HideBackButton = false;
            NavBar.HideSignOutButton = true;


            // Starting here makes the first button press capture the code rather than confirm it.
            State = "EnterCode";

        }

        private void ChangeFocus(object sender, EventArgs e)
        {
            BorderedEntry currentEntry = sender as BorderedEntry;
            list = (currentEntry.Parent as StackLayout).Children;
            int currentIndex = list.IndexOf(currentEntry);
            // Wraps past the last child to index 0; with four children, index 3 gives 0, but the
            // check below skips focusing for index 3 so the last box keeps focus.
            int indexToSet = (currentIndex + 1) >= list.Count ? 0 : currentIndex + 1;
            View toSet = list.ElementAt(indexToSet);
            if (currentIndex != 3)
            {
                toSet?.Focus();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Adds the iOS safe-area top inset, plus 5, so the nav bar clears the status area.
            var safeInsets = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<Xamarin.Forms.PlatformConfiguration.iOS>());
            NavBar.SetTopPadding(safeInsets.Top + 5);

            SideBar.UpdateNotificationCount();

        }

        async private void PrivacyButtonClicked(object sender, EventArgs e)
        {
            if (State == "EnterCode")
            {

                // A box whose Text is null adds nothing to the concatenation, so empty boxes yield
                // a shorter code.
                Code = CodeDigit1.Text + CodeDigit2.Text + CodeDigit3.Text + CodeDigit4.Text;
                CodeDigit1.Text = "";
                CodeDigit2.Text = "";
                CodeDigit3.Text = "";
                CodeDigit4.Text = "";

                EnterPinMessage.Text = AppLanguage.PincodeConfirmCodeHeader;
                PrivacyButton.Text = AppLanguage.confirm;

                CodeDigit1.Focus();

                State = "ConfirmCode";

            }
            else if (State == "ConfirmCode")
            {

                ConfirmCode = CodeDigit1.Text + CodeDigit2.Text + CodeDigit3.Text + CodeDigit4.Text;

                // On a mismatch State stays "ConfirmCode" and the boxes are not cleared, so
                // retries are checked against the first code.
                if (ConfirmCode == Code)
                {

                    Preferences.Set("PrivacyCode", Code);

                    await Application.Current.MainPage.DisplayAlert(AppLanguage.VCSecurityPincodeAlertSuccessTitle, AppLanguage.VCSecurityPincodeAlertSuccessMessage, AppLanguage.VCSecurityPincodeAlertSuccessButton);

                    // Assigning MainPage discards the current navigation stack.
                    Application.Current.MainPage = new NavigationPage(new SettingsPage());

                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(AppLanguage.VCSecurityPincodeAlertNoMatchTitle, AppLanguage.VCSecurityPincodeAlertNoMatchMessage, AppLanguage.VCSecurityPincodeAlertNoMatchButton);
                }


            }
        }
    }
}
