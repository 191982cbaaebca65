/*
 * Shows the shared App.MessageList as a tappable list and opens a detail page for the tapped
 * message. The constructor sets up the nav bar and sidebar, sizes the columns by device type, and
 * shows an empty-list notice. Tapping a message marks it read. Push-notification messages are
 * stored again in the local database, and other messages are reported to the pharmacy service.
 * Each time the page appears, the list is rebound and the notification count refreshed.
 */
using welrerio.model;
using System;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace welrerio.Views
{
    public partial class Messages : ContentPage
    {
        public Messages()
        {
            InitializeComponent();

            NavBar.HideBackButton = false;
            NavBar.HideNotificationButton = true;
            NavBar.HideSignOutButton = true;

            SideBar.updateSelected(3);

            // Tablets on platforms other than iOS fall through both branches and keep their
            // existing column widths.
            if (Device.Idiom != TargetIdiom.Tablet)
            {
                MainColumn.Width = new GridLength(120, GridUnitType.Star);
                MainStackLayout.Margin = new Thickness(-7, 0, 0, 0);
            }
            else if (Device.Idiom == TargetIdiom.Tablet && Device.RuntimePlatform == Device.iOS)
            {

                // Star units are relative weights, so the main column and sidebar share width 77
                // to 23.
                MainColumn.Width = new GridLength(77, GridUnitType.Star);
                SidebarColumn.Width = new GridLength(23, GridUnitType.Star);
            }

            // Checked only at construction, so the notice does not react to later changes in the
            // list.
            if (App.MessageList.Count == 0)
            {
                EmptyText.IsVisible = true;
            }
        }

        private async void ReadMessage(object sender, EventArgs e)
        {
            Message TappedMessage = (Message)((ViewCell)sender).BindingContext;
            // The message's position in the shared list is used for every later step, so changes
            // apply to the stored entry.
            int index = App.MessageList.IndexOf(TappedMessage);

            // Lowered only for a message that was still unread.
            if (!TappedMessage.IsRead)
                SideBar.NotificationCount--;

            if (App.database != null && App.MessageList[index].isPushAsyncNotification == true)
            {
                // The local record is deleted first and saved again after IsRead is set.
                await App.database.DeleteItemAsync(App.MessageList[index]);
            }

            App.MessageList[index].IsRead = true;

            if (App.database != null && App.MessageList[index].isPushAsyncNotification == true)
            {
                await App.database.SaveItemAsync(App.MessageList[index]);
            }

            if (App.MessageList[index].isPushAsyncNotification == false)
            {
                // Non-push messages are marked read on the server by their Id.
                await App.WelrerioService.Pharmacy.ReadMessage(App.MessageList[index].Id);
            }

            // The false argument pushes the detail page without animation.
            await Navigation.PushAsync(new MessageDetail(App.MessageList[index]), false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Rebound on each appearance so that read flags changed on the detail page are shown;
            // setting the same list again would not rebind.
            MessagesList.ItemsSource = null;
            MessagesList.ItemsSource = App.MessageList;

            SideBar.UpdateNotificationCount();
            var safeInsets = Xamarin.Forms.PlatformConfiguration
                   .iOSSpecific.Page.SafeAreaInsets(On<Xamarin.Forms.PlatformConfiguration.iOS>());

            // For example, a top inset of 44 gives a padding of 42 on iOS and 52 elsewhere.
            if (Device.RuntimePlatform == Device.iOS)
            {
                NavBar.SetTopPadding(safeInsets.Top - 2);
            }
            else
            {
                NavBar.SetTopPadding(safeInsets.Top + 8);
            }

        }
    }
}
