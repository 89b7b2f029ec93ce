// A plain stand-in for Unity's UnityWebRequest: not Unity, real HTTP with HttpClient.
// The setting PLAY_SERVER (an address such as http://127.0.0.1:5080), when set, takes every request,
// with the URL's path and query and the URL's own host in the Host header.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        readonly HttpRequestMessage request;
        public int timeout;

        UnityWebRequest(HttpMethod method, string url, HttpContent content)
        {
            var uri = new Uri(url);
            var server = Environment.GetEnvironmentVariable("PLAY_SERVER");
            request = new HttpRequestMessage(method, string.IsNullOrEmpty(server) ? uri : new Uri(server.TrimEnd('/') + uri.PathAndQuery)) { Content = content };
            if (!string.IsNullOrEmpty(server)) request.Headers.Host = uri.Host;
        }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public string error { get; private set; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(HttpMethod.Get, uri, null);

        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest(HttpMethod.Post, uri, new FormUrlEncodedContent(formData.fields));

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation();
            _ = Send(operation);
            return operation;
        }

        async Task Send(UnityWebRequestAsyncOperation operation)
        {
            using var cancel = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
            try
            {
                using var response = await client.SendAsync(request, cancel.Token);
                downloadHandler.text = await response.Content.ReadAsStringAsync(cancel.Token);
                if ((int)response.StatusCode >= 400) error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                // The message is the .NET exception's, which differs from the error strings Unity
                // sets for a failed connection or a timeout.
                error = e.Message;
            }
            operation.done = true;
        }

        public void Dispose() => request.Dispose();
    }
}
