// A stand-in of Unity's engine, written for this project: UnityWebRequest doing a real HTTP request
// in the background; a coroutine that yields its operation waits until it is done.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        internal byte[] data;
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        /// <summary>
        /// Every request here gives up after ten seconds and reports a connection error; a Unity
        /// request has no timeout unless its timeout property is set.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        readonly string url, method;

        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler = new DownloadHandler();
        public Result result { get; private set; }
        public string error { get; private set; }

        UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        /// <summary>
        /// The body goes out as raw UTF-8 with no Content-Type unless a header sets one; Unity's
        /// string form of Post labels it as form-urlencoded.
        /// </summary>
        public static UnityWebRequest Post(string uri, string postData) =>
            new UnityWebRequest(uri, "POST") { uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(postData)) };

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        // Unity frees the request's native buffers here; this managed request holds none.
        public void Dispose() { }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation();
            Task.Run(async () =>
            {
                try
                {
                    var request = new HttpRequestMessage(new HttpMethod(method), url);
                    request.Content = new ByteArrayContent(uploadHandler?.data ?? new byte[0]);
                    foreach (var header in headers)
                    {
                        if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                    HttpResponseMessage response = await client.SendAsync(request);
                    downloadHandler.text = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode) result = Result.Success;
                    else
                    {
                        result = Result.ProtocolError;
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is InvalidOperationException)
                {
                    result = Result.ConnectionError;
                    error = "Cannot connect to destination host";
                }
                operation.isDone = true;
            });
            return operation;
        }
    }
}
