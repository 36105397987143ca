// Jobs 1-9 of the plan, each through the example's scene, a player's clicks and the server stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BingoServer;
using UnityEngine;
using Xunit;

static class JobA
{
    /// <summary>
    /// Absolute paths of the buy screen, its tab row and the gold label. Tabs is the same row
    /// B.Tabs names relative to /Scene/UI/.
    /// </summary>
    public const string Buy = "/Scene/UI/BuyCard/", Tabs = Buy + "Step2/Full/Tabs/", Gold = "/Scene/UI/Main/Gold/Amount";
    public const string Summary = "/Scene/UI/Banners/RoundSummary";

    // Signed in, the daily and fidelity banners gone (their coin in the gold wallet), the buy screen with its prices,
    // and the number of cards chosen; scene, if given, changes the scene before sign-in.
    public static Game ReadyToBuy(ServerOptions options, int cards, Action<Game> scene = null)
    {
        var game = new Game(options);
        scene?.Invoke(game);
        game.SignedIn();
        // Gold reads 110 here: 100 plus the 10 of the daily bonus, whose coin must have landed.
        // The first price must also be filled in before a quantity is picked.
        game.Until(() => game.Shown(Buy + "Step1") && game.Text(Buy + "Step1/Price1") != "" && game.Text(Gold) == "110"
                         && !game.Shown("/Scene/UI/Banners/DailyBonus") && !game.Shown("/Scene/UI/Banners/FidelityBonus"), what: "buy screen");
        // The quantity button's name ends in the card count, e.g. 2 gives Step1/Quantity2.
        Click(game, Buy + "Step1/Quantity" + cards);
        game.Until(() => game.Shown(Tabs + "Confirm"), what: "confirm button");
        return game;
    }

    /// <summary>
    /// The console answers "clicked &lt;path&gt;" on success. Any other reply, such as for a hidden
    /// or missing object, fails the assertion.
    /// </summary>
    public static void Click(Game game, string path) => Assert.Equal("clicked " + path, game.Do("click " + path));

    public static IEnumerable<GameObject> Children(GameObject go) =>
        Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).gameObject);

    /// <summary>
    /// Pre-order: the object itself first, then each child's whole subtree in child order.
    /// </summary>
    static IEnumerable<GameObject> All(GameObject go) => new[] { go }.Concat(Children(go).SelectMany(All));

    /// <summary>
    /// Joins names from the root down, each after a '/', so a root named Scene yields "/Scene".
    /// This is the form GameObject.Find and the click command take.
    /// </summary>
    public static string Path(GameObject go) => (go.transform.parent == null ? "" : Path(go.transform.parent.gameObject)) + "/" + go.name;

    /// <summary>
    /// Text of the first direct child with that name. First throws if there is none.
    /// </summary>
    public static string Label(GameObject go, string child = "Label") => Children(go).First(c => c.name == child).GetComponent<UILabel>().text;

    // The numbers shown on the cards (buttons with a number on their label).
    public static List<GameObject> Numbers(Game game) =>
        All(game.Find("/Scene/UI/Cards")).Where(g => g.GetComponent<NumberButtonControl>() != null && Label(g) != "").ToList();

    public static bool Marked(GameObject number) => Children(number).First(c => c.name == "Marked").activeSelf;

    // The balls drawn from the globe, in order.
    public static List<string> Drawn(Game game) => Children(game.Find("/Scene/MainCamera/Globe/Out")).Select(b => Label(b, "Number")).ToList();

    // As a player: clicks every number on the cards that has been drawn and is not marked yet.
    public static void ClickDrawn(Game game)
    {
        var drawn = Drawn(game);
        // A number's collider is disabled once it is marked. Clicks go through Do without
        // asserting the reply, so a failed click just leaves the number for a later frame.
        foreach (var n in Numbers(game).Where(n => drawn.Contains(Label(n)) && !Marked(n) && n.GetComponent<Collider>().enabled))
            game.Do("click " + Path(n));
    }

    /// <summary>
    /// Takes only the first run of digits, e.g. "+10" gives 10 and "1.5" gives 1.
    /// </summary>
    public static decimal Amount(string text) => decimal.Parse(Regex.Match(text, @"\d+").Value);

    /// <summary>
    /// The bar holds XP / 100: 5 XP reads as 0.05.
    /// </summary>
    public static float XpBar(Game game) => game.Find("/Scene/UI/Main/XP").GetComponent<UISlider>().value;
}

public class JobASignIn
{
    [Fact]
    public void ServerDownLeavesTheWaitScreenAndNoWallets()
    {
        using var game = new Game(startServer: false);
        // Five seconds of game time with no server: the wait screen stays up and no wallets
        // arrive.
        game.Run(5);
        Assert.True(game.Shown("/Scene/UI/WaitForConnection"));
        Assert.False(game.Shown("/Scene/UI/Main"));
        Assert.Null(game.Client.Wallets);
    }

    [Fact]
    public void MissingFacebookUserSignsNobodyIn()
    {
        // A user file that does not exist leaves no user data, so the game never reaches the
        // connect step.
        using var game = new Game(facebookUserFile: System.IO.Path.Combine(System.IO.Path.GetTempPath(), "no-such-facebook-user.json"));
        game.Run(5);
        Assert.True(game.Shown("/Scene/UI/WaitForConnection"));
        Assert.False(game.Shown("/Scene/UI/Main"));
        Assert.Null(BingoClientFacebookHandler.Instance.FacebookData);
        Assert.Null(BingoClientSocketConnectionManager.Instance.Connection); // the server was never dialled
    }

    [Fact]
    public void ServerClosingTheConnectionLeavesTheGameRunning()
    {
        using var game = new Game(startServer: false);
        // A bare listener on the game's port plays the server. It accepts the game's connection
        // and ends it with a send shutdown.
        var server = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, BingoClientSocketConnectionManager.Instance.ListenPort);
        server.Start();
        var accepted = server.AcceptSocketAsync();
        accepted.ContinueWith(t => t.Result.Shutdown(System.Net.Sockets.SocketShutdown.Send)); // a stopped server's end of stream
        game.Until(() => accepted.IsCompleted && BingoClientSocketConnectionManager.Instance.Connection == null, what: "the connection closed and destroyed");
        // Ten more seconds run after the connection is gone. The console's show listing must still
        // offer the wait screen's Ok button.
        game.Run(10);
        using var socket = accepted.Result;
        server.Stop();
        Assert.Contains("click /Scene/UI/WaitForConnection/Ok", game.Do("show"));
    }
}

public class JobARoundCycle
{
    [Fact]
    public void ListeningRunningFinishing()
    {
        // A 3 s listening phase and a short ball setting, so one round goes through all three
        // states within the wait limits.
        using var game = new Game(Game.Options(listening: 3, ball: 0.03)).SignedIn();
        game.Until(() => game.Shown(JobA.Buy + "Step1") && game.Text("/Scene/UI/CountDown/Label").Contains("A rodada começa em"), what: "countdown and buy screen");
        JobA.Click(game, JobA.Buy + "Step1/Quantity1");
        game.Until(() => game.Shown(JobA.Tabs + "Confirm"), what: "confirm");
        JobA.Click(game, JobA.Tabs + "Confirm");

        game.Until(() => game.Shown("/Scene/UI/Round"), what: "round running");
        // One card bought, so the round shows 15 numbers.
        Assert.Equal(15, JobA.Numbers(game).Count);
        game.Until(() => !game.Shown("/Scene/UI/BuyCard"), what: "buy screen hidden");

        // A ball every 4 s from the bought steps: the server's draw order, as its dropped balls show it.
        game.Until(() => JobA.Drawn(game).Count == 1, what: "first ball");
        var first = Time.time;
        // Each drawn ball plays a clip named "Ball" plus its number.
        Assert.Equal("Ball" + JobA.Drawn(game)[0], AudioSource.LastClip.name);
        game.Until(() => JobA.Drawn(game).Count == 2, what: "second ball");
        // 4 s between balls, with 0.1 s on either side, which covers two frames of 0.05 s.
        Assert.InRange(Time.time - first, 3.9f, 4.1f);
        Assert.Equal("Ball" + JobA.Drawn(game)[1], AudioSource.LastClip.name);
        // The tray's first two balls show the same numbers, in the same order, as the globe's
        // drawn balls.
        var dropped = JobA.Children(game.Find("/Scene/MainCamera/Tray")).Take(2).Select(b => JobA.Label(b, "Number"));
        Assert.Equal(dropped, JobA.Drawn(game));

        game.Until(() => game.Shown(JobA.Summary), what: "round summary");
        // Card1 empty again means the round's cards were removed before the buy screen came back.
        game.Until(() => game.Shown(JobA.Buy + "Step1") && game.Find("/Scene/UI/Cards/Card1").transform.childCount == 0, what: "cards removed, buy screen back");
        Assert.False(game.Shown("/Scene/UI/Round"));
    }
}

public class JobABuyCards
{
    [Fact]
    public void TwoCardsAreGeneratedLoggedAndBoughtWithIds()
    {
        using var game = JobA.ReadyToBuy(Game.Options(), 2);
        // Prices for one to four cards are 2, 4, 6 and 8: two gold a card.
        Assert.Equal(new[] { "2", "4", "6", "8" }, Enumerable.Range(1, 4).Select(i => game.Text(JobA.Buy + "Step1/Price" + i)));
        Assert.Equal("2 Cartelas", game.Text(JobA.Buy + "Step2/Quantity"));
        JobA.Click(game, JobA.Tabs + "Confirm");

        // Two cards at 2 gold each: 110 − 4 = 106.
        game.Until(() => game.Text(JobA.Gold) == "106", what: "4 gold paid");
        Assert.True(game.Shown(JobA.Buy + "Step2/WaitingRound"));
        // The number before " segundo" in the countdown label.
        int Seconds() => int.Parse(Regex.Match(game.Text("/Scene/UI/CountDown/Label"), @"(\d+) segundo").Groups[1].Value);
        var left = Seconds();
        game.Run(3);
        Assert.InRange(left - Seconds(), 2, 4); // one countdown after the buy's own: a second a second
        var cards = game.Client.UIInterfaceScript.Cards;
        Assert.Equal(2, cards.Count);
        // After the buy, every card has its id, 15 numbers each with an id, and at least one
        // prize.
        Assert.All(cards, c => Assert.True(c.Id.HasValue && c.Numbers.Count == 15 && c.Numbers.All(n => n.Id.HasValue) && c.Prizes.Count > 0));
        JobA.Click(game, "/Scene/UI/Main/Log");
        // The log records each generated card once with "Qtd : 15", so two cards give two matches.
        Assert.Equal(2, Regex.Matches(game.Text("/Scene/UI/Log/Text"), "Qtd : 15").Count);
    }

    [Fact]
    public void TooLittleGoldShowsOutOfFunds()
    {
        using var game = JobA.ReadyToBuy(Game.Options(), 4);
        // 110 − 100 − 5 leaves 5 gold, less than the 8 that four cards cost.
        for (var i = 0; i < 5; i++)
            game.Client.BuyProduct(25, 2); // 5 x 20 gold
        game.Client.BuyProduct(12, 2); // 5 gold
        game.Until(() => game.Text(JobA.Gold) == "5", what: "gold spent");
        JobA.Click(game, JobA.Tabs + "Confirm"); // 4 cards cost 8

        Assert.True(game.Shown("/Scene/UI/OutOfFunds"));
        // One second later nothing was spent: gold is still 5, Confirm is still offered, and no
        // card was given an id.
        game.Run(1);
        Assert.Equal("5", game.Text(JobA.Gold));
        Assert.True(game.Shown(JobA.Tabs + "Confirm"));
        Assert.All(game.Client.UIInterfaceScript.Cards, c => Assert.Null(c.Id));
    }

    [Fact]
    public void BuyingWhileARoundRunsWaitsForTheNext()
    {
        // Listening lasts only 1 s, so a round is running by the time a card is chosen and
        // WaitNewRound replaces Confirm.
        using var game = new Game(Game.Options(listening: 1, ball: 0.03)).SignedIn();
        game.Until(() => game.Shown(JobA.Buy + "Step1"), what: "buy screen");
        JobA.Click(game, JobA.Buy + "Step1/Quantity1");
        game.Until(() => game.Shown(JobA.Tabs + "WaitNewRound"), what: "a running round");
        Assert.False(game.Shown(JobA.Tabs + "Confirm"));
        JobA.Click(game, JobA.Tabs + "WaitNewRound");
        Assert.True(game.Shown(JobA.Buy + "Step2/Tips"));

        // The card is paid when the next round opens: 110 − 2 = 108.
        game.Until(() => game.Text(JobA.Gold) == "108", what: "card bought in the next round");
        Assert.True(game.Client.UIInterfaceScript.Cards.Single().Id.HasValue);
    }
}

public class JobAPowerUps
{
    [Fact]
    public void PutOnCardAndRoundTakeBackSpentOnBuy()
    {
        // The power-up table also holds a title, a child without a power-up button.
        using var game = JobA.ReadyToBuy(Game.Options(), 2, g => new GameObject("Title").transform.parent = g.Find(JobA.Tabs + "PowerUps").transform);
        string pw = JobA.Tabs + "PowerUps/", slots = JobA.Tabs + "Slots/";
        // Each of the three power-ups starts at x1, and placing one takes its count to x0.
        Assert.All(new[] { "QuadrupleLucky", "HintNumber", "AutoMarker" }, p => Assert.Equal("x1", game.Text(pw + p + "/Quantity")));

        // Selecting Card1's slot makes the next power-up click place its clone under that card's
        // PowerUp.
        JobA.Click(game, slots + "Card1/Background");
        JobA.Click(game, pw + "QuadrupleLucky");
        Assert.Equal("x0", game.Text(pw + "QuadrupleLucky/Quantity"));
        Assert.NotNull(game.Find(slots + "Card1/Background/PowerUp/QuadrupleLucky(Clone)"));

        JobA.Click(game, slots + "Round/Background/Tab");
        JobA.Click(game, pw + "AutoMarker");
        Assert.Equal("x0", game.Text(pw + "AutoMarker/Quantity"));
        JobA.Click(game, slots + "Round/Background/PowerUp/AutoMarker(Clone)"); // taken back
        Assert.Equal("x1", game.Text(pw + "AutoMarker/Quantity"));
        JobA.Click(game, pw + "HintNumber");

        JobA.Click(game, JobA.Tabs + "Confirm");
        // Quantity of an inventory entry by prize id, or −1 when the quantity is null. First
        // throws if the id is absent.
        int Count(int id) => game.Client.Inventory.First(i => i.PrizeId == id).Quantity ?? -1;
        // Two entries reach 0 after the buy, while id 25 stays at 1: two power-ups were placed and
        // the one taken back was not spent.
        game.Until(() => Count(10) == 0 && Count(11) == 0, what: "power-ups spent on the server");
        Assert.Equal(1, Count(25));
    }
}

public class JobAMark
{
    [Fact]
    public void DrawnNumberIsMarkedAndPaidUndrawnOneIsRefused()
    {
        using var game = JobA.ReadyToBuy(Game.Options(listening: 3), 2);
        JobA.Click(game, JobA.Tabs + "Confirm");
        game.Until(() => game.Shown("/Scene/UI/Round"), what: "round running");

        var undrawn = JobA.Numbers(game)[0]; // no ball is drawn before 4 s
        JobA.Click(game, JobA.Path(undrawn));
        game.Run(0.5f);
        // A wrong click leaves a playing particle effect on the number and no mark.
        Assert.True(JobA.Children(undrawn).Single(c => c.name == "WrongClickEffect(Clone)").GetComponent<ParticleSystem>().isPlaying);
        Assert.False(JobA.Marked(undrawn));

        // Up to 300 s of game time for a ball that matches any number on the cards.
        game.Until(() => JobA.Numbers(game).Any(n => JobA.Drawn(game).Contains(JobA.Label(n))), 300, "a drawn number on a card");
        var hit = JobA.Numbers(game).First(n => JobA.Drawn(game).Contains(JobA.Label(n)));
        JobA.Click(game, JobA.Path(hit));
        game.Until(() => JobA.Marked(hit), what: "marked");
        game.Until(() => JobA.XpBar(game) >= 0.05f, what: "the number's 5 XP reach the wallet");
    }

    [Fact]
    public void ACardSetAgainKeepsOneSetOfHandlersAndIconsAndItsMarks()
    {
        using var game = JobA.ReadyToBuy(Game.Options(listening: 3), 1);
        JobA.Click(game, JobA.Tabs + "Confirm");
        game.Until(() => game.Shown("/Scene/UI/Round"), what: "round running");
        var card = game.Find("/Scene/UI/Cards/Card1/Card(Clone)");
        var controler = card.GetComponent<CardControler>();
        int Icons() => JobA.Children(card).Sum(frame => frame.transform.childCount); // the number and the prize coins
        var icons = Icons();
        controler.Card = controler.Card; // as when a card is restored
        Assert.Equal(icons, Icons());
        // OnBallSorted is a private event field, read through reflection. Exactly one of its
        // handlers targets this controller, so setting Card again did not subscribe it a second
        // time.
        var ballSorted = (Delegate)typeof(BingoClient).GetField("OnBallSorted", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(game.Client);
        Assert.Single(ballSorted.GetInvocationList(), d => d.Target == controler);

        game.Until(() => JobA.Numbers(game).Any(n => JobA.Drawn(game).Contains(JobA.Label(n))), 300, "a drawn number on the card");
        var hit = JobA.Numbers(game).First(n => JobA.Drawn(game).Contains(JobA.Label(n)));
        JobA.Click(game, JobA.Path(hit));
        game.Until(() => JobA.XpBar(game) >= 0.05f, what: "the number's XP");
        Assert.Single(JobA.Children(hit), c => c.name == "RightClickEffect(Clone)"); // one mark request, one response handled
        // A marked number's collider is disabled, which is how ClickDrawn skips it.
        Assert.False(hit.GetComponent<Collider>().enabled);

        // Setting the card again keeps both the mark and the disabled collider.
        controler.Card = controler.Card;
        Assert.True(JobA.Marked(hit));
        Assert.False(hit.GetComponent<Collider>().enabled);
    }
}

public class JobALinesAndBingo
{
    [Fact]
    public void ClickingDrawnNumbersOnFourCardsReachesLinesBonusAndBingo()
    {
        // Four cards, so 8 gold is paid: 110 − 8 = 102.
        using var game = JobA.ReadyToBuy(Game.Options(listening: 3, ball: 0.15), 4);
        JobA.Click(game, JobA.Tabs + "Confirm");
        game.Until(() => game.Text(JobA.Gold) == "102", what: "cards paid");
        game.Until(() => game.Shown("/Scene/UI/Round"), what: "round running");

        Time.timeScale = 8; // a ball every 4 s of game time: most of the 90 are needed for a bingo
        var banners = new HashSet<string>();
        var sounds = new HashSet<string>();
        // Each frame, the drawn numbers are clicked and every banner active on that frame is
        // recorded, so short-lived banners are not missed.
        game.Until(() =>
        {
            JobA.ClickDrawn(game);
            banners.UnionWith(JobA.Children(game.Find("/Scene/UI/Banners")).Where(b => b.activeSelf).Select(b => b.name));
            // LastClip can be null before any sound plays, in which case null is added to the set.
            sounds.Add(AudioSource.LastClip?.name);
            return banners.Contains("Bingo");
        }, 200, "bingo");

        // Subset(superset, subset): all four banners must have been seen, while other names may
        // appear too.
        Assert.Subset(banners, new HashSet<string> { "Line", "DoubleLine", "BonusX2", "Bingo" });
        Assert.Contains("FireWork", sounds);
        Assert.True(game.Find("/Scene/UI/FireWorks").transform.childCount >= 100); // 25 a line, 50 the bingo
        // The server paid the line (10), double line (20) and bingo (50) in gold.
        game.Until(() => JobA.Amount(game.Text(JobA.Gold)) >= 102 + 80, 100, "line and bingo gold");
    }
}

public class JobAWallets
{
    [Fact]
    public void CoinsReachTheLabelsAndTheRoundSummaryAddsThemUp()
    {
        using var game = JobA.ReadyToBuy(Game.Options(listening: 3, ball: 0.05), 4);
        // Starting values after the daily bonus: 110 gold, 10 platinum, 0 lucky and level 1, with
        // an empty XP bar.
        Assert.Equal(new[] { "110", "10", "0", "1" }, new[] { "Gold", "Platinum", "Lucky", "XP" }
            .Select(w => game.Text("/Scene/UI/Main/" + w + (w == "XP" ? "/Level" : "/Amount"))));
        Assert.Equal(0f, JobA.XpBar(game));
        JobA.Click(game, JobA.Tabs + "Confirm");
        game.Until(() => game.Text(JobA.Gold) == "102", what: "cards paid");
        game.Until(() => game.Shown("/Scene/UI/Round"), what: "round running");

        // The first drawn numbers on the cards are clicked; their coins fly to the wallets during the round.
        game.Until(() => { JobA.ClickDrawn(game); return JobA.Numbers(game).Any(JobA.Marked); }, 300, "a marked number");
        game.Until(() => JobA.XpBar(game) > 0, what: "XP coin on the bar");
        Assert.True(game.Shown("/Scene/UI/Round"));

        game.Until(() => game.Shown(JobA.Summary), 300, "round summary");
        decimal Summary(string wallet) => JobA.Amount(game.Text(JobA.Summary + "/" + wallet));
        // The labels take the server's amounts when the next round opens, so each must equal the
        // value before the round plus the summary's amount.
        game.Until(() => game.Shown(JobA.Buy + "Step1"), what: "next round: wallets from the server");
        Assert.Equal(102 + Summary("Gold"), JobA.Amount(game.Text(JobA.Gold)));
        Assert.Equal(10 + Summary("Platinum"), JobA.Amount(game.Text("/Scene/UI/Main/Platinum/Amount")));
        Assert.Equal(Summary("Lucky"), JobA.Amount(game.Text("/Scene/UI/Main/Lucky/Amount")));
        // The bar holds XP / 100, compared to 3 decimals: a summary of 5 XP gives 0.05.
        Assert.Equal((float)Summary("XP") / 100, JobA.XpBar(game), 3);
    }
}

public class JobAStore
{
    const string Store = "/Scene/UI/Store/";

    static Game StoreOpen(Game game = null)
    {
        // Builds a ready game with one card when none is given. Otherwise it reopens the store on
        // the game passed in.
        game ??= JobA.ReadyToBuy(Game.Options(), 1);
        JobA.Click(game, "/Scene/UI/Main/StoreGold");
        game.Until(() => game.Shown(Store + "Step1") && game.Text(Store + "Step1/200gold/Price") != "", what: "store prices");
        return game;
    }

    [Fact]
    public void CatalogPricesUnpaidBuyAndAPowerUpForGold()
    {
        using var game = StoreOpen();
        Assert.Equal(string.Format("US$ {0:0.00}", 1.99m), game.Text(Store + "Step1/200gold/Price"));
        Assert.Equal(string.Format("US$ {0:0.00}", 39.99m), game.Text(Store + "Step2/200platinum/Price"));
        // Ten of the store's product buttons show a price in US$.
        Assert.Equal(10, game.Client.StoreButtonsProducts.Count(b => b.LabelAmountCurrency.text.StartsWith("US$ ")));

        // AnswerPaid is still false, as Game set it, so this purchase fails and the store window
        // says so.
        JobA.Click(game, Store + "Step1/200gold");
        game.Until(() => game.Shown("/Scene/UI/StoreWindow"), what: "store answer");
        Assert.Contains("Compra não realizada", game.Text("/Scene/UI/StoreWindow/Label"));

        JobA.Click(game, Store + "Inventory");
        game.Until(() => game.Shown(Store + "Items/DoubleXp"), what: "inventory");
        Assert.Equal("x1", game.Text(Store + "Items/DoubleXp/Quantity"));
        JobA.Click(game, Store + "Offers/DoubleXp"); // XP em dobro for 10 gold
        // 10 gold pays for the second DoubleXp: 110 − 10 = 100, and x1 becomes x2.
        game.Until(() => game.Text(Store + "Items/DoubleXp/Quantity") == "x2" && game.Text(JobA.Gold) == "100", what: "power-up bought");
    }

    [Fact]
    public void PaidBuyIsDepositedInTheWallet()
    {
        using var game = StoreOpen();
        JobA.Click(game, Store + "Close");
        game.Until(() => !game.Shown(Store + "Step1"), what: "store closed");
        StoreOpen(game); // opened a second time
        // Only now does the purchase plug-in answer that the purchase is paid.
        IAPPlugin.AnswerPaid = true;
        JobA.Click(game, Store + "Step1/200gold");
        // 110 + 200 = 310 once the purchase is deposited.
        game.Until(() => game.Text(JobA.Gold) == "310", what: "200 gold deposited");
        Assert.Equal("Sua compra foi finalizada com sucesso!", game.Text("/Scene/UI/StoreWindow/Label"));
        game.Run(2);
        Assert.DoesNotContain(game.Client.Netlog, l => l.Contains("duplicate")); // deposited once, not sent again
    }
}

public class JobAFriends
{
    [Fact]
    public void FriendsSortedWithPicturesLevelsOnlineInviteAndReconnect()
    {
        using var game = new Game().SignedIn();
        var grid = game.Find("/Scene/UI/Friends/Grid");
        // Rows are ordered top to bottom, that is by descending local y.
        List<GameObject> Friends() => JobA.Children(grid).OrderByDescending(f => f.transform.localPosition.y).ToList();
        game.Until(() => Friends().Count == 2 && game.Text("/Scene/UI/Friends/Online") == "1 Pessoa OnLine", what: "friends");
        Assert.Equal(new[] { "2|99999|Maria Souza", "2|99999|Pedro Oliveira" }, Friends().Select(f => f.name));
        game.Run(0.2f);
        // A texture from WWW is named after the URL it loaded, so each photo's name carries its
        // friend's id.
        Assert.All(Friends(), f => Assert.Matches("/100002|/100003", JobA.Children(f).First(c => c.name == "Photo").GetComponent<UITexture>().mainTexture.name));

        using var pedro = new Wire("100003", "Pedro Oliveira"); // another player: the friend Pedro
        // Once the friend connects, the online count becomes 2, and the friend's row moves to the
        // top with a new name and level 1.
        game.Until(() => game.Text("/Scene/UI/Friends/Online") == "2 Pessoas OnLine" && Friends()[0].name == "1|99998|Pedro Oliveira", what: "Pedro online, level 1");
        Assert.Equal("1", JobA.Label(JobA.Children(Friends()[0]).First(c => c.name == "Level")));
        Assert.Equal("HUD-Notification-OnLine", JobA.Children(Friends()[0]).First(c => c.name == "Online").GetComponent<UISprite>().spriteName);

        var console = new StringWriter();
        var output = Console.Out;
        // The invite is only printed to the console, so the console is captured around the click
        // and put back in finally.
        Console.SetOut(TextWriter.Synchronized(console));
        try
        {
            JobA.Click(game, "/Scene/UI/Friends/Invite");
        }
        finally
        {
            Console.SetOut(output);
        }
        Assert.Contains("AppInvite", console.ToString());

        // Reconnect waits are counted in the log text, so a second sign-in that waited again would
        // raise the count.
        int Waits() => Regex.Matches(game.Text("/Scene/UI/Log/Text"), "waiting to reconnect").Count;
        var waits = Waits(); // one, or two where the game's clock outran the first registration
        JobA.Click(game, "/Scene/UI/Main/FacebookDisconnect");
        game.Until(() => game.Shown("/Scene/UI/WaitForConnection") && !game.Shown("/Scene/UI/Main"), what: "disconnected");
        // Connecting again must show the main screen with gold at 110, the same as before: no
        // second daily credit.
        JobA.Click(game, "/Scene/UI/WaitForConnection/FacebookConnect");
        game.Until(() => game.Shown("/Scene/UI/Main") && game.Text(JobA.Gold) == "110", what: "connected again");
        // A known user: "ok" at once, no second registration wait and no second daily credit.
        Assert.Equal(waits, Waits());
    }
}
