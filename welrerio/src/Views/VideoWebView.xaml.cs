/*
 * Shows a web address in a WebView between the sidebar and navigation bar, sizing the grid columns
 * by device type. A loading indicator stays visible until the WebView's first Navigated event
 * hides it. Each time the page appears, the navigation bar is pushed below the iOS safe area and
 * the sidebar's notification count is refreshed.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace welrerio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoWebView : ContentPage
    {
        public VideoWebView(string Url)
        {
            InitializeComponent();
            SideBar.updateSelected(2);

            // Phones get a fixed 120-unit main column, and iOS tablets get a 77/23 split. Android
            // tablets keep the widths set in the markup.
            if (Device.Idiom != TargetIdiom.Tablet)
            {
                MainColumn.Width = new GridLength(120);
                MainStackLayout.Margin = new Thickness(-7, 0, 0, 0);
            }
            else if (Device.Idiom == TargetIdiom.Tablet && Device.RuntimePlatform == Device.iOS)
            {
                MainColumn.Width = new GridLength(77);
                SidebarColumn.Width = new GridLength(23);
            }
            NavBar.HideSignOutButton = true;
            NavBar.HideNotificationButton = true;
            NavBar.HideBackButton = false;

            VideoView.Source = Url;
            IndicatorSL.IsVisible = true;

            // This handler also runs on later navigations, so the indicator stays hidden after the
            // first one.
            VideoView.Navigated +=
                delegate (object sender, WebNavigatedEventArgs e)
                {
                    IndicatorSL.IsVisible = false;
                };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            var padding = On<iOS>().SafeAreaInsets();
            // The top inset gets 5 extra units, so an inset of 44 gives a padding of 49.
            NavBar.SetTopPadding(padding.Top + 5);
            SideBar.UpdateNotificationCount();
        }
    }
}
