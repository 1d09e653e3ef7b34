// Stand-in for UnityEngine.Networking's UnityWebRequest and its handlers (engine not available here): hands the request on to System.Net.Http.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        internal byte[] mData;
        internal UploadHandler() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { mData = data; }
    }

    public class DownloadHandler
    {
        /// <summary>
        /// The text property always decodes this body as UTF-8, whereas Unity's DownloadHandler
        /// uses the charset named in the response's Content-Type when there is one.
        /// </summary>
        internal byte[] mData;
        internal DownloadHandler() { }
        /// <summary>The received body as UTF-8 text ("" before anything arrived).</summary>
        public string text => mData == null ? "" : Encoding.UTF8.GetString(mData);
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public DownloadHandlerBuffer() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation() { }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        static readonly HttpClient sClient = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        readonly string mUrl;
        readonly List<KeyValuePair<string, string>> mHeaders = new List<KeyValuePair<string, string>>();
        UnityWebRequestAsyncOperation mOperation;

        public UnityWebRequest(string url) { mUrl = url; }

        public string method { get; set; } = "GET";
        /// <summary>Seconds; 0 waits without limit.</summary>
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }

        public void SetRequestHeader(string name, string value)
        {
            if (mOperation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its headers cannot be altered");
            mHeaders.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>Starts the request; `completed` is raised on the thread whose SynchronizationContext was current here (the player loop's).</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (mOperation != null) throw new InvalidOperationException("UnityWebRequest has already been sent");
            var op = mOperation = new UnityWebRequestAsyncOperation();
            // When no SynchronizationContext is current at this call, completion runs on a
            // thread-pool thread, unlike Unity, which always raises completed on the main thread.
            var context = SynchronizationContext.Current;
            Task.Run(Run).ContinueWith(_ =>
            {
                if (context != null) context.Post(__ => op.Complete(), null);
                else op.Complete();
            });
            return op;
        }

        async Task Run()
        {
            try
            {
                using var request = new HttpRequestMessage(new HttpMethod(method), mUrl);
                if (uploadHandler?.mData != null)
                    request.Content = new ByteArrayContent(uploadHandler.mData) { Headers = { ContentType = new MediaTypeHeaderValue("application/octet-stream") } };
                foreach (var h in mHeaders)
                {
                    if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                    {
                        if (request.Content == null) continue;
                        request.Content.Headers.Remove(h.Key);
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                using var cts = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
                try
                {
                    using var response = await sClient.SendAsync(request, cts.Token).ConfigureAwait(false);
                    var body = await response.Content.ReadAsByteArrayAsync(cts.Token).ConfigureAwait(false);
                    if (downloadHandler != null) downloadHandler.mData = body;
                    int code = (int)response.StatusCode;
                    if (code >= 400) { error = $"HTTP/1.1 {code} {response.ReasonPhrase}"; result = Result.ProtocolError; }
                    else result = Result.Success;
                }
                catch (OperationCanceledException) when (cts.IsCancellationRequested)
                {
                    error = "Request timeout"; result = Result.ConnectionError;
                }
            }
            catch (Exception e)
            {
                error = e.InnerException?.Message ?? e.Message; result = Result.ConnectionError;
            }
        }

        /// <summary>
        /// Does nothing here: a request in flight keeps running and nothing is released, whereas
        /// Unity's Dispose frees the resources the request holds.
        /// </summary>
        public void Dispose() { }
    }
}
