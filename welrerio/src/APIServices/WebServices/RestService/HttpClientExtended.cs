/*
 * Extends HttpClient with a SendAsync that keeps an access token fresh around each request. Before
 * sending, if both callbacks are set and validation returns false, the refresh is awaited. After a
 * 401 with a refresh callback present, it refreshes, and on success a copy of the request is sent
 * once. Because SendAsync hides rather than overrides the base method, calls made through an
 * HttpClient reference skip these steps, as BaseSendAsync does on purpose.
 */
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace ApiServices.WebServices.RestService
{
    public class HttpClientExtended : HttpClient
    {
        /// <summary>
        /// Awaited at both refresh points; true means the refresh succeeded.
        /// </summary>
        public Func<Task<bool>> OnRefreshToken;
        /// <summary>
        /// A false result means the token needs refreshing before the request goes out.
        /// </summary>
        public Func<bool> OnTokenValidation;

        public new async Task<HttpResponseMessage> SendAsync(HttpRequestMessage _httpRequestMessage, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // The refresh result is ignored here; the request is sent either way.
                if (OnTokenValidation != null && OnRefreshToken != null && OnTokenValidation() == false)
                    await OnRefreshToken().ConfigureAwait(false);

                HttpResponseMessage response = await base.SendAsync(_httpRequestMessage, cancellationToken).ConfigureAwait(false);
                HttpStatusCode statusCode = response.StatusCode;
                // Cancellation is checked only after a response has arrived, so a cancel then
                // throws instead of returning it.
                cancellationToken.ThrowIfCancellationRequested();

                if (statusCode == HttpStatusCode.Unauthorized && OnRefreshToken != null)
                {
                    // The request is sent again only when the refresh reports success; otherwise the
                    // 401 response is returned. A sent message cannot be sent twice, so a copy goes.
                    if (await OnRefreshToken().ConfigureAwait(false))
                    {
                        var retry = new HttpRequestMessage(_httpRequestMessage.Method, _httpRequestMessage.RequestUri) { Content = _httpRequestMessage.Content };
                        foreach (var header in _httpRequestMessage.Headers)
                            retry.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        response = await base.SendAsync(retry, cancellationToken).ConfigureAwait(false);
                    }
                }

                return response;
            }
            catch (Exception)
            {
                // A failure, including cancellation, reaches the caller as it is, not as a 401.
                throw;
            }
        }
        /// <summary>
        /// Sends without the token check or the 401 retry.
        /// </summary>
        public async Task<HttpResponseMessage> BaseSendAsync(HttpRequestMessage _httpRequestMessage, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await base.SendAsync(_httpRequestMessage, cancellationToken).ConfigureAwait(false);
        }
    }
}
