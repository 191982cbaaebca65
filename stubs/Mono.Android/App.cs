// Stand-in for Mono.Android: Android.App (Activity, Application, Service, notifications, pending intents, manifest attributes).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    public class Application : Context
    {
        static readonly Application app = new Application();
        static MainThreadContext mainThread;
        static readonly object gate = new object();

        /// <summary>The application context.</summary>
        public static Context Context => app;

        /// <summary>The main thread's SynchronizationContext (created with its thread on first use).</summary>
        public static MainThreadContext SynchronizationContext
        {
            get { lock (gate) return mainThread ?? (mainThread = new MainThreadContext()); }
        }
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; } = new Intent();
        public int ThemeResourceId { get; private set; }
        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;
        public bool IsFinishing { get; private set; }
        internal bool Resumed, Started;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnNewIntent(Intent intent) { }

        /// <summary>
        /// Only records the id; unlike Android, no theme is applied.
        /// </summary>
        public void SetTheme(int resid) => ThemeResourceId = resid;
        /// <summary>
        /// Only marks the activity. Unlike Android, which then pauses, stops and destroys it, no
        /// lifecycle method runs here.
        /// </summary>
        public void Finish() => IsFinishing = true;

        public Permission CheckSelfPermission(string permission) =>
            Headless.IsGranted(permission) ? Permission.Granted : Permission.Denied;

        /// <summary>Records the request (the system dialog); answer it with <see cref="Headless.AnswerPermissionRequest"/>.</summary>
        public void RequestPermissions(string[] permissions, int requestCode) =>
            Headless.AddPermissionRequest(new PermissionRequest(this, requestCode, permissions));

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults) { }

        internal void Create(Bundle state) => OnCreate(state);
        internal void Start() { Started = true; OnStart(); }
        internal void Resume() { Resumed = true; OnResume(); }
        internal void Pause() { Resumed = false; OnPause(); }
        internal void Stop() { Started = false; OnStop(); }
        internal void NewIntent(Intent intent) => OnNewIntent(intent);
    }

    public abstract class Service : Context { }

    /// <summary>Named by welrerio.Droid's usings only.</summary>
    public class AlertDialog { protected AlertDialog() { } }

    public class PermissionRequest
    {
        internal PermissionRequest(Activity activity, int requestCode, string[] permissions)
        { Activity = activity; RequestCode = requestCode; Permissions = permissions; }
        public Activity Activity { get; }
        public int RequestCode { get; }
        public string[] Permissions { get; }
    }

    /// <summary>
    /// Stand-in only: Android's side of the process, kept where a start program and tests can see and drive it —
    /// started activities, runtime permissions (granted and asked) and the notification manager.
    /// </summary>
    public static class Headless
    {
        static readonly object gate = new object();
        static readonly List<Activity> started = new List<Activity>();
        static readonly List<PermissionRequest> requests = new List<PermissionRequest>();
        static readonly HashSet<string> granted = new HashSet<string>();

        /// <summary>Every activity started, in order.</summary>
        public static IReadOnlyList<Activity> StartedActivities { get { lock (gate) return started.ToArray(); } }
        /// <summary>The activity in front (last started that is not finishing).</summary>
        public static Activity CurrentActivity { get { lock (gate) return started.LastOrDefault(a => !a.IsFinishing); } }
        public static event Action<Activity> ActivityStarted;

        /// <summary>Every runtime permission request made, in order (answered or not).</summary>
        public static IReadOnlyList<PermissionRequest> PermissionRequests { get { lock (gate) return requests.ToArray(); } }
        /// <summary>The request whose system dialog is open, or null.</summary>
        public static PermissionRequest PendingPermissionRequest { get; private set; }
        public static event Action<PermissionRequest> PermissionRequested;

        public static NotificationManager NotificationManager { get; } = new NotificationManager();

        /// <summary>Does what Android does when the user taps the launcher icon: starts the activity with that intent.</summary>
        public static TActivity Launch<TActivity>(Bundle extras = null) where TActivity : Activity
        {
            var intent = new Intent(Application.Context, typeof(TActivity));
            if (extras != null) intent.PutExtras(extras);
            Application.Context.StartActivity(intent);
            lock (gate) return (TActivity)started.Last(a => a is TActivity);
        }

        /// <summary>The user leaves the app (home button): OnPause, OnStop of the front activity.</summary>
        public static void MoveToBackground() => OnMain(() => { var a = CurrentActivity; if (a == null) return; if (a.Resumed) a.Pause(); if (a.Started) a.Stop(); });

        /// <summary>The user comes back: OnStart, OnResume of the front activity.</summary>
        public static void MoveToForeground() => OnMain(() => { var a = CurrentActivity; if (a == null) return; if (!a.Started) a.Start(); if (!a.Resumed) a.Resume(); });

        public static bool IsGranted(string permission) { lock (gate) return granted.Contains(permission); }
        public static void Grant(string permission) { lock (gate) granted.Add(permission); }
        public static void Revoke(string permission) { lock (gate) granted.Remove(permission); }

        /// <summary>The user answers the open permission dialog: the activity gets OnRequestPermissionsResult on the main thread.</summary>
        public static void AnswerPermissionRequest(bool grant)
        {
            var r = PendingPermissionRequest ?? throw new InvalidOperationException("No permission request is open.");
            PendingPermissionRequest = null;
            if (grant) foreach (var p in r.Permissions) Grant(p);
            var results = r.Permissions.Select(p => grant ? Permission.Granted : Permission.Denied).ToArray();
            OnMain(() => r.Activity.OnRequestPermissionsResult(r.RequestCode, r.Permissions, results));
        }

        /// <summary>Clears the records (activities, permissions, notifications) and sets the API level back to 33.</summary>
        public static void Reset()
        {
            lock (gate) { started.Clear(); requests.Clear(); granted.Clear(); PendingPermissionRequest = null; }
            NotificationManager.Clear();
            PendingIntent.Clear();
            Build.VERSION.SdkInt = BuildVersionCodes.Tiramisu;
        }

        internal static void AddPermissionRequest(PermissionRequest r)
        {
            lock (gate) { requests.Add(r); PendingPermissionRequest = r; }
            PermissionRequested?.Invoke(r);
        }

        internal static void OnMain(Action a) => Application.SynchronizationContext.Send(_ => a(), null);

        // Starts an activity as Android does: a running single-task/single-top instance gets OnNewIntent,
        // otherwise a new instance gets OnCreate, OnStart, OnResume, and the caller is paused and stopped.
        internal static void StartActivity(Context caller, Intent intent) => OnMain(() =>
        {
            var type = intent.TargetType ?? throw new ArgumentException("The intent names no activity.");
            var attr = (ActivityAttribute)Attribute.GetCustomAttribute(type, typeof(ActivityAttribute));
            Activity running;
            lock (gate) running = started.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
            // Reuse is broader than Android's. Any running, non-finishing instance is reused for
            // every launch mode but Multiple, while Android reuses a single-top activity only when
            // it is on top. With ClearTop alone and the standard mode, Android finishes and
            // recreates it instead of calling OnNewIntent. Activities above it are not finished
            // here either.
            bool reuse = running != null && ((attr != null && attr.LaunchMode != LaunchMode.Multiple)
                || (intent.Flags & (ActivityFlags.SingleTop | ActivityFlags.ClearTop)) != 0);
            if (reuse)
            {
                bool wasResumed = running.Resumed;
                if (wasResumed) running.Pause();
                running.NewIntent(intent);
                if (!running.Started) running.Start();
                running.Resume();
                return;
            }
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            lock (gate) started.Add(activity);
            var from = caller as Activity;
            if (from != null && from.Resumed) from.Pause();
            activity.Create(null);
            activity.Start();
            activity.Resume();
            if (from != null)
            {
                if (from.Started) from.Stop();
                if (Attribute.GetCustomAttribute(from.GetType(), typeof(ActivityAttribute)) is ActivityAttribute fa && fa.NoHistory) from.Finish();
            }
            ActivityStarted?.Invoke(activity);
        });
    }

    public class NotificationManager
    {
        readonly object gate = new object();
        readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();
        readonly List<StatusBarNotification> posted = new List<StatusBarNotification>();
        readonly List<StatusBarNotification> active = new List<StatusBarNotification>();

        internal NotificationManager() { }

        /// <summary>Creating an existing channel id keeps its importance and updates its name and description.</summary>
        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (gate)
            {
                // Importance never changes here; Android also lets such an update lower the
                // importance while the user has not changed the channel.
                if (channels.TryGetValue(channel.Id, out var old)) { old.Name = channel.Name; old.Description = channel.Description; }
                else channels[channel.Id] = channel;
            }
        }

        /// <summary>Posts a notification; the same id replaces the one shown.</summary>
        public void Notify(int id, Notification notification)
        {
            var sbn = new StatusBarNotification(id, notification);
            // Recorded whatever the channel. Unlike Android from API 26, a channel id that was
            // never created does not keep the notification from showing here.
            lock (gate) { active.RemoveAll(n => n.Id == id); active.Add(sbn); posted.Add(sbn); }
            NotificationPosted?.Invoke(sbn);
        }

        public StatusBarNotification[] GetActiveNotifications() { lock (gate) return active.ToArray(); }
        public NotificationChannel GetNotificationChannel(string id) { lock (gate) return channels.TryGetValue(id, out var c) ? c : null; }

        /// <summary>Stand-in only: every channel created, and every notification ever posted, in order.</summary>
        public IReadOnlyList<NotificationChannel> Channels { get { lock (gate) return channels.Values.ToArray(); } }
        public IReadOnlyList<StatusBarNotification> Posted { get { lock (gate) return posted.ToArray(); } }
        public event Action<StatusBarNotification> NotificationPosted;

        internal void Clear() { lock (gate) { channels.Clear(); posted.Clear(); active.Clear(); } }
    }

    public class StatusBarNotification
    {
        internal StatusBarNotification(int id, Notification n) { Id = id; Notification = n; }
        public int Id { get; }
        public Notification Notification { get; }
        public override string ToString() => $"[{Notification.ChannelId}] {Notification.Title}: {Notification.Text}";
    }

    public class Notification
    {
        internal Notification() { }
        public string ChannelId { get; internal set; }
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public int SmallIcon { get; internal set; }
        public bool AutoCancel { get; internal set; }
        public int Visibility { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
    }

    public class NotificationChannel
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public NotificationChannel(string id, Java.Lang.ICharSequence name, NotificationImportance importance) : this(id, name?.ToString(), importance) { }
        public string Id { get; }
        public string Name { get; internal set; }
        public NotificationImportance Importance { get; }
        public string Description { get; set; }
        public NotificationVisibility LockscreenVisibility { get; set; }
        public bool VibrationEnabled { get; private set; }
        public void EnableVibration(bool vibration) => VibrationEnabled = vibration;
    }

    public enum NotificationImportance { Unspecified = -1000, None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }
    public enum NotificationVisibility { Secret = -1, Private = 0, Public = 1 }

    [Flags]
    public enum PendingIntentFlags { Mutable = 0x02000000, Immutable = 0x04000000, UpdateCurrent = 0x08000000, CancelCurrent = 0x10000000, NoCreate = 0x20000000, OneShot = 0x40000000 }

    public class PendingIntent
    {
        static readonly Dictionary<(Type, int), PendingIntent> all = new Dictionary<(Type, int), PendingIntent>();
        PendingIntent(Intent intent) { Intent = intent; }

        /// <summary>Stand-in only: the intent it starts.</summary>
        public Intent Intent { get; }

        /// <summary>One PendingIntent per target and request code; UpdateCurrent replaces its extras with the new ones.</summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            lock (all)
            {
                var key = (intent.TargetType, requestCode);
                // NoCreate, OneShot and Immutable are not acted on. With NoCreate and no match
                // Android returns null, while this creates one. CancelCurrent leaves the old
                // object usable, where Android cancels it.
                if (all.TryGetValue(key, out var pi) && (flags & PendingIntentFlags.CancelCurrent) == 0)
                {
                    if ((flags & PendingIntentFlags.UpdateCurrent) != 0) pi.Intent.ReplaceExtras(intent.Extras);
                    return pi;
                }
                return all[key] = new PendingIntent(new Intent(intent));
            }
        }

        /// <summary>Starts the activity (what a tap on the notification does).</summary>
        public void Send() => Application.Context.StartActivity(new Intent(Intent));

        internal static void Clear() { lock (all) all.Clear(); }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public bool Exported { get; set; }
        public bool Enabled { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public int Priority { get; set; }
    }
}
