using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.AspNetCore.SignalR.Client;
using Plugin.FirebasePushNotification;
using welrerio.APIServices.WebServices;
using welrerio.ChatData;
using welrerio.Data;
using welrerio.model;
using welrerio.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace welrerio
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public static AppData AppData;
        public static IWelrerioService WelrerioService;
        public static PatientDossier patientDossier;
        public static HubConnection hubConnection;
        public static HubConnection StartinghubConnection;
        public static string StartHubToken;
        public static string StartSessionId;
        public static string HubSessionId;
        public static string Token;
        public static string PharmacyCode;
        public static string PhoneNumber;
        public static string PharmacyName;
        public static Enums.LoginMode loginMode;
        public static List<Message> MessageList = new List<Message>();
        public static ChatLogic chatLogic;
        public static APIServices.Models.Users SelectedUser;
        public static AddRequestResult ResultSingle;
        public static List<AddRequestResult> ResultSeveral;
        public static MessageDatabase database;
        public static bool IsChatPageOpen;
        public static bool LoadingCompleted;
        public static long? PatientNumberMemory;
        public static int birthYear;
        public static long repeatNumber;
        public static long? bsn;

        public App()
        {
            InitializeComponent();
            // The icon font styles are applied to Labels and Buttons alike, so they target View.
            Resources.Add("IconLabelRegular", new Style(typeof(View)) { Setters = { new Setter { Property = Label.FontFamilyProperty, Value = "FontAwesomeRegular" } } });
            Resources.Add("IconLabelSolid", new Style(typeof(View)) { Setters = { new Setter { Property = Label.FontFamilyProperty, Value = "FontAwesomeSolid" } } });
            if (Preferences.ContainsKey("AppLanguage"))
                SetCulture(Preferences.Get("AppLanguage", null));

            WelrerioService = new WelrerioService();
            chatLogic = new ChatLogic();
            Token = CrossFirebasePushNotification.Current.Token;
            CrossFirebasePushNotification.Current.OnTokenRefresh += (s, e) => Token = e.Token;
            // The plugin outlives an App made anew in the same process: one handler, or each push is stored again per App.
            CrossFirebasePushNotification.Current.OnNotificationReceived -= PushNotificationReceived;
            CrossFirebasePushNotification.Current.OnNotificationReceived += PushNotificationReceived;

            // A saved privacy PIN is asked before anything else.
            MainPage = Preferences.ContainsKey("PrivacyCode") ? (Page)new CheckPrivacy() : new PharmacyCodePage();
        }

        public static void SetCulture(string culture)
        {
            welrerio.Resources.AppLanguage.Culture = new CultureInfo(culture);
        }

        /// <summary>
        /// Before a chat opens: the token is made anew for the selected user, and a connection that has stopped is dropped.
        /// </summary>
        public static void CheckHubConnection()
        {
            chatLogic.Token = null;
            if (hubConnection != null && hubConnection.State == HubConnectionState.Disconnected)
                hubConnection = null;
        }

        /// <summary>
        /// A push message is kept in the local store and listed with the server's messages.
        /// </summary>
        static async void PushNotificationReceived(object sender, FirebasePushNotificationDataEventArgs e)
        {
            var message = new Message
            {
                Title = e.Data.TryGetValue("title", out var title) ? title?.ToString() : string.Empty,
                Content = e.Data.TryGetValue("body", out var body) ? body?.ToString() : string.Empty,
                SendOn = DateTime.Now,
                isPushAsyncNotification = true
            };
            database = await MessageDatabase.Instance;
            await database.SaveItemAsync(message);
            Device.BeginInvokeOnMainThread(() => MessageList.Add(message));
        }
    }
}
