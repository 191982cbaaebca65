/*
 * Owns the HttpClient used for backend API calls, set up with the configured base address, a 30
 * second timeout and a JSON Accept header. UpdateToken sets the bearer token sent on later
 * requests. PharmacyService is built with this service during construction. RenewHttpClient builds
 * a fresh client from the current base URL and carries the existing Authorization header over.
 */
using System;
using System.Net.Http.Headers;
using System.Net.Http;
using welrerio.APIServices.Pharmacy;

namespace welrerio.APIServices.WebServices
{
    public class WelrerioService : IWelrerioService
    {
        public WelrerioService()
        {
            // The client is created with disposeHandler false, so disposing the client leaves this
            // handler undisposed.
            var nativeHandler = new HttpClientHandler();

            //We wrap it in a HttpClient object
            HttpClient = new HttpClient(nativeHandler, false)
            {
                BaseAddress = new Uri(WebServiceConfig.BaseUrl),
                MaxResponseContentBufferSize = 9999999
            };

            // 30 sec timeout for api calls
            HttpClient.Timeout = TimeSpan.FromSeconds(30);

            HttpClient.DefaultRequestHeaders.Accept.Clear();
            HttpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            Initialize();
        }

        public HttpClient HttpClient { get; private set; }

        /// <summary>
        /// Kept apart from HttpClient.BaseAddress, though both come from WebServiceConfig.BaseUrl.
        /// </summary>
        public Uri BaseUri { get; set; }

        public virtual IPharmacyService Pharmacy { get; private set; }

        private void Initialize()
        {
            BaseUri = new Uri(WebServiceConfig.BaseUrl);

            Pharmacy = new PharmacyService(this);
        }

        public void UpdateToken(string token)
        {
            HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }
        public void RenewHttpClient()
        {
            // WebServiceConfig.BaseUrl is a writable static field, so a value changed since
            // construction is picked up here.
            BaseUri = new Uri(WebServiceConfig.BaseUrl);

            // Read before the client is replaced; without it the new client would send no
            // Authorization header until UpdateToken is called again.
            var token = HttpClient.DefaultRequestHeaders.Authorization;

            var nativeHandler = new HttpClientHandler();

            //We wrap it in a HttpClient object
            HttpClient = new HttpClient(nativeHandler, false)
            {
                BaseAddress = new Uri(WebServiceConfig.BaseUrl),
                MaxResponseContentBufferSize = 9999999
            };

            // 30 sec timeout for api calls
            HttpClient.Timeout = TimeSpan.FromSeconds(30);

            HttpClient.DefaultRequestHeaders.Accept.Clear();
            HttpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            HttpClient.DefaultRequestHeaders.Authorization = token;
        }
    }
}
