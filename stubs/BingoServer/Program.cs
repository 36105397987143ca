// Bingo server stand-in (a game's server is not rebuilt): `dotnet run --project stubs/BingoServer [--port N]
// [--listening S] [--finishing S] [--bingos N] [--ball-seconds S]`; runs until Ctrl+C or standard input closes.
using System;
using System.Globalization;
using System.Threading;

namespace BingoServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var options = new ServerOptions();
            for (var i = 0; i < args.Length; i++)
            {
                var value = i + 1 < args.Length ? args[i + 1] : null;
                double number;
                if (value == null || !double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    Console.Error.WriteLine("usage: BingoServer [--port N] [--listening S] [--finishing S] [--bingos N] [--ball-seconds S]");
                    return 2;
                }
                switch (args[i++])
                {
                    case "--port": options.Port = (int)number; break;
                    case "--listening": options.ListeningSeconds = number; break;
                    case "--finishing": options.FinishingSeconds = number; break;
                    case "--bingos": options.BingosPerRound = (int)number; break;
                    case "--ball-seconds": options.BallSeconds = number; break;
                    default:
                        Console.Error.WriteLine("unknown option " + args[i - 1]);
                        return 2;
                }
            }
            var server = new Server(options);
            var port = server.Start();
            Console.WriteLine("Bingo server stand-in listening on 127.0.0.1:" + port);
            var done = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                done.Set();
            };
            new Thread(() =>
            {
                while (Console.In.ReadLine() != null)
                {
                }
                done.Set();
            }) { IsBackground = true }.Start();
            done.WaitOne();
            server.Stop();
            Console.WriteLine("Bingo server stand-in stopped");
            return 0;
        }
    }
}
