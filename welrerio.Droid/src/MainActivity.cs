/*
 * Hosts the Xamarin.Forms app on Android and sets up its platform services, notification channels
 * and notification permission. OnCreate registers the Downloads-folder helper, leaves the splash
 * theme, initializes the plugins and Forms, then loads App last. OnStart requests
 * POST_NOTIFICATIONS on Android 13 and later. SendNotifications is static and uses the application
 * context, so other code can post a local notification that reopens MainActivity with an Action
 * extra.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using FFImageLoading.Forms.Platform;
using Firebase;
using Plugin.CurrentActivity;
using Plugin.FirebasePushNotification;
using welrerio.Views;
using Xamarin.Forms;
using AlertDialog = Android.App.AlertDialog;

namespace welrerio.Droid
{
    /// <summary>
    /// Answers IFileSystemHelper requests from shared code with the absolute path of the device's
    /// public Downloads directory.
    /// </summary>
    public class FileSystemHelper : IFileSystemHelper
    {
        public string GetDownloadsFolderPath()
        {
            return Android.OS.Environment.GetExternalStoragePublicDirectory(
                Android.OS.Environment.DirectoryDownloads).AbsolutePath;
        }
    }
    /// <summary>
    /// SingleTask keeps one instance in the task, and declaring Orientation and ScreenSize as
    /// handled changes means rotation does not recreate the activity.
    /// </summary>
    [Activity(Label = "Welrerio", Icon = "@drawable/Icon", Theme = "@style/MyTheme.Splash",
        MainLauncher = true, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, LaunchMode = LaunchMode.SingleTask)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        /// <summary>
        /// Set to this activity in OnCreate and null before that.
        /// </summary>
        public static Context _context;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Registered before Forms is initialized and App is loaded, so shared code resolving
            // IFileSystemHelper finds this class.
            DependencyService.Register<IFileSystemHelper, FileSystemHelper>();
            Xamarin.Forms.Platform.Android.FormsAppCompatActivity.TabLayoutResource = Resource.Layout.Tabbar;
            Xamarin.Forms.Platform.Android.FormsAppCompatActivity.ToolbarResource = Resource.Layout.Toolbar;

            // Swaps out the splash theme named in the Activity attribute before base.OnCreate
            // inflates any views.
            base.SetTheme(Resource.Style.MainTheme);

            base.OnCreate(savedInstanceState);
            _context = this;
            Rg.Plugins.Popup.Popup.Init(this);
            Microsoft.AppCenter.AppCenter.Start("YOUR_APPCENTER_APP_SECRET",
                   typeof(Microsoft.AppCenter.Analytics.Analytics), typeof(Microsoft.AppCenter.Crashes.Crashes));

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            CachedImageRenderer.Init(true);
            Firebase.FirebaseApp.InitializeApp(this);
            FirebasePushNotificationManager.ProcessIntent(this, Intent, true);
            CreateNotificationChannel();

            // Phones and other non-tablet idioms are locked to landscape; tablets keep the
            // orientation the system picks.
            if (Device.Idiom != TargetIdiom.Tablet)
            {
                RequestedOrientation = Android.Content.PM.ScreenOrientation.Landscape;
            }

            LoadApplication(new App());

        }
        protected override void OnStart()
        {
            base.OnStart();

            string[] permission = { Android.Manifest.Permission.PostNotifications };
            // Posting notifications is a runtime permission only from API 33 (Tiramisu); older
            // versions grant it at install, so nothing is requested.
            if (Build.VERSION.SdkInt < BuildVersionCodes.Tiramisu)
            {
                return;
            }

            if (CheckSelfPermission(Android.Manifest.Permission.PostNotifications) != Permission.Granted)
            {
                RequestPermissions(permission, 0);
            }
        }
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Forwarding to Xamarin.Essentials lets its own permission requests complete; the
            // request with code 0 from OnStart also passes through here.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        public void CreateNotificationChannel()
        {
            // Notification channels exist only from API 26 (Oreo), so older versions skip this.
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                return;
            }

            var channel = new NotificationChannel(MyFirebaseMessagingService.CHANNEL_ID, MyFirebaseMessagingService.CHANNEL_NAME, NotificationImportance.High)
            {
                Description = "Azure test channel"
            };

            var notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }
        public static void SendNotifications(string Action, string title, string body)
        {
            // Any exception while building or posting is caught and discarded, so callers see no
            // error when a notification cannot be shown.
            try
            {
                NotificationManager notificationManager = (NotificationManager)Android.App.Application.Context.GetSystemService(Context.NotificationService);
                // The id is drawn from 0 to 999,999,998 with a fresh Guid-based seed, so repeated
                // calls almost always post separate notifications rather than replacing one.
                int notificationId = new System.Random(System.Guid.NewGuid().GetHashCode()).Next(0, 999999999); var intent = new Intent(Android.App.Application.Context, typeof(MainActivity));
                // ClearTop with SingleTop makes a tap bring an existing MainActivity forward
                // instead of stacking a new copy.
                intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                intent.PutExtra("Action", Action);
                PendingIntent pendingIntent;
                // From API 31 every PendingIntent must declare its mutability, so Immutable is
                // added there.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.S)
                {
                    // The notification's id is the request code, so each notification keeps its own
                    // PendingIntent and Action extra.
                    pendingIntent = PendingIntent.GetActivity(Android.App.Application.Context, notificationId, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);
                }
                else { pendingIntent = PendingIntent.GetActivity(Android.App.Application.Context, notificationId, intent, PendingIntentFlags.UpdateCurrent); }
                AndroidX.Core.App.NotificationCompat.Builder builder = new AndroidX.Core.App.NotificationCompat.Builder(Android.App.Application.Context, "10000").SetContentTitle(title)
                 .SetSmallIcon(Resource.Drawable.appicon)
                 .SetContentText(body).SetAutoCancel(true).SetContentIntent(pendingIntent);
                // Below Oreo, lock-screen visibility is set on the builder; from Oreo on it comes
                // from the channel created below.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop && Build.VERSION.SdkInt < BuildVersionCodes.O)
                {
                    builder.SetVisibility((int)NotificationVisibility.Public);
                }
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    // Channel 10000 is created on every call so it exists before Notify; creating
                    // a channel whose id already exists does not add a second one.
                    NotificationChannel notificationChannel = new NotificationChannel("10000", "Urgent", NotificationImportance.High);
                    notificationChannel.EnableVibration(true);
                    notificationChannel.LockscreenVisibility = NotificationVisibility.Public;
                    builder.SetChannelId("10000");
                    notificationManager.CreateNotificationChannel(notificationChannel);
                }

                notificationManager.Notify(notificationId, builder.Build());
            } catch (Exception ex) { }
        }
    }
}
