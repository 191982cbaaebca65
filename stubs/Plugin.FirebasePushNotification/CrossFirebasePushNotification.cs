// Stand-in for Plugin.FirebasePushNotification: CrossFirebasePushNotification.Current, its token and events.
using System;
using System.Collections.Generic;

namespace Plugin.FirebasePushNotification
{
    public delegate void FirebasePushNotificationTokenEventHandler(object source, FirebasePushNotificationTokenEventArgs e);
    public delegate void FirebasePushNotificationDataEventHandler(object source, FirebasePushNotificationDataEventArgs e);
    public delegate void FirebasePushNotificationResponseEventHandler(object source, FirebasePushNotificationResponseEventArgs e);

    public static class CrossFirebasePushNotification
    {
        public static IFirebasePushNotification Current { get; } = new FirebasePushNotificationImplementation();
    }

    public interface IFirebasePushNotification
    {
        /// <summary>This device's push token: made on first use, kept for the process.</summary>
        string Token { get; }
        event FirebasePushNotificationTokenEventHandler OnTokenRefresh;
        event FirebasePushNotificationDataEventHandler OnNotificationReceived;
        event FirebasePushNotificationResponseEventHandler OnNotificationOpened;
    }

    class FirebasePushNotificationImplementation : IFirebasePushNotification
    {
        readonly object gate = new object();
        string token;

        /// <summary>
        /// Never null here, since the first read makes a token; the plugin's token comes from
        /// Firebase registration instead.
        /// </summary>
        public string Token { get { lock (gate) return token ?? (token = NewToken()); } }
        public event FirebasePushNotificationTokenEventHandler OnTokenRefresh;
        public event FirebasePushNotificationDataEventHandler OnNotificationReceived;
        public event FirebasePushNotificationResponseEventHandler OnNotificationOpened;

        static string NewToken() => "headless-" + Guid.NewGuid().ToString("N");

        internal void RefreshToken(bool reset)
        {
            string t;
            // With reset false and a token already made, the same token is raised again through
            // OnTokenRefresh, while the plugin raises it only for a token Firebase issues.
            lock (gate) t = token = reset || token == null ? NewToken() : token;
            OnTokenRefresh?.Invoke(this, new FirebasePushNotificationTokenEventArgs(t));
        }

        internal void Received(IDictionary<string, object> data) => OnNotificationReceived?.Invoke(this, new FirebasePushNotificationDataEventArgs(data));
        internal void Opened(IDictionary<string, object> data) => OnNotificationOpened?.Invoke(this, new FirebasePushNotificationResponseEventArgs(data));
    }

    public class FirebasePushNotificationTokenEventArgs : EventArgs
    {
        public FirebasePushNotificationTokenEventArgs(string token) { Token = token; }
        public string Token { get; }
    }

    public class FirebasePushNotificationDataEventArgs : EventArgs
    {
        public FirebasePushNotificationDataEventArgs(IDictionary<string, object> data) { Data = data; }
        public IDictionary<string, object> Data { get; }
    }

    public class FirebasePushNotificationResponseEventArgs : EventArgs
    {
        public FirebasePushNotificationResponseEventArgs(IDictionary<string, object> data) { Data = data; }
        public IDictionary<string, object> Data { get; }
    }
}
