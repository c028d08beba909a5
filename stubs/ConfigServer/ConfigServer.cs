// Stand-in for the game's config server: serves the files of a folder (www/ beside it by default)
// over HTTP on 127.0.0.1, the request's path naming the file; the query is ignored. A missing file is a 404 with a short error page.
// Start: dotnet run --project stubs/ConfigServer [port] [folder]
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

public static class ConfigServer
{
    public static HttpListener Serve(string _folder, int _port)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + _port + "/");
        listener.Start();
        Task.Run(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                string path = Path.GetFullPath(Path.Combine(_folder, context.Request.Url.AbsolutePath.TrimStart('/')));
                bool found = path.StartsWith(Path.GetFullPath(_folder)) && File.Exists(path);
                byte[] body = found ? File.ReadAllBytes(path) : System.Text.Encoding.UTF8.GetBytes("404 Not Found");
                context.Response.StatusCode = found ? 200 : 404;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
                Console.WriteLine(context.Response.StatusCode + " " + context.Request.Url.PathAndQuery);
            }
        });
        return listener;
    }

    public static void Main(string[] _args)
    {
        int port = _args.Length > 0 ? int.Parse(_args[0]) : 8080;
        string folder = _args.Length > 1 ? _args[1] : Path.Combine(AppContext.BaseDirectory, "www");
        Serve(folder, port);
        Console.WriteLine("Serving " + folder + " on http://127.0.0.1:" + port + "/");
        Task.Delay(-1).Wait();
    }
}
