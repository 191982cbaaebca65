// Stand-in for Xamarin.Firebase.Common: Firebase.FirebaseApp.
using Android.Content;

namespace Firebase
{
    public class FirebaseApp
    {
        FirebaseApp() { }

        /// <summary>The default app once initialised, else null.</summary>
        public static FirebaseApp Instance { get; private set; }

        public static FirebaseApp InitializeApp(Context context) => Instance ?? (Instance = new FirebaseApp());
    }
}
