/*
 * Runs the Facebook sign-in that has to finish before the game-server connection opens. When
 * BingoClientInternetCheck reports the internet reachable, this handler initializes the SDK, logs
 * the user in, fetches /me, stores the result in FacebookData, and then asks
 * BingoClientSocketConnectionManager to open the socket. On web-player platforms the SDK is
 * skipped and the hosting page is called through Application.ExternalCall. The socket manager
 * reads the user id from FacebookData through the static Instance.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using LitJson;
using System;
using System.Globalization;
using UnityEngine;

public class BingoClientFacebookHandler : MonoBehaviour
{
    public System.Action onFacebookConnected;
    public System.Action onFacebookConnectedFailed;
    public System.Action onFacebookInitFailed;

    private FacebookUserData _facebookData;
    /// <summary>
    /// Instance points to the most recently constructed handler, and the button and callback
    /// methods go through it.
    /// </summary>
    public static BingoClientFacebookHandler Instance;

    public BingoClientFacebookHandler()
    {
        Instance = this;
    }

    public FacebookUserData FacebookData
    {
        get { return _facebookData; }
        // Normalizes on assignment: gender is cut to its first character, so "male" becomes "m". A
        // non-blank birthday whose trimmed length is not 10 is cleared, so "1990" becomes empty
        // while "01/15/1990" stays. Assigning null only clears the field.
        set
        {
            _facebookData = value;
            if (value == null)
                return;
            _facebookData.Gender = !string.IsNullOrEmpty(_facebookData.Gender) ? _facebookData.Gender[0].ToString(CultureInfo.InvariantCulture) : string.Empty;
            if (_facebookData.Dob != null && !string.IsNullOrEmpty(_facebookData.Dob.Trim()) && _facebookData.Dob.Trim().Length != 10)
                _facebookData.Dob = string.Empty;
        }
    }


    void Awake()
    {
        // This subscription must happen in Awake. BingoClientInternetCheck raises the event from
        // its Start, and Awake runs before Start for objects present at load, so the first
        // reachability check reaches this handler.
        BingoClientInternetCheck.Instance.onInternetReachble += InternetAccessFound;
    }

    // Use this for initialization
    void Start ()
    {
    }


    // Update is called once per frame
    void Update () 
	{
	}

    public void InternetAccessFound()
    {
        StartCoroutine(InitializeFacebook());
    }

    public IEnumerator InitializeFacebook()
    {
        yield return new WaitForSeconds(0.2f);

        // Web players skip the SDK and ask the hosting page's JavaScript to send the user data
        // back to Unity.
        if (Application.platform != RuntimePlatform.OSXWebPlayer && Application.platform != RuntimePlatform.WindowsWebPlayer)
        {
            if (!FB.IsInitialized)
            {
                Debug.Log("trying to fb.init on " + BingoClientSocketConnectionManager.Instance.UserAgent);

                yield return new WaitForSeconds(0.5f);
                // OnFBInitComplete continues the sign-in, and OnFBHideUnity freezes game time
                // while Facebook UI hides the game.
                FB.Init(OnFBInitComplete, OnFBHideUnity);
            }
            else
                FB.ActivateApp();
        }
        else
            Application.ExternalCall("facebook.sendUserDataToUnity");
    }


    public void OnFBInitComplete()
    {
        FB.ActivateApp();

        Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);

        if (!FB.IsLoggedIn)
        {
            Debug.Log("Calling FB Login");
            var perms = new List<string>() { "user_status" };
            perms.Add("email");
            perms.Add("user_birthday");
            perms.Add("read_custom_friendlists");
            FB.LogInWithReadPermissions(perms, CallbackFBLogin);
        }
        else
        {
            Debug.Log("Usuario Logado no FB");
            FBCallMe();
        }
    }

    private void OnFBHideUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }


    void CallbackFBLogin(ILoginResult result)
    {
        // A cancelled login counts as a failure, the same as an error, and raises
        // onFacebookConnectedFailed when it is subscribed.
        if (!string.IsNullOrEmpty(result.Error) || result.Cancelled)
        {
            Debug.Log("Error Response (FBLogin):\n" + result.Error + "\n " + result.RawResult);
            if (onFacebookConnectedFailed != null)
                onFacebookConnectedFailed();
        }
        else
        {
            Debug.Log("FB Login Sucess");
            FBCallMe();
        }
    }

    void ChalangeFaceBookFriendCallback(IResult result)
    {
        Debug.Log("FB Challange Sucess");
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Error Response (FBFriendChallange):\n" + result.Error);
        }
    }

    public void InviteFaceBookFriends()
    {
        FB.Mobile.AppInvite(
                new System.Uri("https://fb.me/YOUR_APP_LINK_ID"),
                new System.Uri("https://images.example/invite-preview.jpg"),
                null);
    }

    public void FacebookButtonDisconnect()
    {
        FB.LogOut();
        // BcTcpConnected is reset even when no connection exists, and the user data is cleared
        // before the socket is dropped.
        Instance.FacebookData = null;
        if (BingoClientSocketConnectionManager.Instance.Connection != null)
            BingoClientSocketConnectionManager.Instance.Connection.Disconnect();
        BingoClientSocketConnectionManager.Instance.BcTcpConnected = false;
    }


    public void FacebookButtonConnect()
    {
        // Reuses the startup path: before SDK init it runs the whole initialization coroutine, and
        // afterwards it jumps straight to the login check.
        if (!FB.IsInitialized)
            Instance.StartCoroutine(Instance.InitializeFacebook());
        else
            Instance.OnFBInitComplete();
    }


    void CallbackFBMe(IResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Error Response (FBMe):\n" + result.Error);
            // A failed /me request logs out and clears the data, but it raises no event and opens
            // no connection.
            FB.LogOut();
            Instance.FacebookData = null;
        }
        else
        {
            JsonData dict = JsonMapper.ToObject(result.RawResult);
            // Each profile field falls back to an empty string when its key is missing. Assigning
            // through FacebookData applies the gender and birthday normalization. The token comes
            // from the SDK's current access token, not from the response.
            Instance.FacebookData = new FacebookUserData()
            {
                ServiceUserId = dict.FindStringKey("id") ? dict["id"].ToString() : string.Empty,
                ServiceProviderId = 1,
                AccessToken = AccessToken.CurrentAccessToken.TokenString,
                Name = dict.FindStringKey("name") ? dict["name"].ToString() : string.Empty,
                FirstName = dict.FindStringKey("first_name") ? dict["first_name"].ToString() : string.Empty,
                LastName = dict.FindStringKey("last_name") ? dict["last_name"].ToString() : string.Empty,
                Email = dict.FindStringKey("email") ? dict["email"].ToString() : string.Empty,
                Username = dict.FindStringKey("username") ? dict["username"].ToString() : string.Empty,
                Gender = dict.FindStringKey("gender") ? dict["gender"].ToString() : string.Empty,
                Dob = dict.FindStringKey("birthday") ? dict["birthday"].ToString() : string.Empty
            };
            Debug.Log("My Data Recieved: " + result.RawResult);
            Debug.Log("Hora de connectar com o BC...");
            // The server connection is opened only here, after FacebookData is set, because
            // OnConnected reads ServiceUserId from it.
            BingoClientSocketConnectionManager.Instance.CreateNewServerConnection();
        }
    }
    
    void CallbackFBFriends(IGraphResult result)
    {
        Debug.Log("Restorno dos Abiguinhos " + result.RawResult);
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Error Response (FBFriends):\n" + result.Error);
        }
        else
        {
            BingoClient.Instance.SetFaceBookFriends(result.RawResult);
        }
    }

    public void CallFaceBookFriends()
    {
        if (Application.platform != RuntimePlatform.OSXWebPlayer && Application.platform != RuntimePlatform.WindowsWebPlayer)
        {
            Debug.Log("Chamando Graph de friends");
            // Asks for up to 20000 friends with id, birthday, a 180x180 picture, name, email,
            // gender and link. The raw JSON text, not a parsed object, goes to
            // BingoClient.SetFaceBookFriends.
            FB.API("/me?fields=friends.limit(20000).fields(id,birthday,picture.height(180).width(180),name,email,gender,link)", HttpMethod.GET, CallbackFBFriends);
        }
        else
            Application.ExternalCall("facebook.getFriends");
    }


    void FBCallMe()
    {
        if (FB.IsLoggedIn)
        {
            Debug.Log("Asking FB for my data");
            FB.API("/me", HttpMethod.GET, CallbackFBMe);
        }
        else
        {
            Debug.Log("FB User not logged ");
        }
    }
}
