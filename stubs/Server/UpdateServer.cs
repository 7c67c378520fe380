// Stand-in for the game's update server (not the real server): an HTTP server on 127.0.0.1 that
// serves the files of one folder (the server info, each version's zlib-packed verData.bytes and
// the files themselves).
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace GameServerStandIn
{
    public sealed class UpdateServer
    {
        readonly HttpListener _listener;
        readonly string _folder;
        public int Port { get; }

        /// <summary>Port 0 takes a free port.</summary>
        public UpdateServer(int port, string folder)
        {
            _folder = folder;
            var rnd = new Random();
            while (true)
            {
                Port = port != 0 ? port : 20000 + rnd.Next(20000);
                _listener = new HttpListener();
                _listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
                try { _listener.Start(); break; }
                catch (HttpListenerException) { if (port != 0) throw; }
            }
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

        public void Stop() { _listener.Close(); }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext c;
                try { c = _listener.GetContext(); }
                catch (Exception) { return; }
                var f = Path.Combine(_folder, Uri.UnescapeDataString(c.Request.Url.AbsolutePath).TrimStart('/'));
                try
                {
                    if (File.Exists(f))
                    {
                        var d = File.ReadAllBytes(f);
                        c.Response.OutputStream.Write(d, 0, d.Length);
                    }
                    else c.Response.StatusCode = 404;
                    c.Response.Close();
                }
                catch (Exception) { }
            }
        }
    }
}
