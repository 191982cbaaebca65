using System.Net.Http;
using welrerio.Droid;
using Xamarin.Forms;

[assembly: Dependency(typeof(APIDependencyServicesAndroid))]
namespace welrerio.Droid
{
    /// <summary>
    /// The Android side of the request signing: the API key, the salt and this platform's headers.
    /// </summary>
    public class APIDependencyServicesAndroid : APIDependencyServices
    {
        public string GetApiKey()
        {
            return "YOUR_API_KEY";
        }

        public string GetSalt()
        {
            return "YOUR_SALT";
        }

        public void GetPlatformSpecificHeaders(HttpRequestMessage request)
        {
            request.Headers.Add("Platform", "Android");
            request.Headers.Add("OSVersion", ((int)Android.OS.Build.VERSION.SdkInt).ToString());
        }
    }
}
