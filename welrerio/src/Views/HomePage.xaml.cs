using System;
using System.Threading.Tasks;

using welrerio.Resources;
using Newtonsoft.Json;
using RestSharp;
using Newtonsoft.Json.Linq;
using welrerio.Theme;
using TelveDor.Chat.Model;
using Microsoft.AspNetCore.SignalR.Client;
using Xamarin.Forms;
using Plugin.Connectivity;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using welrerio.Views;
using Essentials = Xamarin.Essentials;
using Newtonsoft.Json.Serialization;

namespace welrerio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        public HomePage()
        {
            // Builds the XAML tree, so named elements such as NotificationIcon and ChatCount stay
            // null until this call returns.
            InitializeComponent();
            PharmacyImage.Source = App.AppData.Setting.IconUrl;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            UpdateNotificationCount();
        }

        /// <summary>
        /// Unread messages on the sidebar and the badge; also called when the messages preloaded at sign-in are in.
        /// Once a chat token can be made, the chat tile shows the patient's unread chat messages.
        /// </summary>
        public async void UpdateNotificationCount()
        {
            SideBar.UpdateNotificationCount();
            NumberOfNotifications.Text = SideBar.NotificationCount.ToString();
            NotificationIcon.IsVisible = SideBar.NotificationCount > 0;
            if (App.patientDossier == null || App.chatLogic.Token == null)
                return;
            var unread = await Task.Run(() => App.chatLogic.GetChatHistoryListCount(App.patientDossier.GuidId, App.chatLogic.Token));
            ChatCount.Text = unread.ToString();
            ChatIcon.IsVisible = unread > 0;
        }

        void GoToSettingsPage(object sender, EventArgs e)
        {
            Application.Current.MainPage = new NavigationPage(new SettingsPage());
        }

        void GoToContactPage(object sender, EventArgs e)
        {
            Application.Current.MainPage = new NavigationPage(new HomePageTabbed());
        }

        /// <summary>
        /// Once the repeat prescription module has been tapped the user is navigated to the repeat prescriptions page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void RepeatPrescription(object sender, EventArgs e)
        {
            Preferences.Remove("IsChatClicked");
            // Pushes onto the current navigation stack, so back returns to this dashboard.
            await Navigation.PushAsync(new RepeatPrescription());
        }

        /// <summary>
        /// When the notification bell has been tapped the user is navigated to the notifications page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void NotificationsClicked(object sender, EventArgs e)
        {
            // Both the header bell and the Notifications tile are wired to this handler, so
            // changing the target page changes both.
            await Navigation.PushAsync(new Messages());

        }

        /// <summary>
        /// Handles clicking on the chat module that will navigate to the chat page
        /// </summary>
        /// <param name="sender">Sender object, i.e. clicked item in view</param>
        /// <param name="e">Event arguments</param>
        async void ChatClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Chat());
        }
    }
}
