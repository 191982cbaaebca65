using System;

using welrerio.Resources;
using Newtonsoft.Json;
using RestSharp;
using Newtonsoft.Json.Linq;
using static welrerio.NotificationPage;
using welrerio.Theme;
using TelveDor.Chat.Model;
using Microsoft.AspNetCore.SignalR.Client;
using Xamarin.Forms;
using Plugin.Connectivity;
using welrerio.Database;
using welrerio.Configs;
using welrerio.Classes;
using FFImageLoading.Forms;
using welrerio.Helpers;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using welrerio.Views;
using Memail = Xamarin.Essentials;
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
        }

        /// <summary>
        /// View a particlar vaccination module
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void VaccinationTapped(object sender, EventArgs e)
        {
            // Instantiate the Appointment Popup/modal and pass in the date and time of the vaccination appointment
            Configs.PopupAppointment.Date = (e as TappedEventArgs).Parameter.ToString();

            // The tapped date is stored in PopupAppointment before this check, so it is already
            // set even when booking is unavailable and no popup opens.
            if (App.vaccinationAvailable == false)
            {
                DisplayMessage(AppLanguage.vaccination_not_available_title, AppLanguage.vaccination_not_available_body, AppLanguage.ok);
            }
            else
            {
                // The popup goes onto the Rg.Plugins.Popup stack, not the page navigation stack,
                // so Navigation.PopAsync does not close it.
                await PopupNavigation.Instance.PushAsync(new Controls.VaccinationPopup());
            }
        }

        /// <summary>
        /// Once the repeat prescription module has been tapped the user is navigated to the repeat prescriptions page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void RepeatPrescription(object sender, EventArgs e)
        {
            // Pushes onto the current navigation stack, so back returns to this dashboard.
            await Navigation.PushAsync(new PrescriptionsPage());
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
            await Navigation.PushAsync(new TestNotificationPage());

        }

        /// <summary>
        /// Handles clicking on the chat module that will navigate to the chat page
        /// </summary>
        /// <param name="sender">Sender object, i.e. clicked item in view</param>
        /// <param name="e">Event arguments</param>
        async void ChatClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ChatPage());
        }
    }
}
