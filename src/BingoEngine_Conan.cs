/*
 * Runs the on-screen side of a bingo round in a Unity scene. It keeps a pool of ball objects
 * resting in a globe, launches each drawn ball out with physics and a colour set by its number
 * range, builds one card view per Card when a round starts and removes them when it ends, and
 * switches the buy-card, store, countdown and main panels. The client object reached through
 * BingoClientScript supplies wallets, level and volumes and takes bingo and line events; card
 * controllers raise those events into both this class and the client. Three flags, _playing,
 * _stopingRound and _canBuyCards, decide whether the end of a round waits seven seconds and
 * whether the buy-card panel reopens afterwards.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using System;
using LitJson;
using Facebook.MiniJSON;

/// <summary>
/// One component for the whole table: its methods share the ball pool, the card lists and the round
/// flags declared near the end of the class, so calls from the client arrive in round order against
/// the same state.
/// </summary>
[Serializable]
public class BingoEngine_Conan : MonoBehaviour, IBingoUIInterface
{
    [SerializeField]
    private BingoClient _bingoClientScript;

    [SerializeField]
    private GameObject _respawPointBallsGlobe;

    [SerializeField]
    private GameObject _ballSortedSpaw;

    [SerializeField]
    private GameObject _ballSortedSpot;

    /// <summary>
    /// Runtime ball instances, one per prefab in _balls. They are built once by InstantiateBalls
    /// and then moved between the globe and the exit point on every round instead of being
    /// recreated.
    /// </summary>
    private List<GameObject> _ballsGlobe;

    [SerializeField]
    private BallAudios _ballAudios;

    [SerializeField]
    private float _dissolveSpeed = 2.1f;

    /// <summary>
    /// Ball prefabs, each cloned once into _ballsGlobe in list order, so that order also decides
    /// which spawn offset each ball gets.
    /// </summary>
    private List<GameObject> _balls;

    [SerializeField]
    private float _spinSpeed = 3.0f;

    [SerializeField]
    private PrizeUIControl _bingoUIControlScript;

    [SerializeField]
    private PrizeUIControl _linhaUIControlScript;

    [SerializeField]
    private PrizeUIControl _linhaDuplaUIControlScript;

    [SerializeField]
    private PrizeUIControl _bonusUIControlScriptx2;

    [SerializeField]
    private PrizeUIControl _bonusUIControlScriptx3;

    [SerializeField]
    private PrizeUIControl _bonusUIControlScriptx4;

    [SerializeField]
    private PrizeUIControl _dailyBonusUIControlScript;

    [SerializeField]
    private PrizeUIControl _fidelityBonusUIControlScript;

    /// <summary>
    /// Firework prefabs; each burst in CaroutineFireWorks clones one picked at random.
    /// </summary>
    [SerializeField]
    private List<GameObject> _fireWorks;

    [SerializeField]
    private GameObject _fireWorksParent;

    [SerializeField]
    private GameObject _cardPrefab;

    /// <summary>
    /// Card data for the current round, set through the Cards property and not filled here;
    /// GenerateUICards makes one view per entry and OnNumberMarked scans all of them for shared
    /// numbers.
    /// </summary>
    private List<Card> _cards;
    /// <summary>
    /// Card views made by GenerateUICards; entry j shows Cards[j] and sits under
    /// _cardsControlerPosition[j].
    /// </summary>
    private List<GameObject> _cardsGameObject;

    /// <summary>
    /// Anchor objects for card views, indexed by card position, so there must be at least as many
    /// anchors as Cards entries.
    /// </summary>
    [SerializeField]
    private List<GameObject> _cardsControlerPosition;

    [SerializeField]
    private Texture2D _dissolvePattern;

    /// <summary>
    /// The nine emission colours split the numbers into bands of ten: colour 1 for 1 to 10, colour
    /// 2 for 11 to 20, up to colour 9 for 81 to 90, chosen in SortedBall.
    /// </summary>
    [SerializeField]
    private Color _dissolveEmissionColor1;

    [SerializeField]
    private Color _dissolveEmissionColor2;

    [SerializeField]
    private Color _dissolveEmissionColor3;

    [SerializeField]
    private Color _dissolveEmissionColor4;

    [SerializeField]
    private Color _dissolveEmissionColor5;

    [SerializeField]
    private Color _dissolveEmissionColor6;

    [SerializeField]
    private Color _dissolveEmissionColor7;

    [SerializeField]
    private Color _dissolveEmissionColor8;

    [SerializeField]
    private Color _dissolveEmissionColor9;

    [SerializeField]
    private GameObject _uiGamePlay;

    [SerializeField]
    private BuyCardControler _uiBuyCard;

    [SerializeField]
    private UILabel _labelWalletGold;

    [SerializeField]
    private UILabel _labelWalletPlatinum;

    [SerializeField]
    private UILabel _labelWalletLucky;

    [SerializeField]
    private UILabel _labelLevel;

    [SerializeField]
    private UISlider _sliderXp;

    [SerializeField]
    private UILabel _labelRoundCountDown;

    [SerializeField]
    private GameObject _roundCountDownGo;

    [SerializeField]
    private StoreParentControl _uiStore;

    [SerializeField]
    private GameObject _uiFaceBookFriends;

    [SerializeField]
    private GameObject _uiMain;

    [SerializeField]
    private GameObject _uiWaitForConnection;

    [SerializeField]
    private PrizeUIControl _uiRoundSumary;

    [SerializeField]
    private PrizeUIControl _levelUpUIControlScript;

    [SerializeField]
    private SoundEffects _soundEffectsScript;

    #region _ui_interface
    public GameObject UIGamePlay
    {
        get { return _uiGamePlay; }
        set { _uiGamePlay = value; }
    }

    public BuyCardControler UIBuyCard
    {
        get { return _uiBuyCard; }
        set { _uiBuyCard = value; }
    }

    public UILabel LabelWalletGold
    {
        get { return _labelWalletGold; }
        set { _labelWalletGold = value; }
    }

    public UILabel LabelWalletPlatinum
    {
        get { return _labelWalletPlatinum; }
        set { _labelWalletPlatinum = value; }
    }

    public UILabel LabelWalletLucky
    {
        get { return _labelWalletLucky; }
        set { _labelWalletLucky = value; }
    }

    public UILabel LabelLevel
    {
        get { return _labelLevel; }
        set { _labelLevel = value; }
    }

    public UISlider SliderXp
    {
        get { return _sliderXp; }
        set { _sliderXp = value; }
    }

    public UILabel LabelRoundCountDown
    {
        get { return _labelRoundCountDown; }
        set { _labelRoundCountDown = value; }
    }

    public GameObject UIRoundCountDown
    {
        get { return _roundCountDownGo; }
        set { _roundCountDownGo = value; }
    }

    public StoreParentControl UIStore
    {
        get { return _uiStore; }
        set { _uiStore = value; }
    }

    public GameObject UIFaceBookFriends
    {
        get { return _uiFaceBookFriends; }
        set { _uiFaceBookFriends = value; }
    }

    public GameObject UIMain
    {
        get { return _uiMain; }
        set { _uiMain = value; }
    }

    public GameObject UIWaitForConnection
    {
        get { return _uiWaitForConnection; }
        set { _uiWaitForConnection = value; }
    }

    public PrizeUIControl UIRoundSumary
    {
        get { return _uiRoundSumary; }
        set { _uiRoundSumary = value; }
    }

    public PrizeUIControl LevelUpUIControlScript
    {
        get { return _levelUpUIControlScript; }
        set { _levelUpUIControlScript = value; }
    }
    #endregion

    #region _game_show_volume

    public BingoClient BingoClientScript
    {
        get { return _bingoClientScript; }
        set { _bingoClientScript = value; }
    }

    /// <summary>
    /// Ponto de Spaw das bolas no globe
    /// </summary>
    public GameObject RespawPointBallsGlobe
    {
        get { return _respawPointBallsGlobe; }
        set { _respawPointBallsGlobe = value; }
    }

    /// <summary>
    /// Ponto de Spaw das bolas sorteadas no globe
    /// </summary>
    public GameObject BallSortedSpaw
    {
        get { return _ballSortedSpaw; }
        set { _ballSortedSpaw = value; }
    }

    /// <summary>
    /// Posição que a bola fica depois de sair do globe
    /// </summary>
    public GameObject BallSortedSpot
    {
        get { return _ballSortedSpot; }
        set { _ballSortedSpot = value; }
    }

    /// <summary>
    /// Bolas do globe
    /// </summary>
    public List<GameObject> BallsGlobe
    {
        get { return _ballsGlobe; }
        set { _ballsGlobe = value; }
    }

    /// <summary>
    /// Sons das Bolas
    /// </summary>
    public BallAudios BallAudios
    {
        get { return _ballAudios; }
        set { _ballAudios = value; }
    }

    /// <summary>
    /// Modelos das Bolas
    /// </summary>
    public List<GameObject> Balls
    {
        get { return _balls; }
        set { _balls = value; }
    }

    public PrizeUIControl BingoUIControlScript
    {
        get { return _bingoUIControlScript; }
        set { _bingoUIControlScript = value; }
    }

    public PrizeUIControl LinhaUIControlScript
    {
        get { return _linhaUIControlScript; }
        set { _linhaUIControlScript = value; }
    }

    public PrizeUIControl LinhaDuplaUIControlScript
    {
        get { return _linhaDuplaUIControlScript; }
        set { _linhaDuplaUIControlScript = value; }
    }

    public PrizeUIControl BonusUIControlScriptx2
    {
        get { return _bonusUIControlScriptx2; }
        set { _bonusUIControlScriptx2 = value; }
    }

    public PrizeUIControl BonusUIControlScriptx3
    {
        get { return _bonusUIControlScriptx3; }
        set { _bonusUIControlScriptx3 = value; }
    }

    public PrizeUIControl BonusUIControlScriptx4
    {
        get { return _bonusUIControlScriptx4; }
        set { _bonusUIControlScriptx4 = value; }
    }

    public PrizeUIControl DailyBonusUIControlScript
    {
        get { return _dailyBonusUIControlScript; }
        set { _dailyBonusUIControlScript = value; }
    }

    public PrizeUIControl FidelityBonusControlScript
    {
        get { return _fidelityBonusUIControlScript; }
        set { _fidelityBonusUIControlScript = value; }
    }

    public List<GameObject> FireWorks
    {
        get { return _fireWorks; }
        set { _fireWorks = value; }
    }

    public GameObject FireWorksParent
    {
        get { return _fireWorksParent; }
        set { _fireWorksParent = value; }
    }

    public GameObject CardPrefab
    {
        get { return _cardPrefab; }
        set { _cardPrefab = value; }
    }

    public List<Card> Cards
    {
        get { return _cards; }
        set { _cards = value; }
    }

    public List<GameObject> CardsGameObject
    {
        get { return _cardsGameObject; }
        set { _cardsGameObject = value; }
    }

    public List<GameObject> CardsControlerPosition
    {
        get { return _cardsControlerPosition; }
        set { _cardsControlerPosition = value; }
    }

    /// <summary>
    /// Textura que será utilizada para gerar o efeito de corrosão na bola
    /// </summary>
    public Texture2D DissolvePattern
    {
        get { return _dissolvePattern; }
        set { _dissolvePattern = value; }
    }

    /// <summary>
    /// Cor de emissão da animação de corrosão da bola
    /// </summary>
    public Color DissolveEmissionColor1
    {
        get { return _dissolveEmissionColor1; }
        set { _dissolveEmissionColor1 = value; }
    }

    /// <summary>
    /// Cor de emissão da animação de corrosão da bola
    /// </summary>
    public Color DissolveEmissionColor2
    {
        get { return _dissolveEmissionColor2; }
        set { _dissolveEmissionColor2 = value; }
    }

    /// <summary>
    /// Cor de emissão da animação de corrosão da bola
    /// </summary>
    public Color DissolveEmissionColor3
    {
        get { return _dissolveEmissionColor3; }
        set { _dissolveEmissionColor3 = value; }
    }

    /// <summary>
    /// Cor de emissão da animação de corrosão da bola
    /// </summary>
    public Color DissolveEmissionColor4
    {
        get { return _dissolveEmissionColor4; }
        set { _dissolveEmissionColor4 = value; }
    }

    /// <summary>
    /// Cor de emissão da animação de corrosão da bola
    /// </summary>
    public Color DissolveEmissionColor5
    {
        get { return _dissolveEmissionColor5; }
        set { _dissolveEmissionColor5 = value; }
    }

    /// <summary>
    /// Cor de emissão da animação de corrosão da bola
    /// </summary>
    public Color DissolveEmissionColor6
    {
        get { return _dissolveEmissionColor6; }
        set { _dissolveEmissionColor6 = value; }
    }

    /// <summary>
    /// Cor de emissão da animação de corrosão da bola
    /// </summary>
    public Color DissolveEmissionColor7
    {
        get { return _dissolveEmissionColor7; }
        set { _dissolveEmissionColor7 = value; }
    }

    /// <summary>
    /// Cor de emissão da animação de corrosão da bola
    /// </summary>
    public Color DissolveEmissionColor8
    {
        get { return _dissolveEmissionColor8; }
        set { _dissolveEmissionColor8 = value; }
    }

    /// <summary>
    /// Cor de emissão da animação de corrosão da bola
    /// </summary>
    public Color DissolveEmissionColor9
    {
        get { return _dissolveEmissionColor9; }
        set { _dissolveEmissionColor9 = value; }
    }

    /// <summary>
    /// Coeficiente de velocidade da corrosão
    /// </summary>
    public float DissolveSpeed
    {
        get { return _dissolveSpeed; }
        set { _dissolveSpeed = value; }
    }

    /// <summary>
    /// Coeficiente de velocidade do giro
    /// </summary>
    public float SpinSpeed
    {
        get { return _spinSpeed; }
        set { _spinSpeed = value; }
    }

    public SoundEffects SoundEffectsScript
    {
        get { return _soundEffectsScript; }
        set { _soundEffectsScript = value; }
    }
    #endregion

    /// <summary>
    /// Logs the local position of every pool ball as one "new Vector3 { ... }," line each, in the
    /// same form as the table in SpawBallsInGlobe. The doubled braces in the format string come out
    /// as literal braces.
    /// </summary>
    private void PrintBallsGlobePosition()
    {
        print(BallsGlobe.Aggregate(string.Empty, (current, position) =>
            current + string.Format("new Vector3 {{ x={0}f, y={1}f, z={2}f }},\r\n", position.transform.localPosition.x, position.transform.localPosition.y, position.transform.localPosition.z)));
    }

    /// <summary>
    /// Handles one drawn number: finds the pool ball with that number, plays its voice clip, sends
    /// it out of the globe and sets its dissolve colour, pattern and speed. A number with no
    /// matching ball changes nothing.
    /// </summary>
    public void SortedBall(string ball)
    {
        // The match is on the raw string, so the caller's text must have exactly the same form as
        // BallScript.BallNumber.
        var selectedBall = BallsGlobe.FirstOrDefault(b => b.GetComponent<BallScript>().BallNumber == ball);

        if (selectedBall != null)
        {
            var audioSource = GetComponent<AudioSource>();
            var num = 1;
            int.TryParse(ball, out num);
            // The clip list is zero-based while ball numbers start at 1, so ball "7" plays
            // BallSound[6].
            audioSource.PlayOneShot(BallAudios.BallSound[num - 1], BingoClientScript.SoundVoiceVolume);

            selectedBall.layer = 9;
            selectedBall.transform.GetComponent<Rigidbody>().isKinematic = false;
            // Sleeping the body and zeroing both velocities clears motion left over from tumbling
            // in the globe, so the launch below starts from rest.
            selectedBall.transform.GetComponent<Rigidbody>().Sleep();
            selectedBall.transform.GetComponent<Rigidbody>().velocity = Vector3.zero;
            selectedBall.transform.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
            // Reparenting under the exit spawn and zeroing the local position puts the ball
            // exactly on that point; scale and facing are reset because the globe parent may have
            // changed them.
            selectedBall.transform.parent = BallSortedSpaw.transform;
            selectedBall.transform.localPosition = Vector3.zero;
            selectedBall.transform.localScale = new Vector3(1, 1, 1);
            selectedBall.transform.forward = new Vector3(0, 0, 1);
            // Both forces push along -z and ignore mass: Acceleration adds 8 times the physics
            // step to the speed on the next step, and VelocityChange adds 4 units/s at once. At a
            // 0.02 s step the ball leaves at about 0.16 + 4 = 4.16 units/s.
            selectedBall.transform.GetComponent<Rigidbody>().WakeUp();
            selectedBall.transform.GetComponent<Rigidbody>().AddForce(new Vector3(0, 0, -8), ForceMode.Acceleration);
            selectedBall.transform.GetComponent<Rigidbody>().AddForce(new Vector3(0, 0, -4), ForceMode.VelocityChange);

            var selectedBallScript = selectedBall.GetComponent<BallScript>();

            // The bands do not overlap, so at most one colour is set; ball 35 falls only in 31 to
            // 40 and gets colour 4. A number outside 1 to 90 keeps whatever colour its BallScript
            // already had.
            if (num >= 1 && num <= 10)
            {
                selectedBallScript.DissolveEmissionColor = DissolveEmissionColor1;
            }

            if (num >= 11 && num <= 20)
            {
                selectedBallScript.DissolveEmissionColor = DissolveEmissionColor2;
            }

            if (num >= 21 && num <= 30)
            {
                selectedBallScript.DissolveEmissionColor = DissolveEmissionColor3;
            }

            if (num >= 31 && num <= 40)
            {
                selectedBallScript.DissolveEmissionColor = DissolveEmissionColor4;
            }

            if (num >= 41 && num <= 50)
            {
                selectedBallScript.DissolveEmissionColor = DissolveEmissionColor5;
            }

            if (num >= 51 && num <= 60)
            {
                selectedBallScript.DissolveEmissionColor = DissolveEmissionColor6;
            }

            if (num >= 61 && num <= 70)
            {
                selectedBallScript.DissolveEmissionColor = DissolveEmissionColor7;
            }

            if (num >= 71 && num <= 80)
            {
                selectedBallScript.DissolveEmissionColor = DissolveEmissionColor8;
            }

            if (num >= 81 && num <= 90)
            {
                selectedBallScript.DissolveEmissionColor = DissolveEmissionColor9;
            }

            // Pattern and speed are copied on every draw, so changes made to the engine's values
            // in the inspector apply to the next drawn ball.
            selectedBallScript.DissolvePattern = DissolvePattern;
            selectedBallScript.DissolveSpeed = DissolveSpeed;
        }
    }

    /// <summary>
    /// Builds the pool only when it is null or empty, so calling it again later does nothing. Each
    /// clone starts inactive at the world origin until SpawBallsInGlobe places and shows it.
    /// </summary>
    public void InstantiateBalls()
    {
        if (BallsGlobe == null || BallsGlobe.Count == 0)
        {
            BallsGlobe = new List<GameObject>();

            foreach (var ball in Balls)
            {
                var instaciate = (GameObject)Instantiate(ball, Vector3.zero, Quaternion.identity);
                instaciate.SetActive(false);
                BallsGlobe.Add(instaciate);
            }
        }
    }

    /// <summary>
    /// Puts every pool ball back inside the globe, including balls sent out by SortedBall during
    /// the last round. Nothing happens when no respawn point is set.
    /// </summary>
    public void SpawBallsInGlobe()
    {
        if (RespawPointBallsGlobe != null)
        {
            // Fixed local offsets relative to RespawPointBallsGlobe. The loop takes them from the
            // front, so ball i in BallsGlobe gets entry i. The list is rebuilt on every call
            // because the loop removes entries as it uses them.
            var positions = new List<Vector3>
    {
        new Vector3 { x=3.160701f, y=-0.1369321f, z=4.623055f },
        new Vector3 { x=1.066773f, y=-4.137367f, z=1.126499f },
        new Vector3 { x=-5.043122f, y=-1.94527f, z=-1.775665f },
        new Vector3 { x=-1.038544f, y=-4.068509f, z=-1.027575f },
        new Vector3 { x=4.154679f, y=-3.344842f, z=1.90834f },
        new Vector3 { x=-1.164271f, y=-1.023846f, z=-1.50352f },
        new Vector3 { x=2.81803f, y=-1.603591f, z=-4.678202f },
        new Vector3 { x=-0.7948132f, y=-4.052986f, z=0.8491802f },
        new Vector3 { x=-3.425335f, y=-0.8803248f, z=4.368334f },
        new Vector3 { x=-3.575628f, y=-2.350075f, z=1.225848f },
        new Vector3 { x=-2.206289f, y=-4.983928f, z=1.715326f },
        new Vector3 { x=-2.723215f, y=-1.210357f, z=-2.573104f },
        new Vector3 { x=-2.663224f, y=-2.691708f, z=4.195747f },
        new Vector3 { x=0.6694051f, y=-1.958792f, z=-1.369343f },
        new Vector3 { x=-5.181965f, y=-1.471661f, z=1.71721f },
        new Vector3 { x=1.970656f, y=-5.095246f, z=-1.772122f },
        new Vector3 { x=3.575953f, y=-4.086198f, z=-1.781664f },
        new Vector3 { x=-3.456428f, y=-3.772978f, z=2.476435f },
        new Vector3 { x=1.636501f, y=-1.254525f, z=5.221291f },
        new Vector3 { x=-1.596785f, y=-0.1974583f, z=3.649564f },
        new Vector3 { x=-3.951157f, y=-0.6169331f, z=0.5492544f },
        new Vector3 { x=0.4243774f, y=-0.3038538f, z=-2.267909f },
        new Vector3 { x=0.08198454f, y=-3.433522f, z=-2.410955f },
        new Vector3 { x=-2.58757f, y=-3.680012f, z=-3.555603f },
        new Vector3 { x=1.401062f, y=-0.6278765f, z=-5.481644f },
        new Vector3 { x=4.731555f, y=-2.584634f, z=-1.781592f },
        new Vector3 { x=4.456811f, y=-1.785766f, z=2.950726f },
        new Vector3 { x=-1.497666f, y=-0.8201432f, z=-5.434599f },
        new Vector3 { x=1.939791f, y=-0.6375587f, z=-0.8749485f },
        new Vector3 { x=-1.131917f, y=-4.75926f, z=-3.017192f },
        new Vector3 { x=-4.529201f, y=-0.6163943f, z=-3.386345f },
        new Vector3 { x=1.931393f, y=-3.180341f, z=-2.081413f },
        new Vector3 { x=3.076067f, y=-2.15746f, z=-0.9644508f },
        new Vector3 { x=3.822771f, y=-1.631551f, z=1.165948f },
        new Vector3 { x=-1.109653f, y=-2.10422f, z=-3.064089f },
        new Vector3 { x=5.281272f, y=-0.7649863f, z=-1.860781f },
        new Vector3 { x=2.833826f, y=-3.624378f, z=3.305383f },
        new Vector3 { x=2.789147f, y=-4.657011f, z=1.720181f },
        new Vector3 { x=2.938592f, y=0.284735f, z=-4.838295f },
        new Vector3 { x=-0.7846099f, y=-2.370682f, z=-0.2197075f },
        new Vector3 { x=4.369417f, y=0.1462781f, z=-3.595896f },
        new Vector3 { x=-1.070201f, y=-2.007699f, z=3.422341f },
        new Vector3 { x=2.729769f, y=-3.093556f, z=0.6517363f },
        new Vector3 { x=-0.04925781f, y=-3.991407f, z=4.028826f },
        new Vector3 { x=0.7640747f, y=-1.881737f, z=-3.271608f },
        new Vector3 { x=2.427092f, y=-0.8778012f, z=2.868991f },
        new Vector3 { x=-1.653278f, y=-2.6078f, z=-4.812813f },
        new Vector3 { x=5.317235f, y=-0.6061053f, z=1.733022f },
        new Vector3 { x=-1.858321f, y=-2.907145f, z=1.926198f },
        new Vector3 { x=0.8317211f, y=-3.970189f, z=-0.7483816f },
        new Vector3 { x=-1.761754f, y=-1.330338f, z=5.165496f },
        new Vector3 { x=4.04113f, y=-0.6129968f, z=-0.4234982f },
        new Vector3 { x=-4.161347f, y=-2.149309f, z=3.166265f },
        new Vector3 { x=-3.501736f, y=-2.002417f, z=-0.670681f },
        new Vector3 { x=4.213259f, y=-1.737076f, z=-3.40065f },
        new Vector3 { x=-2.619174f, y=-4.790051f, z=-1.7904f },
        new Vector3 { x=-0.2081884f, y=-2.419485f, z=5.079522f },
        new Vector3 { x=-0.5408679f, y=-1.538996f, z=1.472797f },
        new Vector3 { x=1.319601f, y=-4.703214f, z=2.9181f },
        new Vector3 { x=-0.2667821f, y=-0.4771435f, z=-4.029465f },
        new Vector3 { x=0.03410991f, y=-1.940777f, z=-5.370541f },
        new Vector3 { x=-2.805681f, y=-0.2539742f, z=-0.934763f },
        new Vector3 { x=-2.389593f, y=-3.328475f, z=0.1163006f },
        new Vector3 { x=-0.07370612f, y=-0.5233037f, z=4.832592f },
        new Vector3 { x=0.1066377f, y=-5.465975f, z=-1.778612f },
        new Vector3 { x=-0.4120894f, y=-5.201738f, z=2.315083f },
        new Vector3 { x=-2.313114f, y=-2.915657f, z=-1.839514f },
        new Vector3 { x=0.7798841f, y=-1.585516f, z=3.509135f },
        new Vector3 { x=-2.165625f, y=-1.295251f, z=0.5199099f },
        new Vector3 { x=1.481999f, y=-2.946506f, z=-4.668827f },
        new Vector3 { x=2.07663f, y=-0.8994281f, z=1.001596f },
        new Vector3 { x=0.9870085f, y=-2.358876f, z=0.4588985f },
        new Vector3 { x=-0.1316853f, y=0.478276f, z=-5.665274f },
        new Vector3 { x=1.369915f, y=-4.386677f, z=-3.434868f },
        new Vector3 { x=-0.01760119f, y=-3.153539f, z=2.328897f },
        new Vector3 { x=-2.636604f, y=-1.260521f, z=2.467971f },
        new Vector3 { x=-5.386544f, y=-0.07825136f, z=-1.779652f },
        new Vector3 { x=-4.695496f, y=-0.2599049f, z=3.098879f },
        new Vector3 { x=3.321904f, y=0.141679f, z=-2.01149f },
        new Vector3 { x=-0.2100104f, y=-3.747022f, z=-4.333916f },
        new Vector3 { x=-1.823387f, y=-4.185885f, z=3.385782f },
        new Vector3 { x=3.088474f, y=-1.997019f, z=4.252801f },
        new Vector3 { x=3.04095f, y=-3.215548f, z=-3.615866f },
        new Vector3 { x=-3.990826f, y=-2.437183f, z=-3.278646f },
        new Vector3 { x=1.768077f, y=-2.521054f, z=2.182813f },
        new Vector3 { x=-2.084768f, y=0.04329562f, z=-3.847218f },
        new Vector3 { x=2.50194f, y=-1.456128f, z=-2.631688f },
        new Vector3 { x=-3.100074f, y=-1.383297f, z=-4.583178f },
        new Vector3 { x=1.50759f, y=-3.015685f, z=4.52333f },
        new Vector3 { x=-4.087402f, y=-3.585935f, z=-1.777005f }
    };

            // Each ball goes through the same physics reset as in SortedBall before it is moved,
            // so no speed from its last flight carries into the globe.
            foreach (var ballGlobe in BallsGlobe)
            {
                ballGlobe.layer = 9;
                ballGlobe.transform.GetComponent<Rigidbody>().isKinematic = false;
                ballGlobe.transform.GetComponent<Rigidbody>().Sleep();
                ballGlobe.transform.GetComponent<Rigidbody>().velocity = Vector3.zero;
                ballGlobe.transform.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
                ballGlobe.transform.parent = RespawPointBallsGlobe.transform;
                ballGlobe.transform.localScale = new Vector3(1, 1, 1);
                ballGlobe.transform.localPosition = positions[0];
                positions.RemoveAt(0);
                // The ball is shown only after its parent, scale and position are set, then woken
                // so physics starts moving it from the new spot.
                ballGlobe.SetActive(true);
                ballGlobe.transform.GetComponent<Rigidbody>().WakeUp();
            }
        }
    }

    /// <summary>
    /// Clearing _playing here means a RoundOver that comes before StartRound skips both the summary
    /// panel and the seven-second wait in StopRound.
    /// </summary>
    public virtual void StartingRound() {
        _playing = false;
    }

    /// <summary>
    /// _stopingRound is cleared even when steps is null, so CanBuyCard works again. Only a non-null
    /// steps respawns the balls, builds the card views from the current Cards, shows the gameplay
    /// panel and marks the round as playing.
    /// </summary>
    public virtual void StartRound(List<int> steps)
    {
        _stopingRound = false;

        if (steps != null)
        {
            SpawBallsInGlobe();
            GenerateUICards();
            UIGamePlay.SetActive(true);
            _playing = true;
        }
    }

    /// <summary>
    /// Ends a round: shows the summary only if one was being played, then hands the cleanup to
    /// StopRound.
    /// </summary>
    public virtual void RoundOver()
    {
        if (_playing)
        {
            UIRoundSumary.Active();
        }
        _stopingRound = true;
        // StartCoroutine runs StopRound at once up to its first yield, while _playing is still
        // true, so a round that was played waits seven seconds. Clearing _playing before this call
        // would skip that wait.
        StartCoroutine(StopRound());
        _playing = false;
        // A countdown still on screen is slid away here, so it does not stay up over the summary.
        if (UIRoundCountDown.activeInHierarchy)
        {
            HideCountDownEfect();
        }
    }

    /// <summary>
    /// Cleanup after a round: after the optional delay it destroys the card views, hides the
    /// gameplay panel, respawns the balls and clears _stopingRound. It then opens the buy panel if
    /// buying was allowed at any point while the stop was running, because CanBuyCard only records
    /// the flag during that time.
    /// </summary>
    public IEnumerator StopRound()
    {
        if (_playing)
        {
            yield return new WaitForSeconds(7f);
        }
        DestroyUICards();
        UIGamePlay.SetActive(false);
        SpawBallsInGlobe();
        _stopingRound = false;
        if (!UIBuyCard.IsActive && _canBuyCards)
        {
            ActivateBuyCard();
        }
        
    }

    /// <summary>
    /// Does nothing while the store or the buy panel is open. Otherwise it asks the client to
    /// refresh wallets, products and inventory, then shows the first step of the buy panel sliding
    /// in from 100 units above its resting position.
    /// </summary>
    void ActivateBuyCard()
    {
        if (UIStore.IsActive) return;

        if (UIBuyCard.IsActive) return;

        BingoClientScript.UpdateWallets();
        BingoClientScript.UpdateProducts();
        BingoClientScript.UpdateInventory();
        UIBuyCard.SetActive(true);
        UIBuyCard.ShowStep01();
        UIBuyCard.gameObject.GetComponent<SlowMoveEffect>().StartPosition = UIBuyCard.gameObject.transform.position + new Vector3(0f, 100f, 0f);
        UIBuyCard.gameObject.GetComponent<SlowMoveEffect>().StartMove(false,false);
    }

    /// <summary>
    /// The flag is stored before the _stopingRound check, so a permission that arrives during
    /// StopRound is still applied when StopRound finishes. Allowing purchases also hides the
    /// gameplay panel, even when the buy panel was already open.
    /// </summary>
    public virtual void CanBuyCard(bool canBuy)
    {
        _canBuyCards = canBuy;

        if (_stopingRound) return;
       
        if (canBuy)
        {
            if (!UIBuyCard.IsActive)
            {
                ActivateBuyCard();
            }

            UIGamePlay.SetActive(false);
        }
        else
        {
            if (UIBuyCard.IsActive)
            {
                UIBuyCard.SetActive(false);
            }
        }
    }

    IEnumerator BuyCardShowEffect()
    {
        yield return new WaitForSeconds(.1f);
        UIBuyCard.ShowStep01();
    }

    /// <summary>
    /// Closing the store sends the player back to the buy panel only when buying is currently
    /// allowed.
    /// </summary>
    public void HideStore()
    {
        UIStore.SetActive(false);
        if (_canBuyCards)
        {
            ActivateBuyCard();
        }
    }

    /// <summary>
    /// Returns true only when the store panel was opened and the purchase plugin was started. It
    /// returns false when the store is already open or access is off, and also when the plugin
    /// listener object is missing; in that last case the panels have already been switched, but the
    /// caller starts no step animation.
    /// </summary>
    bool ShowStore()
    {
        if (UIStore.IsActive) return false;

        if (!_canAcessStore) return false;

        BingoClientScript.UpdateWallets();
        BingoClientScript.UpdateProducts();
        BingoClientScript.UpdateInventory();

        UIBuyCard.SetActive(false);
        UIStore.SetActive(true);
        BingoClientScript.StoreWindowUI.SetActive(true);

        if (IAPPlugin.IAPPluginListenerGO == null) return false; // falha ao iniciar, nao tem a instancia do gameobject

        // Each handler is removed before it is added. Removing a delegate that is not subscribed
        // does nothing in C#, so opening the store again and again leaves exactly one subscription
        // per handler.
        IAPPluginListener.Instance.OnBuying -= BingoClientScript.OnBuying;
        IAPPluginListener.Instance.OnBuyProductError -= BingoClientScript.OnBuyProductError;
        IAPPluginListener.Instance.OnBuyProductSuccess -= BingoClientScript.OnBuyProductSuccess;
        IAPPluginListener.Instance.OnCompleteBuy -= BingoClientScript.OnCompleteBuy;
        IAPPluginListener.Instance.OnLoadStoreError -= BingoClientScript.OnLoadStoreError;
        IAPPluginListener.Instance.OnLoadStoreSuccess -= BingoClientScript.OnLoadStoreSuccess;
        IAPPluginListener.Instance.OnBuying += BingoClientScript.OnBuying;
        IAPPluginListener.Instance.OnBuyProductError += BingoClientScript.OnBuyProductError;
        IAPPluginListener.Instance.OnBuyProductSuccess += BingoClientScript.OnBuyProductSuccess;
        IAPPluginListener.Instance.OnCompleteBuy += BingoClientScript.OnCompleteBuy;
        IAPPluginListener.Instance.OnLoadStoreError += BingoClientScript.OnLoadStoreError;
        IAPPluginListener.Instance.OnLoadStoreSuccess += BingoClientScript.OnLoadStoreSuccess;

        BingoClientScript.StoreWindowLabel.text = "Conectando com a Loja, aguarde...";

        // The product ids are serialised with LitJson into a JSON array string, the payload that
        // InitIAPPlugin receives.
        var listOfIds = new List<string>
        {
            "10platinum", "1680gold", "20platinum", "200gold", "200platinum", "40platinum", "420gold", "80platinum", 
            "840gold","9200gold"
        };

        var payLoad = JsonMapper.ToJson(listOfIds);
        IAPPlugin.InitIAPPlugin(payLoad);

        return true;
    }

    /// <summary>
    /// The four public step methods differ only in which store step the delayed coroutine shows,
    /// and each starts it only when ShowStore succeeded.
    /// </summary>
    public virtual void ShowStoreStep01() {
        if (ShowStore())
            StartCoroutine(ShowStoreStep01Effect());
    }

    public virtual void ShowStoreStep02() {
        if (ShowStore())
            StartCoroutine(ShowStoreStep02Effect());
    }

    public virtual void ShowStoreStep03() {
        if (ShowStore())
            StartCoroutine(ShowStoreStep03Effect());
    }

    public virtual void ShowStoreStep04() {
        if (ShowStore())
            StartCoroutine(ShowStoreStep04Effect());
    }

    /// <summary>
    /// The step appears 0.1 s after ShowStore activated the store panel.
    /// </summary>
    IEnumerator ShowStoreStep01Effect()
    {
        yield return new WaitForSeconds(.1f);
        UIStore.ShowStep01();
    }

    IEnumerator ShowStoreStep02Effect()
    {
        yield return new WaitForSeconds(.1f);
        UIStore.ShowStep02();
    }

    IEnumerator ShowStoreStep03Effect()
    {
        yield return new WaitForSeconds(.1f);
        UIStore.ShowStep03();
    }

    IEnumerator ShowStoreStep04Effect()
    {
        yield return new WaitForSeconds(.1f);
        UIStore.ShowStep04();
    }

    /// <summary>
    /// Defaults to false, so the store cannot open until CanAcessStore(true) has been called.
    /// </summary>
    bool _canAcessStore;
    public virtual void CanAcessStore(bool canAcess)
    {
        _canAcessStore = canAcess;
    }

    /// <summary>
    /// Runs after one number is marked on one card and checks three things in turn. First, the
    /// shared-number bonus across all cards. Second, whether this card now has a full bingo. Third,
    /// if not, whether any of its three rows is newly complete.
    /// </summary>
    public void OnNumberMarked(Card card, Number number, CardControler cardControler)
    {
        // Keeps the number lists of every card that holds this dozen number. With four cards,
        // three of which hold 23, this gives three lists.
        var cardsWithNumber = Cards.Where(nn => nn.Numbers.Count(nb => nb.DozenNumber == number.DozenNumber) > 0)
            .Select(nn => nn.Numbers).ToList();

        var cardsWithNumberCount = cardsWithNumber.Count();
        // Counts how many of those lists have the number marked. Continuing the example, once 23
        // is marked on all three cards, both counts are 3.
        var cardsWithNumberMarkedCount = cardsWithNumber.Count(nn => nn.Count(nnn => nnn.Marked && nnn.DozenNumber == number.DozenNumber) > 0);

        var numbersBonus = new List<int?>();

        // Collects the Id of every entry equal to the number on cards where it is marked. A card
        // holding the number twice adds two Ids.
        foreach (var cardWithNumber in cardsWithNumber.Where(nn => nn.Count(nnn => nnn.Marked && nnn.DozenNumber == number.DozenNumber) > 0))
        {
            foreach (var number2 in cardWithNumber)
            {
                if (number2.DozenNumber == number.DozenNumber)
                {
                    numbersBonus.Add(number2.Id);
                }
            }
        }

        // The bonus fires only when every card holding the number has it marked and there are at
        // least two such cards. The panel matches the count, 2, 3 or 4; with more cards the sound
        // and fireworks still play but no panel is shown.
        if (cardsWithNumberCount == cardsWithNumberMarkedCount && cardsWithNumberCount > 1)
        {
            switch (cardsWithNumberCount)
            {
                case 2:
                    BonusUIControlScriptx2.Active();
                    break;
                case 3:
                    BonusUIControlScriptx3.Active();
                    break;
                case 4:
                    BonusUIControlScriptx4.Active();
                    break;
            }

            var audioSource = GetComponent<AudioSource>();

            if (SoundEffectsScript.Bonus != null)
            {
                audioSource.PlayOneShot(SoundEffectsScript.Bonus, BingoClientScript.SoundEffectVolume);
            }

            ShowFireWorks(10);
        }

        // The client is told about shared marks only when at least two Ids were collected.
        if (numbersBonus.Count > 1)
        {
            BingoClientScript.NumbersBonus(numbersBonus, card);
        }

        var numbersMarkedNoBingo = card.Numbers.Count(num => num.Marked);
        // numbersMarkedNoBingo > 0 stops a card with no numbers from counting as a bingo, where 0
        // would equal 0.
        if (card.Numbers.Count() == card.Numbers.Count(num => num.Marked) && numbersMarkedNoBingo > 0) {
            cardControler.RaiseBingo(card, number);
        }
        else {
            // Rows are numbered 1 to 3 by Y. A row counts when all of its numbers are marked, it
            // has at least one number, and it is not already in LinesDone.
            for (int i = 1; i <= 3; i++) {
                var numberMakedInLine = card.Numbers.Count(num => (num.Y == i) && (num.Marked == true));

                if (card.Numbers.Count(num => (num.Y == i)) == card.Numbers.Count(num => (num.Y == i) && (num.Marked == true))
                    && numberMakedInLine > 0 && card.LinesDone.Count(l => l == i) == 0) {

                    // This return leaves the whole method, so once two rows are recorded a third
                    // completed row is neither stored nor raised.
                    if (card.LinesDone.Count() >= 2) return;

                    // The row is stored before RaiseLinha, so Linha sees one entry for the first
                    // row and two for the second, and picks the single- or double-line panel from
                    // that.
                    card.LinesDone.Add(i);
                    cardControler.RaiseLinha(card, number);

                    var tagUI = Instantiate(cardControler.LineMarkedUI);
                    // The row marker goes under the background of the frame at X 1 in that row,
                    // and is placed only when such a frame exists.
                    var frameNumber = cardControler.FrameNumbers.FirstOrDefault(f => f.Y == i && f.X == 1);
                    if (frameNumber != null) {
                        var numberBackgroundParent = frameNumber.NumberBackgroundParent;
                        tagUI.transform.parent = numberBackgroundParent.transform;
                        tagUI.transform.localPosition = Vector3.zero;
                        tagUI.transform.localScale = new Vector3(1 , 1, 1);
                    }
                }
            }
        }

        
    }

    /// <summary>
    /// Card controller handler for a bingo: plays the bingo voice clip when one is set, shows the
    /// bingo panel and starts 50 firework bursts.
    /// </summary>
    public void Bingo(Card card, Number number) {
        if (this.BallAudios.BingoSound != null) {
            var audioSource = GetComponent<AudioSource>();
            audioSource.PlayOneShot(this.BallAudios.BingoSound, BingoClientScript.SoundVoiceVolume);
        }

        BingoUIControlScript.Active();
        ShowFireWorks(50);
    }

    /// <summary>
    /// Depends on OnNumberMarked having already added the row to LinesDone: a count of 1 gives the
    /// line clip and panel, any other count the double-line ones, followed by 25 bursts in both
    /// cases.
    /// </summary>
    public void Linha(Card card, Number number) {
        if (card.LinesDone.Count == 1)
        {
            if (this.BallAudios.LinhaSound != null) {
                var audioSource = GetComponent<AudioSource>();
                audioSource.PlayOneShot(this.BallAudios.LinhaSound, BingoClientScript.SoundVoiceVolume);
            }

            LinhaUIControlScript.Active();
        }
        else
        {
            if (this.BallAudios.LinhaDuplaSound != null)
            {
                var audioSource = GetComponent<AudioSource>();
                audioSource.PlayOneShot(this.BallAudios.LinhaDuplaSound, BingoClientScript.SoundVoiceVolume);
            }

            LinhaDuplaUIControlScript.Active();
        }

        ShowFireWorks(25);
    }

    /// <summary>
    /// Plays the firework sound once, however many bursts follow.
    /// </summary>
    public void ShowFireWorks(int times)
    {
        var audioSource = GetComponent<AudioSource>();

        if (SoundEffectsScript.FireWork != null)
        {
            audioSource.PlayOneShot(SoundEffectsScript.FireWork, BingoClientScript.SoundEffectVolume);
        }

        StartCoroutine(CaroutineFireWorks(times));
    }

    /// <summary>
    /// Each run spawns one random prefab under FireWorksParent, waits 0.2 s and then starts a new
    /// run with times - 1, until times reaches 0. Random.Next excludes its upper bound, so x falls
    /// in -550 to 549 and y in -500 to 499. A call with 50 gives 50 bursts over about 10 s.
    /// </summary>
    public IEnumerator CaroutineFireWorks(int times)
    {
        if (times <= 0) yield break;

        var rdn = new System.Random();
        var fireWork = Instantiate(FireWorks[rdn.Next(0, FireWorks.Count)]);
        fireWork.transform.parent = FireWorksParent.transform;
        fireWork.transform.localPosition = new Vector3(rdn.Next(-550, 550), rdn.Next(-500, 500), 0);

        yield return new WaitForSeconds(0.2f);

        StartCoroutine(CaroutineFireWorks(times - 1));
    }

    /// <summary>
    /// Destroys the views but keeps the list, and Unity's Destroy takes effect at the end of the
    /// frame. GenerateUICards replaces the list right after calling this.
    /// </summary>
    public void DestroyUICards() {
        if (CardsGameObject != null) {
            foreach (var card in CardsGameObject) {
                Destroy(card);
            }

        }
    }

    /// <summary>
    /// Builds one view per Cards entry under the anchor with the same index, hands it its Card and
    /// the client, and wires its events.
    /// </summary>
    public void GenerateUICards() {
        DestroyUICards();

        CardsGameObject = new List<GameObject>();
        for (int j = 0; j < Cards.Count; j++) {
            var card = (GameObject)Instantiate(CardPrefab, Vector3.zero, Quaternion.identity);
            card.transform.parent = CardsControlerPosition[j].transform;
            card.transform.localPosition = Vector3.zero;
            card.transform.localScale = new Vector3(1, 1, 1);
            CardsGameObject.Add(card);

            // Each new card's RoundOver is added to the client's OnRoundOver, so the client's
            // round-over notice reaches every card built for the round.
            BingoClientScript.OnRoundOver += card.GetComponent<CardControler>().RoundOver;

            card.GetComponent<CardControler>().BingoClientScript = BingoClientScript;

            card.GetComponent<CardControler>().Card = Cards[j];

            // A multicast delegate calls its handlers in the order they were added, so this
            // class's Bingo (sound and panel) runs before the client's; OnLinha is wired the same
            // way.
            card.GetComponent<CardControler>().OnBingo += Bingo;
            card.GetComponent<CardControler>().OnBingo += BingoClientScript.Bingo;
            
            card.GetComponent<CardControler>().OnLinha += Linha;
            card.GetComponent<CardControler>().OnLinha += BingoClientScript.Linha;
        }

    }

    /// <summary>
    /// Hides the main UI until LateUpdate finds a connection, and builds the ball pool before
    /// spawning because SpawBallsInGlobe walks BallsGlobe. The client events are wired once, for
    /// the lifetime of this object.
    /// </summary>
    void Start()
    {
        HideUIMain();

        InstantiateBalls();
        SpawBallsInGlobe();

        // aqui eu amarro os eventos no escopo do gameobject
        BingoClientScript.OnProductsReceived += UIBuyCard.ProductsRecieved;
        BingoClientScript.OnInventoryReceived += UIBuyCard.InventoryRecieved;
        BingoClientScript.OnServerStatusReceived += UIBuyCard.ServerStatusReceived;

        BingoClientScript.OnProductsReceived += UIStore.ProductsRecieved;
        BingoClientScript.OnInventoryReceived += UIStore.InventoryRecieved;

        BingoClientScript.OnBuySucess += UIBuyCard.BuySucess;
        BingoClientScript.OnBuyFailed += UIBuyCard.BuyFailed;
    }

    public void Dropball(string ball) {
    }

    /// <summary>
    /// Fills the level label and the wallet labels from the client; a wallet that is not found
    /// shows "0". The "0" format rounds the amount to a whole number. Level is read without a
    /// check, so it must be set whenever Wallets is.
    /// </summary>
    public void UpdateWallets()
    {
        if (BingoClientScript.Wallets == null) return;

        LabelLevel.text = BingoClientScript.Level.Id.ToString();

        var goldWallet = BingoClientScript.Wallets.FirstOrDefault(w => w.WalletId == ConstantsId.WalletIdGold);
        LabelWalletGold.text = goldWallet != null ? goldWallet.Amount.ToString("0") : "0";

        var luckyWallet = BingoClientScript.Wallets.FirstOrDefault(w => w.WalletId == ConstantsId.WalletIdLucky);
        LabelWalletLucky.text = luckyWallet != null ? luckyWallet.Amount.ToString("0") : "0";

        var platinumWallet = BingoClientScript.Wallets.FirstOrDefault(w => w.WalletId == ConstantsId.WalletIdPlatinum);
        LabelWalletPlatinum.text = platinumWallet != null ? platinumWallet.Amount.ToString("0") : "0";

        var xpWallet = BingoClientScript.Wallets.FirstOrDefault(w => w.WalletId == ConstantsId.WalletIdXp);

        var xpaux = xpWallet != null ? (float)xpWallet.Amount : 0f;
        // The slider shows XP as a fraction of the current level's XP value; 250 of 1000 gives
        // 0.25.
        SliderXp.value = xpaux / BingoClientScript.Level.Xp.Value;
        
        
    }


    void Update()
    {
       
    }

    /// <summary>
    /// _stopingRound is true from RoundOver until StopRound finishes. _canBuyCards holds the last
    /// value passed to CanBuyCard. _playing is true from a StartRound with non-null steps until
    /// RoundOver or StartingRound.
    /// </summary>
    bool _stopingRound;
    bool _canBuyCards;
    bool _playing;

    /// <summary>
    /// A null or empty message hides the countdown. Any other text stops a slide already in
    /// progress, slides the panel in from 500 units up only if it was hidden, and then replaces the
    /// label text, so repeated ticks just update the text.
    /// </summary>
    public void RoundCountDown(string message)
    {
        if (string.IsNullOrEmpty(message))
        {
            LabelRoundCountDown.text = message;
            HideCountDownEfect();
        }
        else
        {
            if (UIRoundCountDown.GetComponent<SlowMoveEffect>().IsMoving)
            {
                UIRoundCountDown.GetComponent<SlowMoveEffect>().StopMove();
            }

            if (!UIRoundCountDown.activeInHierarchy)
            {
                UIRoundCountDown.SetActive(true);
                UIRoundCountDown.GetComponent<SlowMoveEffect>().StartPosition = new Vector3(0f, 500f, 0f);
                UIRoundCountDown.GetComponent<SlowMoveEffect>().StartMove(false,false);
            }

            LabelRoundCountDown.text = message;
        }

    }


    /// <summary>
    /// Stops any slide in progress, snaps the panel to its local origin and starts the exit move
    /// from 100 units up, so the exit always begins from the same spot.
    /// </summary>
    void HideCountDownEfect()
    {
        if (UIRoundCountDown.GetComponent<SlowMoveEffect>().IsMoving)
        {
            UIRoundCountDown.GetComponent<SlowMoveEffect>().StopMove();
        }

        UIRoundCountDown.gameObject.transform.localPosition = Vector3.zero;
        UIRoundCountDown.GetComponent<SlowMoveEffect>().StartPosition = new Vector3(0f, 100f, 0f);
        UIRoundCountDown.GetComponent<SlowMoveEffect>().StartMove(true, true);
    }

    public void ProductsRecieved(ProductResponse productResponse) {
        
    }

    public void InventoryRecieved(List<InventoryItem> inventoryItems) {
        
    }

    /// <summary>
    /// The waiting panel and the main panels are opposite states; ShowUIMain sets the reverse and
    /// also turns on the invite button.
    /// </summary>
    public void HideUIMain() {
        UIWaitForConnection.SetActive(true);
        UIMain.SetActive(false);
        UIFaceBookFriends.SetActive(false);
    }

    public void ShowUIMain() {
        UIWaitForConnection.SetActive(false);
        UIMain.SetActive(true);
        UIFaceBookFriends.SetActive(true);
        BingoClientScript.FriendInviteButtonUI.SetActive(true);
    }

    /// <summary>
    /// Checked every frame. When the TCP connection is down or the Facebook handler has no data
    /// yet, the main UI is hidden again; otherwise it is shown only when it is inactive, so it is
    /// not re-activated on every frame.
    /// </summary>
    void LateUpdate()
    {
        if (!BingoClientSocketConnectionManager.Instance.BcTcpConnected || BingoClientFacebookHandler.Instance.FacebookData == null)
        {
            HideUIMain();
            return;
        }
        else
            if (!UIMain.activeInHierarchy) {
                ShowUIMain();
            }
    }
}
