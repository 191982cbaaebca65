/*
 * Starts the Android host twice. Without a saved PIN or pharmacy code, the host must show the
 * pharmacy code page, create the notification channel and request the notification permission. It
 * must also render the single entry with the bordered renderer's gradient background. With a saved
 * PrivacyCode, it must open the PIN check first.
 */
using System.Linq;
using Android.App;
using Android.Graphics.Drawables;
using welrerio.Droid;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static welrerio.Tests.AppDriver;

namespace welrerio.Tests
{
    public class StartTests
    {
        [Fact]
        public void AndroidStartsMainActivityWhichShowsThePharmacyCodePageOrThePinCheck()
        {
            Start(() => { Preferences.Remove("PrivacyCode"); Preferences.Remove("PharmacyCode"); });
            Assert.IsType<PharmacyCodePage>(CurrentPage);
            Assert.Contains(Headless.NotificationManager.Channels, c => c.Id == MyFirebaseMessagingService.CHANNEL_ID);
            Assert.Contains(Headless.PermissionRequests, r => r.Permissions.Contains(Android.Manifest.Permission.PostNotifications));
            var renderer = HeadlessHost.Invoke(() => Xamarin.Forms.Platform.Android.Platform.GetRenderer(All<Entry>().Single()));
            Assert.Equal("BorderedEntryAndroid", renderer.GetType().Name);
            Assert.IsType<GradientDrawable>(((EntryRenderer)renderer).Control.Background);

            Start(() => Preferences.Set("PrivacyCode", "1234"));
            Assert.IsType<Views.CheckPrivacy>(CurrentPage);
            // The PIN is removed so later starts in the run are not sent to the PIN check.
            Preferences.Remove("PrivacyCode");
        }
    }
}
