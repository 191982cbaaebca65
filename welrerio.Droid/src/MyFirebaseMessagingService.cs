using Android.App;
using Firebase.Messaging;
using Plugin.FirebasePushNotification;

namespace welrerio.Droid
{
    /// <summary>
    /// Receives push messages: the plugin hands each one to the app, and an Android notification is posted on the
    /// app's channel.
    /// </summary>
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseMessagingService : PNFirebaseMessagingService
    {
        public const string CHANNEL_ID = "welrerio_notifications";
        public const string CHANNEL_NAME = "Welrerio";

        public override void OnMessageReceived(RemoteMessage message)
        {
            base.OnMessageReceived(message);
            var notification = message.GetNotification();
            MainActivity.SendNotifications(message.MessageId, notification?.Title, notification?.Body);
        }
    }
}
