/*
 * Calls the pharmacy backend: each method joins Client.BaseUri with a route, then passes the URL,
 * an HTTP method and an optional body to the inherited CallApi and returns its typed result.
 * Identifiers travel as path segments that string.Format fills in order, so argument order must
 * match the server route. The login and logout calls read the stored "Token" preference. Logout
 * also reads the patient number from App.patientDossier, so a dossier must be loaded before it
 * runs. Apart from Client, the methods share no state.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ApiServices.WebServices.RestService;
using welrerio.APIServices.Models;
using welrerio.Model;
using welrerio.model;
using Xamarin.Essentials;
namespace welrerio.APIServices.Pharmacy
{
    public class PharmacyService : BasicService, IPharmacyService
    {
        private readonly object mobileNumber;
        public WebServices.WelrerioService Client { get; private set; }
        /// <summary>
        /// A null client is rejected here, so later BaseUri reads never meet a null Client.
        /// </summary>
        public PharmacyService(WebServices.WelrerioService client)
        {
            if (client == null)
            {
                throw new ArgumentNullException("Client");
            }
            Client = client;
        }
        /// <summary>
        /// Delegates to the overload with relation number 1 and lastChange 0; refresh is not read.
        /// </summary>
        public async Task<model.AppData> GetAppDataAsync(bool refresh = false)
        {
            return await GetAppDataAsync(relationNumber: 1);
        }
        public async Task<model.AppData> GetAppDataAsync(long relationNumber, long lastChange = 0)
        {
            // Uri resolution replaces the base's last path segment unless the base ends in "/".
            // With a base path ending in "/api", "app/7/0" resolves to "/app/7/0", while "/api/"
            // gives "/api/app/7/0". Every method below repeats this step.
            var baseUrl = Client.BaseUri.AbsoluteUri;
            // Route is app/{relationNumber}/{lastChange}; relationNumber 42 with the default 0
            // gives app/42/0.
            var getUrl = new Uri(new Uri(baseUrl + (baseUrl.EndsWith("/", StringComparison.Ordinal) ? "" : "/")), string.Format("app/{0}/{1}", relationNumber, lastChange)).ToString();
            return await this.CallApi<model.AppData, string>(new Uri(getUrl), Client, MethodType.GET);
        }
        public async Task<AppValid> IsAppVersionValid()
        {
            var baseUrl = Client.BaseUri.AbsoluteUri;
            var getUrl = new Uri(new Uri(baseUrl + (baseUrl.EndsWith("/", StringComparison.Ordinal) ? "" : "/")), "appvalid").ToString();
            return await this.CallApi<model.AppValid, string>(new Uri(getUrl), Client, MethodType.GET);
        }
        /// <summary>
        /// Route is pharmacy/medssingle/{relation}/{repeat}/{birthYear}; 5, 123 and 1980 give
        /// pharmacy/medssingle/5/123/1980.
        /// </summary>
        public async Task<PatientDossier> requestMedicineSingle(long relationNumber, long repeatNumber, int birthYear)
        {
            var baseUrl = Client.BaseUri.AbsoluteUri;
            var getUrl = new Uri(new Uri(baseUrl + (baseUrl.EndsWith("/", StringComparison.Ordinal) ? "" : "/")), string.Format("pharmacy/medssingle/{0}/{1}/{2}", relationNumber, repeatNumber, birthYear)).ToString();
            return await this.CallApi<model.PatientDossier, string>(new Uri(getUrl), Client, MethodType.GET);
        }
        /// <summary>
        /// Posts one AddRequest to pharmacy/meds/request. The list overload posts to the plural
        /// route and returns a list of results.
        /// </summary>
        public async Task<AddRequestResult> RequestMedicine(AddRequest request)
        {
            var baseUrl = Client.BaseUri.AbsoluteUri;
            var getUrl = new Uri(new Uri(baseUrl + (baseUrl.EndsWith("/", StringComparison.Ordinal) ? "" : "/")), "pharmacy/meds/request").ToString();
            return await this.CallApi<model.AddRequestResult, model.AddRequest>(new Uri(getUrl), Client, MethodType.POST, request);
        }
        public async Task<List<AddRequestResult>> RequestMedicine(List<AddRequest> request)
        {
            var baseUrl = Client.BaseUri.AbsoluteUri;
            var getUrl = new Uri(new Uri(baseUrl + (baseUrl.EndsWith("/", StringComparison.Ordinal) ? "" : "/")), "pharmacy/meds/requests").ToString();
            return await this.CallApi<List<AddRequestResult>, List<AddRequest>>(new Uri(getUrl), Client, MethodType.POST, request);
        }
        public async Task<PatientDossier> RequestSeveralMedicine(long relationNumber, long repeatNumber, int birthYear, string bsn)
        {
            // The token is null when none has been stored under "Token".
            var token = Preferences.Get("Token", null);
            // The credentials and token are sent as a LoginRequest body under its short JSON keys.
            LoginRequest loginRequest = new LoginRequest
            {
                pharmacyrelationnumber = relationNumber,
                repeatnumber = repeatNumber,
                birthyear = birthYear,
                bsn = bsn,
                token = token,
            };
            var baseUrl = Client.BaseUri.AbsoluteUri;
            var getUrl = new Uri(new Uri(baseUrl + (baseUrl.EndsWith("/", StringComparison.Ordinal) ? "" : "/")), "pharmacy/meds/login").ToString();
            return await this.CallApi<model.PatientDossier, LoginRequest>(new Uri(getUrl), Client, MethodType.POST, loginRequest);
        }
        public async Task<bool> Logout()
        {
            var token = Preferences.Get("Token", null);
            // Throws NullReferenceException if App.patientDossier has not been set.
            var id = App.patientDossier.PatientNumber;
            var baseUrl = Client.BaseUri.AbsoluteUri;
            var getUrl = new Uri(new Uri(baseUrl + (baseUrl.EndsWith("/", StringComparison.Ordinal) ? "" : "/")), string.Format("pharmacy/logout/{0}", id)).ToString();
            // The body is serialized here to a JSON object with one deviceToken key, and the
            // result is passed on as a string.
            var content = JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                { "deviceToken", token },
            });
            return await this.CallApi<bool, string>(new Uri(getUrl), Client, MethodType.POST, content);
        }
        public async Task<PatientDossier> StopMedication(long pharmacyrelationnumber, string bsn, long repeatnumber, int birthyear, long patientnummer, long repeatnumbertostop)
        {
            var baseUrl = Client.BaseUri.AbsoluteUri;
            // Six segments in this order: relation, BSN, repeat number, birth year, patient
            // number, then the repeat number to stop. StartMedication uses the same order.
            var getUrl = new Uri(new Uri(baseUrl + (baseUrl.EndsWith("/", StringComparison.Ordinal) ? "" : "/")), string.Format("pharmacy/medsstop/{0}/{1}/{2}/{3}/{4}/{5}", pharmacyrelationnumber, bsn, repeatnumber, birthyear, patientnummer, repeatnumbertostop)).ToString();
            return await this.CallApi<model.PatientDossier, string>(new Uri(getUrl), Client, MethodType.GET);
        }
        public async Task<PatientDossier> StartMedication(long pharmacyrelationnumber, string bsn, long repeatnumber, int birthyear, long patientnummer, long repeatnumbertostart)
        {
            var baseUrl = Client.BaseUri.AbsoluteUri;
            var getUrl = new Uri(new Uri(baseUrl + (baseUrl.EndsWith("/", StringComparison.Ordinal) ? "" : "/")), string.Format("pharmacy/medsstart/{0}/{1}/{2}/{3}/{4}/{5}", pharmacyrelationnumber, bsn, repeatnumber, birthyear, patientnummer, repeatnumbertostart)).ToString();
            return await this.CallApi<PatientDossier, string>(new Uri(getUrl), Client, MethodType.GET);
        }
        /// <summary>
        /// Returns the raw HttpResponseMessage. VerifyMobileNumber calls the same route with a
        /// string pincode and expects a RegistrationResponse.
        /// </summary>
        public async Task<System.Net.Http.HttpResponseMessage> VerifyMobile(int code)
        {
            var baseUrl = Client.BaseUri.AbsoluteUri;
            var getUrl = new Uri(new Uri(baseUrl + (baseUrl.EndsWith("/", StringComparison.Ordinal) ? "" : "/")), string.Format("device/verifymobile/{0}", code)).ToString();
            return await this.CallApi<System.Net.Http.HttpResponseMessage, string>(new Uri(getUrl), Client, MethodType.GET);
        }
        public async Task<GetSlotsModel> GetSlots(long repeatnumber, int birthyear, long pharmacyrelationnumber, string name)
        {
            var baseUrl = Client.BaseUri.AbsoluteUri;
            // The name goes in as the fourth path segment, after repeatnumber, birthyear and
            // pharmacyrelationnumber.
            var getUrl = new Uri(new Uri(baseUrl + (baseUrl.EndsWith("/", StringComparison.Ordinal) ? "" : "/")), string.Format("pharmacy/getslots/{0}/{1}/{2}/{3}", repeatnumber, birthyear, pharmacyrelationnumber,name)).ToString();
            return await this.CallApi<model.GetSlotsModel, string>(new Uri(getUrl), Client, MethodType.GET);
        }
        public async Task<bool> RequestAppointment(Model.AddAppointmentRequest request)
        {
            var baseUrl = Client.BaseUri.AbsoluteUri;
            var getUrl = new Uri(new Uri(baseUrl + (baseUrl.EndsWith("/", StringComparison.Ordinal) ? "" : "/")), "pharmacy/postappointment/").ToString();
            return await this.CallApi<bool, Model.AddAppointmentRequest>(new Uri(getUrl), Client, MethodType.POST, request);
        }
        public async Task<RegistrationResponse> RegisterAsync(model.DeviceRegistration deviceRegistration)
        {
            // A null registration or blank Token returns IsSuccess false without any request.
            // Otherwise the registration is posted to device/register.
            if (string.IsNullOrWhiteSpace(deviceRegistration?.Token))
            {
                return new RegistrationResponse { IsSuccess = false };
            }
            var baseUrl = Client.BaseUri.AbsoluteUri;
            var getUrl = new Uri(new Uri(baseUrl + (baseUrl.EndsWith("/", StringComparison.Ordinal) ? "" : "/")), "device/register").ToString();
            return await this.CallApi<RegistrationResponse, model.DeviceRegistration>(new Uri(getUrl), Client, MethodType.POST, deviceRegistration);
        }
        public async Task<RegistrationResponse> UnregisterAsync(string token)
        {
            // A blank token returns IsSuccess false without any request.
            if (string.IsNullOrWhiteSpace(token))
            {
                return new RegistrationResponse { IsSuccess = false };
            }
            var baseUrl = Client.BaseUri.AbsoluteUri;
            var getUrl = new Uri(new Uri(baseUrl + (baseUrl.EndsWith("/", StringComparison.Ordinal) ? "" : "/")), "device/unregister").ToString();
            return await this.CallApi<RegistrationResponse, string>(new Uri(getUrl), Client, MethodType.GET);
        }
        public async Task<bool> RegisterMobileNumber(string mobileNumber)
        {
            var baseUrl = Client.BaseUri.AbsoluteUri;
            // The number is concatenated as given after device/registercmmobile/.
            var getUrl = new Uri(new Uri(baseUrl + (baseUrl.EndsWith("/", StringComparison.Ordinal) ? "" : "/")), "device/registercmmobile/" + mobileNumber).ToString();
            return await this.CallApi<bool, string>(new Uri(getUrl), Client, MethodType.GET);
        }
        public async Task<RegistrationResponse> VerifyMobileNumber(string pincode)
        {
            var baseUrl = Client.BaseUri.AbsoluteUri;
            var getUrl = new Uri(new Uri(baseUrl + (baseUrl.EndsWith("/", StringComparison.Ordinal) ? "" : "/")), "device/verifymobile/" + pincode).ToString();
            return await this.CallApi<RegistrationResponse, model.DeviceRegistration>(new Uri(getUrl), Client, MethodType.GET);
        }
        public async Task<RegistrationResponse> DetachMobileNumber()
        {
            var baseUrl = Client.BaseUri.AbsoluteUri;
            var getUrl = new Uri(new Uri(baseUrl + (baseUrl.EndsWith("/", StringComparison.Ordinal) ? "" : "/")), "device/detachmobile").ToString();
            return await this.CallApi<RegistrationResponse, model.DeviceRegistration>(new Uri(getUrl), Client, MethodType.GET);
        }
        public async Task<model.MessageBatch> GetAllMessages(long pharmacyrelationnumber, long timeoffset)
        {
            var baseUrl = Client.BaseUri.AbsoluteUri;
            // timeoffset becomes the segment after the pharmacy relation number.
            var getUrl = new Uri(new Uri(baseUrl + (baseUrl.EndsWith("/", StringComparison.Ordinal) ? "" : "/")), string.Format("message/getall/{0}/{1}",pharmacyrelationnumber,timeoffset)).ToString();
            return await this.CallApi<model.MessageBatch, string>(new Uri(getUrl), Client, MethodType.GET);
        }
        public async Task<bool> ReadMessage(long messageId)
        {
            var baseUrl = Client.BaseUri.AbsoluteUri;
            var getUrl = new Uri(new Uri(baseUrl + (baseUrl.EndsWith("/", StringComparison.Ordinal) ? "" : "/")), string.Format("message/isread/{0}", messageId)).ToString();
            return await this.CallApi<bool, string>(new Uri(getUrl), Client, MethodType.GET);
        }
    }
}
