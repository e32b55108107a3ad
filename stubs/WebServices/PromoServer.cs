// Replacement server standing in for the promo-news server (/progs/gamenews/) and the online time service (/timeservice).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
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
        Port = port;
        this.folder = Path.GetFullPath(folder);
        BaseUrl = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(BaseUrl);
    }

    public int Port { get; }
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

    // Only plain file names directly inside the folder; anything that could leave it is refused.
    private string ResolveFile(string name)
    {
        if (name.Length == 0 || name.Contains('/') || name.Contains('\\') || name == "." || name == ".."
            || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            return null;
        string full = Path.GetFullPath(Path.Combine(folder, name));
        if (!string.Equals(Path.GetDirectoryName(full), folder.TrimEnd(Path.DirectorySeparatorChar), StringComparison.Ordinal))
            return null;
        return File.Exists(full) ? full : null;
    }

    private static string ContentType(string file)
    {
        switch (Path.GetExtension(file).ToLowerInvariant())
        {
            case ".txt": return "text/plain; charset=utf-8";
            case ".json": return "application/json; charset=utf-8";
            case ".jpg":
            case ".jpeg": return "image/jpeg";
            case ".png": return "image/png";
            default: return "application/octet-stream";
        }
    }

    // The time service's answer for Oslo at the given instant.
    public static string OsloTimeJson(DateTime utcNow)
    {
        TimeZoneInfo zone = TimeZoneInfo.FindSystemTimeZoneById("Europe/Oslo");
        DateTime utc = DateTime.SpecifyKind(utcNow, DateTimeKind.Utc);
        DateTime local = TimeZoneInfo.ConvertTimeFromUtc(utc, zone);
        // Asked of the UTC instant, so the repeated hour in October is told apart.
        bool dst = zone.IsDaylightSavingTime(utc);
        TimeSpan total = zone.GetUtcOffset(utc);
        int totalSecs = (int)total.TotalSeconds;
        int baseSecs = (int)zone.BaseUtcOffset.TotalSeconds;
        string offset = (total < TimeSpan.Zero ? "-" : "+") + Math.Abs(total.Hours) + ":" + Math.Abs(total.Minutes).ToString("00");

        using MemoryStream stream = new MemoryStream();
        using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
        {
            w.WriteStartObject();
            w.WriteNumber("version", 2);
            w.WriteStartObject("info");
            w.WriteString("version", "2");
            w.WriteStartObject("billing");
            w.WriteNumber("required", 0);
            w.WriteEndObject();
            w.WriteEndObject();
            w.WriteStartArray("locations");
            w.WriteStartObject();
            w.WriteString("id", "187");
            w.WriteStartObject("geo");
            w.WriteString("name", "Oslo");
            w.WriteStartObject("country");
            w.WriteString("id", "no");
            w.WriteString("name", "Norway");
            w.WriteEndObject();
            w.WriteEndObject();
            w.WriteStartObject("time");
            w.WriteString("iso", local.ToString("yyyy-MM-dd'T'HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
            w.WriteStartObject("datetime");
            w.WriteNumber("year", local.Year);
            w.WriteNumber("month", local.Month);
            w.WriteNumber("day", local.Day);
            w.WriteNumber("hour", local.Hour);
            w.WriteNumber("minute", local.Minute);
            w.WriteNumber("second", local.Second);
            w.WriteEndObject();
            w.WriteStartObject("timezone");
            w.WriteString("offset", offset);
            w.WriteString("zoneabb", dst ? "CEST" : "CET");
            w.WriteString("zonename", dst ? "Central European Summer Time" : "Central European Time");
            w.WriteNumber("zoneoffset", baseSecs);
            w.WriteNumber("zonedst", totalSecs - baseSecs);
            w.WriteNumber("totaloffset", totalSecs);
            w.WriteEndObject();
            w.WriteEndObject();
            w.WriteEndObject();
            w.WriteEndArray();
            w.WriteEndObject();
        }
        return Encoding.UTF8.GetString(stream.ToArray());
    }
}
