// Stand-in for Plugin.FirebasePushNotification (Android part): FirebasePushNotificationManager and PNFirebaseMessagingService.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Firebase.Messaging;

namespace Plugin.FirebasePushNotification
{
    public static class FirebasePushNotificationManager
    {
        static FirebasePushNotificationImplementation Impl => (FirebasePushNotificationImplementation)CrossFirebasePushNotification.Current;

        /// <summary>Registers with Firebase: the token (a new one when resetToken) arrives through OnTokenRefresh, on the main thread.</summary>
        public static void Initialize(Context context, bool resetToken, bool createDefaultNotificationChannel = true, bool autoRegistration = true) =>
            Application.SynchronizationContext.Post(_ => Impl.RefreshToken(resetToken), null);

        /// <summary>An intent that opened the app from a notification carries its data as extras: raises OnNotificationOpened with them.</summary>
        public static void ProcessIntent(Activity activity, Intent intent, bool enableDelayedResponse = true)
        {
            var extras = intent?.Extras;
            if (extras == null || extras.Size() == 0) return;
            Impl.Opened(extras.KeySet().ToDictionary(k => k, k => (object)extras.GetString(k)));
        }

        internal static void Received(IDictionary<string, object> data) => Impl.Received(data);
    }

    /// <summary>The plugin's messaging service: a received message raises OnNotificationReceived with its data, plus title and body.</summary>
    [Service(Exported = false)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class PNFirebaseMessagingService : FirebaseMessagingService
    {
        public override void OnMessageReceived(RemoteMessage message)
        {
            var data = message.Data.ToDictionary(kv => kv.Key, kv => (object)kv.Value);
            var n = message.GetNotification();
            if (n != null)
            {
                if (n.Title != null) data["title"] = n.Title;
                if (n.Body != null) data["body"] = n.Body;
            }
            FirebasePushNotificationManager.Received(data);
        }
    }
}
