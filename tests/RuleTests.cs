// The rules the jobs rest on: card layout, lines/bingo/bonus, power-up effects, the JSON-RPC framing, log pages,
// notification texts and the balance check. Prize rules are read from the prize calls the game sends (Play.Sent).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class RuleCardLayout
{
    [Fact]
    public void GeneratedCardsKeepTheNinetyBallLayout()
    {
        // Cards are checked over 300 generations, so a layout rule that breaks only for some cards
        // is likely to be caught.
        for (var i = 0; i < 300; i++)
        {
            var numbers = Card.GenerateCard(null).Numbers;
            // Fifteen different values per card; a repeated number would lower the distinct count.
            Assert.Equal(15, numbers.Select(n => n.DozenNumber).Distinct().Count());
            // Each of rows 1 to 3 holds exactly five numbers.
            Assert.Equal(new[] { 5, 5, 5 }, Enumerable.Range(1, 3).Select(y => numbers.Count(n => n.Y == y)));
            // Every column from 1 to 9 is used at least once, and none outside that range.
            Assert.Equal(Enumerable.Range(1, 9), numbers.Select(n => n.X.Value).Distinct().OrderBy(x => x));
            foreach (var column in numbers.GroupBy(n => n.X.Value))
            {
                var x = column.Key;
                var down = column.OrderBy(n => n.Y).Select(n => n.DozenNumber.Value).ToList();
                // Column 1 takes 1 to 9, column 9 takes 80 to 90, and any other column x takes
                // (x-1)*10 to (x-1)*10+9; for x = 4 that is 30 to 39.
                Assert.All(down, v => Assert.InRange(v, x == 1 ? 1 : (x - 1) * 10, x == 9 ? 90 : (x - 1) * 10 + 9));
                // Within a column the numbers rise from the top row down.
                Assert.Equal(down.OrderBy(v => v), down);
            }
        }
    }
}

public class RuleLinesAndBonus
{
    [Fact]
    public void LineThenDoubleLineThenBingoEachPaidOnceWithTags()
    {
        using var game = Play.Ready();
        var (conan, card, control) = Play.OnScreen(game);
        // Marks every number in row y and reports each to OnNumberMarked, returning the prize
        // calls made while doing so.
        string[] Row(int y) => Play.Sent(() =>
        {
            foreach (var n in card.Numbers.Where(n => n.Y == y))
            {
                n.Marked = true;
                conan.OnNumberMarked(card, n, control);
            }
        });
        // The first full row sends two prize calls of 10 each.
        Assert.Equal(new[] { "3:10", "27:10" }, Row(1));
        // The second full row sends two different prize calls of 20 each.
        Assert.Equal(new[] { "2:20", "28:20" }, Row(2));
        Assert.Empty(Play.Sent(() => conan.OnNumberMarked(card, card.Numbers.First(n => n.Y == 2), control))); // not paid twice
        Assert.Equal(new[] { "26:50", "1:50" }, Row(3)); // the third line is the bingo, not a line
        // Rows 1 and 2 get a line tag in their first cell, while row 3 gets none because it counts
        // as the bingo.
        Assert.Equal(new[] { true, true, false }, new[] { 1, 2, 3 }.Select(y => game.Find($"/Scene/UI/Cards/Card1/Card(Clone)/R{y}C1/LineTag(Clone)") != null));
        // The three banners must appear in this order.
        Assert.Equal(new[] { "Line", "DoubleLine", "Bingo" }, Play.Banners(game, 3));
    }

    [Theory]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    public void OneNumberMarkedOnEveryCardPaysTheBonusOfThatMany(int cards)
    {
        using var game = Play.Ready();
        var conan = Play.Conan(game);
        var numbers = Card.GenerateCard(null).Numbers; // the same numbers on every card
        // Each card gets its own copies of the same numbers, so marking one card does not mark the
        // others, and Numbered gives each copy distinct Ids.
        conan.Cards = Enumerable.Range(0, cards).Select(i => Play.Numbered(new Card { Numbers = numbers.Select(n => new Number { DozenNumber = n.DozenNumber, X = n.X, Y = n.Y }).ToList() }, i)).ToList();
        // Only the calls from the last card are kept: that mark is the one that leaves the number
        // marked on every card.
        string[] last = null;
        foreach (var card in conan.Cards)
        {
            card.Numbers[0].Marked = true;
            // No card control is passed because these cards are never put on screen.
            last = Play.Sent(() => conan.OnNumberMarked(card, card.Numbers[0], null));
        }
        // The bonus prize id is 4 plus the card count, and the amount is 5 per card; for 3 cards
        // that is "7:15".
        Assert.Equal(new[] { (4 + cards) + ":" + 5 * cards }, last);
        Assert.Equal(new[] { "BonusX" + cards }, Play.Banners(game, 1));
    }
}

public class RulePowerUps
{
    /// <summary>
    /// With no power-ups the two calls are 5 and 1; round 9 doubles the first, round 18 doubles
    /// both, and card 10 quadruples the second. Round 18 with card 18 gives 20 and 4, so round and
    /// card multipliers compound.
    /// </summary>
    [Theory]
    [InlineData(null, null, 5, 1)]
    [InlineData(9, null, 10, 1)]
    [InlineData(18, null, 10, 2)]
    [InlineData(null, 10, 5, 4)]
    [InlineData(18, 18, 20, 4)]
    public void RoundAndCardMultipliersScaleTheNumbersXpAndLuck(int? round, int? onCard, int xp, int lucky)
    {
        using var game = Play.Ready();
        var card = Play.Numbered(Card.GenerateCard(null), 0);
        var number = card.Numbers[0];
        // The card's only prize sits on the marked number, so the second expected call is that
        // prize's default of 1 after scaling.
        card.Prizes = new List<Prize> { new Prize { PrizeId = 5, WalletId = 3, DefaultAmount = 1, Numbers = new List<int> { number.DozenNumber.Value } } };
        card.PowerUpId = onCard;
        game.Client.RoundPowerUpId = round;
        game.Client.UIInterfaceScript.Cards = new List<Card> { card };
        // The server's "marked" answer for the number's Id is fed straight in, with no socket
        // traffic.
        Assert.Equal(new[] { "4:" + xp, "5:" + lucky }, Play.Sent(() => game.Client.MarkResponse(0, new MarkResponse { Id = number.Id, Response = "marked" })));
    }

    /// <summary>
    /// Round 11 only shows a hint, round 25 only marks automatically, and round 9 does neither.
    /// </summary>
    [Theory]
    [InlineData(11, true, false)]
    [InlineData(25, false, true)]
    [InlineData(9, false, false)]
    public void RoundHintAndAutoMarkerActOnTheDrawnNumber(int round, bool hint, bool autoMarks)
    {
        using var game = Play.Ready();
        var (_, card, control) = Play.OnScreen(game);
        game.Client.RoundPowerUpId = round;
        game.Client.ServerState(new ServerCurrentState { ServerState = "running", RoundId = 1, Seconds = 0 });
        var n = card.Numbers[0];
        // The on-screen object is the card control's frame at the number's column and row.
        var number = control.FrameNumbers.First(f => f.X == n.X && f.Y == n.Y).NumberGameObject;
        // The ball arrives as two-digit text, so 7 is given as "07".
        var calls = Play.Calls(() => number.GetComponent<NumberButtonControl>().OnBallSorted(n.DozenNumber.Value.ToString("00")));
        // An automatic mark shows up as a new pending "mark" call that carries the number's Id.
        Assert.Equal(autoMarks, calls.Any(c => c.Method == "mark" && ((MarkRequest)c.Params[0]).NumberId == n.Id));
        // The hint is a particle system under the number that is playing; if there is no particle
        // system, that counts as no hint.
        Assert.Equal(hint, number.GetComponentInChildren<ParticleSystem>()?.isPlaying == true);
    }

    /// <summary>
    /// Power-ups 12, 13 and 14 give 1, 2 and 4 extra balls, and 24 gives the miner.
    /// </summary>
    [Theory]
    [InlineData(12, 1, false)]
    [InlineData(13, 2, false)]
    [InlineData(14, 4, false)]
    [InlineData(24, 0, true)]
    public void CardPowerUpGivesExtraBallsOrMinerAndTakingItBackClearsThem(int powerUp, int extraBalls, bool miner)
    {
        // No game is needed, because these values are read from the card alone.
        var card = new Card { PowerUpId = powerUp };
        Assert.Equal((extraBalls, miner), (card.ExtraBalls, card.Miner));
        // Clearing the power-up also leaves both multipliers at 1.
        card.PowerUpId = null;
        Assert.Equal((0, false, 1, 1), (card.ExtraBalls, card.Miner, card.XPMultiplier, card.LuckyMultiplier));
    }

    [Fact]
    public void MinerCardPaysForAnEmptyFrameClicked()
    {
        using var game = Play.Ready();
        var (_, card, control) = Play.OnScreen(game, 24);
        game.Run(0.1f);
        // An empty frame is one whose column and row hold no card number.
        var empty = control.FrameNumbers.First(f => !card.Numbers.Any(n => n.X == f.X && n.Y == f.Y));
        // Cells are named R{row}C{column} under the card's clone.
        var path = $"/Scene/UI/Cards/Card1/Card(Clone)/R{empty.Y}C{empty.X}/{empty.NumberGameObject.name}";
        // The click must be reported as handled and must send exactly one prize call, prize 24
        // with amount 5.
        Assert.Equal(new[] { "24:5" }, Play.Sent(() => Assert.StartsWith("clicked", game.Do("click " + path))));
    }

    [Fact]
    public void APowerUpMissingFromTheInventoryIsNotSpent()
    {
        using var game = Play.Ready();
        // The inventory arrives from the server, so the test waits for it before changing it.
        game.Until(() => game.Client.Inventory != null, 10, "inventory");
        game.Client.Inventory.RemoveAll(i => i.PrizeId == 10);
        // Using a power-up that is not in the inventory must put no call in the pending list.
        Assert.Empty(Play.Calls(() => game.Client.UsePowerUp(10, 2, 1, 1)));
    }
}

public class RuleJsonRpc
{
    [Fact]
    public void FramedAnswersCallsAndErrorsAreReadAndCallsAnsweredWithTheirJid()
    {
        // No server is started; this test plays the server on the port the game connects to.
        using var game = new Game(startServer: false);
        using var listener = new TcpListener(IPAddress.Loopback, BingoClientSocketConnectionManager.Instance.ListenPort);
        listener.Start();
        // The accept is left pending while the game's frames run, because the game only connects
        // from inside a frame.
        var accepted = listener.AcceptSocketAsync(); // a server that says nothing first: the game's frames go on
        // The wait runs on its own task with a 20000 ms cap, so a connect that blocks the frames
        // fails the test instead of hanging it.
        Assert.True(Task.Run(() => game.Until(() => accepted.IsCompleted, 10, "the game's connection")).Wait(20000), "the game froze in connect");
        using var server = new Peer(game, accepted.Result);
        var connect = server.Next("connect");
        Assert.Equal(100001L, (long)connect["params"][0]["fb_user_id"]);

        // an answer and a call in one write: the game waits, and answers the call with the call's jid
        server.Send(Answer(connect, "{'server_response':'wait','seconds':60}") + J("{'jsonrpc':'2.0','method':'registration','params':[],'jid':7}"));
        // The registration reply is the game's only message here that carries a result.
        var registration = server.Next(m => m["result"] != null);
        // The reply reuses jid 7 from the server's call.
        Assert.Equal((7, "100001", "João da Silva"), ((int)registration["jid"], (string)registration["result"]["service_user_id"], (string)registration["result"]["name"]));

        // a call split over two writes
        server.Split(J("{'jsonrpc':'2.0','method':'registration_ok','params':[],'jid':8}"), 20);
        // After registration_ok the game sends connect again; this answer sets the wallet 2 amount
        // and the level shown on screen.
        server.Send(Answer(server.Next("connect"), "{'server_response':'ok','session_id':'s1','wallets':[{'wallet_id':2,'amount':77}],'level':{'id':4,'xp':400,'name':'Terror do Bingo'},'server_state':{'server_state':'finishing','seconds':0}}"));
        game.Until(() => game.Text("/Scene/UI/Main/Gold/Amount") == "77", 20, "the connect answer");
        Assert.Equal("4", game.Text("/Scene/UI/Main/XP/Level"));
        Assert.DoesNotContain(game.Client.Netlog, l => l.StartsWith("Error Processing Request")); // "error" in a name is no error answer

        // an error answer is logged, and the answers after it are still read
        server.Send(J("{'jsonrpc':'2.0','error':{'code':-32000,'message':'fora do ar'},'jid':" + server.Next("server_status")["jid"] + "}"));
        game.Until(() => game.Client.Netlog.Any(l => l.StartsWith("error: message: fora do ar code: -32000")), 20, "the error");
        server.Send(Answer(server.Next("wallets"), "[{'wallet_id':2,'amount':99}]"));
        game.Until(() => game.Text("/Scene/UI/Main/Gold/Amount") == "99", 20, "the answer after the error");

    }

    /// <summary>
    /// Quotes are swapped so the JSON can be written inline, and every message is ended by a NUL
    /// byte.
    /// </summary>
    static string J(string json) => json.Replace('\'', '"') + "\0";

    /// <summary>
    /// An answer carries the jid of the call it answers.
    /// </summary>
    static string Answer(JObject call, string result) => J("{'jsonrpc':'2.0','result':" + result + ",'jid':" + call["jid"] + "}");

    // The server's side of the game's socket, read as the game's frames run.
    sealed class Peer : JobBFramed
    {
        readonly Game _game;

        public Peer(Game game, Socket socket) : base(socket) => _game = game;

        public JObject Next(string method) => Next(m => (string)m["method"] == method);

        public JObject Next(Func<JObject, bool> match)
        {
            JObject found = null;
            // found keeps what Take returned on the check that ended the wait.
            _game.Until(() => (found = Take(match)) != null, 10, "the game's message");
            return found;
        }

        // The message's bytes in two writes, cut after byte `at`, with frames run between them.
        public void Split(string text, int at)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            // at counts bytes, not characters, and the slice sends bytes 0 to at-1 first.
            Socket.Send(bytes[..at]);
            _game.Run(0.2f);
            Socket.Send(bytes[at..]);
        }
    }
}

public class RuleLogWindow
{
    [Fact]
    public void TwentyLinesAPageTurnedByTheScrollBar()
    {
        using var game = new Game(startServer: false);
        game.Run(0.1f);
        game.Client.ShowLogWindow();
        string Text() => game.Text("/Scene/UI/Log/Text");
        string Page(string slide) => game.Do("slide /Scene/UI/Log/Scroll " + slide) + "|" + game.Text("/Scene/UI/Log/Page");
        // Ten entries of two lines each make 20 lines, exactly one page.
        for (var i = 1; i <= 10; i++)
            game.Client.LogWindowScript.SetLogText($"L{i:00}"); // two lines each: the time and the text
        Assert.Equal("Page : [205db0]0001[-]/[205db0]0001[-]", game.Text("/Scene/UI/Log/Page"));
        for (var i = 11; i <= 15; i++)
            game.Client.LogWindowScript.SetLogText($"L{i:00}");
        // With 15 entries the view stays on page 1, which ends at L10; L11 begins page 2.
        Assert.True(Text().Contains("L10") && !Text().Contains("L11"));
        // A slide of 0.6 lands on page 2, which holds L11 to L15.
        Assert.Equal("slid to 0.6|Page : [205db0]0002[-]/[205db0]0002[-]", Page("0.6"));
        Assert.True(Text().Contains("L15") && !Text().Contains("L10"));
        Assert.Equal("slid to 0|Page : [205db0]0001[-]/[205db0]0002[-]", Page("0"));
        Assert.Equal("slid to 1|Page : [205db0]0002[-]/[205db0]0002[-]", Page("1")); // the end of the bar: the last page
    }
}

public class RuleNotificationTexts
{
    [Theory]
    [InlineData("greeting", 1, "diz", "parabéns")]
    [InlineData("greeting", 2, "diz", "bem vido(a)")]
    [InlineData("greeting", 3, "diz", "saudações")]
    [InlineData("prize", 1, "fez", "bingo")]
    [InlineData("prize", 2, "fez", "linha dupla")]
    [InlineData("prize", 3, "fez", "linha")]
    [InlineData("levelup", 7, "agora é level", "7")]
    [InlineData("on", 0, " -", "Conectou")]
    [InlineData("off", 0, " -", "Desconectou")]
    public void EachKindShowsItsPortugueseText(string kind, int id, string says, string what)
    {
        using var game = new Game(startServer: false);
        game.Run(0.1f);
        // Only the field matching the kind is set; all the others stay null.
        game.Client.NotificationQueueScript.AddToQueue(new NotificationItem
        {
            FBFriend = new FaceBookFriend { Id = "7", Name = "Ana" },
            BGreeting = kind == "greeting" ? new Greeting { GreetingId = id } : null,
            BPrize = kind == "prize" ? new BuzzPrize { PrizeId = id } : null,
            BLevelUp = kind == "levelup" ? new BuzzLevelUp { Level = id } : null,
            BUserOn = kind == "on" ? new UserOn() : null,
            BUserOff = kind == "off" ? new UserOff() : null
        });
        game.Run(0.1f);
        Assert.True(game.Shown("/Scene/UI/Notification"));
        // The message is the verb and the highlighted text in two colour-tagged parts, ending with
        // "!".
        Assert.Equal(("Ana", $"[000000]{says} [cc3333]{what}[-]![-]"), (game.Text("/Scene/UI/Notification/Name"), game.Text("/Scene/UI/Notification/Message")));
    }
}

public class RuleCheckBalance
{
    [Theory]
    [InlineData(1, 10, true)]
    [InlineData(1, 11, false)]
    [InlineData(7, 1, false)]
    public void EnoughPassesElseTheOutOfFundsWindowShows(int wallet, int amount, bool enough)
    {
        using var game = new Game().SignedIn();
        Assert.Equal(enough, game.Client.CheckBalance(wallet, amount));
        Assert.Equal(!enough, game.Shown("/Scene/UI/OutOfFunds"));
    }
}

// A signed-in game with the server's catalog; a card on screen; the prize calls an action makes ("prize:amount");
// the banners in turn.
file static class Play
{
    public static Game Ready()
    {
        // SignedIn starts the default server, and the game is only returned once the product
        // catalog has arrived.
        var game = new Game().SignedIn();
        game.Until(() => game.Client.ProductResponse != null, 10, "products");
        return game;
    }

    public static BingoEngine_Conan Conan(Game game) => game.Find("/Scene/MainCamera/GamePlay").GetComponent<BingoEngine_Conan>();

    public static Card Numbered(Card card, int index)
    {
        // Card Ids start at 9000, and number Ids are 100*(index+1)+i, so index 1, number 3 gets
        // 203.
        card.Id = 9000 + index;
        // The prize list starts empty, so only prizes a test adds can pay.
        card.Prizes = new List<Prize>();
        for (var i = 0; i < card.Numbers.Count; i++)
            card.Numbers[i].Id = 100 * (index + 1) + i;
        return card;
    }

    public static (BingoEngine_Conan, Card, CardControler) OnScreen(Game game, int? powerUp = null)
    {
        var conan = Conan(game);
        var card = Numbered(Card.GenerateCard(null), 0);
        card.PowerUpId = powerUp;
        conan.Cards = new List<Card> { card };
        // GenerateUICards builds the card's screen objects, and the control of the first one is
        // returned.
        conan.GenerateUICards();
        return (conan, card, conan.CardsGameObject[0].GetComponent<CardControler>());
    }

    // Answers are read only in a frame, so the calls an action makes (no frame run) are the new ones waiting.
    public static List<MethodType> Calls(Action action)
    {
        // Pending calls are keyed by id in RPCidDic.
        var waiting = BingoClientSocketConnectionManager.Instance.Connection.RPCidDic;
        // Keys are copied before the action, so only calls added by the action are returned,
        // ordered by key.
        var before = waiting.Keys.ToList();
        action();
        return waiting.Where(c => !before.Contains(c.Key)).OrderBy(c => c.Key).Select(c => c.Value).ToList();
    }

    public static string[] Sent(Action action) =>
        Calls(action).Where(c => c.Method == "prize").Select(c => (PrizeRequest)c.Params[0]).Select(p => $"{p.PrizeId}:{p.Amount:0.##}").ToArray();

    public static List<string> Banners(Game game, int count)
    {
        var names = new[] { "Line", "DoubleLine", "Bingo", "BonusX2", "BonusX3", "BonusX4" };
        var seen = new List<string>();
        game.Until(() =>
        {
            // A banner is recorded when it is shown and is not the last one recorded, so a banner
            // that stays up over several frames counts once.
            seen.AddRange(names.Where(n => game.Shown("/Scene/UI/Banners/" + n) && seen.LastOrDefault() != n));
            // The wait ends once count banners have been seen, with 60 as its limit.
            return seen.Count >= count;
        }, 60, "banners");
        return seen;
    }
}
