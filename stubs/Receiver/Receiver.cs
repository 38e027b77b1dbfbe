// Stand-in for the publisher's servers that the game posts forms to (the newsletter sign-up at publisher.example,
// the bug report at bugs.example): it takes each form posted to it and prints its path and fields (a file field as
// its file name and size). It listens on 127.0.0.1 only; UNITY_WEB_REDIRECT points the
// game's address at it. Run: dotnet run --project stubs/Receiver -- 5080
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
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
                    string body = new StreamReader(call.Request.InputStream, System.Text.Encoding.Latin1).ReadToEnd();
                    string type = call.Request.ContentType ?? "";
                    string fields = type.StartsWith("multipart/form-data")
                        ? Multipart(body, "--" + type.Split("boundary=")[1].Trim('"'))
                        : string.Join(" ", HttpUtility.ParseQueryString(body).AllKeys.Select(k => k + "=" + HttpUtility.ParseQueryString(body)[k]));
                    print(call.Request.Url.AbsolutePath + " " + fields);
                    call.Response.Close();
                }
            });
            return listener;
        }

        /// <summary>The parts of a multipart form: name=value, or name=file(bytes) for an uploaded file.</summary>
        private static string Multipart(string body, string boundary) => string.Join(" ", body.Split(boundary)
            .Select(part => part.Split("\r\n\r\n", 2))
            .Where(p => p.Length == 2 && p[0].Contains("name="))
            .Select(p =>
            {
                string Header(string key) => Regex.Match(p[0], "[; ]" + key + "=\"?([^\";\r\n]+)").Groups[1].Value;
                string value = p[1].EndsWith("\r\n") ? p[1].Substring(0, p[1].Length - 2) : p[1];
                return Header("name") + "=" + (Header("filename").Length > 0 ? Header("filename") + "(" + value.Length + " bytes)" : value);
            }));
    }
}
