// The start's scene (Unity's part): builds in code the objects the game's scene holds, with the game's own components,
// and sets every field a job reads as the scene's inspector did. Art and sound are blank placeholders. Prefabs wait
// under the inactive "Prefabs" object; those the game never activates are active themselves, so their clones are.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class BingoScene
{
    static readonly string[] StoreIds = { "200gold", "420gold", "840gold", "1680gold", "9200gold", "10platinum", "20platinum", "40platinum", "80platinum", "200platinum" };
    static readonly string[] StoreTabs = { "Gold", "Platinum", "PowerUps", "Inventory" };
    static readonly (string Name, int Id, PowerUpType Type, string Title)[] PowerUps =
    {
        ("DoubleXp", 9, PowerUpType.Both, "XP em dobro"), ("QuadrupleLucky", 10, PowerUpType.Card, "Sorte x4"),
        ("HintNumber", 11, PowerUpType.Round, "Dica de número"), ("Sorte3", 12, PowerUpType.Card, "Sorte 3"),
        ("Sorte5", 13, PowerUpType.Card, "Sorte 5"), ("Sorte10", 14, PowerUpType.Card, "Sorte 10"),
        ("DoubleWalletXp", 18, PowerUpType.Card, "XP e sorte em dobro"), ("AutoMarker", 25, PowerUpType.Round, "Marcador automático")
    };

    public static GameObject Build(string server, int port)
    {
        // Every object below is made between UnityHost.BeginScene and UnityHost.EndScene, and the
        // caller, Program.Main, posts no command before Build returns the root "Scene" object.
        UnityHost.BeginScene();
        var scene = Make("Scene", null);
        var camera = Make("MainCamera", scene);
        camera.AddComponent<Camera>();
        // GamePlay is the usual target of the buttons made below. Button passes gp as the Target
        // of SendMessageButtonClick, so the component that handles an event name such as
        // "ShowLogWindow" may be any of the ones added here.
        var gp = Make("GamePlay", camera);
        var client = gp.AddComponent<BingoClient>();
        var conan = gp.AddComponent<BingoEngine_Conan>();
        var engine = gp.AddComponent<BingoEngine>();
        var drag = gp.AddComponent<DragWindowManager>();
        gp.AddComponent<AudioSource>();
        gp.AddComponent<BingoClientInternetCheck>();
        gp.AddComponent<BingoClientFacebookHandler>();
        var socket = gp.AddComponent<BingoClientSocketConnectionManager>();
        gp.AddComponent<UserPreferences>();
        var rewards = gp.AddComponent<PrizeRewardQueue>();
        var queue = gp.AddComponent<PrizeUIQueueManager>();
        var notes = gp.AddComponent<NotificationQueue>();
        gp.AddComponent<IAPPluginListener>();
        // The connection settings are set right after the manager is added, before EndScene, with
        // the --server and --port values that Program.Main parsed.
        socket.Ipserver = server;
        socket.ListenPort = port;

        // Sounds, the globe and the ball engines.
        var sounds = Make("Sounds", gp);
        var voices = sounds.AddComponent<BallAudios>();
        // Ninety clips named Ball01 to Ball90, so list index n-1 holds ball n's voice: index 6 is
        // "Ball07".
        voices.BallSound = Enumerable.Range(1, 90).Select(n => Clip("Ball" + n.ToString("00"))).ToList();
        voices.BingoSound = Clip("Bingo");
        voices.LinhaSound = Clip("Linha");
        voices.LinhaDuplaSound = Clip("LinhaDupla");
        var effects = sounds.AddComponent<SoundEffects>();
        // Reflection gives each public field of SoundEffects its own blank clip named after the
        // field, so no field has to be listed here.
        foreach (var f in typeof(SoundEffects).GetFields())
            f.SetValue(effects, Clip(f.Name));
        var music = Make("Music", camera).AddComponent<AudioSource>();
        music.clip = Clip("Music");
        var globe = Make("Globe", camera);
        globe.AddComponent<Collider>();
        globe.AddComponent<SpinBalls>();
        // A single texture object serves as the dissolve pattern for both ball engines, conan and
        // engine.
        var pattern = new Texture2D { name = "DissolvePattern" };
        conan.BingoClientScript = client;
        conan.RespawPointBallsGlobe = Make("Balls", globe);
        conan.RespawPointBallsGlobe.AddComponent<UIPanel>().alpha = 0f; // numbers can't be read inside the globe
        conan.BallSortedSpaw = Make("Out", globe);
        conan.BallSortedSpot = Make("Spot", globe);
        conan.BallAudios = voices;
        conan.SoundEffectsScript = effects;
        conan.DissolvePattern = pattern;
        // Nine properties, DissolveEmissionColor1 to DissolveEmissionColor9, are looked up by
        // name. The colour moves from blue toward red: i=1 gives (0.11, 0.5, 0.89) and i=9 gives
        // (1, 0.5, 0).
        for (var i = 1; i <= 9; i++)
            typeof(BingoEngine_Conan).GetProperty("DissolveEmissionColor" + i).SetValue(conan, new Color(i / 9f, 0.5f, 1f - i / 9f));
        engine.BingoClientScript = client;
        engine.DissolveShader = Shader.Find("Dissolve");
        engine.DissolvePattern = pattern;
        engine.DissolveEmissionColor = new Color(1f, 0.5f, 0f);
        engine.DissolveSpeed = 0.25f; // the drawn ball's copy lasts about one draw
        engine.RespawSortedBalls = Make("Drawn", camera);
        engine.RespawPointBalls = Make("Tray", camera);
        engine.RespawPointBalls.AddComponent<UIPanel>().alpha = 0f; // dropped balls of every round pile up out of sight

        // The UI: the panels a person sees.
        var ui = Make("UI", scene);
        // This camera also goes to DragWindowManager as its 2D camera near the end of Build.
        var uiCamera = ui.AddComponent<Camera>();
        // The connection panel is the only UI panel that starts active, so it is what shows before
        // the game switches panels. Its three buttons send their events to gp.
        var wait = Make("WaitForConnection", ui);
        Label("Label", wait, "Conectando...");
        Button("FacebookConnect", wait, gp, "FacebookButtonConnect");
        Button("Ok", wait, gp, "ConnectionErrorOk");
        Button("Cancel", wait, gp, "ConnectionErrorCancel");
        conan.UIWaitForConnection = wait;

        // Main starts inactive. The wallets, store tabs and the Config and Help openers under it
        // only show once something activates Main.
        var main = Make("Main", ui, false);
        conan.UIMain = main;
        // The wallets sit in one row at y 300, 200 apart: gold at -300, platinum at -100, lucky at
        // 100 and XP at 300, which is made directly with Make.
        client.WalletGold = Wallet(main, "Gold", -300, out var gold);
        client.WalletPlatinum = Wallet(main, "Platinum", -100, out var platinum);
        client.WalletLucky = Wallet(main, "Lucky", 100, out var lucky);
        client.WalletXP = Make("XP", main, true, 300, 300);
        conan.LabelWalletGold = gold;
        conan.LabelWalletPlatinum = platinum;
        conan.LabelWalletLucky = lucky;
        // The level label and the XP slider both live on the XP wallet's object.
        conan.LabelLevel = Label("Level", client.WalletXP);
        conan.SliderXp = client.WalletXP.AddComponent<UISlider>();
        // The order of StoreTabs decides the event: i=1 makes "StoreGold" sending
        // "ShowStoreStep01", and i=4 makes "StoreInventory" sending "ShowStoreStep04".
        for (var i = 1; i <= 4; i++)
            Button("Store" + StoreTabs[i - 1], main, gp, "ShowStoreStep0" + i);
        Button("Log", main, gp, "ShowLogWindow");
        Button("FacebookDisconnect", main, gp, "FacebookButtonDisconnect");
        // No event names are passed, so this button's Events list is empty. Only the object itself
        // is handed to the client.
        client.FullScreenButton = Button("FullScreen", main, gp);

        var countDown = Make("CountDown", ui, false);
        countDown.AddComponent<SlowMoveEffect>();
        conan.UIRoundCountDown = countDown;
        conan.LabelRoundCountDown = Label("Label", countDown);

        var round = Make("Round", ui, false);
        Label("Label", round, "Rodada em jogo: clique nos números sorteados");
        conan.UIGamePlay = round;
        var cards = Make("Cards", ui);
        client.CardParents = cards;
        // Four card anchors under Cards at x 0 and y -150, -300, -450 and -600, for Card1 to
        // Card4.
        conan.CardsControlerPosition = Enumerable.Range(1, 4).Select(i => Make("Card" + i, cards, true, 0, -150 * i)).ToList();

        // Prefabs is made inactive. Commands.Visible stops at an object whose activeSelf is false,
        // so none of the templates below ever appear in "show" or count as clickable.
        var prefabs = Make("Prefabs", scene, false);
        // Icon templates by name. CardControler, DailyBonusControlUI and FidelityBonusUI all take
        // their icons from this dictionary.
        var coin = new Dictionary<string, GameObject>();
        var icons = new[] { ("GoldCoin", "ouro"), ("Clover", "trevo"), ("PlatinumCoin", "platina"), ("XPCoin", "XP"), ("Miner", "minerador"),
            ("ExtraBall1", "+1 bola"), ("ExtraBall2", "+2 bolas"), ("ExtraBall4", "+4 bolas"), ("LineTag", "LINHA") };
        foreach (var (name, text) in icons)
            Label("Label", coin[name] = Make(name, prefabs), text);
        // The same reward template is handed to the daily bonus, the fidelity bonus and the card
        // controller as PrizeRewardUI.
        var reward = Make("PrizeReward", prefabs);
        var prizeReward = reward.AddComponent<PrizeReward>();
        reward.AddComponent<SlowMoveEffect>();
        prizeReward.RewardLabel = Label("Label", reward);
        prizeReward.IconParent = Make("Icon", reward);
        prizeReward.Lag = Make("Lag", reward);

        // BuyCard and Store register their panels with conan themselves. Only the buy controller
        // is kept here, because the Help panel is given to it later.
        var buy = BuyCard(ui, client, conan, gp);
        var store = Store(ui, client, conan, gp);
        var storeWindow = Make("StoreWindow", ui, false);
        storeWindow.AddComponent<OutOfFounds>(); // its Hide closes the window
        client.StoreWindowUI = storeWindow;
        client.StoreWindowLabel = Label("Label", storeWindow);
        // This Hide goes to the store window's own object, not to gp.
        Button("Ok", storeWindow, storeWindow, "Hide");
        var outOfFunds = Make("OutOfFunds", ui, false);
        outOfFunds.AddComponent<OutOfFounds>();
        client.OutOfFoundsUI = outOfFunds;
        Label("Label", outOfFunds, "Saldo insuficiente");
        Button("Ok", outOfFunds, outOfFunds, "Hide");
        // The Store button in the out-of-funds panel opens store step 1, which is the Gold tab.
        Button("Store", outOfFunds, gp, "ShowStoreStep01");

        // The banners, one at a time through PrizeUIQueueManager.
        var banners = Make("Banners", ui);
        // Every banner is created inactive under Banners, with its own UIPanel and a label. All
        // banners share one PrizeUIQueueManager, and each keeps its own display time: 2 seconds
        // for prizes, 3 for level-up and bonuses, 6 for the round summary.
        PrizeUIControl Banner(string name, string text, float seconds)
        {
            var go = Make(name, banners, false);
            var control = go.AddComponent<PrizeUIControl>();
            go.AddComponent<UIPanel>();
            control.PrizeUIQueueManager = queue;
            control.MaxTimeSeconds = seconds;
            Label("Label", go, text);
            return control;
        }
        conan.BingoUIControlScript = Banner("Bingo", "BINGO!", 2);
        conan.LinhaUIControlScript = Banner("Line", "LINHA!", 2);
        conan.LinhaDuplaUIControlScript = Banner("DoubleLine", "LINHA DUPLA!", 2);
        conan.BonusUIControlScriptx2 = Banner("BonusX2", "BÔNUS x2!", 2);
        conan.BonusUIControlScriptx3 = Banner("BonusX3", "BÔNUS x3!", 2);
        conan.BonusUIControlScriptx4 = Banner("BonusX4", "BÔNUS x4!", 2);
        conan.UIRoundSumary = Banner("RoundSummary", "Resumo da rodada", 6);
        // The summary adds RoundSumaryUI and four value labels onto the banner object, next to its
        // PrizeUIControl.
        var summary = conan.UIRoundSumary.gameObject.AddComponent<RoundSumaryUI>();
        summary.BingoClientScript = client;
        summary.LabelGold = Label("Gold", summary.gameObject);
        summary.LabelPlatinum = Label("Platinum", summary.gameObject);
        summary.LabelXP = Label("XP", summary.gameObject);
        summary.LabelLucky = Label("Lucky", summary.gameObject);
        // Close sends "Hide" to the summary's own object, where both of its components can receive
        // it.
        Button("Close", summary.gameObject, summary.gameObject, "Hide");
        conan.LevelUpUIControlScript = Banner("LevelUp", "Subiu de nível!", 3);
        // LevelUpLabel sits on the label's object inside the level-up banner, not on the banner
        // root.
        var levelUp = Label("Level", conan.LevelUpUIControlScript.gameObject).gameObject.AddComponent<LevelUpLabel>();
        levelUp.BingoClientScript = client;
        conan.DailyBonusUIControlScript = Banner("DailyBonus", "Bônus diário", 3);
        var daily = conan.DailyBonusUIControlScript.gameObject.AddComponent<DailyBonusControlUI>();
        daily.BingoClientScript = client;
        daily.PrizeRewardUI = reward;
        daily.Icon = coin["GoldCoin"];
        daily.LabelAmount = Label("Amount", daily.gameObject);
        conan.FidelityBonusControlScript = Banner("FidelityBonus", "Bônus de fidelidade", 3);
        var fidelity = conan.FidelityBonusControlScript.gameObject.AddComponent<FidelityBonusUI>();
        fidelity.BingoClientScript = client;
        fidelity.PrizeRewardUI = reward;
        fidelity.Icon = coin["PlatinumCoin"];
        fidelity.SpriteDay1 = Make("Day1", fidelity.gameObject).AddComponent<UISprite>();
        fidelity.SpriteDay2 = Make("Day2", fidelity.gameObject).AddComponent<UISprite>();
        fidelity.SpriteDay3 = Make("Day3", fidelity.gameObject).AddComponent<UISprite>();
        // Fireworks are placed under the UI's FireWorks object, while their two particle templates
        // wait under Prefabs.
        conan.FireWorksParent = Make("FireWorks", ui);
        conan.FireWorks = new List<GameObject> { Make("FireWork1", prefabs), Make("FireWork2", prefabs) };
        conan.FireWorks.ForEach(f => f.AddComponent<ParticleSystem>());

        // Friends, notification, settings, help, wait, log and message windows.
        var friends = Make("Friends", ui, false);
        conan.UIFaceBookFriends = friends;
        client.UsersOnLineLabel = Label("Online", friends);
        client.FaceBookFriendsTable = Make("Grid", friends).AddComponent<UIGrid>();
        client.FaceBookFriendsDragCam = Make("DragCamera", friends).AddComponent<UIDraggableCamera>();
        client.FriendInviteButtonUI = Button("Invite", friends, gp, "InviteFaceBookFriends");
        // The Invite button starts hidden, even after the Friends panel is shown.
        client.FriendInviteButtonUI.SetActive(false);
        // Friend is the only template here created inactive, so a plain clone of it is inactive
        // too until something activates it.
        var friend = Make("Friend", prefabs, false);
        var loader = friend.AddComponent<WebTextureLoader>();
        friend.AddComponent<UIDragCamera>();
        loader.Texture = Make("Photo", friend).AddComponent<UITexture>();
        loader.LevelWidget = Make("Level", friend);
        loader.LevelLabel = Label("Label", loader.LevelWidget);
        loader.OnlineWidget = Make("Online", friend);
        loader.OnlineSprite = loader.OnlineWidget.AddComponent<UISprite>();
        client.FaceBookFriendGo = friend;

        var note = Make("Notification", ui, false);
        note.AddComponent<SlowMoveEffect>();
        // NotificationQueue lives on gp and receives its panel, labels and photo texture here.
        notes.BingoClientScript = client;
        notes.Notification = note;
        notes.UserNameLabel = Label("Name", note);
        notes.MessageLabel = Label("Message", note);
        notes.PhotoTexture = Make("Photo", note).AddComponent<UITexture>();
        Button("Like", note, gp, "LikeButton");
        // Close sends "Hide" to gp, not to the notification object.
        Button("Close", note, gp, "Hide");
        client.NotificationQueueScript = notes;

        var config = Make("Config", ui, false).AddComponent<ConfigScreen>();
        config.BingoClientScript = client;
        config.ExampleForSoundVolume = Clip("Example");
        // Each slider gets a Collider, so Commands.On treats it as touchable and Show lists it as
        // a "slide" line. Each slider's onChange calls the named ConfigScreen method.
        UISlider Slider(string name, string method)
        {
            var slider = Make(name, config.gameObject).AddComponent<UISlider>();
            slider.gameObject.AddComponent<Collider>();
            slider.onChange.Add(new EventDelegate(config, method));
            return slider;
        }
        config.MusicSlider = Slider("Music", "MusicSliderChange");
        config.VoiceSlider = Slider("Voice", "VoiceSliderChange");
        config.EffectsSlider = Slider("Effects", "EffectsSliderChange");
        config.UISlider = Slider("Interface", "UISliderChange");
        Button("Close", config.gameObject, config.gameObject, "Close");
        // Openers only run a UIPlayTween on their panel. They have no SendMessageButtonClick, so
        // no event reaches gp.
        Opener("Config", main, config.gameObject);

        var help = Make("Help", ui, false).AddComponent<HelpScreen>();
        help.HelpScreenStep01 = Make("Step1", help.gameObject);
        // Step 2 starts hidden. The Next button on step 1 sends "HelpStep02" to the HelpScreen's
        // object.
        help.HelpScreenStep02 = Make("Step2", help.gameObject, false);
        Label("Label", help.HelpScreenStep01, "Compre de 1 a 4 cartelas e marque os números sorteados.");
        Button("Next", help.HelpScreenStep01, help.gameObject, "HelpStep02");
        Label("Label", help.HelpScreenStep02, "Linha, linha dupla e bingo dão prêmios; power-ups ajudam.");
        Button("Close", help.gameObject, help.gameObject, "Close");
        client.HelpWindowUI = help.gameObject;
        // One Help panel is shared by the client and the buy screen's Help button.
        buy.HelpUI = help.gameObject;
        Opener("Help", main, help.gameObject);

        var whileWait = Make("Wait", ui, false);
        whileWait.AddComponent<WhileWait>();
        whileWait.AddComponent<UIPanel>();
        Label("Label", whileWait, "Aguarde...");

        var log = Make("Log", ui, false).AddComponent<LogWindow>();
        log.LogLabel = Label("Text", log.gameObject);
        log.PageLabel = Label("Page", log.gameObject);
        log.PageScroll = Make("Scroll", log.gameObject).AddComponent<UIScrollBar>();
        // The page scrollbar starts at 0. Its Collider lets touches and "slide" reach it, and
        // onChange calls LogWindow's "ScrollChange".
        log.PageScroll.value = 0f;
        log.PageScroll.gameObject.AddComponent<Collider>();
        log.PageScroll.onChange.Add(new EventDelegate(log, "ScrollChange"));
        Button("Close", log.gameObject, log.gameObject, "Close");
        client.LogWindow = log.gameObject;

        var messages = Make("Messages", ui);
        // The message window template is kept under Prefabs. DragWindowManager gets the template,
        // the Messages parent it places windows under, and the UI camera.
        var window = Make("MessageWindow", prefabs);
        var dragWindow = window.AddComponent<DragWindow>();
        dragWindow.NGUIPanel = window.AddComponent<UIPanel>();
        dragWindow.NGUIWindowAutoYaw = window.AddComponent<WindowAutoYaw>();
        dragWindow.NGUILabelTitle = Label("Title", window);
        dragWindow.NGUILabelMessage = Label("Message", window);
        var ok = Make("Ok", window);
        ok.AddComponent<Collider>();
        // The Ok button holds a reference to its own window's DragWindow, so every clone of the
        // template carries its own reference.
        ok.AddComponent<OkWindowButton>().WindowScript = dragWindow;
        drag.NGUIParent = messages;
        drag.NGUIWindow = window;
        drag.NGUI2DCamera = uiCamera;

        // The card and its numbers.
        var card = Make("Card", prefabs);
        var cardControler = card.AddComponent<CardControler>();
        cardControler.GoldenCoin = coin["GoldCoin"];
        cardControler.FourLeafClover = coin["Clover"];
        cardControler.PlatinumCoin = coin["PlatinumCoin"];
        cardControler.XP = coin["XPCoin"];
        cardControler.Miner = coin["Miner"];
        cardControler.ExtraBall1 = coin["ExtraBall1"];
        cardControler.ExtraBall2 = coin["ExtraBall2"];
        cardControler.ExtraBall4 = coin["ExtraBall4"];
        cardControler.LineMarkedUI = coin["LineTag"];
        cardControler.PrizeRewardUI = reward;
        cardControler.PowerUps = new List<PowerUpCard>();
        // The cells come from the CardControler's own FrameNumbers; this loop only gives each one
        // a positioned parent. For example, X=2 and Y=1 gives "R1C2" at (-180, -40): 60 units per
        // column from -300 and 40 per row downward.
        foreach (var frame in cardControler.FrameNumbers)
            frame.NumberBackgroundParent = Make("R" + frame.Y + "C" + frame.X, card, true, frame.X * 60 - 300, -frame.Y * 40);
        // The three effect templates are made once and shared by both number templates.
        ParticleSystem Effect(string name) => Make(name, prefabs).AddComponent<ParticleSystem>();
        var sorted = Effect("SortedEffect");
        var right = Effect("RightClickEffect");
        var wrong = Effect("WrongClickEffect");
        // Builds one clickable number template with its tweens, a click sound, a label and an
        // inactive "marcado" mark. It is called twice, for the two background types.
        GameObject Number(string name)
        {
            var go = Make(name, prefabs);
            go.AddComponent<Collider>();
            go.AddComponent<UISprite>();
            go.AddComponent<UIButtonColor>();
            go.AddComponent<UIButtonScale>();
            go.AddComponent<UIPlayTween>();
            go.AddComponent<UIPlayAnimation>();
            go.AddComponent<ButtonPlaySound>().Clip = Clip("Click");
            var number = go.AddComponent<NumberButtonControl>();
            number.NumberLabel = Label("Label", go);
            number.IconMarked = Make("Marked", go, false);
            Label("Label", number.IconMarked, "marcado");
            number.SortedEffect = sorted;
            number.RightClickEffect = right;
            number.WrongClickEffect = wrong;
            return go;
        }
        cardControler.NumberBackgroundType1 = Number("NumberA");
        cardControler.NumberBackgroundType2 = Number("NumberB");
        conan.CardPrefab = card;

        // The ninety balls are children of one BallGroup template, with index n-1 holding ball n.
        // BallScript gets the two-digit text, so ball 7 is "07", matching its label and its voice
        // clip.
        var balls = Make("BallMidRes", prefabs).AddComponent<BallGroup>();
        balls.Balls = Enumerable.Range(1, 90).Select(n =>
        {
            var ball = Make("Ball" + n.ToString("00"), balls.gameObject);
            ball.AddComponent<BallScript>().BallNumber = n.ToString("00");
            ball.AddComponent<Rigidbody>();
            ball.AddComponent<Collider>();
            Label("Number", ball, n.ToString("00"));
            return ball;
        }).ToList();
        client.BallMidRes = balls;

        // The prize queue and the music source are handed to the client last, just before EndScene
        // closes the scene.
        client.PrizeRewardQueue = rewards;
        client.MusicAS = music;
        UnityHost.EndScene();
        return scene;
    }

    // The buy screen: step 1 (how many cards) and step 2 (power-ups on the cards or the round, confirm).
    static BuyCardControler BuyCard(GameObject ui, BingoClient client, BingoEngine_Conan conan, GameObject gp)
    {
        // The buy panel and both of its steps start inactive.
        var go = Make("BuyCard", ui, false);
        var buy = go.AddComponent<BuyCardControler>();
        go.AddComponent<UIPanel>();
        go.AddComponent<SlowMoveEffect>();
        buy.BingoClientScript = client;
        buy.BingoClientGo = gp;
        buy.BuyStep01 = Make("Step1", go, false);
        buy.BuyStep02 = Make("Step2", go, false);
        buy.BuyStep01Amount01 = Label("Price1", buy.BuyStep01);
        buy.BuyStep01Amount02 = Label("Price2", buy.BuyStep01);
        buy.BuyStep01Amount03 = Label("Price3", buy.BuyStep01);
        buy.BuyStep01Amount04 = Label("Price4", buy.BuyStep01);
        var counts = new[] { "One", "Two", "Three", "Four" };
        // Each quantity button sends its count's event to the buy panel and also tweens step 2.
        // For example, i=3 makes "Quantity3" sending "SetThreeCardToBuy".
        for (var i = 1; i <= 4; i++)
            Button("Quantity" + i, buy.BuyStep01, go, "Set" + counts[i - 1] + "CardToBuy").AddComponent<UIPlayTween>().tweenTarget = buy.BuyStep02;
        Button("Help", buy.BuyStep01, go, "Help");
        Button("Store", buy.BuyStep01, gp, "ShowStoreStep01");
        buy.CardQuantityLabel = Label("Quantity", buy.BuyStep02);

        var step2 = buy.BuyStep02.AddComponent<PanelBuyStep2>();
        buy.PanelBuyStep2 = step2;
        step2.BuyCardControler = buy;
        // Step 2 has two layouts. Full has its tabs hidden at first, while Empty has its tabs
        // shown with a no-power-ups note. Each layout has its own Confirm and WaitNewRound buttons
        // sending to the buy panel.
        step2.PanelParent = Make("Full", buy.BuyStep02);
        step2.PanelTabsFull = Make("Tabs", step2.PanelParent, false);
        step2.PanelParentEmpty = Make("Empty", buy.BuyStep02);
        step2.PanelTabsEmpty = Make("Tabs", step2.PanelParentEmpty);
        Label("Label", step2.PanelTabsEmpty, "Sem power-ups no inventário");
        step2.PanelWhitPowerUpsButtons = Button("Confirm", step2.PanelTabsFull, go, "Confirm");
        step2.PanelWhitPowerUpsButtonsWait = Button("WaitNewRound", step2.PanelTabsFull, go, "WaitNewRound");
        step2.PanelEmptyButtons = Button("Confirm", step2.PanelTabsEmpty, go, "Confirm");
        step2.PanelEmptyButtonsWait = Button("WaitNewRound", step2.PanelTabsEmpty, go, "WaitNewRound");
        step2.PanelEmptyPanelWaitNewRound = Make("WaitingRound", buy.BuyStep02, false);
        Label("Label", step2.PanelEmptyPanelWaitNewRound, "Cartelas compradas: aguarde a rodada");
        step2.PanelTips = Make("Tips", buy.BuyStep02, false);
        var tips = step2.PanelTips.AddComponent<TipUIControl>();
        // TipUIControl receives these three sprite names for its tip sprite.
        tips.TipsSpritesString = new List<string> { "Dica01", "Dica02", "Dica03" };
        tips.TipSprite = step2.PanelTips.AddComponent<UISprite>();
        Label("Label", step2.PanelTips, "Aguardando a próxima rodada...");

        var table = Make("PowerUps", step2.PanelTabsFull);
        buy.TableOfTabPowerUps = table.AddComponent<UITable>();
        // One button per PowerUps entry, carrying its id and type, with a quantity label that
        // starts at "x0".
        buy.ListPW = PowerUps.Select(p =>
        {
            var b = Make(p.Name, table);
            b.AddComponent<Collider>();
            b.AddComponent<UIPanel>();
            var button = b.AddComponent<ButtonPowerUp>();
            button.PowerUpId = p.Id;
            button.Type = p.Type;
            button.PanelBuyStep2 = step2;
            button.LabelQuantity = Label("Quantity", b, "x0");
            return b;
        }).ToList();
        var slots = Make("Slots", step2.PanelTabsFull);
        // Five slots: i 1 to 4 are cards of type Card, and i 5 is the round of type Round. For
        // example, i=2 makes "Card2" sending "SetTabActiveCard02", and i=5 makes "Round" sending
        // "SetTabActiveRound". Background and Tab both send the same event.
        step2.CardPowerUp = Enumerable.Range(1, 5).Select(i =>
        {
            var name = i < 5 ? "Card" + i : "Round";
            var method = i < 5 ? "SetTabActiveCard0" + i : "SetTabActiveRound";
            var slot = Make(name, slots);
            var background = Button("Background", slot, go, method);
            Label("Label", background, i < 5 ? "Cartela " + i : "Rodada");
            var s = new PowerUpCardsUI
            {
                EmptyBackground = Make("Empty", slot), Background = background, TabButton = Button("Tab", background, go, method),
                TabObject = Make("Selected", background, false), ParentObject = Make("PowerUp", background),
                EmptyPowerUp = Make("NoPowerUp", background), RemoveIcon = Make("Remove", background, false),
                CardNumber = i, Type = i < 5 ? PowerUpType.Card : PowerUpType.Round
            };
            Label("Label", s.TabObject, "selecionada");
            Label("Label", s.EmptyPowerUp, "sem power-up");
            return s;
        }).ToList();
        // Index 4 is the fifth slot, the round slot, so the round is the current slot at start.
        step2.CurrentCardPowerUp = step2.CardPowerUp[4];
        conan.UIBuyCard = buy;
        return buy;
    }

    // The store: gold and platinum packs of the App Store, power-ups and the inventory.
    static StoreParentControl Store(GameObject ui, BingoClient client, BingoEngine_Conan conan, GameObject gp)
    {
        var go = Make("Store", ui, false);
        var store = go.AddComponent<StoreParentControl>();
        go.AddComponent<UIPanel>();
        go.AddComponent<SlowMoveEffect>();
        store.UIPowerUp = Make("Offers", go, false);
        store.UIInventory = Make("Items", go, false);
        var titles = new[] { "Ouro", "Platina", "Power-ups", "Inventário" };
        // Four inactive steps, with titles in StoreTabs order. Each tab button on the store root
        // sends "ShowStep01" through "ShowStep04" to the store root itself.
        var steps = Enumerable.Range(1, 4).Select(i => Make("Step" + i, go, false)).ToArray();
        store.StoreStep01 = steps[0];
        store.StoreStep02 = steps[1];
        store.StoreStep03 = steps[2];
        store.StoreStep04 = steps[3];
        for (var i = 0; i < 4; i++)
        {
            Label("Title", steps[i], titles[i]);
            Button(StoreTabs[i], go, go, "ShowStep0" + (i + 1));
        }
        Button("Close", go, gp, "HideStore");
        client.StoreButtonsProducts = StoreIds.Select(id =>
        {
            // The suffix chooses the tab: "420gold" goes to step 1 (Gold) and "20platinum" to step
            // 2 (Platinum).
            var b = Make(id, steps[id.EndsWith("gold") ? 0 : 1]);
            b.AddComponent<Collider>();
            var button = b.AddComponent<ButtonFacebookBuyCredits>();
            button.AppStoreID = id;
            // Amount is the id's leading digits: "1680gold" gives 1680 and "200platinum" gives
            // 200.
            button.Amount = float.Parse(new string(id.TakeWhile(char.IsDigit).ToArray()));
            button.WalletId = id.EndsWith("gold") ? 2 : 1; // ConstantsId: gold 2, platinum 1
            button.LabelAmountCurrency = Label("Price", b);
            return button;
        }).ToList();
        // Only steps 3 and 4, PowerUps and Inventory, get a StoreInventoryControl. Both share the
        // store's Offers and Items objects.
        foreach (var step in steps.Skip(2))
        {
            var control = step.AddComponent<StoreInventoryControl>();
            control.UIPowerUp = store.UIPowerUp;
            control.UIInventory = store.UIInventory;
        }
        foreach (var p in PowerUps)
        {
            var offer = Label(p.Name, store.UIPowerUp, p.Title).gameObject; // bought with gold (wallet 2)
            offer.AddComponent<Collider>();
            // A click on an offer calls BuyProduct on the client with the power-up's id and wallet
            // 2.
            offer.AddComponent<UIButton>().onClick.Add(new EventDelegate(client, "BuyProduct") { parameters = new object[] { p.Id, 2 } });
            // Each power-up also gets an inventory row with the same id and its own quantity
            // label.
            var item = Make(p.Name, store.UIInventory).AddComponent<StoreInventoryPowerUp>();
            item.PowerUpId = p.Id;
            item.BingoClientScript = client;
            item.LabelQuantity = Label("Quantity", item.gameObject);
        }
        conan.UIStore = store;
        return store;
    }

    static GameObject Wallet(GameObject main, string name, float x, out UILabel amount)
    {
        // All wallets share y 300; only x differs. The amount label comes back through the out
        // parameter.
        var go = Make(name, main, true, x, 300);
        amount = Label("Amount", go);
        return go;
    }

    static GameObject Make(string name, GameObject parent, bool active = true, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        // A null parent leaves the object at the root.
        if (parent != null)
            go.transform.parent = parent.transform;
        // The position is set after parenting, so x and y are relative to the parent.
        go.transform.localPosition = new Vector3(x, y, 0);
        // The active state is set last. An inactive parent still hides an active child, which is
        // how the templates under Prefabs stay out of sight.
        go.SetActive(active);
        return go;
    }

    static UILabel Label(string name, GameObject parent, string text = "")
    {
        var label = Make(name, parent).AddComponent<UILabel>();
        // The text defaults to empty. Commands.Show skips empty labels, so such a label only
        // appears once the game gives it text.
        label.text = text;
        return label;
    }

    // A button that sends its events to target's components, as NGUI's SendMessageButtonClick objects do.
    static GameObject Button(string name, GameObject parent, GameObject target, params string[] events)
    {
        var go = Make(name, parent);
        // The Collider makes Commands.On and Click treat the button as touchable. With no events
        // passed, params gives an empty list.
        go.AddComponent<Collider>();
        var button = go.AddComponent<SendMessageButtonClick>();
        button.Target = target;
        button.Events = events.ToList();
        return go;
    }

    // A button that only opens a panel.
    static GameObject Opener(string name, GameObject parent, GameObject target)
    {
        var go = Make(name, parent);
        go.AddComponent<Collider>();
        // Unlike Button, an opener has only a tween toward its panel.
        go.AddComponent<UIPlayTween>().tweenTarget = target;
        return go;
    }

    static AudioClip Clip(string name)
    {
        // The blank clip carries only a name, which is enough for the sound fields set above.
        return new AudioClip { name = name };
    }
}
