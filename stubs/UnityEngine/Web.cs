// Engine stand-in: JsonUtility (handing on to System.Text.Json) and WWW / UnityWebRequest (handing on to HttpClient,
// which follows HttpClient.DefaultProxy). A request runs in the background and is done when its answer is in.
using System;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Unlike Unity's JsonUtility, this also fills public properties but leaves private
        /// [SerializeField] fields unset, and bad JSON throws a JsonException instead of an
        /// ArgumentException.
        /// </summary>
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }

    }

    /// <summary>A GET through HttpClient; the answer's body, status and transport error once done.</summary>
    internal sealed class HttpFetch
    {
        readonly Task task;
        public byte[] body = new byte[0];
        public long status;
        public string error;

        public HttpFetch(string url) { task = Run(url); }

        async Task Run(string url)
        {
            try
            {
                // Both WWW and UnityWebRequest give up after 30 seconds here, whereas Unity's
                // UnityWebRequest has no timeout by default.
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) })
                using (HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false))
                {
                    status = (long)response.StatusCode;
                    body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode) error = status + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.InnerException?.Message ?? e.Message;
                status = 0;
            }
        }

        public bool isDone { get { return task.IsCompleted; } }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly HttpFetch fetch;

        public WWW(string url) { this.url = url; fetch = new HttpFetch(url); }

        public string url { get; private set; }
        public bool isDone { get { return fetch.isDone; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { return isDone ? fetch.error : null; } }
        public byte[] bytes { get { return isDone ? fetch.body : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

        /// <summary>The downloaded image as a texture (the stand-in decodes no images: a blank texture).</summary>
        public Texture2D texture { get { return isDone && fetch.error == null ? new Texture2D(8, 8) { name = url } : null; } }

        /// <summary>
        /// An empty body: unlike Unity, which writes the downloaded image into the given texture,
        /// this leaves the texture unchanged.
        /// </summary>
        public void LoadImageIntoTexture(Texture2D tex) { }

        public void Dispose() { }
    }

    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal HttpFetch fetch;
        public byte[] data { get { return fetch != null && fetch.isDone ? fetch.body : null; } }
        public string text { get { return data != null ? System.Text.Encoding.UTF8.GetString(data) : null; } }
    }


    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        HttpFetch fetch;

        public UnityWebRequest(string url) { this.url = url; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri); }

        public string url { get; set; }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
        public bool isDone { get { return fetch != null && fetch.isDone; } }
        public string error { get { return isDone ? fetch.error : null; } }
        public bool isNetworkError { get { return isDone && fetch.status == 0; } }
        public bool isHttpError { get { return isDone && fetch.status >= 400; } }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            fetch = new HttpFetch(url);
            downloadHandler.fetch = fetch;
            var op = new UnityWebRequestAsyncOperation();
            op.doneCheck = () => fetch.isDone;
            return op;
        }

        public void Dispose() { }
    }
}
