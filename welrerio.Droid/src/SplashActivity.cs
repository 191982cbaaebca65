/*
 * Forwards launches to MainActivity, copying any intent extras such as notification data;
 * NoHistory keeps it out of the back stack, and it sets no layout, so only the splash theme shows.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms;
using AlertDialog = Android.App.AlertDialog;

namespace welrerio.Droid
{
    [Activity(Theme = "@style/MyTheme.Splash", Icon = "@drawable/Icon", MainLauncher = false, NoHistory = true)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected override void OnResume()
        {
            try
            {
                base.OnResume();
                Intent mainActivityIntent = new Intent(this, typeof(MainActivity));
                // Extras is null when the activity is started without a payload, so the copy is
                // skipped then.
                if (Intent.Extras != null)
                {
                    mainActivityIntent.PutExtras(Intent.Extras);
                }
                StartActivity(mainActivityIntent);
            }
            catch(Exception ex)
            {

            }
        }
    }
}
