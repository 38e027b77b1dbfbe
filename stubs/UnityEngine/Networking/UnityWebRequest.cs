// Stand-in for UnityEngine.Networking.UnityWebRequest: a real HTTP call through HttpClient, sent on a
// task so that the player loop goes on; its async operation is done when the response has arrived.
// UNITY_WEB_REDIRECT ("host=http://127.0.0.1:port;host2=...") points the hosts the code names at other
// base addresses (the path stays); a request to a host that is neither mapped nor loopback is not sent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// HTTP requests run on a task through one shared HttpClient, and the result is copied onto the
    /// request when isDone is read or at the end of a frame, which also completes its async
    /// operation.
    /// </summary>
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? "" : System.Text.Encoding.UTF8.GetString(data);
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        public override bool isDone => webRequest.isDone;
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        /// <summary>
        /// Redirects are not followed here, so a 3xx response comes back as Success with its own
        /// code and body; Unity's UnityWebRequest follows redirects by default.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient(new SocketsHttpHandler { UseProxy = false, AllowAutoRedirect = false });
        private static readonly List<UnityWebRequest> InFlight = new List<UnityWebRequest>();
        static UnityWebRequest()
        {
            Host.EndOfFrame += () => { foreach (UnityWebRequest r in InFlight.ToArray()) r.TryFinish(); };
            Host.ResetStatics += InFlight.Clear;
        }

        private readonly WWWForm _form;
        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private Task<(long code, byte[] body, string error, Result result)> _task;
        private UnityWebRequestAsyncOperation _operation;
        private bool _isDone;

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
        public long responseCode { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }

        public bool isDone
        {
            get
            {
                TryFinish();
                return _isDone;
            }
        }

        public UnityWebRequest(string url, string method) : this(url, method, null) { }

        private UnityWebRequest(string url, string method, WWWForm form)
        {
            this.url = url;
            this.method = method;
            _form = form;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET");
        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest(uri, "POST", formData ?? new WWWForm());

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (_operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be changed");
            _operation = new UnityWebRequestAsyncOperation { webRequest = this };
            Uri target = Resolve(url, out string refused);
            if (target == null)
                _task = Task.FromResult((0L, (byte[])null, refused, Result.ConnectionError));
            else
            {
                var message = new HttpRequestMessage(new HttpMethod(method), target) { Content = _form?.ToContent() };
                _task = Send(message, _cancel.Token);
            }
            InFlight.Add(this);
            return _operation;
        }

        public void Dispose()
        {
            _cancel.Cancel();
            InFlight.Remove(this);
        }

        /// <summary>Host: blocks the caller (not the player loop) until every request sent has its response, or the time is up.</summary>
        public static bool WaitForResponses(int millisecondsTimeout)
        {
            Task[] pending = InFlight.Select(r => (Task)r._task).ToArray();
            return Task.WaitAll(pending, millisecondsTimeout);
        }

        private static async Task<(long, byte[], string, Result)> Send(HttpRequestMessage message, CancellationToken cancel)
        {
            try
            {
                using (message)
                using (HttpResponseMessage response = await Client.SendAsync(message, cancel).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync(cancel).ConfigureAwait(false);
                    int code = (int)response.StatusCode;
                    return code >= 400
                        ? (code, body, $"HTTP/1.1 {code} {response.ReasonPhrase}", Result.ProtocolError)
                        : (code, body, null, Result.Success);
                }
            }
            catch (OperationCanceledException)
            {
                return (0L, null, "Request aborted", Result.ConnectionError);
            }
            catch (HttpRequestException)
            {
                return (0L, null, "Cannot connect to destination host", Result.ConnectionError);
            }
        }

        private void TryFinish()
        {
            if (_isDone || _task == null || !_task.IsCompleted) return;
            (long code, byte[] body, string err, Result res) = _task.Result;
            responseCode = code;
            downloadHandler.data = body;
            error = err;
            result = res;
            _isDone = true;
            InFlight.Remove(this);
            _operation.RaiseCompleted();
        }

        /// <summary>The address to send to: a mapped host's base address with the same path and query, a
        /// loopback address as it is; null (with the error text) for any other host.</summary>
        private static Uri Resolve(string address, out string refused)
        {
            refused = null;
            if (!Uri.TryCreate(address, UriKind.Absolute, out Uri uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
            {
                refused = "Cannot resolve destination host";
                return null;
            }
            string map = Environment.GetEnvironmentVariable("UNITY_WEB_REDIRECT") ?? "";
            foreach (string pair in map.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                int eq = pair.IndexOf('=');
                if (eq <= 0 || !string.Equals(pair.Substring(0, eq).Trim(), uri.Host, StringComparison.OrdinalIgnoreCase)) continue;
                if (!Uri.TryCreate(pair.Substring(eq + 1).Trim(), UriKind.Absolute, out Uri to)) break;
                return new Uri(to.GetLeftPart(UriPartial.Authority) + to.AbsolutePath.TrimEnd('/') + uri.PathAndQuery);
            }
            if (uri.IsLoopback) return uri;
            refused = "Cannot resolve destination host";
            return null;
        }
    }
}
