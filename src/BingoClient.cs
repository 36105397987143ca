/*
 * Runs the client side of an online bingo game as a Unity component. It sends JSON-RPC requests
 * through BingoClientSocketConnectionManager and handles both replies (JsonRPCMethodResponse
 * handlers) and calls pushed by the server (JsonRPCMethod handlers), turning them into C# events
 * that Start wires to the IBingoUIInterface component on the same GameObject. Round flow goes
 * through ServerState: a buy reply stores the ball sequence in _steps, the "running" state hands
 * it to the UI and starts the Step coroutine, and the "listening" and "finishing" states clear it.
 * Wallets, inventory, products and Facebook friends are cached in fields and refreshed by
 * request/response pairs, while prize requests are scaled by the multipliers that RoundPowerUpId
 * sets. Most requests carry ConnectedSession, which is only set once a connect reply has been
 * handled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Facebook.Unity;

public class BingoClient : MonoBehaviour
{
    public delegate void RoundCountDownDelegate(string message);

    public delegate void BallSortedDelegate(string ball);

    public delegate void BallDropedDelegate(string ball);

    public delegate void StartingRoundDelegate();

    public delegate void StartRoundDelegate(List<int> steps);

    public delegate void RoundOverDelegate();

    public delegate void CanBuyCardDelegate(bool canBuy);

    public delegate void CanAcessStoreDelegate(bool canAcess);

    public delegate void NextEventTimerDelegate(string timerMessage);

    public delegate void ProductsReceivedDelegate(ProductResponse productResponse);

    public delegate void InventoryReceivedDelegate(List<InventoryItem> inventoryItems);

    public delegate void BuySucessDelegate();

    public delegate void BuyFailedDelegate();

    public delegate void MarkResponseDelegate(MarkResponse markResponse);

    public delegate void PrizeRewardDelegate(PrizeRequest prizeRequest);

    public delegate void ServerStatusReceivedDelegate(ServerCurrentState serverCurrentState);

    /// <summary>
    /// Seconds the Step coroutine waits before announcing each ball, the first one included.
    /// </summary>
    private const float TimeToSortBall = 4f;

    public BingoClient()
    {
        // Each construction overwrites the static Instance, so it points at the most recently
        // constructed BingoClient.
        Instance = this;
    }

    public static BingoClient Instance;

    /// <summary>
    /// Resolved in Start from a component on the same GameObject; every event subscription and UI
    /// call in this class goes through it.
    /// </summary>
    public IBingoUIInterface UIInterfaceScript;

    /// <summary>
    /// Last inventory list received from the server; UsePowerUp searches it by PrizeId to find the
    /// inventory entry to spend.
    /// </summary>
    public List<InventoryItem> Inventory;

    /// <summary>
    /// Time of the last full wallet list, set in Start and in WalletsResponse; AddAmountToWallet
    /// drops changes stamped earlier than this.
    /// </summary>
    public DateTime WalletsLastServerUpdate;

    public Level Level;

    /// <summary>
    /// Referenced here only as a field; no code in this class reads or writes it.
    /// </summary>
    public PrizeRewardQueue PrizeRewardQueue;

    public GameObject FaceBookFriendGo;

    public UIGrid FaceBookFriendsTable;

    public UIDraggableCamera FaceBookFriendsDragCam;

    /// <summary>
    /// Filled by SetFaceBookFriends from the Facebook JSON; FindFBUser, UsersOnline and
    /// RankingFriendsResponse look friends up here by Id.
    /// </summary>
    public List<FaceBookFriend> FaceBookFriends;

    /// <summary>
    /// Holds placeholder entries that FindFBUser creates for users who are not in FaceBookFriends,
    /// so later lookups for the same Id return the same object.
    /// </summary>
    public List<FaceBookFriend> FaceBookNotFriends;

    public NotificationQueue NotificationQueueScript;

    public UILabel UsersOnLineLabel;

    public AudioSource MusicAS;

    /// <summary>
    /// The four volume fields are copied from UserPreferences by SetAudioVolume; of them, only the
    /// music volume is applied in this class, to MusicAS.
    /// </summary>
    public float SoundMusicVolume;

    public float SoundEffectVolume;

    public float SoundUserInterfaceVolume;

    public float SoundVoiceVolume;

    public DailyCredit DaliyCredit;

    public FidelityCredit FidelityCredit;

    private DragWindowManager _dragWindow;

    /// <summary>
    /// Latest state pushed by the server or carried by the connect reply; ServerState reads its
    /// ServerState string and Seconds.
    /// </summary>
    public ServerCurrentState ServerCurrentState;

    /// <summary>
    /// Session id taken from the connect reply and sent with most RPC requests; it stays null until
    /// Connect passes its "wait" branch.
    /// </summary>
    public string ConnectedSession { get; private set; }

    /// <summary>
    /// Replaced as a whole by WalletsResponse and Connect; CheckBalance and AddAmountToWallet look
    /// wallets up by WalletId.
    /// </summary>
    public List<Wallet> Wallets { get; private set; }

    public BallGroup BallLowRes;

    public BallGroup BallMidRes;

    public BallGroup BallHighRes;

    /// <summary>
    /// Always serves the mid-resolution ball group; Start hands this list to the UI.
    /// </summary>
    public List<GameObject> Balls
    {
        get
        {
            return BallMidRes.Balls;
        }
    }

    public GameObject LogWindow;

    public DragWindowManager DragWindowScript { get { return _dragWindow; } }

    /// <summary>
    /// Set in Start only when LogWindow is assigned; GenerateCards and WaitConnect write log text
    /// through it.
    /// </summary>
    public LogWindow LogWindowScript { get; private set; }

    public GameObject WalletXP;

    public GameObject WalletPlatinum;

    public GameObject WalletGold;

    public GameObject WalletLucky;

    public GameObject CardParents;

    public GameObject FullScreenButton;

    public GameObject OutOfFoundsUI;

    public GameObject StoreWindowUI;

    public UILabel StoreWindowLabel;

    public GameObject FriendInviteButtonUI;

    public GameObject HelpWindowUI;

    /// <summary>
    /// Per-round totals for each wallet, rebuilt with zero amounts by ResetRoundResume and
    /// increased by PrizeResponse through AddAmountToRoundResume.
    /// </summary>
    public List<RoundResumeItem> RoundResume;

    /// <summary>
    /// Store buttons whose AppStoreID is matched against the product list that the store plugin
    /// returns in OnLoadStoreSuccess.
    /// </summary>
    public List<ButtonFacebookBuyCredits> StoreButtonsProducts;

    public List<String> Netlog = new List<String>();

    public event RoundCountDownDelegate OnRoundCountDown;

    /// <summary>
    /// Each Raise method below invokes its event only when at least one handler is subscribed, so
    /// raising an event with no subscribers does nothing.
    /// </summary>
    protected virtual void RaiseRoundCountDown(string message)
    {
        if (OnRoundCountDown != null)
            OnRoundCountDown(message);
    }

    public event BallSortedDelegate OnBallSorted;

    protected virtual void RaiseBallSorted(string ball)
    {
        if (OnBallSorted != null)
            OnBallSorted(ball);
    }

    public event BallDropedDelegate OnBallDroped;

    protected virtual void RaiseBallDroped(string ball)
    {
        if (OnBallDroped != null)
            OnBallDroped(ball);
    }

    public event StartingRoundDelegate OnStartingRound;

    protected virtual void RaiseStartingRound()
    {
        if (OnStartingRound != null)
            OnStartingRound();
    }

    public event StartRoundDelegate OnStartRound;

    protected virtual void RaiseStartRound(List<int> steps)
    {
        // The round resume is reset before the subscriber check, so totals start from zero even
        // when no handler is attached.
        ResetRoundResume();
        if (OnStartRound != null)
        {
            // Copies the flags set by the round power-up onto every card, so a card marks itself
            // or shows hints according to RoundPowerUpId.
            if (UIInterfaceScript.Cards != null)
            {
                foreach (var card in UIInterfaceScript.Cards)
                {
                    card.AutoMarker = _autoMarker;
                    card.NumberHint = _numberHint;
                }
            }
            OnStartRound(steps);
        }
    }

    public event RoundOverDelegate OnRoundOver;

    protected virtual void RaiseRoundOver()
    {
        if (OnRoundOver != null)
            OnRoundOver();
    }

    public event CanBuyCardDelegate OnCanBuyCard;

    protected virtual void RaiseCanBuyCard(bool canBuy)
    {
        if (OnCanBuyCard != null)
            OnCanBuyCard(canBuy);
    }

    public event CanAcessStoreDelegate OnCanAcessStore;

    protected virtual void RaiseCanAcessStore(bool canAcess)
    {
        if (OnCanAcessStore != null)
            OnCanAcessStore(canAcess);
    }

    public event NextEventTimerDelegate OnNextEventTimer;

    protected virtual void RaiseNextEventTimer(string timerMessage)
    {
        if (OnNextEventTimer != null)
            OnNextEventTimer(timerMessage);
    }

    public event ProductsReceivedDelegate OnProductsReceived;

    protected virtual void RaiseProductsReceived(ProductResponse productResponse)
    {
        if (OnProductsReceived != null)
            OnProductsReceived(productResponse);
    }

    public event InventoryReceivedDelegate OnInventoryReceived;

    protected virtual void RaiseInventoryReceived(List<InventoryItem> inventoryItems)
    {
        if (OnInventoryReceived != null)
            OnInventoryReceived(inventoryItems);
    }

    public event BuySucessDelegate OnBuySucess;

    protected virtual void RaiseBuySucess()
    {
        if (OnBuySucess != null)
            OnBuySucess();
    }

    public event BuyFailedDelegate OnBuyFailed;

    protected virtual void RaiseBuyFailed()
    {
        if (OnBuyFailed != null)
            OnBuyFailed();
    }

    public event MarkResponseDelegate OnMarkResponse;

    protected virtual void RaiseMarkResponse(MarkResponse markResponse)
    {
        if (OnMarkResponse != null)
            OnMarkResponse(markResponse);
    }

    public event PrizeRewardDelegate OnPrizeReward;

    protected virtual void RaisePrizeReward(PrizeRequest prizeRequest)
    {
        if (OnPrizeReward != null)
            OnPrizeReward(prizeRequest);
    }

    public event ServerStatusReceivedDelegate OnServerStatusReceived;

    protected virtual void RaiseServerStatusReceived(ServerCurrentState serverCurrentState)
    {
        if (OnServerStatusReceived != null)
            OnServerStatusReceived(serverCurrentState);
    }

    /// <summary>
    /// Multipliers default to 1, so prize amounts stay unchanged until a power-up sets them;
    /// RoundPowerUpId resets them on every assignment.
    /// </summary>
    private int _luckyMultiplier = 1;
    private int _xpMultiplier = 1;
    private int _extraBalls;
    private bool _autoMarker;
    private bool _numberHint;

    /// <summary>
    /// Backing field of RoundPowerUpId.
    /// </summary>
    private int? _roundPowerUpId;

    /// <summary>
    /// Seconds shown by the NextRoundCountDownSeconds coroutine; set by ServerState and
    /// BuyResponse, decremented by the coroutine and zeroed in the "running" and "finishing"
    /// states.
    /// </summary>
    private int _secondsleft;

    /// <summary>
    /// Product catalog from the "products" reply; BuyProduct, Buy and every prize method look up
    /// products and prizes here.
    /// </summary>
    public ProductResponse ProductResponse;

    /// <summary>
    /// Ball numbers for the round the player bought into, in draw order. Step consumes it from the
    /// front, and a null or empty list marks the player as not in the current round for store
    /// access and countdown wording.
    /// </summary>
    private List<int> _steps;

    private IntPtr _facebookUserDataPtr;

    /// <summary>
    /// Set to true by Connect; nothing in this class sets it back to false.
    /// </summary>
    public bool IsConnected;

    public int? RoundPowerUpId
    {
        get { return _roundPowerUpId; }
        // Clears all power-up effects first, so assigning a new id, or null, never keeps effects
        // from the previous one. Each check is independent and only the matching id changes a
        // value: for example Sorte5 leaves both multipliers at 1 and sets two extra balls, while
        // DoubleWalletXp sets XP and Lucky to 2 each.
        set
        {
            _xpMultiplier = 1;
            _luckyMultiplier = 1;
            _extraBalls = 0;
            _autoMarker = false;
            _numberHint = false;


            // A null value matches none of these checks, so assigning null leaves every modifier
            // at its default.
            if (value == (int)PowerUpsEnum.DoubleXp)
                _xpMultiplier = 2;
            if (value == (int)PowerUpsEnum.DoubleWalletXp)
            {
                _xpMultiplier = 2;
                _luckyMultiplier = 2;
            }
            if (value == (int)PowerUpsEnum.QuadrupleLucky)
                _luckyMultiplier = 4;
            if (value == (int)PowerUpsEnum.AutoMarker)
                _autoMarker = true;
            if (value == (int)PowerUpsEnum.HintNumber)
                _numberHint = true;
            if (value == (int)PowerUpsEnum.AutoMarker1Card)
                _autoMarker = true;
            if (value == (int)PowerUpsEnum.Sorte10)
                _extraBalls = 4;
            if (value == (int)PowerUpsEnum.Sorte5)
                _extraBalls = 2;
            if (value == (int)PowerUpsEnum.Sorte3)
                _extraBalls = 1;
            _roundPowerUpId = value;
        }
    }

    public void ShowLogWindow()
    {
        LogWindow.SetActive(true);
    }

    private void Start()
    {
        // Keeps the screen awake for the whole session.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        WalletsLastServerUpdate = DateTime.Now;
        UsersOnLineLabel.text = string.Empty;
        // The UI interface has to be resolved before the subscriptions below, since each one binds
        // a method of that component.
        UIInterfaceScript = (IBingoUIInterface)GetComponent(typeof(IBingoUIInterface));
        _dragWindow = GetComponent<DragWindowManager>();

        UIInterfaceScript.Balls = Balls;
        OnBallSorted += UIInterfaceScript.SortedBall;
        OnBallDroped += UIInterfaceScript.Dropball;
        OnStartingRound += UIInterfaceScript.StartingRound;
        OnStartRound += UIInterfaceScript.StartRound;
        OnRoundOver += UIInterfaceScript.RoundOver;
        OnCanBuyCard += UIInterfaceScript.CanBuyCard;
        OnCanAcessStore += UIInterfaceScript.CanAcessStore;
        OnRoundCountDown += UIInterfaceScript.RoundCountDown;
        OnProductsReceived += UIInterfaceScript.ProductsRecieved;
        OnInventoryReceived += UIInterfaceScript.InventoryRecieved;

        if (LogWindow != null)
            LogWindowScript = LogWindow.GetComponent<LogWindow>();

        //Inicializando as preferencias do usuário
        UserPreferences.InitializeUserPreferences();

        //Configurando o volume de audio
        SetAudioVolume();
        //Play na música de fundo

        MusicAS.Play();

        // Outside the web player the full-screen button is hidden and the layout is adapted to
        // narrow screens.
        if (Application.platform != RuntimePlatform.OSXWebPlayer && Application.platform != RuntimePlatform.WindowsWebPlayer)
        {
            FullScreenButton.SetActive(false);

            var width = Screen.width;
            var height = Screen.height;

            // At 4:3 or narrower the cards shrink to 90% and the help window to 70%; for example
            // 1024x768 gives 1.333, so it shrinks, while 1920x1080 gives 1.78, so it stays as is.
            if (((float)width / height) <= (4f / 3f))
            {
                CardParents.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                HelpWindowUI.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            }

        }
    }

    // Definindo os níveis de volume das várias fontes de audio.
    public void SetAudioVolume()
    {
        // The volumes are read again on every call, so this can run again after the user changes a
        // setting.
        SoundUserInterfaceVolume = UserPreferences.GetSoundUserInterfaceVolume();
        SoundMusicVolume = UserPreferences.GetSoundMusicVolume();
        SoundEffectVolume = UserPreferences.GetSoundEffectVolume();
        SoundVoiceVolume = UserPreferences.GetSoundVoiceVolume();

        MusicAS.volume = SoundMusicVolume;
    }


    public void SetFaceBookUser(string data)
    {
        // Null or empty data is ignored, so the handler keeps whatever Facebook data it already
        // held.
        if (!string.IsNullOrEmpty(data))
            BingoClientFacebookHandler.Instance.FacebookData = LitJson.JsonMapper.ToObject<FacebookUserData>(data);
    }


    /// <summary>
    /// Returns true only when the wallet exists and holds at least the amount. Otherwise the
    /// out-of-funds window is shown as a side effect before false is returned, so callers need not
    /// show it themselves.
    /// </summary>
    public bool CheckBalance(int walletId, decimal amount)
    {
        var wallet = Wallets.FirstOrDefault(w => w.WalletId == walletId);
        if (wallet != null && wallet.Amount >= amount)
            return true;
        else
        {
            OutOfFoundsUI.SetActive(true);
            return false;
        }

    }

    public void ResetRoundResume()
    {
        // One zero entry for each of the four wallets that prize rewards are added to;
        // AddAmountToRoundResume expects the wallet id to be among these.
        RoundResume = new List<RoundResumeItem>
                          {
                              new RoundResumeItem { WalledId = ConstantsId.WalletIdXp, Amount = 0 },
                              new RoundResumeItem { WalledId = ConstantsId.WalletIdGold, Amount = 0 },
                              new RoundResumeItem { WalledId = ConstantsId.WalletIdLucky, Amount = 0 },
                              new RoundResumeItem { WalledId = ConstantsId.WalletIdPlatinum, Amount = 0 }
                          };
    }

    public void AddAmountToWallet(int walletId, decimal amount, DateTime lastserverupdate)
    {
        // A change stamped before the last full wallet list is dropped, so it is not added on top
        // of totals that may already include it.
        if (lastserverupdate< WalletsLastServerUpdate)
            return;
        Wallets.FirstOrDefault(w => w.WalletId == walletId).Amount += amount;
    }

    public void AddAmountToRoundResume(int walletId, decimal amount)
    {
        // Called by PrizeResponse with the wallet id of the rewarded prize.
        RoundResume.FirstOrDefault(r => r.WalledId == walletId).Amount += amount;
    }

    /// <summary>
    /// Both connection-error buttons only show a confirmation message that names the button
    /// clicked.
    /// </summary>
    public void ConnectionErrorOk()
    {
        _dragWindow.ShowMessage("Confirmação de Evento", "Botão OK no Erro de Connexão Clicado", null);
    }

    public void ConnectionErrorCancel()
    {
        _dragWindow.ShowMessage("Confirmação de Evento", "Botão Cancel no Erro de Connexão Clicado", null);
    }

    private void Update()
    {

    }


    /// <summary>
    /// The reply arrives at the "server_status" response handler below, which only logs it.
    /// ServerState calls this at the end of every state change it handles.
    /// </summary>
    public void CheckServerStatus()
    {
        Debug.LogWarning("Asking for server status");
        BingoClientSocketConnectionManager.Instance.Connection.RPCCall("server_status", typeof(ServerStatusResponse), null);
    }

    /// <summary>
    /// Reply handler for the client's own "server_status" request, separate from the server-pushed
    /// method with the same unique name further down.
    /// </summary>
    [JsonRPCMethodResponse(UniqueName = "server_status")]
    public void ServerStatus(int jrpcId, ServerStatusResponse status)
    {
        Debug.LogWarning(status.Status);
    }

    /// <summary>
    /// A ball announced by the server is passed straight to the drop event; the ball sequence from
    /// _steps goes through the sorted event instead.
    /// </summary>
    [JsonRPCMethod(UniqueName = "manda_bolinha")]
    public void NewBall(string ballname)
    {
        RaiseBallDroped(ballname);
    }

    [JsonRPCMethod(UniqueName = "users_online")]
    public void UsersOnline(UsersOnline usersOnline)
    {
        // Returns early only when Facebook is neither initialized nor logged in.
        if (!FB.IsInitialized && !FB.IsLoggedIn)
            return;
        // Appends "s" only for counts above 1, so 1 gives "1 Pessoa OnLine" and 3 gives "3 Pessoas
        // OnLine".
        UsersOnLineLabel.text = usersOnline.UsersOnlineNumber + " Pessoa" + (usersOnline.UsersOnlineNumber > 1 ? "s" : string.Empty) + " OnLine";
        if (FaceBookFriends == null)
            return;
        // Every online count also requests the friends ranking, which refreshes each friend's
        // level and online flag in RankingFriendsResponse.
        var friends = new List<string>();
        foreach (var faceBookFriend in FaceBookFriends)
        {
            friends.Add(faceBookFriend.Id);
        }
        RankingFriends(friends);
    }



    public void UsePowerUp(int? powerUpId,int? target, int? targetId, decimal amount)
    {
        // The power-up is spent through the first inventory entry holding that prize; when the
        // player owns none, no request is sent.
        int? inventoryId = Inventory.FirstOrDefault(i => i.PrizeId == powerUpId)?.Id;
        if (!inventoryId.HasValue)
            return;
        BingoClientSocketConnectionManager.Instance.Connection.RPCCall("powerup", typeof(PowerUpResponse), new PowerUp { SessionId = ConnectedSession, Amount = amount, Target = target, RefId = targetId, InventoryId = inventoryId });
    }
    [JsonRPCMethodResponse(UniqueName = "powerup")]
    public void UsePowerUpResponse(int jrpcId, PowerUpResponse powerUpResponse)
    {
        // Only a "deal" reply refreshes the inventory, so the spent item disappears from the
        // cached list; other statuses leave it unchanged.
        if (powerUpResponse.Status == "deal")
        {
            UpdateInventory();
        }
    }

    [JsonRPCMethodResponse(UniqueName = "wallets")]
    public void WalletsResponse(int jrpcId, List<Wallet> wallets)
    {

        // The timestamp is taken when the reply arrives, which makes AddAmountToWallet ignore
        // older changes from then on.
        WalletsLastServerUpdate = DateTime.Now;
        Wallets = wallets;
        UIInterfaceScript.UpdateWallets();
    }

    [JsonRPCMethod(UniqueName = "bingos_to_go")]
    public void BingosToGo(BingosToGo bingosToGo)
    {
        // The server's count of bingos remaining is shown as countdown text.
        RoundCountDownBingo(Convert.ToInt32(bingosToGo.ToGo));
    }

    public void UpdateWallets()
    {
        // Each of these three requests is answered by its matching response handler
        // (WalletsResponse, InventoryResponse, Products), which stores the result.
        BingoClientSocketConnectionManager.Instance.Connection.RPCCall("wallets", typeof(List<Wallet>), new Session { SessionId = ConnectedSession });
    }

    public void UpdateInventory()
    {
        BingoClientSocketConnectionManager.Instance.Connection.RPCCall("inventory", typeof(List<InventoryItem>), new Session { SessionId = ConnectedSession });
    }

    public void UpdateProducts()
    {
        BingoClientSocketConnectionManager.Instance.Connection.RPCCall("products", typeof(ProductResponse), null);
    }

    public void BuyProduct(int powerUpId, int walletId)
    {
        // Searches the card products first and the round products second, so an id found in both
        // resolves to the card.
        Product product = ProductResponse.Cards.FirstOrDefault(c => c.Id == powerUpId) ?? ProductResponse.Rounds.FirstOrDefault(c => c.Id == powerUpId);
        if (product == null)
            return;
        var productPrice = product.Prices.FirstOrDefault(p => p.WalletId == walletId);
        // The balance is checked only when the product has a price in the chosen wallet; without
        // such a price the request is sent unchecked.
        if (productPrice != null)
            if (!CheckBalance(walletId, productPrice.Price))
                return;
        BingoClientSocketConnectionManager.Instance.Connection.RPCCall("buy_product", typeof(BuyProductResponse), new BuyProduct { ProductId = powerUpId, Quantity = 1, SessionId = ConnectedSession, WalletId = walletId });
    }

    [JsonRPCMethodResponse(UniqueName = "buy_product")]
    public void BuyProductResponse(int jrpcId, BuyProductResponse buyProductResponse)
    {
        // A buy reply refreshes wallets and inventory whatever its content, since the purchase may
        // have changed both.
        UpdateWallets();
        UpdateInventory();
    }

    [JsonRPCMethodResponse(UniqueName = "inventory")]
    public void InventoryResponse(int jrpcId, List<InventoryItem> inventory)
    {
        // The cached inventory is replaced before the event fires, so handlers that read Inventory
        // see the new list.
        Inventory = inventory;
        RaiseInventoryReceived(inventory);
    }

    [JsonRPCMethod(UniqueName = "levelup")]
    public void Levelup(Level level)
    {
        // A level-up pushed by the server stores the new level, refreshes wallets and opens the
        // level-up popup.
        Level = level;
        UpdateWallets();
        UIInterfaceScript.LevelUpUIControlScript.Active();
    }

    public void PrizeMiner(Card currentCard)
    {
        // No request is sent when the catalog has no Miner prize. The request carries the prize's
        // default amount with no multipliers and an empty number list.
        var prizeMiner = ProductResponse.Prizes.FirstOrDefault(p => p.Id == (int)PrizeEnum.Miner);
        if (prizeMiner == null)
            return;
        BingoClientSocketConnectionManager.Instance.Connection.RPCCall("prize", typeof(PrizeResponse),
                                                                       new PrizeRequest
                                                                       {
                                                                           Amount = prizeMiner.DefaultAmount,
                                                                           PrizeId = (int)PrizeEnum.Miner,
                                                                           CardId = currentCard.Id,
                                                                           Numbers = new List<int?>(),
                                                                           SessionId = ConnectedSession
                                                                       });
    }

    public void ClearInventory()
    {
        // Goes through the normal response handler with id 0 so the inventory event fires with an
        // empty list.
        InventoryResponse(0, new List<InventoryItem>());
    }

    /// <summary>
    /// Server push that drives the round cycle; the connect reply also passes its state here.
    /// </summary>
    [JsonRPCMethod(UniqueName = "server_status")]
    public void ServerState(ServerCurrentState serverCurrentState)
    {
        ServerCurrentState = serverCurrentState;
        RaiseServerStatusReceived(ServerCurrentState);

        // "listening" means the next round is open for purchase: the old round is closed in the
        // UI, _steps is cleared because the bought ball sequence belonged to the previous round,
        // and the store and card purchase are enabled.
        if (ServerCurrentState.ServerState == "listening")
        {

            RaiseRoundOver();
            _steps = null;
            RaiseStartingRound();

            RaiseCanAcessStore(true);
            RaiseCanBuyCard(true);

            // A positive Seconds value restarts the countdown from the server's value; stopping
            // first keeps two countdowns from running at once. StopCoroutine by name works because
            // the coroutine is always started by name.
            if ((ServerCurrentState.Seconds.HasValue) && ServerCurrentState.Seconds.Value > 0)
            {
                // Inicia o contador do tempo da próxima rodada.
                _secondsleft = Convert.ToInt32(ServerCurrentState.Seconds);
                StopCoroutine("NextRoundCountDownSeconds");
                StartCoroutine("NextRoundCountDownSeconds");
            }
            else
            {

                // Without seconds the countdown is stopped and nothing is shown in its place.
                _secondsleft = 0;
                StopCoroutine("NextRoundCountDownSeconds");

            }
            UpdateWallets();
        }

        // "running" hands the bought ball sequence to the UI. Store and card purchase stay enabled
        // only when the player has no sequence, that is, did not buy into this round.
        if (ServerCurrentState.ServerState == "running")
        {
            _secondsleft = 0;

            RaiseStartRound(_steps);
            RaiseCanAcessStore(_steps == null);
            RaiseCanBuyCard(_steps == null);
            // Starts ball sorting; when _steps is null or empty, Step only waits and then ends.
            StartCoroutine(Step());
            UpdateWallets();
        }

        // Unlike "listening", "finishing" keeps card purchase as it was and only reopens the
        // store.
        if (ServerCurrentState.ServerState == "finishing")
        {
            _secondsleft = 0;
            RaiseRoundOver();
            RaiseCanAcessStore(true);
            _steps = null;
            UpdateWallets();
        }

        CheckServerStatus();
    }


    private IEnumerator Step()
    {
        // Each call waits 4 seconds, announces the first remaining ball zero-padded to two digits
        // (7 becomes "07"), removes it and starts a new Step for the next one. A list of 30 balls
        // therefore takes about 120 seconds, and clearing _steps elsewhere stops the chain at the
        // next check.
        yield return new WaitForSeconds(TimeToSortBall);
        if (_steps != null && _steps.Count > 0)
        {
            RaiseBallSorted(_steps[0].ToString("00"));
            _steps.RemoveAt(0);
            if ((_steps != null) && _steps.Count > 0)
                StartCoroutine(Step());
        }

    }

    /// <summary>
    /// Server call asking for the player's identity; the Facebook data is returned as the RPC
    /// result.
    /// </summary>
    [JsonRPCMethod(UniqueName = "registration")]
    public FacebookUserData Registration()
    {
        return BingoClientFacebookHandler.Instance.FacebookData;
    }

    [JsonRPCMethod(UniqueName = "registration_ok")]
    public void RegistrationOk()
    {
        // Registration confirmed, so any pending delayed reconnect is cancelled and connect is
        // sent at once. Stopping by name works because Connect starts WaitConnect by name.
        StopCoroutine("WaitConnect");
        BingoClientSocketConnectionManager.Instance.Connection.SendConnect();

    }

    [JsonRPCMethodResponse(UniqueName = "connect")]
    public void Connect(int jrpcId, ConnectionResponse connectionResponse)
    {
        // Marked as connected before the "wait" check, so the flags are set even when the session
        // is not yet established.
        IsConnected = true;
        BingoClientSocketConnectionManager.Instance.BcTcpConnected = true;
        ServerCurrentState = connectionResponse.ServerState;
        // A "wait" reply with positive seconds schedules a new connect attempt and returns before
        // the session, wallets or UI are set up.
        if (connectionResponse.ServerResponse == "wait" && (connectionResponse.Seconds.HasValue) && (connectionResponse.Seconds.Value > 0))
        {
            StartCoroutine("WaitConnect", Convert.ToInt32(connectionResponse.Seconds));
            return;
        }

        UIInterfaceScript.ShowUIMain();

        ConnectedSession = connectionResponse.SessionId;
        Wallets = connectionResponse.Wallets;
        Level = connectionResponse.Level;
        UIInterfaceScript.UpdateWallets();
        // The rest of the setup runs in a try block: an exception is logged and the remaining
        // steps are skipped, while the session and wallets stay set.
        try
        {
            if (connectionResponse.DailyCredit != null)
            {
                DaliyCredit = connectionResponse.DailyCredit;
                // The daily bonus popup opens only when the credit amount is positive, whereas the
                // fidelity popup opens whenever a bonus is present.
                if (connectionResponse.DailyCredit.Amount > 0)
                    UIInterfaceScript.DailyBonusUIControlScript.Active();
            }
            if (connectionResponse.FidelityBonus != null)
            {
                FidelityCredit = connectionResponse.FidelityBonus;
                UIInterfaceScript.FidelityBonusControlScript.Active();
                print(String.Format("Fidelity Bonus: {0}, to go: {1}", FidelityCredit.Amount, FidelityCredit.ToGo));
            }
            // Applies the state carried by the connect reply as if the server had pushed it, so a
            // client joining mid-round gets the matching UI.
            ServerState(connectionResponse.ServerState);
            BingoClientFacebookHandler.Instance.CallFaceBookFriends();
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    public void SetFaceBookFriends(string facebookFriendsJson)
    {
        // Null or empty JSON leaves the existing friends and widgets untouched.
        if (string.IsNullOrEmpty(facebookFriendsJson))
            return;


        FriendsJsonResult facebookFriendsJsonResult = LitJson.JsonMapper.ToObject<FriendsJsonResult>(facebookFriendsJson);
        FaceBookFriends = facebookFriendsJsonResult.friends.data;



        // Destroy in Unity takes effect at the end of the frame, so childCount stays the same
        // while this loop runs and every existing child is reached.
        for (int i = 0; i < FaceBookFriendsTable.gameObject.transform.childCount; i++)
        {
            Destroy(FaceBookFriendsTable.gameObject.transform.GetChild(i).gameObject);
        }
        var friends = new List<string>();
        foreach (var faceBookFriend in FaceBookFriends)
        {
            if (faceBookFriend == null)
                continue;
            // Friends are skipped when there is no prefab to copy, so no widgets are built and
            // their ids are left out of the ranking request.
            if (FaceBookFriendGo == null)
                continue;
            var go = Instantiate(FaceBookFriendGo);
            // Parented under the grid with position reset and unit scale, so the grid's Reposition
            // below lays the widget out.
            go.transform.parent = FaceBookFriendsTable.gameObject.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            // The texture loader is cross-linked with the friend entry and given the profile
            // picture URL to download.
            faceBookFriend.WebTexture = go.GetComponent<WebTextureLoader>();
            faceBookFriend.WebTexture.FBFriend = faceBookFriend;
            faceBookFriend.WebTexture.TextureURL = faceBookFriend.Photo.pictureData.url;
            go.GetComponent<UIDragCamera>().draggableCamera = FaceBookFriendsDragCam;
            faceBookFriend.UIGameObject = go;
            go.name = faceBookFriend.GenerateWidgetName();
            friends.Add(faceBookFriend.Id);
            go.SetActive(true);
        }
        FaceBookFriendsTable.Reposition();
        // Requests the ranking for the friends just added so their levels and online state get
        // filled in.
        RankingFriends(friends);
    }

    protected void RoundCountDownBingo(int bingos)
    {
        // Zero or a negative count clears the countdown text.
        if (bingos <= 0)
        {
            RaiseRoundCountDown(string.Empty);
            return;
        }

        // With balls still pending the text reports the bingos left until the round ends,
        // otherwise the bingos left until the next round starts; "s" is added for counts above 1,
        // so 1 gives "1 Bingo" and 2 gives "2 Bingos".
        RaiseRoundCountDown((_steps != null) && (_steps.Count > 0)
                                ? string.Format("A rodada termina em: [ffff00]{0} Bingo{1}[-]", bingos, bingos > 1 ? "s" : string.Empty)
                                : string.Format("Próxima rodada começa em: [ffff00]{0} bingo{1}[-]", bingos, bingos > 1 ? "s" : string.Empty));
    }

    [JsonRPCMethodResponse(UniqueName = "products")]
    public void Products(int jrpcId, ProductResponse productResponse)
    {
        // The catalog is stored before the event fires, so handlers and later prize lookups see
        // the same data.
        ProductResponse = productResponse;
        RaiseProductsReceived(ProductResponse);
    }

    public void GenerateCards(int quantity, Product product)
    {
        // Replaces the UI's card list with new cards built from the product; Buy later sends this
        // list to the server.
        UIInterfaceScript.Cards = new List<Card>();
        for (var cardCount = 0; cardCount < quantity; cardCount++)
        {
            var card = Card.GenerateCard(product);
            UIInterfaceScript.Cards.Add(card);
            String cardMsg = "Qtd : " + card.Numbers.Count() + " \r\n";
            // Logs one line per number with two-digit fields, for example "Number : 07 X : 01 Y :
            // 02 Id : 15".
            cardMsg = card.Numbers.Aggregate(cardMsg, (current, number) => current +
                                                                           String.Format(
                                                                               "Number : {0:00} X : {1:00} Y : {2:00} Id : {3} \r\n",
                                                                               number.DozenNumber, number.X, number.Y, number.Id));


            LogWindowScript.SetLogText(cardMsg);
        }
    }



    public void Buy(int quantity)
    {
        // Card purchases always use the Card product and the Money wallet.
        var cardProduct = ProductResponse.Cards.FirstOrDefault(c => c.Id == (int)ProductEnum.Card);
        if (cardProduct == null)
            return;
        var price = cardProduct.Prices.FirstOrDefault(p => p.WalletId == (int)WalletEnum.Money);
        // The total price is unit price times quantity: a price of 2 for 5 cards needs 10 in the
        // Money wallet. When the card product has no Money price, the request is sent unchecked.
        if ((price != null) && !CheckBalance((int)WalletEnum.Money, price.Price * quantity))
        {
            RaiseBuyFailed();
            return;
        }
        // Sends the cards currently held by the UI, so GenerateCards has to run before this.
        BingoClientSocketConnectionManager.Instance.Connection.RPCCall("buy", typeof(BuyResponse), new BuyRequest { Cards = UIInterfaceScript.Cards, SessionId = ConnectedSession, WalletId = (int)WalletEnum.Money });
    }

    [JsonRPCMethodResponse(UniqueName = "buy")]
    public void BuyResponse(int jrpcId, BuyResponse buyResponse)
    {
        // Only a "deal" reply applies the purchase; any other reply raises the buy-failed event.
        if (buyResponse.ServerResponse == "deal")
        {
            // desassociando a carteia caso compre com algum butão.
            foreach (var card in buyResponse.Cards)
            {
                // The PowerUpId of every returned card is cleared before the cards replace the UI
                // list.
                card.PowerUpId = null;
            }


            UIInterfaceScript.Cards = buyResponse.Cards;
            // Stores the ball sequence for this round; ServerState passes it to the UI when the
            // round starts running.
            _steps = buyResponse.Steps;
            // Seconds until the round starts; the countdown restarts only when the value is
            // positive.
            _secondsleft = Convert.ToInt32(buyResponse.Seconds);
            if (buyResponse.Seconds.HasValue && buyResponse.Seconds.Value > 0)
            {
                StopCoroutine("NextRoundCountDownSeconds");
                StartCoroutine("NextRoundCountDownSeconds");
            }

            // The store is closed while the player holds cards for the coming round.
            RaiseCanAcessStore(false);
            UpdateWallets();
            RaiseBuySucess();

        }
        else
            RaiseBuyFailed();

    }

    protected IEnumerator NextRoundCountDownSeconds()
    {
        // Shows the current second, waits one second and, while more than one remains, decrements
        // and starts itself again by name so StopCoroutine("NextRoundCountDownSeconds") can stop
        // it. Starting from 3 it shows 3, 2 and 1, then clears the text one second after showing
        // 1.
        RaiseRoundCountDown(string.Format("A rodada começa em: [ffff00]{0} segundo{1}[-]", _secondsleft,
                                          _secondsleft > 1 ? "s" : string.Empty));
        yield return new WaitForSeconds(1f);
        if (_secondsleft > 1)
        {
            _secondsleft--;
            StartCoroutine("NextRoundCountDownSeconds");
        }
        else
            RaiseRoundCountDown(string.Empty);
    }

    protected IEnumerator WaitConnect(int seconds)
    {
        // Logs the delay, waits and sends connect again; RegistrationOk stops this early when
        // registration completes first.
        LogWindowScript.SetLogText(String.Format("waiting to reconnect: {0} secs", seconds));
        print(String.Format("waiting to reconnect: {0} secs", seconds));
        yield return new WaitForSeconds(seconds);
        BingoClientSocketConnectionManager.Instance.Connection.SendConnect();
    }

    public void OnNumberClicked(Card card, Number number)
    {
        // Asks the server to mark one number by its id with an amount of 1; the reply goes to
        // MarkResponse.
        BingoClientSocketConnectionManager.Instance.Connection.RPCCall("mark", typeof(MarkResponse), new MarkRequest { NumberId = number.Id, SessionId = ConnectedSession, Amount = 1 });
    }

    [JsonRPCMethodResponse(UniqueName = "mark")]
    public void MarkResponse(int jrpcId, MarkResponse markResponse)
    {
        // Only a "marked" reply triggers prize requests; other replies just raise the mark event.
        if (markResponse.Response == "marked")
        {
            var card = UIInterfaceScript.Cards.Where(card1 => card1.Numbers.Any(n => n.Id == markResponse.Id)).FirstOrDefault();
            var currentNumber = card != null ? card.Numbers.FirstOrDefault(n => n.Id == markResponse.Id) : null;
            var numberPrize = ProductResponse.Prizes.FirstOrDefault(p => p.Id == (int)PrizeEnum.Number);
            // When no card holds the marked number or the catalog has no Number prize, the method
            // returns before raising the mark event.
            if (card == null || numberPrize == null) return;
            // The Number prize is scaled by both XP multipliers: default 10 with card multiplier 2
            // and power-up multiplier 2 gives 40.
            BingoClientSocketConnectionManager.Instance.Connection.RPCCall("prize", typeof(PrizeResponse), new PrizeRequest
            {
                Amount = numberPrize.DefaultAmount * card.XPMultiplier * _xpMultiplier,
                PrizeId = (int)PrizeEnum.Number,
                CardId = card.Id,
                Numbers = new List<int?>() { markResponse.Id },
                SessionId = ConnectedSession
            });

            // Each card prize whose numbers include the marked dozen number sends its own request.
            // Lucky prizes use the two Lucky multipliers and XP prizes the two XP multipliers;
            // prizes for other wallets keep their default amount.
            foreach (var prize in card.Prizes.Where(p => p.Numbers.Any(n => n == currentNumber.DozenNumber)))
            {
                var multiplier = 1;
                if (prize.WalletId == (int)WalletEnum.Lucky)
                    multiplier = multiplier * card.LuckyMultiplier * _luckyMultiplier;
                if (prize.WalletId == (int)WalletEnum.XP)
                    multiplier = multiplier * card.XPMultiplier * _xpMultiplier;
                BingoClientSocketConnectionManager.Instance.Connection.RPCCall("prize", typeof(PrizeResponse), new PrizeRequest
                {
                    Amount = prize.DefaultAmount * multiplier,
                    PrizeId = prize.PrizeId,
                    CardId = card.Id,
                    Numbers = new List<int?>() { markResponse.Id },
                    SessionId = ConnectedSession
                });
            }
        }
        // Raised after the prize requests have been sent.
        RaiseMarkResponse(markResponse);
    }



    [JsonRPCMethodResponse(UniqueName = "prize")]
    public void PrizeResponse(int jrpcId, PrizeResponse prizeResponse)
    {
        if (prizeResponse.PrizeStatus == "reward")
        {
            // The reply does not echo the request, so the original PrizeRequest is found from the
            // call registered under this JSON-RPC id.
            MethodType methodType = BingoClientSocketConnectionManager.Instance.Connection.GetTypeById(jrpcId);
            var prReq = (PrizeRequest)methodType.Params.FirstOrDefault(p => p is PrizeRequest);
            // The reward event fires before the null check, so handlers can receive null when the
            // original request is not found.
            RaisePrizeReward(prReq);
            if (prReq == null)
                return;
            var pData =
                ProductResponse.Prizes.FirstOrDefault(p => p.Id == prReq.PrizeId);
            if (pData == null)
                return;
            // The reward is added to the round resume under the prize's wallet, so the resume has
            // to contain that wallet id.
            AddAmountToRoundResume(Convert.ToInt32(pData.WalletId), Convert.ToDecimal(prReq.Amount));
        }
        else
            print(prizeResponse.PrizeStatus);
    }

    [JsonRPCMethod(UniqueName = "buzz_prize")]
    public void BuzzPrize(BuzzPrize buzzPrize)
    {
        // The player's own prize announcements are ignored; for anyone else a friend entry is
        // found or created and a notification is queued.
        if (buzzPrize.FbUserId == BingoClientFacebookHandler.Instance.FacebookData.ServiceUserId)
            return;
        FaceBookFriend friend = FindFBUser(buzzPrize.FbUserId);
        // A name is filled in only when the entry has none, which happens for placeholders created
        // by FindFBUser.
        if (string.IsNullOrEmpty(friend.Name))
            friend.Name = buzzPrize.Name;
        var notification = new NotificationItem { FBFriend = friend, BPrize = buzzPrize };
        NotificationQueueScript.AddToQueue(notification);
    }

    [JsonRPCMethod(UniqueName = "buzz_levelup")]
    public void BuzzLevelUp(BuzzLevelUp buzzLevelUp)
    {
        // Same pattern as BuzzPrize, and it also stores the new level and re-sorts the friends
        // grid so the change shows up.
        if (buzzLevelUp.FbUserId == BingoClientFacebookHandler.Instance.FacebookData.ServiceUserId)
            return;
        FaceBookFriend friend = FindFBUser(buzzLevelUp.FbUserId);
        friend.Level = buzzLevelUp.Level;
        if (string.IsNullOrEmpty(friend.Name))
            friend.Name = buzzLevelUp.Name;
        FaceBookFriendsTable.Reposition();
        var notification = new NotificationItem { FBFriend = friend, BLevelUp = buzzLevelUp };
        NotificationQueueScript.AddToQueue(notification);
    }

    [JsonRPCMethod(UniqueName = "greeting")]
    public void GreetingResponse(Greeting greeting)
    {
        // Skipped only when the greeting was sent by this player to someone else; greetings from
        // other players go ahead.
        if ((greeting.FromFbUserId == BingoClientFacebookHandler.Instance.FacebookData.ServiceUserId) && (greeting.ToFbUserId != BingoClientFacebookHandler.Instance.FacebookData.ServiceUserId))
            return;
        FaceBookFriend friend = FindFBUser(greeting.FromFbUserId);
        // Placeholder friends get their name from the greeting's "to" field.
        if (string.IsNullOrEmpty(friend.Name))
            friend.Name = greeting.to;
        var notification = new NotificationItem { FBFriend = friend, BGreeting = greeting };
        NotificationQueueScript.AddToQueue(notification);
    }

    [JsonRPCMethod(UniqueName = "user_on")]
    public void UserOnMethod(UserOn userOn)
    {
        // Ignored when Facebook data is not loaded yet, when the user is this player or when the
        // id is empty; otherwise the friend is marked online and a notification is queued.
        if (BingoClientFacebookHandler.Instance.FacebookData == null || userOn.FbUserId == BingoClientFacebookHandler.Instance.FacebookData.ServiceUserId || string.IsNullOrEmpty(userOn.FbUserId))
            return;
        Debug.Log(userOn.Name);
        FaceBookFriend friend = FindFBUser(userOn.FbUserId);
        friend.IsOnline = true;
        if (string.IsNullOrEmpty(friend.Name))
            friend.Name = userOn.Name;
        FaceBookFriendsTable.Reposition();
        var notification = new NotificationItem { FBFriend = friend, BUserOn = userOn };
        NotificationQueueScript.AddToQueue(notification);
    }

    [JsonRPCMethod(UniqueName = "user_off")]
    public void UserOffMethod(UserOff userOff)
    {
        // Mirrors UserOnMethod but marks the friend offline.
        if (BingoClientFacebookHandler.Instance.FacebookData == null || userOff.FbUserId == BingoClientFacebookHandler.Instance.FacebookData.ServiceUserId || string.IsNullOrEmpty(userOff.FbUserId))
            return;
        Debug.Log(userOff.Name);
        FaceBookFriend friend = FindFBUser(userOff.FbUserId);
        if (friend == null)
            return; 
        friend.IsOnline = false;
        if (string.IsNullOrEmpty(friend.Name))
            friend.Name = userOff.Name;
        FaceBookFriendsTable.Reposition();
        var notification = new NotificationItem { FBFriend = friend, BUserOff = userOff };
        NotificationQueueScript.AddToQueue(notification);
    }

    public void SendGift(string fbUserId, int? prizeId, int? amount)
    {
        // Sends a gift of the given prize and amount to a Facebook user; nothing in this class
        // handles a reply.
        BingoClientSocketConnectionManager.Instance.Connection.RPCCall("send_gift", typeof(SendGift), new SendGift { SessionId = ConnectedSession, FbUserId = fbUserId, PrizeId = prizeId, Amount = amount });
    }

    public void Ranking(int top)
    {
        // Requests the top N players; the reply is only printed.
        BingoClientSocketConnectionManager.Instance.Connection.RPCCall("ranking", typeof(List<RankingItem>), new Ranking { Top = top });
    }

    [JsonRPCMethodResponse(UniqueName = "ranking")]
    public void RankingResponse(int jrpcId, List<RankingItem> rankingResponse)
    {
        print("ranking response");
        foreach (var rankingItem in rankingResponse)
        {
            print(rankingItem.FbUserId + " - " + rankingItem.Level + " - " + rankingItem.Name);
        }

    }

    public void RankingFriends(List<string> friends)
    {
        // The friend id list comes from SetFaceBookFriends or UsersOnline; the reply updates
        // levels and online flags.
        BingoClientSocketConnectionManager.Instance.Connection.RPCCall("ranking_friends", typeof(List<RankingItem>), new RankingFriends { SessionId = ConnectedSession, Friends = friends });
    }

    [JsonRPCMethodResponse(UniqueName = "ranking_friends")]
    public void RankingFriendsResponse(int jrpcId, List<RankingItem> rankingFriendsResponse)
    {

        foreach (var rkFriend in rankingFriendsResponse)
        {
            // Ranking entries that match no friend are skipped; after updating, the grid is
            // re-sorted once for the whole list.
            var friend = FaceBookFriends.FirstOrDefault(f => f.Id == rkFriend.FbUserId);
            if (friend != null)
            {
                friend.Level = rkFriend.Level;
                friend.IsOnline = rkFriend.Online;
            }
        }
        FaceBookFriendsTable.Reposition();
    }

    public void BuzzGreeting(String fbUserId, int greentingId)
    {
        // Greetings addressed to the player are not sent.
        if (fbUserId == BingoClientFacebookHandler.Instance.FacebookData.ServiceUserId)
            return;
        BingoClientSocketConnectionManager.Instance.Connection.RPCCall("buzz_greeting", typeof(BuzzGreeting), new BuzzGreeting { SessionId = ConnectedSession, FbUserId = fbUserId, GreetingId = greentingId });
    }

    public FaceBookFriend FindFBUser(string fbID)
    {
        if (FaceBookNotFriends == null)
            FaceBookNotFriends = new List<FaceBookFriend>();
        // Friends are searched first, then earlier placeholders; a missing id gets a new
        // placeholder that is kept, so later calls with the same id return that same entry.
        var faceBookFriend = FaceBookFriends.FirstOrDefault(f => f.Id == fbID) ?? FaceBookNotFriends.FirstOrDefault(f => f.Id == fbID);
        if (faceBookFriend == null)
        {
            faceBookFriend = new FaceBookFriend { Id = fbID };
            FaceBookNotFriends.Add(faceBookFriend);

        }

        return faceBookFriend;
    }

    public void Bingo(Card card, Number number)
    {

        // Sends two independent requests, each with the ids of all numbers on the card: the Bingo
        // prize scaled by both XP multipliers, and the Card prize at its default amount. A missing
        // Bingo prize does not stop the Card prize.
        var bingoPrize = ProductResponse.Prizes.FirstOrDefault(p => p.Id == (int)PrizeEnum.Bingo);
        if (bingoPrize != null)
            BingoClientSocketConnectionManager.Instance.Connection.RPCCall("prize", typeof(PrizeResponse), new PrizeRequest { Amount = bingoPrize.DefaultAmount * _xpMultiplier * card.XPMultiplier, PrizeId = (int)PrizeEnum.Bingo, CardId = card.Id, Numbers = card.Numbers.Select(n => n.Id).ToList(), SessionId = ConnectedSession });
        var cardPrize = ProductResponse.Prizes.FirstOrDefault(p => p.Id == (int)PrizeEnum.Card);
        if (cardPrize == null)
            return;
        BingoClientSocketConnectionManager.Instance.Connection.RPCCall("prize", typeof(PrizeResponse), new PrizeRequest { Amount = cardPrize.DefaultAmount, PrizeId = (int)PrizeEnum.Card, CardId = card.Id, Numbers = card.Numbers.Select(n => n.Id).ToList(), SessionId = ConnectedSession });

    }

    public void Linha(Card card, Number number)
    {

        // Handles the card's first completed line: Line1 at default amount and Lucky1Line scaled
        // by both XP multipliers, each with the ids of the numbers on the row with Y equal to
        // LinesDone[0]. When Line1 is missing from the catalog, Lucky1Line is not sent either.
        if (card.LinesDone.Count() == 1)
        {
            var linePrize1 = ProductResponse.Prizes.FirstOrDefault(p => p.Id == (int)PrizeEnum.Line1);
            if (linePrize1 == null)
                return;
            BingoClientSocketConnectionManager.Instance.Connection.RPCCall("prize", typeof(PrizeResponse), new PrizeRequest { Amount = linePrize1.DefaultAmount, PrizeId = (int)PrizeEnum.Line1, CardId = card.Id, Numbers = card.Numbers.Where(n => n.Y == card.LinesDone[0]).Select(n => n.Id).ToList(), SessionId = ConnectedSession });
            var linePrize = ProductResponse.Prizes.FirstOrDefault(p => p.Id == (int)PrizeEnum.Lucky1Line);
            if (linePrize == null)
                return;
            BingoClientSocketConnectionManager.Instance.Connection.RPCCall("prize", typeof(PrizeResponse), new PrizeRequest { Amount = linePrize.DefaultAmount * _xpMultiplier * card.XPMultiplier, PrizeId = (int)PrizeEnum.Lucky1Line, CardId = card.Id, Numbers = card.Numbers.Where(n => n.Y == card.LinesDone[0]).Select(n => n.Id).ToList(), SessionId = ConnectedSession });
        }
        // The second line works the same way with Line2 and Lucky2Lines for the row stored in
        // LinesDone[1]; any other count of lines sends nothing.
        if (card.LinesDone.Count() == 2)
        {
            var linePrize2 = ProductResponse.Prizes.FirstOrDefault(p => p.Id == (int)PrizeEnum.Line2);
            if (linePrize2 == null)
                return;
            BingoClientSocketConnectionManager.Instance.Connection.RPCCall("prize", typeof(PrizeResponse), new PrizeRequest { Amount = linePrize2.DefaultAmount, PrizeId = (int)PrizeEnum.Line2, CardId = card.Id, Numbers = card.Numbers.Where(n => n.Y == card.LinesDone[1]).Select(n => n.Id).ToList(), SessionId = ConnectedSession });
            var linePrize = ProductResponse.Prizes.FirstOrDefault(p => p.Id == (int)PrizeEnum.Lucky2Lines);
            if (linePrize == null) return;
            BingoClientSocketConnectionManager.Instance.Connection.RPCCall("prize", typeof(PrizeResponse), new PrizeRequest { Amount = linePrize.DefaultAmount * _xpMultiplier * card.XPMultiplier, PrizeId = (int)PrizeEnum.Lucky2Lines, CardId = card.Id, Numbers = card.Numbers.Where(n => n.Y == card.LinesDone[1]).Select(n => n.Id).ToList(), SessionId = ConnectedSession });
        }

    }

    public void NumbersBonus(List<int?> numbersCards, Card card)
    {
        PrizeData prizeData = null;
        // Only 2, 3 or 4 numbers pick a bonus prize; any other count leaves prizeData null and
        // sends nothing.
        if (numbersCards.Count == 2)
            prizeData = ProductResponse.Prizes.FirstOrDefault(p => p.Id == ConstantsId.PrizeIdNumberX2);
        if (numbersCards.Count == 3)
            prizeData = ProductResponse.Prizes.FirstOrDefault(p => p.Id == ConstantsId.PrizeIdNumberX3);
        if (numbersCards.Count == 4)
            prizeData = ProductResponse.Prizes.FirstOrDefault(p => p.Id == ConstantsId.PrizeIdNumberX4);
        if (prizeData == null)
            return;
        // The amount grows with the count as well as both XP multipliers: default 5 for 3 numbers
        // with power-up multiplier 2 and card multiplier 1 gives 30.
        BingoClientSocketConnectionManager.Instance.Connection.RPCCall("prize", typeof(PrizeResponse), new PrizeRequest { Amount = prizeData.DefaultAmount * numbersCards.Count * _xpMultiplier * card.XPMultiplier, PrizeId = prizeData.Id, CardId = card.Id, Numbers = numbersCards, SessionId = ConnectedSession });
    }


    /////////////////////
    //Test area methods//
    /////////////////////


    public void FakeConnectResponse()
    {
        // ServerResponse is not "wait", so Connect takes the normal path and sets up session,
        // wallets and UI from these values.
        var connectionResponse = new ConnectionResponse
                                     {
                                         Seconds = 0,
                                         ServerResponse = "listing",
                                         SessionId = "542345234545aAsf",
                                         Wallets = new List<Wallet>
                                                       {
                                                           new Wallet
                                                               {
                                                                   Amount = Convert.ToDecimal(50.55),
                                                                   Id = 1,
                                                                   WalletId = (int)WalletEnum.Gold,
                                                                   Name = "Gold"
                                                               },
                                                           new Wallet
                                                               {
                                                                   Amount = Convert.ToDecimal(150.55),
                                                                   Id = 2,
                                                                   WalletId = (int)WalletEnum.Money,
                                                                   Name = "Money"
                                                               },
                                                           new Wallet
                                                               {
                                                                   Amount = Convert.ToDecimal(5342350.55),
                                                                   Id = 3,
                                                                   WalletId = (int)WalletEnum.Lucky,
                                                                   Name = "XP"
                                                               }
                                                       }
                                     };

        var jsonResponse = new JsonResponse<ConnectionResponse>()
                               {
                                   Error = null,
                                   Id = 1,
                                   Jsonrpc = "2.0",
                                   Result = connectionResponse
                               };
        // The envelope goes into the connection's result queue, under a lock on that queue, to be
        // handled the way RPC results are.
        lock (BingoClientSocketConnectionManager.Instance.Connection.RPCResultQueue)
            BingoClientSocketConnectionManager.Instance.Connection.RPCResultQueue.Add(
                    LitJson.JsonMapper.ToJson(jsonResponse));
    }

    public void FakeRunnig()
    {
        // These three helpers feed hand-built states to ServerState; the listening one carries 30
        // seconds, which starts the countdown from 30.
        var serverCurrentState = new ServerCurrentState { RoundId = 1, Seconds = 0, ServerState = "running" };
        ServerState(serverCurrentState);
    }

    public void FakeListening()
    {
        var serverCurrentState = new ServerCurrentState { RoundId = 1, Seconds = 30, ServerState = "listening" };
        ServerState(serverCurrentState);
    }

    public void FakeFinishing()
    {
        var serverCurrentState = new ServerCurrentState { RoundId = 1, Seconds = 0, ServerState = "finishing" };
        ServerState(serverCurrentState);
    }

    public void FakeBuySuccess()
    {
        RaiseBuySucess();
    }

    public void FakeBuzzPrizeResponse()
    {
        // Queues three prize notifications from the same user id, which FindFBUser resolves to one
        // friend entry.
        BuzzPrize(new BuzzPrize { FbUserId = "100000000000001", Name = "TestUser", PrizeId = 1 });
        BuzzPrize(new BuzzPrize { FbUserId = "100000000000001", Name = "TestUser", PrizeId = 2 });
        BuzzPrize(new BuzzPrize { FbUserId = "100000000000001", Name = "TestUser", PrizeId = 3 });
    }

    public void FakeBuzzLevelUpResponse()
    {
        BuzzLevelUp(new BuzzLevelUp { FbUserId = "100000000000001", Name = "TestUser", Level = 21 });
    }

    public void FakeGreetingResponse()
    {
        // These greetings have an empty sender id, so GreetingResponse looks up and creates
        // entries for that id.
        GreetingResponse(new Greeting { from = string.Empty, FromFbUserId = string.Empty, to = "TestUser", ToFbUserId = "100000000000001", GreetingId = 1 });
        GreetingResponse(new Greeting { from = string.Empty, FromFbUserId = string.Empty, to = "TestUser", ToFbUserId = "100000000000001", GreetingId = 2 });
        GreetingResponse(new Greeting { from = string.Empty, FromFbUserId = string.Empty, to = "TestUser", ToFbUserId = "100000000000001", GreetingId = 3 });
    }

    public void iOSStorePluginTest()
    {
        Debug.Log(TestPlugin.HelloWorldString());
        Debug.Log("Pow 4 : " + TestPlugin.Pow2(4));
        Debug.Log(TestPlugin.CombineStrings("Combined", "Strings"));
        // Asks the native plugin to call FakeListening on the object at the given scene path.
        TestPlugin.UnityCallback("/Scene/MainCamera/GamePlay", "FakeListening");
        var productsList = new List<String>
        {
            "10platinum",
            "1680gold",
            "20platinum",
            "200gold",
            "200platinum",
            "40platinum",
            "420gold",
            "80platinum",
            "840gold",
            "9200gold"
        };
        // Initializes the in-app purchase plugin with the product identifiers serialized as a JSON
        // array.
        IAPPlugin.InitIAPPlugin(LitJson.JsonMapper.ToJson(productsList));
    }

    public void iOSStoreBuy()
    {
        IAPPlugin.BuyProduct("200platinum");
    }


    /// <summary>
    /// The store window shows the error text and the in-game store view is hidden.
    /// </summary>
    public void OnLoadStoreError(string errorMessage)
    {
        StoreWindowUI.SetActive(true);
        StoreWindowLabel.text = errorMessage;
        UIInterfaceScript.HideStore();
    }

    public void OnLoadStoreSuccess(string productsListJSON)
    {
        StoreWindowUI.SetActive(false);
        // Stores the plugin's product list, then joins each store button to the product with the
        // same identifier. The button's amount and wallet are copied onto the product for
        // OnCompleteBuy, and the product's price is copied onto the button.
        IAPPluginListener.Instance.IAPPProducts = LitJson.JsonMapper.ToObject<List<IAPPluginProduct>>(productsListJSON);
        foreach (var storeButton in StoreButtonsProducts)
        {
            var iAppPluginProduct = IAPPluginListener.Instance.IAPPProducts.FirstOrDefault(p=>p.ProductIdentifier == storeButton.AppStoreID);
            iAppPluginProduct.Amount = (decimal)storeButton.Amount;
            iAppPluginProduct.WalletID = storeButton.WalletId;
            storeButton.AmountCurrency = Convert.ToSingle(iAppPluginProduct.Price);
            // Currency symbol followed by the price with two decimals, so a price of 4.5 shows as
            // the symbol then "4.50".
            storeButton.LabelAmountCurrency.text = string.Format("{0} {1:0.00}",iAppPluginProduct.StoreCurrencySymbol,iAppPluginProduct.Price);
        }




    }

    public void OnBuyProductSuccess(string buyMessage)
    {
        StoreWindowUI.SetActive(true);
        StoreWindowLabel.text = "Sua compra foi finalizada com sucesso!";
    }

    public void OnBuyProductError(string buyMessage)
    {
        StoreWindowUI.SetActive(true);
        StoreWindowLabel.text = buyMessage;
    }

    public void OnBuying(string buyingMessage)
    {
        StoreWindowUI.SetActive(true);
        StoreWindowLabel.text = buyingMessage;
    }

    public void OnCompleteBuy(string completeBuyMessage)
    {
        // Completes a purchase: the product is found from the transaction and an "apple_deposit"
        // request carries its amount, wallet, price and order id to the server.
        var transaction = LitJson.JsonMapper.ToObject<IAPPluginTransaction>(completeBuyMessage);

        var product =
            IAPPluginListener.Instance.IAPPProducts.FirstOrDefault(
                p => p.ProductIdentifier == transaction.ProductIdentifier);
        Debug.Log(product.Amount);
        BingoClientSocketConnectionManager.Instance.Connection.RPCCall("apple_deposit", typeof(AppleDepositResponse), new AppleDeposit
     {
       Amount = product.Amount,
       AppleUserId = string.IsNullOrEmpty(transaction.ApplicationUsername) ? "nouser" : transaction.ApplicationUsername,
       Email = BingoClientFacebookHandler.Instance.FacebookData.Email,
       ItemCode = transaction.ProductIdentifier,
       ItemName = product.LocalizedTitle,
       SessionId = ConnectedSession,
       UsdAmount = product.Price,
       AppleOrderId = transaction.TransactionIdentifier,
       WalletId = product.WalletID
     });
        // The player sees a finishing message until AppleDepositResponse closes the transaction.
        StoreWindowUI.SetActive(true);
        StoreWindowLabel.text = "Comprado! Finalizando transação...";

    }

    [JsonRPCMethodResponse(UniqueName = "apple_deposit")]
    public void AppleDepositResponse(int jrpcId, AppleDepositResponse appleDepositResponse)
    {
        var appleOrderId = string.Empty;
        // The order id is read from the original request stored under this JSON-RPC id; when no
        // entry exists, an empty id is passed to the plugin.
        if (BingoClientSocketConnectionManager.Instance.Connection.RPCidDic.ContainsKey(jrpcId))
        {
            appleOrderId = ((AppleDeposit)(BingoClientSocketConnectionManager.Instance.Connection.RPCidDic[jrpcId].Params[0])).AppleOrderId;
        }
        IAPPlugin.Completetrasaction(appleOrderId);
        print(appleDepositResponse.Status);
        // Refreshes wallets so the deposited amount shows up.
        UpdateWallets();
    }

}
