/*
 * Shows one message's title and content, sets the shared nav bar to offer only a back button, and
 * sizes the columns by device type and platform; each time the page appears it refreshes the
 * sidebar's notification count and pads the nav bar below the top safe area.
 */
using welrerio.model;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace welrerio.Views
{
    public partial class MessageDetail : ContentPage
    {
        public MessageDetail(Message message)
        {
            InitializeComponent();
            NavBar.HideBackButton = false;
            NavBar.HideNotificationButton = true;
            NavBar.HideSignOutButton = true;
            TitleLabel.Text = message.Title;
            ContentLabel.Text = message.Content;
            SideBar.updateSelected(3);
            // Non-tablets get a wider main column and a small negative left margin; iOS tablets
            // get a 77:23 star split; tablets on other platforms keep the widths set in XAML.
            if (Device.Idiom != TargetIdiom.Tablet)
            {
                MainColumn.Width = new GridLength(120, GridUnitType.Star);
                MainStackLayout.Margin = new Thickness(-7, 0, 0, 0);
            }
            else if (Device.Idiom == TargetIdiom.Tablet && (Device.RuntimePlatform == Device.iOS))
            {
                MainColumn.Width = new GridLength(77, GridUnitType.Star);
                SidebarColumn.Width = new GridLength(23, GridUnitType.Star);
            }

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            SideBar.UpdateNotificationCount();
            var safeAreaInsets = On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets();
            // Adds 8 to the top inset, so an inset of 44 gives a padding of 52.
            NavBar.SetTopPadding(safeAreaInsets.Top + 8);
        }
    }
}
