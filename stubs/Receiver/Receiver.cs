// Stand-in for the publisher's server that the newsletter sign-up posts to (publisher.example): it takes each
// form posted to it and prints its path and fields. It listens on 127.0.0.1 only; UNITY_WEB_REDIRECT points the
// game's address at it. Run: dotnet run --project stubs/Receiver -- 5080
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace Receiver
{
    public static class FormReceiver
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            using HttpListener listener = Listen(port, Console.WriteLine);
            Console.WriteLine("Receiving forms on http://127.0.0.1:" + port + "/ (Ctrl+C to stop)");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Starts taking forms on 127.0.0.1:<paramref name="port"/>; each is handed to <paramref name="print"/> as "path name=value ...".</summary>
        public static HttpListener Listen(int port, Action<string> print)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext call;
                    try { call = await listener.GetContextAsync(); }
                    catch (Exception) { return; }
                    var form = HttpUtility.ParseQueryString(new StreamReader(call.Request.InputStream).ReadToEnd());
                    print(call.Request.Url.AbsolutePath + " " + string.Join(" ", form.AllKeys.Select(k => k + "=" + form[k])));
                    call.Response.Close();
                }
            });
            return listener;
        }
    }
}
