/*
 * Launching SplashActivity with an Action extra of Messages must reach MainActivity carrying that
 * same extra. With no saved PIN or pharmacy code, the first page must be the pharmacy code page.
 */
using Android.App;
using Android.OS;
using welrerio.Droid;
using Xamarin.Essentials;
using Xunit;
using static welrerio.Tests.AppDriver;

namespace welrerio.Tests
{
    public class StartSplashTests
    {
        [Fact]
        public void SplashActivityHandsItsExtrasToMainActivity()
        {
            Start(() => { Preferences.Remove("PrivacyCode"); Preferences.Remove("PharmacyCode"); });
            Headless.Reset();
            var extras = new Bundle();
            extras.PutString("Action", "Messages");
            Headless.Launch<SplashActivity>(extras);
            Idle();
            Assert.Equal("Messages", Assert.IsType<MainActivity>(Headless.CurrentActivity).Intent.GetStringExtra("Action"));
            Assert.IsType<PharmacyCodePage>(CurrentPage);
        }
    }
}
