using System.Collections.Generic;
using Microsoft.AspNetCore.SignalR.Client;
using welrerio.APIServices.WebServices;
using welrerio.ChatData;
using welrerio.Data;
using welrerio.model;
using Xamarin.Forms;

namespace welrerio
{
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
    }
}
