/*
 * Collects a four-digit verification code in four entries, moving focus from one to the next, and
 * sends the joined code to the pharmacy service's VerifyMobileNumber. The constructor sizes the
 * layout by device idiom and marks sidebar item 5. OnAppearing pads the nav bar by the iOS top
 * safe-area inset. On success App.PhoneNumber is saved to Preferences; on a failed or null
 * response it is cleared. Either way the main page is then replaced by a new home page.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Plugin.Connectivity;
using welrerio.APIServices.Models;
using welrerio.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace welrerio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerifyPinCode : ContentPage
    {
        /// <summary>
        /// Holds the last code that was sent, set only in VerifyButtonClicked.
        /// </summary>
        public string Code;
        /// <summary>
        /// Reassigned on each ChangeFocus call to the children of the parent StackLayout of the
        /// entry that fired.
        /// </summary>
        public IList<View> list;
        public VerifyPinCode()
        {
            InitializeComponent();
            SideBar.updateSelected(5);
            // Phones give the main column 120 star parts; iOS tablets split 77:23; other tablets
            // keep the star widths but get larger digit boxes.
            if (Device.Idiom != TargetIdiom.Tablet)
            {
                MainColumn.Width = new GridLength(120, GridUnitType.Star);
                MainStackLayout.Margin = new Thickness(-7, 0, 0, 0);
            }
            else if(Device.Idiom == TargetIdiom.Tablet && Device.RuntimePlatform == Device.iOS)
            {
                MainColumn.Width = new GridLength(77, GridUnitType.Star);
                SidebarColumn.Width = new GridLength(23, GridUnitType.Star);
            }
            else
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
            NavBar.HideBackButton = false;
            NavBar.HideNotificationButton = true;
        }
        /// <summary>
        /// Focuses the sibling after the sender within its parent StackLayout, so typing in one
        /// digit box moves to the next; for example, an entry at index 1 passes focus to index 2.
        /// </summary>
        private void ChangeFocus(object sender, EventArgs e)
        {
            var currentEntry = sender as BorderedEntry;
            list = (currentEntry.Parent as StackLayout).Children;
            int currentIndex = list.IndexOf(currentEntry);
            // Past the last child the index wraps to 0; with four children, index 3 gives 0, but
            // the check below then skips focusing.
            int nextIndex = currentIndex + 1 >= list.Count ? 0 : currentIndex + 1;
            View nextEntry = list.ElementAt(nextIndex);
            // The fourth entry (index 3) keeps focus, so the user stays on it before verifying.
            if (currentIndex != 3)
            {
                nextEntry?.Focus();
            }
        }
        private async void VerifyButtonClicked(object sender, EventArgs e)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                await Application.Current.MainPage.DisplayAlert("", AppLanguage.no_internet_alert, AppLanguage.okay);
            }
            else
            {
                // A null Text joins as an empty string, so "1", "2", null, "4" gives "124".
                Code = CodeDigit1.Text + CodeDigit2.Text + CodeDigit3.Text + CodeDigit4.Text;
                var response = await App.WelrerioService.Pharmacy.VerifyMobileNumber(Code);
                if (response != null)
                {
                    if (!response.IsSuccess)
                    {
                        App.PhoneNumber = null;
                        await Application.Current.MainPage.DisplayAlert(AppLanguage.AlertViewInvalidVerificationCodeTitle, AppLanguage.AlertViewInvalidVerificationCodeMessage, AppLanguage.AlertViewInvalidVerificationCodeButton);
                    }
                    else
                    {
                        // Stores the number already held in App.PhoneNumber under the
                        // "PhoneNumber" key, only after the server accepts the code.
                        Preferences.Set("PhoneNumber", App.PhoneNumber);
                        await Application.Current.MainPage.DisplayAlert(AppLanguage.AlertViewNumberAttachedOkTitle, AppLanguage.AlertViewNumberAttachedOkMessage, AppLanguage.AlertViewNumberAttachedOkButton);
                    }
                }
                else
                {
                    App.PhoneNumber = null;
                    await Application.Current.MainPage.DisplayAlert(AppLanguage.AlertViewInvalidVerificationCodeTitle, AppLanguage.AlertViewInvalidVerificationCodeMessage, AppLanguage.AlertViewInvalidVerificationCodeButton);
                }
                // Runs after either alert, replacing the whole navigation stack, so this page
                // cannot be returned to with Back.
                Application.Current.MainPage = new NavigationPage(new HomePage());
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            Thickness safeInsets = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<Xamarin.Forms.PlatformConfiguration.iOS>());
            // Adds 5 units to the top inset so the bar clears the notch or status bar.
            NavBar.SetTopPadding(safeInsets.Top + 5);
            SideBar.UpdateNotificationCount();
        }
    }
}
