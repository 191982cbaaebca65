// Stand-in for Mono.Android: Android.Content (Context, Intent, ActivityFlags) and Android.Content.PM.
using System;
using Android.OS;

namespace Android.Content
{
    public abstract class Context
    {
        public const string NotificationService = "notification";

        public Context ApplicationContext => Android.App.Application.Context;

        /// <summary>"notification" gives the one NotificationManager of the process; other services are not here (null).</summary>
        public virtual object GetSystemService(string name) =>
            name == NotificationService ? Android.App.Headless.NotificationManager : null;

        /// <summary>Starts the activity the intent names, on the main thread, and returns once it is resumed.</summary>
        public virtual void StartActivity(Intent intent) => Android.App.Headless.StartActivity(this, intent);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
    }

    public class Intent
    {
        Bundle extras;

        public Intent() { }
        public Intent(Context packageContext, Type type) { TargetType = type; }
        public Intent(Intent o) { TargetType = o.TargetType; Flags = o.Flags; if (o.extras != null) PutExtras(o.extras); }

        /// <summary>Stand-in only: the activity (or service) class the intent names.</summary>
        public Type TargetType { get; }
        public ActivityFlags Flags { get; set; }
        /// <summary>Null while no extra is set, as on Android.</summary>
        public Bundle Extras => extras == null ? null : new Bundle(extras);

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent PutExtra(string name, string value) { (extras ?? (extras = new Bundle())).PutString(name, value); return this; }
        public Intent PutExtras(Bundle bundle) { (extras ?? (extras = new Bundle())).PutAll(bundle); return this; }
        public string GetStringExtra(string name) => extras?.GetString(name);

        internal void ReplaceExtras(Bundle bundle) => extras = bundle == null ? null : new Bundle(bundle);
    }

    [Flags]
    public enum ActivityFlags { ClearTop = 0x04000000, NewTask = 0x10000000, SingleTop = 0x20000000 }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
}
