// Stand-in for the add-in's update server, which can't be had: serves the files of one folder over
// HTTP on 127.0.0.1 (GET only; the URL path is the path under the folder).
// Usage: mono UpdateServer.exe <folder> <port>   (runs until stopped, e.g. Ctrl+C)
using System;
using System.IO;
using System.Net;
using System.Threading;

public static class UpdateServer
{
    public static void Main(string[] args)
    {
        Start(args[0], int.Parse(args[1]));
        Console.WriteLine("Serving {0} at http://127.0.0.1:{1}/", Path.GetFullPath(args[0]), args[1]);
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(string folder, int port)
    {
        string root = Path.GetFullPath(folder);
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/')));
                if (file.StartsWith(root + Path.DirectorySeparatorChar) && File.Exists(file))
                {
                    byte[] body = File.ReadAllBytes(file);
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }) { IsBackground = true }.Start();
        return listener;
    }
}
