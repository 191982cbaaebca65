// Stand-in for Xamarin.Firebase.Messaging: FirebaseMessagingService and RemoteMessage, plus Deliver, which does what
// Android does when a push message arrives.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Service
    {
        public const string MessagingEvent = "com.google.firebase.MESSAGING_EVENT";
        static FirebaseMessagingService service;
        static readonly object gate = new object();

        public virtual void OnMessageReceived(RemoteMessage message) { }
        public virtual void OnNewToken(string token) { }

        /// <summary>
        /// Stand-in only: a push message arrives. As Android does from the manifest, the app's messaging service (the
        /// most derived subclass in the loaded assemblies, preferring those with an IntentFilter for MESSAGING_EVENT and the app's own) is
        /// created once and gets OnMessageReceived — on the calling thread, as Android calls it on a worker thread.
        /// </summary>
        public static FirebaseMessagingService Deliver(RemoteMessage message)
        {
            FirebaseMessagingService s;
            lock (gate) s = service ?? (service = (FirebaseMessagingService)Activator.CreateInstance(FindServiceType()));
            s.OnMessageReceived(message);
            return s;
        }

        static Type FindServiceType()
        {
            var all = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                .SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .Where(t => typeof(FirebaseMessagingService).IsAssignableFrom(t) && t != typeof(FirebaseMessagingService) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                .ToList();
            var filtered = all.Where(t => t.GetCustomAttributes(typeof(IntentFilterAttribute), false).Cast<IntentFilterAttribute>()
                .Any(f => f.Actions.Contains(MessagingEvent))).ToList();
            var candidates = filtered.Count > 0 ? filtered : all;
            // Of the most derived, the app's own (its assembly holds the MainLauncher activity) comes first in the manifest.
            return candidates.Where(t => !candidates.Any(o => o != t && t.IsAssignableFrom(o)))
                .OrderByDescending(t => t.Assembly.GetTypes().Any(a => a.GetCustomAttributes(typeof(ActivityAttribute), false).Cast<ActivityAttribute>().Any(x => x.MainLauncher)))
                .FirstOrDefault()
                ?? throw new InvalidOperationException("No FirebaseMessagingService subclass is loaded.");
        }
    }

    public class RemoteMessage
    {
        readonly Notification notification;

        /// <summary>Stand-in only: a message with a notification part (title, body) when either is given, and data.</summary>
        public RemoteMessage(string title, string body, IDictionary<string, string> data = null)
        {
            if (title != null || body != null) notification = new Notification(title, body);
            Data = data ?? new Dictionary<string, string>();
            MessageId = Guid.NewGuid().ToString("N");
        }

        public IDictionary<string, string> Data { get; }
        public string MessageId { get; }
        public Notification GetNotification() => notification;

        public class Notification
        {
            internal Notification(string title, string body) { Title = title; Body = body; }
            public string Title { get; }
            public string Body { get; }
        }
    }
}
