// Stand-in for the vendor's version and download servers that GlobalClass names (getVersionLink,
// downlodLocationTrial and downloadLocationPro), so that the update check runs on one machine.
// It answers /version/index.php with the version given and any path under /downloads/ with the
// bytes of the setup file given; any other path gets 404.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Radio2MP3Project.UpdateServer
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("Usage: UpdateServer <version> <setup file>");
                return;
            }

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://+:80/");
            listener.Start();
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string path = context.Request.Url.AbsolutePath;
                byte[] body = null;
                if (context.Request.HttpMethod == "GET" && path == "/version/index.php")
                    body = Encoding.UTF8.GetBytes(args[0]);
                else if (context.Request.HttpMethod == "GET" && path.StartsWith("/downloads/"))
                    body = File.ReadAllBytes(args[1]);

                context.Response.StatusCode = body != null ? 200 : 404;
                if (body != null)
                {
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                context.Response.Close();
                Console.WriteLine("{0} {1} {2}", context.Request.HttpMethod, context.Request.Url, context.Response.StatusCode);
            }
        }
    }
}
