// Stand-in for Xamarin.Essentials (Android part): Platform.Init and Platform.OnRequestPermissionsResult.
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>Nothing to set up: no member of this stand-in needs the activity.</summary>
        public static void Init(Activity activity, Bundle bundle) { }

        /// <summary>No Essentials permission request is ever pending here, so there is nothing to complete.</summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }
}
