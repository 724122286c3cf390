/*
 * Runs a local HTTP server for the tests on HttpListener, with one background thread answering
 * requests one at a time. Pages are registered by path with handlers that receive the request
 * count for that path, so a page can change or fail on later requests, and Hits reads those counts
 * back. The assembly attribute turns off parallel test runs, needed because tests change the
 * working directory and a static message queue.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Serves pages on 127.0.0.1: each path answers with what its handler gives for the n-th
    /// request to it, or 500 when the handler gives null.
    /// </summary>
    sealed class TestServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, Func<int, byte[]>> pages = new Dictionary<string, Func<int, byte[]>>();
        private readonly Dictionary<string, int> hits = new Dictionary<string, int>();
        public readonly string Root;

        public TestServer()
        {
            Root = "http://127.0.0.1:" + FreePort() + "/";
            listener.Prefixes.Add(Root);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public static int FreePort()
        {
            // Port 0 makes the system pick a free loopback port, which is read back and released
            // for the caller.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Page(string path, string html)
        {
            Page(path, n => Encoding.UTF8.GetBytes(html));
        }

        public void Page(string path, Func<int, byte[]> handler)
        {
            // Stored with a leading slash to match Request.Url.AbsolutePath; registering the same
            // path again replaces the handler.
            lock (pages) pages["/" + path] = handler;
        }

        public int Hits(string path)
        {
            lock (pages) return hits.ContainsKey("/" + path) ? hits["/" + path] : 0;
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose closes the listener, which ends the loop.
                try { context = listener.GetContext(); } catch { return; }
                string path = context.Request.Url.AbsolutePath;
                byte[] body = null;
                int status = 404;
                lock (pages)
                {
                    if (pages.ContainsKey(path))
                    {
                        // The count is 1 on the first request, so a handler testing n == 1 fails
                        // only the first try.
                        hits[path] = (hits.ContainsKey(path) ? hits[path] : 0) + 1;
                        // The handler runs under the lock, so registration, counting and Hits
                        // never interleave.
                        body = pages[path](hits[path]);
                        status = body == null ? 500 : 200;
                    }
                }
                context.Response.StatusCode = status;
                context.Response.ContentType = "text/html";
                // 404 and 500 replies go out with an empty body.
                body = body ?? new byte[0];
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
