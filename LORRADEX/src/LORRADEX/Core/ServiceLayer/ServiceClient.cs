/*
 * Sends HTTP requests described by a ServiceRequest and packs the status and body into a
 * ServiceResponse. GetService works synchronously with HttpWebRequest; GetServiceAsync uses
 * HttpClient over the Android handler and is the path the provider classes call. Both sign each
 * request with an Authentication header of the form key:hash, where hash is
 * ServiceUtils.ComputeHash over the request's Autentication text. On a 401, GetServiceAsync
 * serialises token refresh through the static semaphore and resends the same request once. Errors
 * caught by the two catch blocks come back as a ServiceResponse rather than as an exception.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using LORRADEX.Core.BusinessLayer.Service;
using Xamarin.Android.Net;
using LORRADEX.CoreShared.Utils;
using LORRADEX.CoreShared;

namespace LORRADEX.Core.ServiceLayer
{
    class ServiceClient
    {
        private const string AuthenticationHeaderName = "Authentication";
        private const string ContentTypeHeaderName = "ContentType";
        private const string NonceHeaderName = "X-Nonce";
        private const string TimestampHeaderName = "Timestamp";
        private const string ConsumerKey = "YOUR_CONSUMER_KEY";
        private const string ConsumerSecret = "YOUR_CONSUMER_SECRET";
        /// <summary>
        /// Process-wide with one slot, so only one caller at a time checks and refreshes the access
        /// token. Later callers wait, then re-check the expiry themselves before deciding whether
        /// to refresh.
        /// </summary>
        public static Semaphore RefreshTokenSemaphore = new Semaphore(1, 1);

        /// <summary>
        /// Shared 60-second limit. The sync path applies it to the connect, continue and read/write
        /// timeouts; the async path applies it to HttpClient.Timeout.
        /// </summary>
        private static TimeSpan Timeout = TimeSpan.FromSeconds(60);  //  seconds


        public static ServiceResponse GetService(ServiceRequest serviceRequest, bool retry = true, CancellationToken cancellationToken = default(CancellationToken))
        {
            ServiceResponse result = new ServiceResponse();
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(serviceRequest.UrlComplete);
            webRequest.UserAgent = AppPreferences.ApplicationIdentifier;
            try
            {
                webRequest.ContentType = serviceRequest.ContentType;
                webRequest.Timeout = (int)Timeout.TotalMilliseconds;
                webRequest.ContinueTimeout = (int)Timeout.TotalMilliseconds;
                webRequest.ReadWriteTimeout = (int)Timeout.TotalMilliseconds;
                webRequest.Method = serviceRequest.Method.Method;

                webRequest.Headers.Add(TimestampHeaderName, serviceRequest.DateUTC);
                // The key part is the stored access token, or ConsumerKey while no token is saved.
                // Unlike the async path, ServiceRequest.ConsumerKey is not consulted here.
                webRequest.Headers.Add(AuthenticationHeaderName, string.Format("{0}:{1}", string.IsNullOrEmpty(AppPreferences.AccessToken) ? ConsumerKey : AppPreferences.AccessToken, ServiceUtils.ComputeHash(ConsumerSecret, serviceRequest.Autentication)));
                if (serviceRequest.ModificeSince.HasValue)
                {
                    webRequest.IfModifiedSince = serviceRequest.ModificeSince.Value;
                }

                // A body is written only when PostVariable has text, and it has to be written
                // before GetResponse sends the request.
                if (!string.IsNullOrEmpty(serviceRequest.PostVariable))
                {
                    using (var writer = new StreamWriter(webRequest.GetRequestStream()))
                    {
                        writer.Write(serviceRequest.PostVariable);
                        writer.Flush();
                        writer.Close();
                    }
                }
                // A non-success status normally surfaces as a WebException from GetResponse and is
                // handled in the catch below.
                using (var response = webRequest.GetResponse() as HttpWebResponse)
                {
                    result.statusCode = response.StatusCode;
                    if (webRequest.HaveResponse && response != null)
                    {
                        using (var reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("utf-8")))
                        {
                            result.Response = reader.ReadToEnd();
                        }
                    }
                }
            }
            catch (WebException we)
            {
                WebResponse verboseResponse = we.Response;
                // Takes the server's status when the exception carries an HTTP response. A failure
                // with no response, such as a timeout or name-resolution error, is reported as
                // 500.
                result.statusCode = (we.Response as HttpWebResponse)?.StatusCode ?? HttpStatusCode.InternalServerError;
                // Keeps the error body so callers can read the server's message. Without a
                // response, Response holds the WebExceptionStatus name, e.g. Timeout.
                if (verboseResponse != null)
                {
                    using (var stream = verboseResponse.GetResponseStream())
                    using (var sr = new StreamReader(stream, Encoding.GetEncoding("utf-8")))
                        result.Response = sr.ReadToEnd();
                }
                else
                    result.Response = we.Status.ToString();
            }
            catch (Exception e)
            {
                // Any other exception is only logged, so result keeps status 0 and an empty
                // Response, and every flag reads false.
                System.Console.WriteLine(e.Message);
            }
            return result;
        }

        public static async Task<ServiceResponse> GetServiceAsync(ServiceRequest serviceRequest, bool retry = true, CancellationToken cancellationToken = default(CancellationToken))
        {
            ServiceResponse result = new ServiceResponse();
            try
            {
                #region "xamarin"
                using (HttpClientHandler httpClientHandler = new AndroidClientHandler())
                using (HttpClient httpClient = new HttpClient(httpClientHandler))
                {
                    httpClient.Timeout = Timeout;
                    httpClient.DefaultRequestHeaders.Add("User-Agent", AppPreferences.ApplicationIdentifier);

                    var request = new HttpRequestMessage()
                    {
                        RequestUri = new Uri(serviceRequest.UrlComplete),
                        Method = serviceRequest.Method
                    };

                    // Body rules by verb: GET and DELETE carry a JSON body only if PostVariable is
                    // set. POST always carries one, an empty string when PostVariable is null.
                    // Other verbs send none.
                    if (request.Method == HttpMethod.Get)
                    {
                        if (serviceRequest.PostVariable != null)
                            request.Content = new StringContent(serviceRequest.PostVariable, Encoding.UTF8, "application/json");
                    }
                    else if (request.Method == HttpMethod.Post)
                    {
                        if (serviceRequest.PostVariable != null)
                            request.Content = new StringContent(serviceRequest.PostVariable, Encoding.UTF8, "application/json");
                        if (request.Content == null)
                            request.Content = new StringContent("", Encoding.UTF8, "application/json");
                    }
                    else if (request.Method == HttpMethod.Delete)
                    {
                        if (serviceRequest.PostVariable != null)
                            request.Content = new StringContent(serviceRequest.PostVariable, Encoding.UTF8, "application/json");
                    }
                    // GetNonce is awaited again on each attempt, including the retry below.
                    request.Headers.Add(NonceHeaderName, await AppPreferences.GetNonce());
                    request.Headers.Add(ContentTypeHeaderName, serviceRequest.ContentType);
                    request.Headers.Add(TimestampHeaderName, serviceRequest.DateUTC);
                    // Key precedence is ServiceRequest.ConsumerKey if set, else the stored access
                    // token, else the class's ConsumerKey. For example, a request with an empty
                    // ConsumerKey and a saved token sends token:hash.
                    request.Headers.Add(AuthenticationHeaderName, string.Format("{0}:{1}", string.IsNullOrEmpty(serviceRequest.ConsumerKey) ? (string.IsNullOrEmpty(AppPreferences.AccessToken) ? ConsumerKey : AppPreferences.AccessToken) : serviceRequest.ConsumerKey, ServiceUtils.ComputeHash(ConsumerSecret, serviceRequest.Autentication)));
                    if (serviceRequest.ModificeSince.HasValue)
                    {
                        request.Headers.IfModifiedSince = serviceRequest.ModificeSince.Value;
                    }
                    var response = await httpClient.SendAsync(request, cancellationToken);

                    // retry is true only on the first attempt. The recursive call passes false, so
                    // a second 401 is returned as is instead of looping.
                    if (response.StatusCode == HttpStatusCode.Unauthorized && retry)
                    {
                        // WaitOne blocks, so it runs on a thread-pool thread, keeping the calling
                        // context free while queued behind another refresh.
                        await Task.Run(() => RefreshTokenSemaphore.WaitOne());
                        try
                        {
                            if (AppPreferences.AccessTokenValidTo.Value < DateTime.UtcNow)
                            {
                                await new WsMembershipController().GetRefreshUserAsync();
                            }
                            // The inner call passes retry false, so it never waits on the
                            // semaphore again and cannot deadlock on it. Retries from concurrent
                            // 401s therefore run one at a time, and the finally releases the slot
                            // even if the retry throws.
                            return await GetServiceAsync(serviceRequest, false, cancellationToken);
                        }
                        finally
                        {
                            RefreshTokenSemaphore.Release();
                        }
                    }

                    result.statusCode = response.StatusCode;
                    // Whatever body the server sent, success or error, is returned as text
                    // alongside the status.
                    if (response.Content != null)
                    {
                        result.Response = await response.Content.ReadAsStringAsync();
                    }
                }

                #endregion
            }
            catch (WebException we)
            {
                WebResponse verboseResponse = we.Response;
                result.statusCode = (we.Response as HttpWebResponse)?.StatusCode ?? HttpStatusCode.InternalServerError;
                if (verboseResponse != null)
                {
                    using (var stream = verboseResponse.GetResponseStream())
                    using (var sr = new StreamReader(stream, Encoding.GetEncoding("utf-8")))
                        result.Response = sr.ReadToEnd();
                }
                else
                    result.Response = we.Status.ToString();
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
            return result;
        }
    }
}
