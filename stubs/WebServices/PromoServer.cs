// Replacement server standing in for the promo-news server (/progs/gamenews/) and the online time service (/timeservice).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

public sealed class PromoServer : IDisposable
{
    private const string NewsPrefix = "/progs/gamenews/";
    private readonly HttpListener listener = new HttpListener();
    private readonly string folder;
    private Thread loop;

    public PromoServer(int port, string folder)
    {
        this.folder = Path.GetFullPath(folder);
        BaseUrl = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(BaseUrl);
    }

    public string BaseUrl { get; }
    public string Folder => folder;

    public void Start()
    {
        listener.Start();
        loop = new Thread(Listen) { IsBackground = true, Name = "PromoServer" };
        loop.Start();
    }

    public void Stop()
    {
        if (listener.IsListening)
            listener.Stop();
        loop?.Join(2000);
        loop = null;
    }

    public void Dispose()
    {
        Stop();
        listener.Close();
    }

    private void Listen()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                return; // listener stopped
            }
            ThreadPool.QueueUserWorkItem(_ => Handle(context));
        }
    }

    private void Handle(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        HttpListenerResponse response = context.Response;
        int status = 404;
        try
        {
            string path = request.Url.AbsolutePath;
            byte[] body = null;
            string type = null;
            if (request.HttpMethod == "GET" && path == "/timeservice")
            {
                body = Encoding.UTF8.GetBytes(OsloTimeJson(DateTime.UtcNow));
                type = "application/json; charset=utf-8";
            }
            else if (request.HttpMethod == "GET" && path.StartsWith(NewsPrefix, StringComparison.Ordinal))
            {
                string file = ResolveFile(Uri.UnescapeDataString(path.Substring(NewsPrefix.Length)));
                if (file != null)
                {
                    body = File.ReadAllBytes(file);
                    type = ContentType(file);
                }
            }
            if (body == null)
            {
                body = Encoding.UTF8.GetBytes("Not found");
                type = "text/plain; charset=utf-8";
            }
            else
            {
                status = 200;
            }
            response.StatusCode = status;
            response.ContentType = type;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }
        catch (ObjectDisposedException)
        {
            status = 0; // the listener already answered and closed it (e.g. 411 for a POST without length)
        }
        catch (Exception e)
        {
            status = 500;
            Console.WriteLine("PromoServer error: " + e.Message);
            try { response.StatusCode = 500; } catch (InvalidOperationException) { }
        }
        finally
        {
            try { response.Close(); } catch (Exception) { }
        }
        Console.WriteLine(request.HttpMethod + " " + request.RawUrl + " -> " + status);
    }

    // A plain file in the folder, or null.
    private string ResolveFile(string name)
    {
        string full = Path.Combine(folder, name);
        return File.Exists(full) ? full : null;
    }

    private static string ContentType(string file)
    {
        return Path.GetExtension(file) == ".jpg" ? "image/jpeg" : "text/plain; charset=utf-8";
    }

    // The time service's answer for Oslo at the given instant: the local date and time of its first location.
    public static string OsloTimeJson(DateTime utcNow)
    {
        DateTime local = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utcNow, DateTimeKind.Utc), TimeZoneInfo.FindSystemTimeZoneById("Europe/Oslo"));
        var datetime = new { year = local.Year, month = local.Month, day = local.Day, hour = local.Hour, minute = local.Minute, second = local.Second };
        return JsonSerializer.Serialize(new { locations = new[] { new { time = new { datetime } } } });
    }
}
