// Test harness: the server stand-in on a free loopback port, the example's scene, and the engine stand-in's
// loop run in game time (frames of Step seconds, with a short real pause so the sockets keep up).
using System;
using System.IO;
using System.Linq;
using System.Threading;
using BingoServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One game per test. UnityHost, PlayerPrefs.FilePath, the Facebook user file and IAPPlugin are
/// static, so test parallelization is turned off for the assembly.
/// </summary>
public sealed class Game : IDisposable
{
    /// <summary>
    /// Game time per frame. Run(1.5f) is about 30 frames, and Until's default 120 s is about 2400.
    /// </summary>
    public const float Step = 0.05f;
    public readonly Server Server;
    public readonly GameObject Scene;
    /// <summary>
    /// A prefs file per game, so settings saved by one test never reach another. Dispose deletes
    /// it.
    /// </summary>
    readonly string _prefs = Path.Combine(Path.GetTempPath(), "bingo-prefs-" + Guid.NewGuid() + ".json");

    public Game(ServerOptions options = null, string facebookUserFile = null, bool startServer = true)
    {
        // Cleared first, so statics left by an earlier game are gone before the hooks below are
        // set.
        UnityHost.Reset();
        PlayerPrefs.FilePath = _prefs;
        Facebook.Unity.FB.UserDataFile = facebookUserFile ?? SampleUser;
        // Store purchases answer unpaid unless a test sets this after construction.
        IAPPlugin.AnswerPaid = false;
        Server = new Server(options ?? Options(ball: 0.05));
        // With no server, the scene still needs a port. A free one lets a test open its own
        // listener there.
        var port = startServer ? Server.Start() : FreePort();
        Scene = BingoScene.Build("127.0.0.1", port);
    }

    // The server stand-in on a free port, with short rounds.
    public static ServerOptions Options(double listening = 30, int bingos = 1, double ball = 1) =>
        new ServerOptions { Port = 0, ListeningSeconds = listening, FinishingSeconds = 1, BingosPerRound = bingos, BallSeconds = ball };

    /// <summary>
    /// CallerFilePath fixes the path at compile time, relative to this source file, not the working
    /// directory.
    /// </summary>
    public static string SampleUser => Path.Combine(Here(), "..", "stubs", "Facebook", "facebook-user.json");

    static string Here([System.Runtime.CompilerServices.CallerFilePath] string file = "") => Path.GetDirectoryName(file);

    public BingoClient Client => BingoClient.Instance;

    public GameObject Find(string path) => GameObject.Find(path);

    public string Text(string path) => Find(path).GetComponent<UILabel>().text;

    public bool Shown(string path) => Find(path).activeInHierarchy;

    public string Do(string command) => Commands.Execute(command);

    public void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += Step)
            Frame();
    }

    // Runs frames until the condition holds; fails after maxSeconds of game time.
    public void Until(Func<bool> condition, float maxSeconds = 120, string what = "condition")
    {
        // The condition is checked before each frame, so one that already holds costs no frame.
        for (float t = 0; t < maxSeconds; t += Step)
        {
            if (condition())
                return;
            Frame();
        }
        Assert.Fail("timed out waiting for " + what);
    }

    // Signs in and waits for the main screen with the wallets shown.
    public Game SignedIn()
    {
        Until(() => Shown("/Scene/UI/Main") && Client.Wallets != null, what: "main screen");
        return this;
    }

    void Frame()
    {
        UnityHost.Frame(Step);
        // Game time always advances by Step. The real pause only lets the socket and server
        // threads catch up.
        Thread.Sleep(2);
    }

    static int FreePort()
    {
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public void Dispose()
    {
        // The scene is quit before Reset clears it, and the client before the server stops.
        UnityHost.Quit();
        UnityHost.Reset();
        Server.Stop();
        File.Delete(_prefs);
    }
}
