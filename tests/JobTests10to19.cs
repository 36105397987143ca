// Jobs 10-19 of PLAN.md through the example's scene, the player's commands and the server stand-in; another player
// is a plain TCP client on the real wire (Wire). Paths below are under /Scene/UI/ (B.T text, B.S shown, B.Click).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using LitJson;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class JobBNotifications
{
    [Fact]
    public void FriendsNewsShowInTurnWithNameAndTextAndLikeGreetsBack()
    {
        using var game = new Game().SignedIn();
        // Each Wire is a second game on its own TCP connection. Its connect, prize and greeting
        // calls are what the signed-in game is expected to report, in this order, as
        // notifications.
        var maria = new Wire("100002", "Maria Souza");
        // Prize 3 is paid on the first card the other player just bought. Prize 26 with an amount
        // of 200 carries no card and lifts that player to level 3, which gives the level
        // notification.
        maria.Prize(3, maria.Buy(1)[0]);
        maria.Prize(26, null, 200);
        maria.Call("buzz_greeting", new BuzzGreeting { SessionId = maria.Session, FbUserId = "100001", GreetingId = 1 });
        // close: false leaves every notification open, so the panel has to move on to the next one
        // by itself. The last one, the greeting, stays on screen for the Like click below.
        Assert.Equal(new[] { "- Conectou!", "fez linha!", "agora é level 3!", "diz parabéns!" }.Select(t => "Maria Souza: " + t), B.Notes(game, 4, close: false));
        game.Click("Notification/Like");
        // Wire.Next polls in real time and runs no game frames, so the Like click must already
        // have sent the answer. It comes back as a "greeting" with greeting id 3, while the
        // greeting that arrived carried id 1.
        var greeting = maria.Next(m => (string)m["method"] == "greeting")["params"][0];
        Assert.Equal(("João da Silva", 3), ((string)greeting["from"], (int)greeting["greeting_id"]));
        // Closing the other player's socket is what produces the disconnect notification read
        // next. With a count of 1, Notes never clicks Close.
        maria.Dispose();
        Assert.Equal(new[] { "Maria Souza: - Desconectou!" }, B.Notes(game, 1));
    }
}

public class JobBLevelUp
{
    [Fact]
    public void XpPastTheLevelShowsBannerSoundFireworksAndLevel()
    {
        using var game = new Game().SignedIn();
        game.Client.UIInterfaceScript.SoundEffectsScript.FireWork = null; // so the level-up sound is the last one heard
        // This connection signs in with the game's own user id, so the XP prize below is credited
        // to the game's own wallet and triggers its level-up.
        using var sameUser = new Wire("100001", "João da Silva");
        sameUser.Prize(26, null, 200);
        game.Until(() => game.S("Banners/LevelUp"), what: "level-up banner");
        Assert.Equal("LevelUp", AudioSource.LastClip.name);
        // The level label and fireworks are checked a few frames after the banner first shows, not
        // on the same frame.
        game.Run(0.3f);
        Assert.Equal("3", game.T("Banners/LevelUp/Level"));
        Assert.True(game.Find("/Scene/UI/FireWorks").transform.childCount > 0);
        // The main screen's level label is polled separately, because it is not required to change
        // on the same frame as the banner.
        game.Until(() => game.T("Main/XP/Level") == "3", what: "level label");
    }
}

public class JobBConnectBonus
{
    [Fact]
    public void DailyBonusFliesIntoGoldAndFidelityShowsDaysToGo()
    {
        using var game = new Game().SignedIn();
        // The banner's amount text is read while it is shown and checked at the end, since the
        // banner later gives way to the fidelity banner.
        game.Until(() => game.S("Banners/DailyBonus"), what: "daily banner");
        var amount = game.T("Banners/DailyBonus/Amount");
        // Until returns on the first frame where both hold, so this proves that, within 3 s, gold
        // still reads 100 while the daily banner is up. The credit waits for the coin.
        game.Until(() => game.T("Main/Gold/Amount") == "100" && game.S("Banners/DailyBonus"), 3, "the bonus held back");
        // The +10 coin is a clone under the gold counter. Gold only reaches 110 (100 + 10) after
        // it appears.
        game.Until(() => game.Find("/Scene/UI/Main/Gold/PrizeReward(Clone)") != null, what: "coin");
        Assert.Equal("+10", game.T("Main/Gold/PrizeReward(Clone)/Label"));
        game.Until(() => game.T("Main/Gold/Amount") == "110", what: "gold credited");
        game.Until(() => game.S("Banners/FidelityBonus"), what: "fidelity banner");
        game.Run(0.5f);
        // Each DayN sprite's fill is read: a full fill counts as a day still to go.
        float Fill(int day) => game.Find("/Scene/UI/Banners/FidelityBonus/Day" + day).GetComponent<UISprite>().fillAmount;
        Assert.True(Fill(1) < 1f && Fill(2) == 1f); // two days to go
        Assert.Equal("10", game.T("Main/Platinum/Amount"));
        Assert.Equal("10 de ouro.", amount);
    }
}

public class JobBBingosToGo
{
    [Fact]
    public void OtherPlayersBingosCountDownTheRound()
    {
        // Listening lasts 3 s and a round needs 3 bingos, so the countdown label counts bingos
        // down from 3.
        using var game = new Game(Game.Options(3, bingos: 3)).SignedIn();
        using var maria = new Wire("100002", "Maria Souza");
        // Both cards are bought before the round runs, so each can later be paid a prize 1 (a
        // bingo) during that round.
        var cards = maria.Buy(2);
        game.Until(() => game.Client.ServerCurrentState.ServerState == "running", what: "the round running");
        game.Run(1.5f); // the start countdown ends
        // One bingo by the other player takes the count from 3 to 2. The label keeps its colour
        // codes and switches to the singular form at 1.
        maria.Prize(1, cards[0]);
        game.Until(() => game.T("CountDown/Label") == "Próxima rodada começa em: [ffff00]2 bingos[-]" && game.S("CountDown"), 20, "2 bingos");
        maria.Prize(1, cards[1]);
        game.Until(() => game.T("CountDown/Label") == "Próxima rodada começa em: [ffff00]1 bingo[-]", 20, "1 bingo");
    }
}

public class JobBSettings
{
    [Fact]
    public void FourSlidersAreSavedAppliedAndPlayTheSample()
    {
        using var game = new Game().SignedIn();
        game.Click("Main/Config");
        // A short run of frames lets the config panel open before the sliders are moved.
        game.Run(0.1f);
        // The console's slide command sets a slider's value by path and answers with text starting
        // "slid". Any other answer fails the assertion.
        foreach (var (slider, value) in new[] { ("Music", "0.3"), ("Voice", "0.4"), ("Effects", "0.5"), ("Interface", "0.6") })
            Assert.StartsWith("slid", game.Do($"slide /Scene/UI/Config/{slider} {value}"));
        // Interface is the last slider moved, so the last clip played is its sample, at that
        // slider's volume of 0.6.
        Assert.Equal(("Example", 0.6f), (AudioSource.LastClip.name, AudioSource.LastVolume));
        Assert.Equal(0.3f, game.Find("/Scene/MainCamera/Music").GetComponent<AudioSource>().volume);
        Assert.Equal((0.4f, 0.5f, 0.6f), (game.Client.SoundVoiceVolume, game.Client.SoundEffectVolume, game.Client.SoundUserInterfaceVolume));
        // The saved preference keys differ from the slider names: Effects is stored under
        // "SoundEffectVolume" and Interface under "SoundUserInterfaceVolume".
        var saved = JObject.Parse(File.ReadAllText(PlayerPrefs.FilePath));
        Assert.Equal(new[] { 0.3f, 0.4f, 0.5f, 0.6f }, new[] { "Music", "Voice", "Effect", "UserInterface" }.Select(k => (float)saved["Sound" + k + "Volume"]));
        game.Click("Config/Close");
        // The panel is closed and opened again so the slider's value comes from what was saved,
        // not from the slide just made.
        game.Click("Main/Config");
        Assert.Equal(0.3f, game.Find("/Scene/UI/Config/Music").GetComponent<UISlider>().value);
    }
}

public class JobBHelpTipsWaitAndLog
{
    [Fact]
    public void HelpStepsLogWaitPanelOutOfFundsOkAndTips()
    {
        // A 2 s listening phase makes it likely that a round is already running when cards are
        // chosen further down, so WaitNewRound is offered instead of Confirm.
        using var game = new Game(Game.Options(2)).SignedIn();
        game.Click("Main/Help");
        Assert.True(game.S("Help/Step1") && !game.S("Help/Step2"));
        game.Click("Help/Step1/Next");
        Assert.True(game.S("Help/Step2") && !game.S("Help/Step1"));
        game.Click("Help/Close");
        Assert.False(game.S("Help"));

        game.Click("Main/Log");
        // A reconnect wait is logged during the normal sign-in, so the log is never empty here. It
        // fits on one page, shown as 0001 of 0001 between colour codes.
        Assert.Contains("waiting to reconnect: 5 secs", game.T("Log/Text"));
        Assert.Equal("Page : [205db0]0001[-]/[205db0]0001[-]", game.T("Log/Page"));
        game.Click("Log/Close");

        var wait = game.Find("/Scene/UI/Wait").GetComponent<WhileWait>(); // the game has no caller of its own
        // Show and Hide are called directly on the component. Hiding takes frames, so the panel is
        // polled until it is gone rather than checked at once.
        wait.Show();
        Assert.True(game.S("Wait/Label"));
        wait.Hide();
        game.Until(() => !game.S("Wait"), 20, "wait panel hidden");

        // The test expects this balance check to bring up the out-of-funds panel, whose Ok button
        // then closes it.
        game.Client.CheckBalance(1, 1000);
        game.Click("OutOfFunds/Ok");
        Assert.False(game.S("OutOfFunds"));

        game.Until(() => game.S("BuyCard/Step1/Quantity1"), what: "buy screen");
        game.Click("BuyCard/Step1/Quantity1");
        game.Until(() => game.S(B.Tabs + "WaitNewRound"), what: "the round running");
        // WaitNewRound stands in for Confirm while a round runs. Clicking it shows one of the
        // three tip sprites.
        game.Click(B.Tabs + "WaitNewRound");
        Assert.True(game.S("BuyCard/Step2/Tips"));
        Assert.Contains(game.Find("/Scene/UI/BuyCard/Step2/Tips").GetComponent<UISprite>().spriteName, new[] { "Dica01", "Dica02", "Dica03" });
    }
}

public class JobBMessageWindows
{
    [Fact]
    public void ConnectionErrorButtonsAndEventsShowAndCloseMessages()
    {
        // With no server, the game stays on the connection-wait screen, whose Ok and Cancel
        // buttons each open a message window.
        using var game = new Game(startServer: false);
        game.Run(1f);
        const string window = "Messages/MessageWindow(Clone)";
        // The window is a clone that fades in. Ok is clicked only once its panel alpha reaches 1,
        // and the clone is then expected to be destroyed, so each pass starts with no window on
        // screen.
        void OpenThenOk()
        {
            game.Until(() => game.Find("/Scene/UI/" + window).GetComponent<UIPanel>().alpha == 1f, 20, "window faded in");
            game.Click(window + "/Ok");
            game.Until(() => game.Find("/Scene/UI/" + window) == null, 20, "window closed");
        }
        foreach (var button in new[] { "OK", "Cancel" })
        {
            // The OK button's child object is named "Ok", while Cancel keeps its own name.
            game.Click("WaitForConnection/" + (button == "OK" ? "Ok" : button));
            Assert.Equal(("Confirmação de Evento", $"Botão {button} no Erro de Connexão Clicado"), (game.T(window + "/Title"), game.T(window + "/Message")));
            OpenThenOk();
        }
        // The dictionary maps the Ok button to the name of a method. Here that method opens the
        // log window, which the assertion after OpenThenOk checks.
        game.Client.DragWindowScript.ShowMessage("Aviso", "Ver o registro?", new Dictionary<string, string> { { "ok", "ShowLogWindow" } });
        OpenThenOk();
        Assert.True(game.S("Log"));
    }
}

public class JobBRankingAndGifts
{
    [Fact]
    public void RankingTopNAndGiftCreditsTheFriend()
    {
        using var game = new Game().SignedIn();
        using var maria = new Wire("100002", "Maria Souza");
        maria.Prize(26, null, 200); // level 3: first in the ranking
        // Ranking lines read "id - level - name", so a top of 1 returns only the level-3 player. A
        // top of 5 also lists the signed-in user at level 1.
        Assert.Equal(new[] { "100002 - 3 - Maria Souza" }, Ranking(game, 1));
        Assert.Equal(new[] { "100002 - 3 - Maria Souza", "100001 - 1 - João da Silva" }, Ranking(game, 5));
        game.Client.SendGift("100002", 19, 5);
        // The gift of 5 is checked from the receiving side: the other player's wallet 2 is read
        // over its own connection until it shows 115.
        game.Until(() => (decimal)maria.Call("wallets", new Session { SessionId = maria.Session }).First(w => (int)w["wallet_id"] == 2)["amount"] == 115m, 20, "gift");
        game.Client.SendGift("100009", 19, 5); // not a player: refused
        game.Until(() => game.Client.Netlog.Any(l => l.Contains("amigo não registrado")), 20, "refusal");
    }

    // What the game prints of the ranking (all it does with it).
    static string[] Ranking(Game game, int top)
    {
        // The game prints the ranking to the console, so Console.Out is swapped for a synchronized
        // writer around a StringWriter while the request is answered.
        var (before, printed) = (Console.Out, new StringWriter());
        Console.SetOut(TextWriter.Synchronized(printed));
        try
        {
            game.Client.Ranking(top);
            // The "ranking response" text marks the answer as fully printed. Until throws on
            // timeout, and finally still puts the console back.
            game.Until(() => printed.ToString().Contains("ranking response"), 20, "ranking");
            // Lines are trimmed so any carriage returns go, and only those matching "digits -
            // digits - " are kept as ranking rows.
            return printed.ToString().Split('\n').Select(l => l.Trim()).Where(l => Regex.IsMatch(l, @"^\d+ - \d+ - ")).ToArray();
        }
        finally { Console.SetOut(before); }
    }
}

public class JobBTestArea
{
    [Fact]
    public void EachTestAreaCallShowsItsFakeEvent()
    {
        using var game = new Game().SignedIn();
        // The console's call command runs a method on the GamePlay object by name. The names are
        // used exactly as the game spells them.
        string Call(string method) => game.Do("call /Scene/MainCamera/GamePlay " + method);
        Call("FakeConnectResponse");
        // A string from the canned connect answer shows up in the network log once that answer has
        // been processed.
        game.Until(() => game.Client.Netlog.Any(l => l.StartsWith("Processing") && l.Contains("542345234545aAsf")), 20, "fake answer read");
        Assert.Equal("10", game.T("Main/Platinum/Amount")); // its call (jid 1) was answered long ago: wallets kept

        Call("FakeListening");
        // FakeListening updates the countdown at once: the label is read without running any
        // frames.
        Assert.Equal("A rodada começa em: [ffff00]30 segundos[-]", game.T("CountDown/Label"));
        game.Until(() => game.S("BuyCard/Step1/Quantity1"), what: "buy screen");
        game.Click("BuyCard/Step1/Quantity1");
        game.Until(() => game.S(B.Tabs + "Confirm"), what: "confirm");
        // FakeRunnig swaps Confirm for WaitNewRound within the call itself. FakeFinishing, after
        // 1.5 s, brings the buy screen back and hides the round.
        Call("FakeRunnig");
        Assert.True(game.S(B.Tabs + "WaitNewRound") && !game.S(B.Tabs + "Confirm"));
        Call("FakeFinishing");
        game.Run(1.5f);
        Assert.True(game.S("BuyCard") && !game.S("Round"));
        Call("FakeListening");
        Assert.True(game.S(B.Tabs + "Confirm"));
        // Selecting the round slot makes the next power-up click attach to the round rather than
        // to a card.
        game.Click(B.Tabs + "Slots/Round/Background/Tab");
        game.Click(B.Tabs + "PowerUps/HintNumber"); // on the round

        Call("FakeBuzzPrizeResponse");
        Call("FakeBuzzLevelUpResponse");
        Call("FakeGreetingResponse");
        // The three fake calls produce seven notifications, read in this order. Notes closes each
        // one except the last.
        Assert.Equal(new[] { "fez bingo!", "fez linha dupla!", "fez linha!", "agora é level 21!", "diz parabéns!", "diz bem vido(a)!", "diz saudações!" }.Select(t => "TestUser: " + t),
            B.Notes(game, 7));

        game.Click("Main/StoreGold");
        game.Until(() => game.T("Store/Step1/200gold/Price").StartsWith("US$"), 20, "store prices");
        // The store prices must be loaded first. With AnswerPaid left false by Game, the purchase
        // ends in the not-completed message.
        Call("iOSStoreBuy");
        game.Until(() => game.S("StoreWindow"), 20, "store window");
        Assert.StartsWith("Compra não realizada", game.T("StoreWindow/Label"));
        Call("iOSStorePluginTest");
        Assert.Equal("A rodada começa em: [ffff00]30 segundos[-]", game.T("CountDown/Label")); // the native plug-in's callback
        game.Until(() => !game.S("StoreWindow"), 20, "catalog loaded");

        Call("FakeBuySuccess"); // the round's power-up is confirmed: a click no longer takes it back
        var copy = B.Tabs + "Slots/Round/Background/PowerUp/HintNumber(Clone)";
        // After FakeBuySuccess, clicking the round's power-up copy leaves it in place, where
        // before it would have been taken back.
        game.Click(copy);
        game.Run(0.1f);
        Assert.True(game.S(copy));
    }
}

public class JobBBallEngine
{
    [Fact]
    public void DroppedBallsPileUpAndDrawnBallsSpinThenDissolve()
    {
        // A 3 s listening phase and 0.2 s ball setting. Waits of up to 600 s of game time leave
        // room for a whole round to pass before balls are drawn.
        using var game = new Game(Game.Options(3, ball: 0.2)).SignedIn();
        var tray = game.Find("/Scene/MainCamera/Tray").transform;
        var drawn = game.Find("/Scene/MainCamera/Drawn").transform;
        game.Until(() => game.S("BuyCard/Step1/Quantity1") && game.Client.ProductResponse != null, what: "buy screen");
        game.Click("BuyCard/Step1/Quantity1");
        // The Confirm button sits under the Full tabs when those are shown, and under the Empty
        // step's tabs otherwise.
        game.Click(game.S(B.Tabs) ? B.Tabs + "Confirm" : "BuyCard/Step2/Empty/Tabs/Confirm");
        game.Until(() => drawn.childCount > 0, 600, "a ball drawn");
        var ball = drawn.GetChild(0).gameObject;
        Assert.True(ball.activeInHierarchy && ball.GetComponent<SpinBalls>() != null);
        game.Until(() => tray.childCount >= 2, 600, "balls dropped");
        // The first two balls in the tray are clones whose names are "Ball" followed by two
        // digits.
        Assert.All(Enumerable.Range(0, 2), i => Assert.Matches(@"^Ball\d\d\(Clone\)$", tray.GetChild(i).gameObject.name));
        Assert.Equal(tray.GetChild(0).GetComponent<BallScript>().BallNumber, ball.GetComponent<BallScript>().BallNumber); // the first step
        // The drawn ball dissolves by being deactivated, so activeSelf is polled for up to 10 s of
        // game time.
        game.Until(() => !ball.activeSelf, 10, "dissolved");
    }
}

public class JobBSetFaceBookUser
{
    [Fact]
    public void ThePagesUserBecomesTheGamesOwnAndAnEmptyOneChangesNothing()
    {
        using var game = new Game().SignedIn();
        // The JSON argument's gender "female" is stored as "f" and its dob of "1990" as an empty
        // string, as the assertion below shows.
        game.Do("call /Scene/MainCamera/GamePlay SetFaceBookUser {\"service_user_id\":\"100002\",\"name\":\"Maria Souza\",\"gender\":\"female\",\"dob\":\"1990\"}");
        // An empty argument leaves the user set by the call above unchanged.
        game.Client.SetFaceBookUser("");
        var data = BingoClientFacebookHandler.Instance.FacebookData;
        Assert.Equal(("100002", "Maria Souza", "f", ""), (data.ServiceUserId, data.Name, data.Gender, data.Dob));
        using var maria = new Wire("100002", "Maria Souza");
        using var pedro = new Wire("100003", "Pedro Oliveira");
        Assert.Equal(new[] { "Pedro Oliveira: - Conectou!" }, B.Notes(game, 1)); // Maria is the game's own user now
        Assert.True(game.S("Main"));
    }
}

file static class B
{
    /// <summary>
    /// Ends in '/', so callers append a child name. S trims the slash so the Tabs object itself can
    /// be tested.
    /// </summary>
    public const string Tabs = "BuyCard/Step2/Full/Tabs/";

    public static string T(this Game game, string path) => game.Text("/Scene/UI/" + path);

    public static bool S(this Game game, string path) => game.Shown("/Scene/UI/" + path.TrimEnd('/'));

    /// <summary>
    /// Goes through JobA.Click, so a console reply other than "clicked &lt;path&gt;" fails the
    /// test.
    /// </summary>
    public static void Click(this Game game, string path) => JobA.Click(game, "/Scene/UI/" + path);

    // What the notification panel shows next, in turn (colour codes left out), each closed by its Close button if asked.
    public static List<string> Notes(Game game, int count, bool close = true)
    {
        // Null while the panel is hidden. Colour codes such as [ffff00] and [-] are removed, so
        // "X: [ffff00]fez linha![-]" becomes "X: fez linha!".
        string Current() => game.S("Notification") ? game.T("Notification/Name") + ": " + Regex.Replace(game.T("Notification/Message"), @"\[([0-9a-f]{6}|-)\]", "").Trim() : null;
        var seen = new List<string>();
        var last = Current(); // one still on screen is not news
        game.Until(() =>
        {
            var text = Current();
            // Only a change of text counts as news, and nothing is added once count is reached.
            if (text != null && text != last && seen.Count < count)
            {
                seen.Add(text);
                // Close is skipped for the last one counted, so it stays on screen for the caller.
                if (close && seen.Count < count)
                    game.Click("Notification/Close");
            }
            // last also takes null while the panel is hidden, so the same text shown again after
            // the panel hides counts as new.
            last = text;
            return seen.Count >= count;
        }, 120, "notifications");
        return seen;
    }
}

// JSON-RPC messages on a socket, framed as the game frames them (UTF-8 JSON + a zero byte), read on a thread.
class JobBFramed : IDisposable
{
    public readonly Socket Socket;
    /// <summary>
    /// Filled by the reader thread and emptied by Take. Both use it only under lock.
    /// </summary>
    readonly List<JObject> _got = new List<JObject>();

    public JobBFramed(Socket socket)
    {
        Socket = socket;
        // A background thread, so it never keeps the test process alive after the socket is
        // closed.
        new Thread(Read) { IsBackground = true }.Start();
    }

    // The first message read that matches (taken), or null.
    public JObject Take(Func<JObject, bool> match)
    {
        // The first matching message is removed as it is returned, so no message is taken twice.
        // Messages that do not match stay for later calls.
        lock (_got)
            return _got.FirstOrDefault(match) is JObject found && _got.Remove(found) ? found : null;
    }

    /// <summary>
    /// Sends the text as it is. The caller has to append the zero byte that ends a message, as
    /// Wire.Send does.
    /// </summary>
    public void Send(string text) => Socket.Send(Encoding.UTF8.GetBytes(text));

    void Read()
    {
        // pending keeps bytes across receives, because a message can span reads and one read can
        // hold several messages.
        var (pending, buffer) = (new List<byte>(), new byte[4096]);
        try
        {
            // Receive returns 0 when the peer closes, which ends the loop. Each zero byte ends a
            // message: its bytes are parsed and removed along with the zero. For example, reading
            // "{a}\0{b" parses {a} and keeps "{b" until the rest arrives.
            for (int read; (read = Socket.Receive(buffer)) > 0;)
                for (pending.AddRange(buffer.Take(read)); pending.IndexOf(0) is var end && end >= 0; pending.RemoveRange(0, end + 1))
                    lock (_got)
                        _got.Add(JObject.Parse(Encoding.UTF8.GetString(pending.GetRange(0, end).ToArray())));
        }
        catch (Exception) { } // closed
    }

    /// <summary>
    /// Closing the socket makes the reader's Receive throw, which the catch swallows, and the
    /// thread ends.
    /// </summary>
    public void Dispose() => Socket.Close();
}

// Another player's game on the real wire.
sealed class Wire : IDisposable
{
    /// <summary>
    /// Connects at construction to the port the game's connection manager dials, which is the
    /// server the Game started.
    /// </summary>
    readonly JobBFramed _wire = new JobBFramed(new TcpClient("127.0.0.1", BingoClientSocketConnectionManager.Instance.ListenPort).Client);
    /// <summary>
    /// Pre-incremented in Call, so the first request uses id 1001.
    /// </summary>
    int _jid = 1000;
    public readonly string Session;

    public Wire(string fbId, string name)
    {
        var request = new ConnectionRequest { FbUserId = long.Parse(fbId), UserAgent = "wire" };
        var answer = Call("connect", request);
        // "wait" means the user is unknown. The server then sends a registration request, answered
        // with id 0 and the user's data. After registration_ok, connect is sent again to obtain a
        // session.
        if ((string)answer["server_response"] == "wait")
        {
            Next(m => (string)m["method"] == "registration");
            Send(new JsonResponse<object> { Jsonrpc = "2.0", Id = 0, Result = new FacebookUserData { ServiceUserId = fbId, Name = name } });
            Next(m => (string)m["method"] == "registration_ok");
            answer = Call("connect", request);
        }
        Session = (string)answer["session_id"];
    }

    // The answer's result (or error).
    public JToken Call(string method, object param)
    {
        var jid = ++_jid;
        Send(new JsonRequest<object> { Method = method, Params = new[] { param }, Id = jid });
        // An answer is told apart from server-initiated messages by having no method, and is
        // matched to its request by a jid equal to the id sent.
        var answer = Next(m => m["method"] == null && (int?)m["jid"] == jid);
        // Returns the result token, or the error token when there is no result. It is null only if
        // the answer carries neither.
        return answer["result"] ?? answer["error"];
    }

    /// <summary>
    /// Generates count cards, buys them from wallet 2 and returns the ids the server gave them, in
    /// the answer's order.
    /// </summary>
    public int[] Buy(int count) =>
        Call("buy", new BuyRequest { SessionId = Session, WalletId = 2, Cards = Enumerable.Range(0, count).Select(_ => Card.GenerateCard(null)).ToList() })["cards"]
            .Select(c => (int)c["id"]).ToArray();

    /// <summary>
    /// A null cardId is for prizes not tied to a card. Any prize status other than "reward" fails
    /// the test.
    /// </summary>
    public void Prize(int prizeId, int? cardId, decimal? amount = null) =>
        Assert.Equal("reward", (string)Call("prize", new PrizeRequest { SessionId = Session, PrizeId = prizeId, CardId = cardId, Amount = amount })["prize_status"]);

    public JObject Next(Func<JObject, bool> match)
    {
        // Polls every 5 ms for up to 5 s of real time. No game frames run meanwhile, so the game
        // only answers if it does so off its own frame loop.
        for (var end = DateTime.UtcNow.AddSeconds(5); DateTime.UtcNow < end; Thread.Sleep(5))
            if (_wire.Take(match) is JObject found)
                return found;
        throw new TimeoutException("wire: no such message");
    }

    /// <summary>
    /// The zero byte terminates the message, the same framing the reader splits on.
    /// </summary>
    void Send(object message) => _wire.Send(JsonMapper.ToJson(message) + "\0");

    public void Dispose() => _wire.Dispose();
}
