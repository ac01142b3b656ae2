// Stand-in for Unity's UnityWebRequest family: real HTTP through HttpClient (file:// URLs read the
// file). SendWebRequest returns an operation that can be yielded in a coroutine; the
// results (text, response code, error) and the completed event are delivered on
// the frame loop once the request has finished.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Unity's enum also names InProgress = 0; it is left out here, so result reads as the
        /// unnamed value 0 until Finish sets it.
        /// </summary>
        public enum Result { Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }
        static readonly HttpClient s_Client = new HttpClient();

        readonly Dictionary<string, string> m_RequestHeaders = new Dictionary<string, string>();
        Dictionary<string, string> m_ResponseHeaders;
        CancellationTokenSource m_Cancel;
        internal Task<(long code, byte[] body, Dictionary<string, string> headers, string error)> m_Task;
        UnityWebRequestAsyncOperation m_Op;

        public string url { get; set; }
        public string method { get; set; } = "GET";
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        /// <summary>
        /// isDone and the result fields change only inside Finish, which runs when the operation's
        /// Ready is read after the task has completed; in Unity isDone turns true as soon as the
        /// request ends, whether or not anything polls it.
        /// </summary>
        public bool isDone { get; private set; }
        public Result result { get; private set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Op != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its methods cannot be called twice.");
            m_Cancel = new CancellationTokenSource(); if (timeout > 0) m_Cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            var headers = new Dictionary<string, string>(m_RequestHeaders); string m = method, u = url; var token = m_Cancel.Token;
            m_Task = Task.Run(() => Send(m, u, headers, token));
            m_Op = new UnityWebRequestAsyncOperation(this); m_Op.Track();
            return m_Op;
        }

        static async Task<(long, byte[], Dictionary<string, string>, string)> Send(string method, string url, Dictionary<string, string> headers, CancellationToken token)
        {
            try
            {
                if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    var path = new Uri(url).LocalPath;
                    return File.Exists(path) ? (200L, File.ReadAllBytes(path), new Dictionary<string, string>(), null) : (0L, null, null, "Cannot connect to destination host");
                }
                using (var req = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    foreach (var kv in headers) req.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                    using (var resp = await s_Client.SendAsync(req, token).ConfigureAwait(false))
                    {
                        var data = await resp.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                        var h = new Dictionary<string, string>();
                        foreach (var kv in resp.Headers) h[kv.Key] = string.Join(", ", kv.Value);
                        foreach (var kv in resp.Content.Headers) h[kv.Key] = string.Join(", ", kv.Value);
                        return ((long)resp.StatusCode, data, h, null);
                    }
                }
            }
            catch (OperationCanceledException) { return (0L, null, null, token.IsCancellationRequested ? "Request timeout" : "Request aborted"); }
            catch (Exception e) when (e is HttpRequestException || e is IOException || e is UriFormatException || e is InvalidOperationException)
            { return (0L, null, null, e is UriFormatException || e is InvalidOperationException ? "Malformed URL" : "Cannot connect to destination host"); }
        }

        internal void Finish()
        {
            if (isDone) return;
            var (code, data, headers, err) = m_Task.Result;
            responseCode = code; m_ResponseHeaders = headers; isDone = true;
            if (err != null) { error = err; result = Result.ConnectionError; }
            else if (code >= 400) { error = "HTTP/1.1 " + code + " " + ReasonPhrase(code); result = Result.ProtocolError; }
            else result = Result.Success;
            if (data != null)
            {
                if (downloadHandler != null && !downloadHandler.Receive(data) && result == Result.Success) { result = Result.DataProcessingError; error = downloadHandler.error; }
            }
        }
        /// <summary>
        /// Codes other than the five listed give the phrase "Error", so a 502 yields "HTTP/1.1 502
        /// Error"; Unity reports the standard reason phrase for the code.
        /// </summary>
        static string ReasonPhrase(long code) => code == 404 ? "Not Found" : code == 500 ? "Internal Server Error" : code == 403 ? "Forbidden" : code == 401 ? "Unauthorized" : code == 400 ? "Bad Request" : "Error";

        public void Dispose() { downloadHandler?.Dispose(); }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
        internal override bool Ready { get { if (!webRequest.m_Task.IsCompleted) return false; webRequest.Finish(); return true; } }
    }

    public abstract class DownloadHandler : IDisposable
    {
        protected byte[] m_Data;
        public bool isDone { get; private set; }
        public string error { get; protected set; }
        public virtual string text => m_Data == null ? null : Encoding.UTF8.GetString(m_Data);
        internal virtual bool Receive(byte[] bytes) { m_Data = bytes; isDone = true; return true; }
        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }



}
