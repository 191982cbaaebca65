// Stand-in for Xamarin.Forms.Platform.Android: FormsAppCompatActivity, which hosts the Forms application in an activity.
using Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        Application application;
        bool started, sleeping;

        /// <summary>Makes the app current and shows its MainPage; the activity's lifecycle then drives the app's.</summary>
        protected void LoadApplication(Application application)
        {
            this.application = application;
            Platform.Load(this, application);
        }

        protected override void OnCreate(Bundle savedInstanceState) => base.OnCreate(savedInstanceState);

        protected override void OnStart()
        {
            base.OnStart();
            if (application != null && !started) { started = true; application.SendStart(); }
        }

        /// <summary>Resumes the app when it was sent to sleep (the first resume after start is not a resume for Forms).</summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (application != null && sleeping) { sleeping = false; application.SendResume(); }
        }

        protected override void OnPause()
        {
            base.OnPause();
            if (application != null && !sleeping) { sleeping = true; application.SendSleep(); }
        }

        protected override void OnStop() => base.OnStop();
    }
}
