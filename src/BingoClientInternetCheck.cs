/*
 * Checks network reachability and reports it through two events. Reading HasInternetReachability
 * raises onInternetReachble or onInternetNotReachble and caches the result. Start makes the first
 * read, which starts the Facebook sign-in.
 */
using UnityEngine;

public class BingoClientInternetCheck : MonoBehaviour
{
    public System.Action onInternetReachble;
    public System.Action onInternetNotReachble;

    public static BingoClientInternetCheck Instance;

    private bool _hasInternetReachability;

    public BingoClientInternetCheck()
    {
        Instance = this;
    }

    public bool HasInternetReachability
    {
        // Every read queries Application.internetReachability again and raises an event again, so
        // reading the property elsewhere repeats the subscribers' work. Any state other than
        // NotReachable counts as online.
        get {
            Debug.Log("Verificando conexão com a internet...");
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                if (onInternetNotReachble != null)
                    onInternetNotReachble();

                Debug.Log("...sem conexão com a internet...");
                _hasInternetReachability = false;
                return _hasInternetReachability;
            }
            else
            {
                if (onInternetReachble != null)
                    onInternetReachble();

                Debug.Log("...conexão com a internet encontrada!...");
                _hasInternetReachability = true;
                return _hasInternetReachability;
            }
        }
    }


    void Start()
    {
        _hasInternetReachability = HasInternetReachability;
    }

    void OnEnable()
    {
    }

    void Awake()
    {

    }

    void Update()
    {

    }
}
