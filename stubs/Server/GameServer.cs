// Stand-in for the larva3d PHP game server (Constants.Base_URL + "larva3d/<name>.php").
// An HttpListener on 127.0.0.1 that keeps every member's data in memory and answers in the
// formats the game's own scripts parse. This file holds the HTTP side (start/stop, reading the
// form fields, the picture files); GameServer.Endpoints.cs holds the answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LarvaServer
{
    public partial class GameServer
    {
        // A 1x1 transparent PNG: what every larva3d/images/*.png answers.
        static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        readonly object gate = new object();
        HttpListener listener;
        Thread thread;
        string baseUrl;

        public GameServer()
        {
        }

        /// <summary>The clock the server reads (sausage recharge, calendar days, mail expiry,
        /// the ranking week). The real clock unless the host drives it.</summary>
        public Func<DateTime> Clock { get; set; } = () => DateTime.Now;

        /// <summary>Starts listening on a free port of 127.0.0.1; returns the base URL ending with "/".</summary>
        public string Start()
        {
            if (listener != null)
                return baseUrl;
            for (int attempt = 0; ; attempt++)
            {
                int port = FreePort();
                var l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + port + "/");
                try
                {
                    l.Start();
                }
                catch (HttpListenerException)
                {
                    l.Close();
                    if (attempt >= 10)
                        throw;
                    continue;
                }
                listener = l;
                baseUrl = "http://127.0.0.1:" + port + "/";
                break;
            }
            thread = new Thread(Loop) { IsBackground = true, Name = "larva3d server" };
            thread.Start();
            return baseUrl;
        }

        public void Stop()
        {
            HttpListener l = listener;
            if (l == null)
                return;
            listener = null;
            try { l.Stop(); } catch (ObjectDisposedException) { }
            l.Close();
            if (thread != null && thread != Thread.CurrentThread)
                thread.Join(2000);
            thread = null;
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        void Loop()
        {
            HttpListener l = listener;
            while (l != null && l.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = l.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            try
            {
                string path = ctx.Request.Url.AbsolutePath.Trim('/');
                const string prefix = "larva3d/";
                byte[] body;
                string type = "text/plain; charset=utf-8";
                int status = 200;
                if (path.StartsWith(prefix + "images/", StringComparison.Ordinal) && path.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
                {
                    body = BlankPng;
                    type = "image/png";
                }
                else
                {
                    string answer = null;
                    if (path.StartsWith(prefix, StringComparison.Ordinal) && path.EndsWith(".php", StringComparison.Ordinal))
                    {
                        string name = path.Substring(prefix.Length, path.Length - prefix.Length - 4);
                        Dictionary<string, string> form = ReadFields(ctx.Request);
                        lock (gate)
                        {
                            answer = Answer(name, form);
                        }
                    }
                    if (answer == null)
                    {
                        status = 404;
                        answer = "5#";
                    }
                    body = Encoding.UTF8.GetBytes(answer);
                }
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = type;
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.OutputStream.Close();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("larva3d server: " + e.Message);
                try { ctx.Response.Abort(); } catch (Exception) { }
            }
        }

        /// <summary>The posted form's fields (url-encoded, as the game's WWWForm is sent).</summary>
        static Dictionary<string, string> ReadFields(HttpListenerRequest request)
        {
            var fields = new Dictionary<string, string>(StringComparer.Ordinal);
            if (request.HasEntityBody)
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    ParseUrlEncoded(reader.ReadToEnd(), fields);
            return fields;
        }

        static void ParseUrlEncoded(string text, Dictionary<string, string> fields)
        {
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0)
                    continue;
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
                fields[Unescape(key)] = Unescape(value);
            }
        }

        static string Unescape(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }
    }
}
