/*
 * Shows a chat page that loads the given URL into a web view behind a loading spinner, with the
 * shared sidebar and nav bar set up for it. The constructor starts the spinner, and the navigation
 * handler later hides it.
 */
using welrerio.Controls;
using welrerio.Theme;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace welrerio.Views
{
	public partial class ChatWebView : global::Xamarin.Forms.ContentPage
	{
        public ChatWebView(string url)
		{
			InitializeComponent ();
            SideBar.updateSelected(4);
            WebViewLoading.IsVisible = true;
            WebViewLoading.IsRunning = true;
            webview.Source = url;
            webview.Navigating += webview_Navigating;
            NavBar.HideBackButton = false;
			NavBar.HideNotificationButton = false;
            NavBar.HideSignOutButton = true;
            // Phones widen the main column and shift the stack 7 units left. iOS tablets split the
            // star space 77 to 23 with the sidebar. Other tablets keep the widths from the XAML.
            if (Device.Idiom != TargetIdiom.Tablet)
            {
                MainColumn.Width = new GridLength(120, GridUnitType.Star);
                MainStackLayout.Margin = new Thickness(-7, 0, 0, 0);
            }
            else
            if (Device.Idiom == TargetIdiom.Tablet && Device.RuntimePlatform == Device.iOS)
            {
                MainColumn.Width = new GridLength(77, GridUnitType.Star);
                SidebarColumn.Width = new GridLength(23, GridUnitType.Star);
            }
        }

        private async void ReadMessage(object sender, EventArgs e)
        {

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            var safeInsets = this.On<iOS>().SafeAreaInsets();
            // The nav bar padding follows the top safe inset, so an inset of 44 gives 42 on iOS
            // and 52 elsewhere.
            if (Device.RuntimePlatform == Device.iOS)
                NavBar.SetTopPadding(safeInsets.Top - 2);
            else
                NavBar.SetTopPadding(safeInsets.Top + 8);

        }


        private async void webview_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // The spinner is hidden two seconds after each navigation starts, whether or not the
            // page has finished loading.
            await Task.Delay(2000);

            WebViewLoading.IsRunning = false;
            WebViewLoading.IsVisible = false;

        }
    }
}
