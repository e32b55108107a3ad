// Replacement server standing in for the promo-news server and the online time service: command-line start.
using System;
using System.IO;
using System.Threading;

internal static class Program
{
    private const string Usage = "usage: WebServices [--port N] --folder DIR";

    private static int Main(string[] args)
    {
        int port = 8642;
        string folder = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else if (args[i] == "--folder") folder = args[i + 1];
            else { Console.Error.WriteLine(Usage); return 2; }
        }
        if (folder == null)
        {
            Console.Error.WriteLine(Usage);
            return 2;
        }
        if (!Directory.Exists(folder))
        {
            Console.Error.WriteLine("folder not found: " + folder);
            return 1;
        }
        using PromoServer server = new PromoServer(port, folder);
        server.Start();
        Console.WriteLine("Serving " + server.Folder + " at " + server.BaseUrl + " (Ctrl+C to stop)");
        ManualResetEventSlim stop = new ManualResetEventSlim();
        Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
        stop.Wait();
        return 0;
    }
}
