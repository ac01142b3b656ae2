/*
 * Serves fixed responses on a free loopback port. Tests register a status, body and optional ETag
 * for each path with Set, and a background loop answers every request from that table, with 404
 * and an empty body for unregistered paths. The table is locked because Set runs on the test
 * thread while Serve runs on a pool thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Game.Tests.CrossPromo
{
    /// <summary>
    /// A test's own HTTP server on 127.0.0.1: each path answers with a status, a body and an ETag.
    /// </summary>
    public sealed class LocalServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, (int Status, string Body, string ETag)> routes =
            new Dictionary<string, (int Status, string Body, string ETag)>();

        public string Url { get; }

        public int Hits;

        public LocalServer()
        {
            // Port 0 lets the OS pick a free port, which is read and released before HttpListener
            // binds it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(Serve);
        }

        public void Set(string path, string body, int status = 200, string etag = null)
        {
            lock (routes) routes[path] = (status, body, etag);
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContextAsync throws once the listener is stopped, and that ends the loop.
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }

                (int Status, string Body, string ETag) route;
                lock (routes)
                {
                    Hits++;
                    if (!routes.TryGetValue(context.Request.Url.AbsolutePath, out route)) route = (404, "", null);
                }
                var bytes = Encoding.UTF8.GetBytes(route.Body);
                context.Response.StatusCode = route.Status;
                if (route.ETag != null) context.Response.AddHeader("ETag", route.ETag);
                context.Response.ContentLength64 = bytes.Length;
                // A client that hung up before the body was written is ignored, so the loop keeps
                // serving.
                try { context.Response.OutputStream.Write(bytes, 0, bytes.Length); } catch (IOException) { }
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Stop();
            listener.Close();
        }
    }
}
