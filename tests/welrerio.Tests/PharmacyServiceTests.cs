/*
 * Calls the app's backend client directly, without the UI, against a local server. Backend starts
 * the app if no Xamarin.Forms application exists yet and returns App.WelrerioService.Pharmacy, so
 * all tests share one service and whatever server state earlier calls left. The tests cover the
 * signing headers, app data per pharmacy, medicine login, requests, stop and start, appointment
 * booking, device and mobile number registration, and message reads. A test that changes global
 * state, App.Token or the registered APIDependencyServices, restores it in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using ApiServices.WebServices.RestService;
using welrerio.APIServices.Pharmacy;
using welrerio.model;
using Xamarin.Forms;
using Xunit;

namespace welrerio.Tests
{
    /// <summary>The app's own backend client against the server stand-in, signed by the Android head's APIDependencyServices.</summary>
    public class PharmacyServiceTests
    {
        static IPharmacyService Backend()
        {
            // Starting the app registers the platform services and creates App.WelrerioService,
            // and later calls reuse the running app.
            if (Xamarin.Forms.Application.Current == null) AppDriver.Start();
            return App.WelrerioService.Pharmacy;
        }

        [Fact]
        public void EachRequestIsSignedWithAFreshSaltAndCarriesTheDeviceTokenOnlyWhenSet()
        {
            Backend();
            var token = App.Token;
            try
            {
                // With a null token the DeviceToken header must be left out.
                App.Token = null;
                var first = new HttpRequestMessage();
                new BasicService().AddHeaders(first);
                var salt = first.Headers.GetValues("Salt").Single();
                // Recomputes the expected signature: HMAC-SHA256 keyed with the secret's UTF-8
                // bytes over the request's Salt header, Base64-encoded.
                var signature = Convert.ToBase64String(new HMACSHA256(Encoding.UTF8.GetBytes("YOUR_SALT")).ComputeHash(Encoding.UTF8.GetBytes(salt)));
                // The header carries the signature URL-encoded, because Base64 output can contain
                // '+', '/' and '='.
                Assert.Equal(HttpUtility.UrlEncode(signature), first.Headers.GetValues("Signature").Single());
                Assert.Equal("YOUR_API_KEY", first.Headers.GetValues("ApiKey").Single());
                Assert.False(first.Headers.Contains("DeviceToken"));

                App.Token = "device-1";
                var second = new HttpRequestMessage();
                new BasicService().AddHeaders(second);
                // Two requests must not share a salt, so their signatures differ as well.
                Assert.NotEqual(salt, second.Headers.GetValues("Salt").Single());
                Assert.Equal("device-1", second.Headers.GetValues("DeviceToken").Single());
            }
            finally { App.Token = token; }
        }

        [Fact]
        public async Task AppDataComesPerPharmacyAndAnUnsignedRequestGetsNothing()
        {
            var backend = Backend();
            // Pharmacy 1001 is active and 1002 inactive. An unknown number still returns data, but
            // with no Pharmacy.
            Assert.True((await backend.GetAppDataAsync(1001, 0)).Setting.Active);
            Assert.False((await backend.GetAppDataAsync(1002, 0)).Setting.Active);
            Assert.Null((await backend.GetAppDataAsync(9999, 0)).Pharmacy);

            // A service with a different key and salt makes the server reject the signature, and
            // the client then returns null.
            DependencyService.RegisterSingleton<APIDependencyServices>(new WrongKey());
            // Registers the Android implementation again even when the assert fails, since the
            // other tests sign with it.
            try { Assert.Null(await backend.GetAppDataAsync(1001, 0)); }
            finally { DependencyService.Register<APIDependencyServices, welrerio.Droid.APIDependencyServicesAndroid>(); }
        }

        /// <summary>
        /// Supplies a key and salt the server does not accept and adds no platform headers.
        /// </summary>
        class WrongKey : APIDependencyServices
        {
            public string GetApiKey() => "OTHER_KEY";
            public string GetSalt() => "OTHER_SALT";
            public void GetPlatformSpecificHeaders(HttpRequestMessage request) { }
        }

        [Fact]
        public async Task LoginRequestStopAndStartFollowTheLinesState()
        {
            var backend = Backend();
            Assert.Equal(BsnLoginCmdResultStatus.Succesvol, (await backend.requestMedicineSingle(1001, 900001, 1982)).Status);
            // The same repeat number with another birth year gives a status other than Succesvol.
            Assert.NotEqual(BsnLoginCmdResultStatus.Succesvol, (await backend.requestMedicineSingle(1001, 900001, 1980)).Status);
            var dossier = await backend.RequestSeveralMedicine(1001, 900001, 1982, "222333444");
            Assert.Equal(BsnLoginCmdResultStatus.Succesvol, dossier.Status);
            Assert.True(dossier.MedicineLines.Count > 1);

            var request = new AddRequest { repeatNumber = 900001, birthYear = 1982, pharmacyNumber = 1001, locationNumber = 1 };
            Assert.Equal(AddAanvraagCmdResultStatus.AanvraagGelukt, (await backend.RequestMedicine(request)).requestStatus);
            // A second request for the same line reports it as already requested, so the first one
            // must find 900001 unrequested.
            Assert.Equal(AddAanvraagCmdResultStatus.AlAangevraagd, (await backend.RequestMedicine(request)).requestStatus);
            var several = await backend.RequestMedicine(new List<AddRequest> { new AddRequest { repeatNumber = 900002, birthYear = 1982, pharmacyNumber = 1001 } });
            // Repeat number 900002 is stopped at this point, so a batch request for it is refused
            // with GestopteMedicatie.
            Assert.Equal(AddAanvraagCmdResultStatus.GestopteMedicatie, several.Single().requestStatus);

            var started = await backend.StartMedication(1001, "222333444", 900001, 1982, dossier.PatientNumber, 900002);
            Assert.Equal(MedicineRequestLineStatus.Available, started.MedicineLines.Single(l => l.RepeatNumber == 900002).Status);
            // Start followed by stop returns 900002 to Stopped, the state the batch request above
            // depends on.
            var stopped = await backend.StopMedication(1001, "222333444", 900001, 1982, dossier.PatientNumber, 900002);
            Assert.Equal(MedicineRequestLineStatus.Stopped, stopped.MedicineLines.Single(l => l.RepeatNumber == 900002).Status);
        }

        [Fact]
        public async Task AFreeSlotCanBeBookedOnce()
        {
            var backend = Backend();
            var slots = await backend.GetSlots(900001, 1982, 1001, "de Boer");
            // Flattens all doctors' days and slots in order and takes the last slot.
            var slot = slots.DoctorsSlots.SelectMany(d => d.days).SelectMany(d => d.slots).Last();
            var request = new welrerio.Model.AddAppointmentRequest { repeatNumber = 900001, birthYear = 1982, pharmacyNumber = 1001, name = "de Boer", patientId = slots.PatientNumber, practiceAGB = slots.AGBCode, email = slots.PatientEmail, reason = "Controle", slotId = slot.id };
            Assert.True(await backend.RequestAppointment(request));
            // A slot can be booked once: the same request again returns false.
            Assert.False(await backend.RequestAppointment(request));
        }

        [Fact]
        public async Task DeviceAndMobileNumberRegistration()
        {
            var backend = Backend();
            Assert.True((await backend.RegisterAsync(new DeviceRegistration { PharmacyRelation = 1001, Token = App.Token })).IsSuccess);
            Assert.True(await backend.RegisterMobileNumber("0612345678"));
            Assert.False((await backend.VerifyMobileNumber("0000")).IsSuccess);
            // A wrong code fails, and the code the server last sent succeeds.
            Assert.True((await backend.VerifyMobileNumber(TestEnvironment.LastSmsCode())).IsSuccess);
            Assert.True((await backend.DetachMobileNumber()).IsSuccess);
            // A second detach finds no number attached and fails.
            Assert.False((await backend.DetachMobileNumber()).IsSuccess);
            Assert.True((await backend.UnregisterAsync(App.Token)).IsSuccess);
        }

        [Fact]
        public async Task AMessageReadStaysRead()
        {
            var backend = Backend();
            // Pharmacy 1002 must still have an unread message. After ReadMessage, a fresh fetch
            // shows that message as read.
            var unread = (await backend.GetAllMessages(1002, 0)).Messages.First(m => !m.IsRead);
            Assert.True(await backend.ReadMessage(unread.Id));
            Assert.True((await backend.GetAllMessages(1002, 0)).Messages.Single(m => m.Id == unread.Id).IsRead);
        }
    }
}
