/*
 * Builds, signs and sends JSON requests to the API and turns the replies into objects. AddHeaders
 * signs each request: a fresh GUID serves as the per-request salt, it is hashed with HMAC-SHA256
 * keyed by the platform salt, and the Base64 hash goes URL-encoded in the Signature header next to
 * ApiKey, Salt and an optional DeviceToken. CallApi and CallApiRequest share one path: renew the
 * client, set a 30-second timeout, add those headers, serialize any body and deserialize the
 * reply. They differ on failure: CallApi returns the default value, while CallApiRequest rethrows
 * wrapped in InvalidOperationException.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using welrerio;
using welrerio.APIServices.WebServices;
using welrerio.model;
using welrerio.Resources;

using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

using Xamarin.Forms;

namespace ApiServices.WebServices.RestService
{
    public class BasicService
    {
        private const string ApiKeyPlaceholder = "YOUR_API_KEY";
        private const string SaltPlaceholder = "YOUR_SALT";
        public void AddHeaders(HttpRequestMessage request)
        {
            var platformServices = DependencyService.Get<APIDependencyServices>();

            // A new GUID per call gives each request its own salt and therefore its own signature.
            var newsalt = Guid.NewGuid().ToString();

            // The key is the UTF-8 bytes of the platform salt, and the data hashed is the GUID
            // string sent in the Salt header.
            var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(platformServices.GetSalt()));

            var hashed = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(newsalt)));

            request.Headers.Add("ApiKey", platformServices.GetApiKey());
            platformServices.GetPlatformSpecificHeaders(request);
            request.Headers.Add("Salt", newsalt);
            // URL-encoding keeps the '+', '/' and '=' characters that Base64 may contain intact in
            // the header value.
            request.Headers.Add("Signature", HttpUtility.UrlEncode(hashed));
            // DeviceToken is sent only once App.Token has a value.
            if (App.Token != null)
            {
                request.Headers.Add("DeviceToken", App.Token);
            }
        }
        
        /// <summary>
        /// Being async void, callers cannot await it; it only shows an alert when offline and does
        /// not stop any request.
        /// </summary>
        public async void CheckInternetConnection()
        {
            if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
              await  Application.Current.MainPage.DisplayAlert("", AppLanguage.no_internet_alert, AppLanguage.okay);
        }
        /// <summary>
        /// Any value other than GET is sent as POST by the methods below.
        /// </summary>
        public enum MethodType
        {
            GET,
            POST
        }
        /// <summary>
        /// Sends a request to the API and deserializes the response.
        /// </summary>
        public async Task<T> CallApi<T, U>(Uri Url, WelrerioService Client, MethodType methodType, U RequestContent = default)
        {
            try
            {
                // Renewal comes first so the 30-second timeout is set on the client that then
                // sends.
                Client.RenewHttpClient();
                HttpRequestMessage httpRequestMessage = new HttpRequestMessage();
                Client.HttpClient.Timeout = TimeSpan.FromSeconds(30);
                AddHeaders(httpRequestMessage);
                httpRequestMessage.Method = new HttpMethod(methodType == MethodType.GET ? "GET" : "POST");
                httpRequestMessage.RequestUri = Url;
                string requestJson = null;
                // For a reference type U, the default argument is null and no body is sent; for a
                // value type U the default is not null, so for example 0 is still serialized and
                // sent.
                if (RequestContent != null)
                {
                    requestJson = JsonConvert.SerializeObject(RequestContent);

                    httpRequestMessage.Content = new StringContent(requestJson, Encoding.UTF8);
                    // StringContent defaults to text/plain, so the Content-Type header is replaced
                    // with JSON.
                    httpRequestMessage.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json; charset=utf-8");
                }
                HttpResponseMessage _httpResponse = await Client.HttpClient.SendAsync(httpRequestMessage);

                string ResponseBody = null;
                ResponseBody = await _httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);


                // Only an empty body with status 200 is replaced, so a T that has an IsSuccess
                // property reads true; Json.NET accepts the unquoted property name.
                if (ResponseBody == "" && _httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    ResponseBody = "{IsSuccess: true}";
                }



                // The status code is not checked, so an error body is also deserialized into T.
                return JsonConvert.DeserializeObject<T>(ResponseBody);

            }
            catch (Exception)
            {
                // Any failure, including a timeout or unreadable JSON, yields default(T), which is
                // null for reference types.
                return default;
            }

        }      
        /// <summary>
        /// Sends a list of add requests to the API and deserializes the results.
        /// </summary>
        public async Task<List<AddRequestResult>> CallApiRequest(Uri Url, WelrerioService Client, MethodType methodType, List<AddRequest> RequestContent)
        {
            try
            {
                Client.RenewHttpClient();
                HttpRequestMessage httpRequestMessage = new HttpRequestMessage();
                Client.HttpClient.Timeout = TimeSpan.FromSeconds(30);
                AddHeaders(httpRequestMessage);
                httpRequestMessage.Method = new HttpMethod(methodType == MethodType.GET ? "GET" : "POST");
                httpRequestMessage.RequestUri = Url;
                string requestJson = null;
                if (RequestContent != null)
                {
                    requestJson = JsonConvert.SerializeObject(RequestContent);

                    httpRequestMessage.Content = new StringContent(requestJson, Encoding.UTF8);
                    httpRequestMessage.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json; charset=utf-8");
                }
                HttpResponseMessage _httpResponse = await Client.HttpClient.SendAsync(httpRequestMessage);

                string ResponseBody = null;
                ResponseBody = await _httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
                 

                // Unlike CallApi, an empty 200 body gets no substitute here.
                return JsonConvert.DeserializeObject<List<AddRequestResult>>(ResponseBody);

            }
            catch (Exception ex)
            {

                // The original exception stays reachable as InnerException.
                throw new System.InvalidOperationException(ex.Message, ex);
            }

        }
    }
}
