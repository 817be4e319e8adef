// Stand-in for the outside web (Wikipedia and its image host): a small local web server, not the real sites.
// A GET of /HOST/PATH returns the file FOLDER/HOST/PATH. The engine stand-in's UnityWebRequest fetches every
// http(s)://HOST/PATH from here, so no run reaches outside.
//   dotnet run --project stubs/WebStandIn [FOLDER] [ADDRESS]     (defaults: its web/ folder, SOLNETIA_WEB or http://127.0.0.1:8089)
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace SOLNETIA.WebStandIn
{
    public static class WebServer
    {
        public static void Main(string[] args)
        {
            string folder = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "web");
            string address = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("SOLNETIA_WEB") ?? "http://127.0.0.1:8089";
            using HttpListener listener = Serve(folder, address);
            Console.WriteLine($"Web stand-in: serving {Path.GetFullPath(folder)} at {address} (Ctrl+C ends it).");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Serves <paramref name="folder"/> at <paramref name="address"/> until the listener is closed.</summary>
        public static HttpListener Serve(string folder, string address)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(address.TrimEnd('/') + "/");
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await listener.GetContextAsync(); } catch (Exception) { break; }
                    Respond(context, folder);
                }
            });
            return listener;
        }

        static void Respond(HttpListenerContext context, string folder)
        {
            string file = Find(folder, Uri.UnescapeDataString(context.Request.Url.AbsolutePath));
            using HttpListenerResponse response = context.Response;
            if (file == null) { response.StatusCode = 404; return; }
            byte[] data = File.ReadAllBytes(file);
            response.ContentType = Path.GetExtension(file) == ".png" ? "image/png" : "text/html; charset=utf-8";
            response.OutputStream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// The file at HOST/PATH. Names match whatever their case, as Wikipedia folds a title's first letter
        /// and the game asks for titles in lower case (an exact name wins).
        /// </summary>
        static string Find(string folder, string path)
        {
            string at = folder;
            foreach (string part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                if (!Directory.Exists(at)) return null;
                at = Directory.EnumerateFileSystemEntries(at).Where(e => string.Equals(Path.GetFileName(e), part, StringComparison.OrdinalIgnoreCase))
                    .OrderBy(e => Path.GetFileName(e) != part).FirstOrDefault();
                if (at == null) return null;
            }
            return File.Exists(at) ? at : null;
        }
    }
}
