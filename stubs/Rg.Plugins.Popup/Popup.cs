// Stands in for Rg.Plugins.Popup.Popup (package Rg.Plugins.Popup, Android part): the platform set-up call.
using Android.Content;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        // Nothing to set up: popups are shown by whatever listens to PopupNavigation.Instance.
        public static void Init(Context context)
        {
        }
    }
}
