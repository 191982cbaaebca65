// Stand-in for Mono.Android's companion Xamarin.AndroidX.Core: AndroidX.Core.App.NotificationCompat.Builder.
using Android.App;
using Android.Content;

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public class Builder
        {
            readonly Notification n = new Notification();
            /// <summary>
            /// The context is ignored here; the AndroidX builder keeps it for building the
            /// notification.
            /// </summary>
            public Builder(Context context, string channelId) { n.ChannelId = channelId; }
            public Builder SetContentTitle(string title) { n.Title = title; return this; }
            public Builder SetContentText(string text) { n.Text = text; return this; }
            public Builder SetSmallIcon(int icon) { n.SmallIcon = icon; return this; }
            public Builder SetAutoCancel(bool autoCancel) { n.AutoCancel = autoCancel; return this; }
            public Builder SetContentIntent(PendingIntent intent) { n.ContentIntent = intent; return this; }
            public Builder SetVisibility(int visibility) { n.Visibility = visibility; return this; }
            public Builder SetChannelId(string channelId) { n.ChannelId = channelId; return this; }
            public Notification Build() => new Notification { ChannelId = n.ChannelId, Title = n.Title, Text = n.Text, SmallIcon = n.SmallIcon, AutoCancel = n.AutoCancel, Visibility = n.Visibility, ContentIntent = n.ContentIntent };
        }
    }
}
