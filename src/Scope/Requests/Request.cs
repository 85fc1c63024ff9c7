/*
 * Sends one HTTP request to URL through a client from UnityHttpClient and turns the outcome into a
 * Response<T>. Execute and DownloadToStream run InternalExecute on the thread pool.
 * InternalExecute builds the message with PrepareRequest or PrepareRequestUnauthorized.
 * MakeRequest then reads the body in 8192-byte chunks into a buffer or the caller's stream,
 * posting progress to the main thread. Finally, HandleResponse or HandleStream parses the result,
 * or HandleError maps the failure to an Error subclass. A 429 reply and one specific TLS handshake
 * failure restart InternalExecute through per-instance retry executors with growing delays, and
 * the client is disposed only after the whole run ends.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Foundation.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Scope.Core;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Scope.Requests
{
    public abstract class Request<T>
    {
        private const int DEFAULT_TIMEOUT = 30; // In seconds.
        private const int MAX_TLS_RETRIES = 10;

        private const float TLS_RETRY_DELAY = 0.2f;

        /// <summary>
        /// Matched against the full text of an AuthenticationException found inside an
        /// HttpRequestException; Singleline lets the leading and trailing .* span a multi-line
        /// stack trace, so the phrase can sit anywhere in it.
        /// </summary>
        private static readonly Regex TLS_ERROR_REGEX = new(".*Mono\\.Security\\.Interface\\.TlsException: Handshake failed - error code: UNITYTLS_INTERNAL_ERROR, verify result: 4294938112.*", RegexOptions.Singleline);

        protected HttpClient client;

        private CancellationTokenSource cts = new CancellationTokenSource();

        private readonly ITimeProvider timeProvider = new UnityTimeProvider();

        /// <summary>
        /// Each instance owns its two executors, and their counters are never reset, so over the
        /// object's lifetime there are at most 5 rate-limit retries and 10 TLS retries.
        /// </summary>
        private readonly RequestRetryExecutor tooManyRequestsRetryer;
        private readonly RequestRetryExecutor tlsRequestsRetryer;
        protected IUser user;

        protected Request(IUser user, string url)
        {
            this.tooManyRequestsRetryer = new RequestRetryExecutor(this.timeProvider);
            this.tlsRequestsRetryer = new RequestRetryExecutor(this.timeProvider, MAX_TLS_RETRIES, TLS_RETRY_DELAY);
            // The 30-second timeout surfaces as a TaskCanceledException, which InternalExecute
            // reports as a Timeout error.
            this.client = UnityHttpClient.Get("WebRequests");
            this.client.Timeout = TimeSpan.FromSeconds(DEFAULT_TIMEOUT);
            this.user = user;
            this.URL = url;
        }

        public string URL { get; private set; }

        protected virtual HttpRequestMessage PrepareRequestUnauthorized() => new HttpRequestMessage(HttpMethod.Get, URL);
        /// <summary>
        /// Adds a Bearer Authorization header only when a user with a non-empty token exists;
        /// otherwise the result is the same plain GET as the unauthorized one. Overrides that
        /// change the method also change the completion option InternalExecute picks.
        /// </summary>
        protected virtual HttpRequestMessage PrepareRequest()
        {
            if (user != null && !user.AuthToken.IsNullOrEmpty())
            {
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, URL);
                request.Headers.Add("Authorization", "Bearer " + user.AuthToken);
                return request;
            }

            return new HttpRequestMessage(HttpMethod.Get, URL);
        }

        /// <summary>
        /// Process the provided stream returned from the server for types dealing
        /// in stream content (e.g. file download).
        /// </summary>
        /// <param name="data">The stream containing the data from the response.</param>
        protected virtual Task<T> HandleStream(Stream data)
        {
            // Subclasses used with DownloadToStream must override this; otherwise the exception is
            // caught in InternalExecute and returned as a ParseError, after the body was already
            // written to the stream.
            throw new InvalidOperationException("This request does not handle streams, use HandleResponse instead");
        }

        /// <summary>
        /// Fallback used by HandleError for any failing status none of its branches map, such as a
        /// 404 that arrives with headers.
        /// </summary>
        public virtual Error CustomHandleError(byte[] data, HttpStatusCode StatusCode)
        {
            return new Error(data, StatusCode);
        }

        /// <summary>
        /// Process an error which preventing getting a valid response from the server.
        /// </summary>
        /// <param name="data">The raw byte returned by the server.</param>
        /// <param name="response">The response object containing the error's details.</param>
        protected virtual Error HandleError(byte[] data, HttpResponseMessage response)
        {
            Debug.LogError($"{response.ReasonPhrase} at {response.RequestMessage.RequestUri}");
            Debug.LogError($"Response from {URL}: {response.Content}");
            Debug.LogError($"Request Type : {this.GetType()}");

            // data is null in stream mode, because MakeRequest returns no bytes when it writes
            // into the caller's stream, so every Error built here then carries null data.
            Error error = null;
            // Branch order matters: the null-headers case comes first so the later IsNullOrEmpty
            // test only sees real headers, and 500, 429 and 401 are recognised before an
            // empty-header reply is treated as Offline.
            if (response.Headers == null)
            {
                // In this specific situation, there is a mono bug where
                //response.Headers is null while the result is still of HttpStatusCode.Unauthorized.

                error = new Error(data, response.StatusCode);
            }
            else if (response.StatusCode == HttpStatusCode.InternalServerError)
            {
                error = new InternalServer(data, response.StatusCode);
            }
            else if (response.StatusCode == HttpStatusCode.TooManyRequests)
            {
                // Returned at once; InternalExecute checks for this type to start a rate-limit
                // retry.
                return new TooManyRequests(data, response.StatusCode);
            }
            else if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                error = new Unauthorized(data, response.StatusCode);
            }
            else if (response.Headers.IsNullOrEmpty())
            {
                error = new Offline(data, response.StatusCode);
            }

            // Each matched branch sets error, so CustomHandleError runs only when no branch
            // applied.
            return error ?? this.CustomHandleError(data, response.StatusCode);
        }

        /// <summary>
        /// Sends without the Authorization header, via PrepareRequestUnauthorized.
        /// </summary>
        public virtual async Task<Response<T>> ExecuteUnauthorized(Action<float> onProgress = null)
        {
            return await this.Execute(onProgress, false);
        }

        /// <summary>
        /// Execute the request, and provides a callback in the current Unity thread.
        /// </summary>
        /// <param name="onProgress">The callback to call (in correct thread).</param>
        public virtual async Task<Response<T>> Execute(Action<float> onProgress = null, bool authorized = true)
        {
            // The whole exchange, including parsing in HandleResponse, runs on a thread-pool
            // thread; only progress callbacks go back to the main thread.
            return await Task.Run(async () =>
            {
                Response<T> response = await this.InternalExecute(onProgress, authorized);
                // Runs only after every retry has finished, because retries recurse inside
                // InternalExecute rather than returning here.
                this.client.Dispose(); // Disposing after finishing
                return response;
            });
        }

        /// <summary>
        /// Writes the body straight into outputStream instead of a buffer and parses it with
        /// HandleStream; the Response's data is null, and outputStream is left open for the caller.
        /// </summary>
        public virtual async Task<Response<T>> DownloadToStream(Stream outputStream, Action<float> onProgress = null, bool authorized = true)
        {
            return await Task.Run(async () =>
            {
                Response<T> response = await this.InternalExecute(onProgress, authorized, outputStream);
                this.client.Dispose(); // Disposing after finishing
                return response;
            });
        }

        /// <summary>
        /// Returns the response with the body bytes when it buffers the body itself, or with null
        /// bytes when the body went into a caller-supplied stream.
        /// </summary>
        private async Task<ValueTuple<HttpResponseMessage, byte[]>> MakeRequest(HttpRequestMessage request,
            HttpCompletionOption option,
            CancellationToken token,
            Action<float> onProgress = null,
            Stream outputStream = null)
        {
            const int bufferSize = 8192;
            // Only a stream created here is disposed after its bytes are copied out; a caller's
            // stream stays open.
            bool ownsStream = outputStream == null;
            if (ownsStream)
            {
                outputStream = new MemoryStream(bufferSize);
            }

            using (HttpResponseMessage response = await this.client.SendAsync(request, option, token))
            using (Stream contentStream = await response.Content.ReadAsStreamAsync())
            {
                byte[] buffer = new byte[bufferSize];
                // Null when the server sends no Content-Length, and then no progress is reported
                // at all.
                long? downloadSize = response.Content.Headers.ContentLength;
                int readCount = 0;
                bool done = false;
                int bytesDownloaded = 0;

                while (!done)
                {
                    if (token.IsCancellationRequested)
                    {
                        token.ThrowIfCancellationRequested();
                    }

                    // A read of 0 bytes marks the end of the stream and triggers the final
                    // progress update.
                    int bytesRead = await contentStream.ReadAsync(buffer, 0, buffer.Length, token);

                    if (bytesRead == 0)
                    {
                        this.TryUpdateProgress(bytesDownloaded, downloadSize, onProgress);
                        done = true;
                    }
                    else
                    {
                        await outputStream.WriteAsync(buffer, 0, bytesRead, token);
                        bytesDownloaded += bytesRead;
                        // Progress goes out after every tenth non-empty read (MAX_TLS_RETRIES is
                        // 10); with full 8192-byte reads that is at 81920 bytes, 163840 bytes and
                        // so on.
                        if (++readCount % MAX_TLS_RETRIES == 0)
                        {
                            this.TryUpdateProgress(bytesDownloaded, downloadSize, onProgress);
                        }
                    }
                }

                // If we're managing/owning the stream, we return its underlying array as the response.
                if (ownsStream)
                {
                    // ToArray copies the buffered bytes, so the MemoryStream can be disposed
                    // before returning.
                    var result = (response, (outputStream as MemoryStream).ToArray());
                    outputStream.Dispose();
                    return result;
                }
                // Otherwise the caller is handling the response/output stream directly, so we'll return null.
                return (response, null);
            }
        }

        /// <summary>
        /// Computes progress as a fraction of Content-Length, e.g. 40960 of 81920 bytes gives 0.5,
        /// and queues the callback with TaskManager.Instance.RunOnMainThread; does nothing without
        /// a callback or with an unknown or zero length.
        /// </summary>
        private void TryUpdateProgress(int bytesDownloaded, long? expectedSize, Action<float> onProgress)
        {
            if (expectedSize != null && expectedSize > 0 && onProgress != null)
            {
                var progress = (float)bytesDownloaded / expectedSize.Value;
                TaskManager.Instance.RunOnMainThread(() => onProgress.Invoke(progress));
            }
        }

        private HttpRequestMessage TryPrepareRequest(bool authorized)
        {
            var request = authorized
                ? this.PrepareRequest()
                : this.PrepareRequestUnauthorized();
            return request;
        }

        /// <summary>
        /// Each call, including each retry, builds and disposes its own HttpRequestMessage, since
        /// HttpClient refuses to send the same message twice.
        /// </summary>
        private async Task<Response<T>> InternalExecute(Action<float> onProgress = null,
            bool authorized = true,
            Stream outputStream = null)
        {
            HttpRequestMessage request = this.TryPrepareRequest(authorized);
            try
            {
                HttpCompletionOption option = HttpCompletionOption.ResponseContentRead;
                if (request.Method == HttpMethod.Get)
                {
                    // For GET the body is streamed as soon as headers arrive so progress can be
                    // reported while reading; other methods let SendAsync buffer the body first.
                    option = HttpCompletionOption.ResponseHeadersRead;
                }

                CancellationToken token = this.cts.Token;

                var (response, byteData) = await this.MakeRequest(request, option, token, onProgress, outputStream);

                if (!response.IsSuccessStatusCode)
                {
                    Error error = this.HandleError(byteData, response);

                    if (error is TooManyRequests)
                    {
                        // Recurses with the same executor: it waits 1, 2, 3, 4 and 5 seconds
                        // before retries one to five. On a sixth 429, RetryAsync throws
                        // MaxRetriesExceededException inside this try, and the generic catch below
                        // turns it into an UnknownError.
                        Response<T> retryResponse = await tooManyRequestsRetryer.RetryAsync(() =>
                            this.InternalExecute(onProgress, authorized, outputStream));

                        return retryResponse;
                    }

                    return new Response<T>(error);
                }

                try
                {
                    // Parse failures are caught here, so they become a ParseError carrying the raw
                    // bytes and status rather than an UnknownError.
                    T item = outputStream == null
                        ? await this.HandleResponse(byteData)
                        : await this.HandleStream(outputStream);

                    Response<T> ret = new Response<T>(item, byteData, response);

                    return ret;
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message + e.StackTrace);
                    return new Response<T>(new ParseError(byteData, response.StatusCode, e));
                }
            }
            catch (HttpRequestException e)
            {
                // Only a TLS failure matching TLS_ERROR_REGEX is retried, with waits of 0.2, 0.4
                // and so on up to 2.0 seconds over at most 10 retries.
                if (e.TryGetInnerException<AuthenticationException>(
                        (ae) => TLS_ERROR_REGEX.IsMatch(ae.ToString()), out AuthenticationException _))
                {
                    // This retry passes outputStream on, so a retried stream download still
                    // goes to the caller's stream and is handled by HandleStream.
                    var result = await tlsRequestsRetryer.RetryAsync(()
                        => this.InternalExecute(onProgress, authorized, outputStream));
                    return result;
                }
                else
                {
                    // Any other HttpRequestException is also reported as a Timeout.
                    return new Response<T>(new Timeout(e));
                }
            }
            catch (TaskCanceledException e)
            {
                // Raised when the client's 30-second timeout elapses.
                return new Response<T>(new Timeout(e));
            }
            catch (Exception e)
            {
                // Catches everything else, including the MaxRetriesExceededException from the
                // rate-limit retry.
                return new Response<T>(new UnknownError(e));
            }
            finally
            {
                request?.Dispose();
            }
        }

        /// <summary>
        /// Turns the fully buffered body into T; used whenever no output stream was supplied.
        /// </summary>
        protected abstract Task<T> HandleResponse(byte[] bytes);
    }
}
