/*
 * Serves HTTP requests on one prefix by handing each to a caller-supplied function and writing the
 * returned string back as UTF-8. Listening starts in the constructor; Run loops on a background
 * thread until Stop closes the listener, which makes the waiting GetContext throw and ends the
 * loop.
 */
using System;
using System.Net;
using System.Text;
using System.Threading;

namespace drabeTix
{
    public class WebServer
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Func<HttpListenerRequest, string> _responder;

        public WebServer(Func<HttpListenerRequest, string> responder, string prefix)
        {
            _responder = responder;
            _listener.Prefixes.Add(prefix);
            _listener.Start();
        }

        public void Run()
        {
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        // Blocks until a request arrives, so requests are handled one at a time.
                        var ctx = _listener.GetContext();
                        try
                        {
                            var buf = Encoding.UTF8.GetBytes(_responder(ctx.Request));
                            ctx.Response.OutputStream.Write(buf, 0, buf.Length);
                        }
                        catch (Exception)
                        {
                        }
                        // Also reached when the responder or the write throws, so that request is
                        // still closed, with an empty body.
                        ctx.Response.Close();
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }
    }
}
