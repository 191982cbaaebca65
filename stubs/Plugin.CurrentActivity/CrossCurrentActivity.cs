// Stand-in for Plugin.CurrentActivity: CrossCurrentActivity.Current (welrerio.Droid imports the namespace).
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();
    }

    public interface ICurrentActivity
    {
        /// <summary>The activity in front.</summary>
        Activity Activity { get; set; }
        void Init(Activity activity, Bundle bundle);
    }

    class CurrentActivityImplementation : ICurrentActivity
    {
        Activity activity;
        /// <summary>
        /// Unset, this returns Headless.CurrentActivity; the plugin returns only its tracked
        /// activity.
        /// </summary>
        public Activity Activity { get => activity ?? Headless.CurrentActivity; set => activity = value; }
        public void Init(Activity activity, Bundle bundle) => this.activity = activity;
    }
}
