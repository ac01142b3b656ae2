// Stand-in for the outside servers of the cross-promotion (not Unity API): the cross-promo config
// JSON, the banner videos and the IP geolocation lookup, served on 127.0.0.1 from the files in
// data/ (URL path = file path; a path ending in "/" serves index.json there). Each answer carries
// an ETag of its bytes; If-None-Match with that ETag gives 304, HEAD gives the headers only.
// "$SERVER/" in a served .json file stands for this server's own address. Each request is logged
// and kept in Requests. The setting CROSSPROMO_SERVER_PORT starts one when the stand-ins load.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace LocalServers
{
    public sealed class CrossPromoServer : IDisposable
    {
        public static CrossPromoServer Running { get; private set; }

        readonly HttpListener listener = new HttpListener();
        readonly string dataDir;

        /// <summary>"http://127.0.0.1:PORT/".</summary>
        public string Url { get; }

        /// <summary>"METHOD /path STATUS" of each request answered.</summary>
        public readonly List<string> Requests = new List<string>();

        /// <param name="port">0 takes a free port</param>
        /// <param name="dataDir">the folder served; null: data/ beside this file</param>
        public CrossPromoServer(int port = 0, string dataDir = null)
        {
            this.dataDir = Path.GetFullPath(dataDir ?? DefaultDataDir());
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(Serve);
        }

        static string DefaultDataDir([CallerFilePath] string source = "") => Path.Combine(Path.GetDirectoryName(source), "data");

        [ModuleInitializer]
        internal static void StartFromSetting()
        {
            var port = Environment.GetEnvironmentVariable("CROSSPROMO_SERVER_PORT");
            if (string.IsNullOrEmpty(port)) return;
            Running = new CrossPromoServer(int.Parse(port));
            Console.WriteLine("[CrossPromoServer] serving " + Running.dataDir + " at " + Running.Url);
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                try { Answer(context.Request, context.Response); }
                catch (Exception e) { Console.WriteLine("[CrossPromoServer] " + e.Message); }
                finally { context.Response.Close(); }
            }
        }

        void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            var path = request.Url.AbsolutePath;
            var file = Path.GetFullPath(Path.Combine(dataDir, Uri.UnescapeDataString(path).TrimStart('/') + (path.EndsWith("/") ? "index.json" : "")));
            int status = 404;
            byte[] body = new byte[0];
            if (file.StartsWith(dataDir + Path.DirectorySeparatorChar) && File.Exists(file))
            {
                body = File.ReadAllBytes(file);
                if (file.EndsWith(".json")) body = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(body).Replace("$SERVER/", Url));
                var etag = "\"" + Convert.ToHexString(SHA256.HashData(body)).Substring(0, 16).ToLowerInvariant() + "\"";
                response.AddHeader("ETag", etag);
                status = request.Headers["If-None-Match"] == etag ? 304 : 200;
                if (file.EndsWith(".json")) response.ContentType = "application/json";
            }
            lock (Requests) Requests.Add(request.HttpMethod + " " + path + " " + status);
            Console.WriteLine("[CrossPromoServer] " + request.HttpMethod + " " + path + " " + status);
            response.StatusCode = status;
            if (status != 200 || request.HttpMethod == "HEAD") return;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }

        public void Dispose()
        {
            if (Running == this) Running = null;
            listener.Stop();
            listener.Close();
        }
    }
}
