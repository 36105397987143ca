// The start: builds the scene, runs the engine stand-in's frame loop in real time and carries out the commands typed
// on standard input on the main loop. Options: --server (127.0.0.1), --port (6969), --facebook-user FILE.
// The game's own logs go to standard error; the commands' answers to standard output.
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
    static volatile bool quit;

    public static int Main(string[] args)
    {
        string server = "127.0.0.1";
        int port = 6969;
        for (var i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--server": server = args[i + 1]; break;
                case "--port": port = int.Parse(args[i + 1]); break;
                case "--facebook-user": Facebook.Unity.FB.UserDataFile = Path.GetFullPath(args[i + 1]); break;
                default:
                    Console.Error.WriteLine("usage: example [--server IP] [--port N] [--facebook-user FILE]");
                    return 2;
            }
        }
        var output = Console.Out;
        Console.SetOut(Console.Error);
        BingoScene.Build(server, port);
        output.WriteLine(Commands.Help);
        new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null && line.Trim() != "quit")
            {
                var command = line.Trim();
                if (command.StartsWith("wait ") && double.TryParse(command.Substring(5), NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
                    Thread.Sleep(TimeSpan.FromSeconds(seconds));
                else if (command.Length > 0)
                    UnityHost.Post(() => output.WriteLine(Commands.Execute(command)));
            }
            UnityHost.Post(() => quit = true);
        }) { IsBackground = true }.Start();
        UnityHost.Run(() => !quit);
        return 0;
    }
}
