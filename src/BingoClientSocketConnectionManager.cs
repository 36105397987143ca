/*
 * Opens and holds the TCP JSON-RPC connection to the game server. CreateNewServerConnection first
 * closes any previous connection. It resolves Ipserver through DNS when it is not a dotted IPv4
 * address and then connects to ListenPort. Assigning Connection subscribes OnConnected and
 * OnConnectError, and OnConnected sends the connect request carrying the Facebook user id and the
 * user agent. Errors raised while creating the connection are logged, not rethrown.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using UnityEngine;

public class BingoClientSocketConnectionManager : MonoBehaviour
{
    public string Ipserver = "sock.game-server.example"; 
    public static BingoClientSocketConnectionManager Instance;
    public int ListenPort = 6969;
    public bool BcTcpConnected;

    public BingoClientSocketConnectionManager()
    {
        Instance = this;
    }

    public string UserAgent;

    private JsonRPCConnection _jsonRPCConnection;

    public JsonRPCConnection Connection
    {
        get { return _jsonRPCConnection; }
        // Each non-null assignment adds both handlers to that connection, while setting null only
        // clears the field.
        set
        {
            _jsonRPCConnection = value;
            if (value == null)
                return;
            _jsonRPCConnection.OnConnected += OnConnected;
            _jsonRPCConnection.OnConnectError += OnConnectError;
        }
    }

    void Awake()
    {
        // Web players keep the default agent, and every other platform gets the Android label.
        UserAgent = "Conan/Unity3D";
        if (Application.platform != RuntimePlatform.OSXWebPlayer && Application.platform != RuntimePlatform.WindowsWebPlayer)
            UserAgent = "Conan/Unity3D-Android";
    }

    void Start ()
    {}

    void Update ()
    {}

    public void CreateNewServerConnection()
    {
        try
        {
            if (Connection != null)
                CloseConnection();

            Debug.Log("Creating Socket Connection...");

            string ip = Ipserver;

            var ipRegex = new Regex(@"\b(25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)(\.(25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)){3}\b");

            if (ipRegex.IsMatch(Ipserver) == false) {
                try {

                    Debug.Log("Resolvendo Host... "+Ipserver);
                    IPAddress[] addresslist = Dns.GetHostEntry(Ipserver).AddressList;
                    foreach (var ipAddress in addresslist)
                    {
                        Debug.Log("encontrado o ip: " + ipAddress);
                    }
                    // The first resolved address is used, and an empty list throws into the outer
                    // catch. When resolution throws a SocketException, ip keeps the host name and
                    // the connect is still attempted.
                    ip = addresslist[0].ToString();
                } catch(SocketException ex) {
                    if (ex.ErrorCode == 11001) {
                        Debug.Log("Não foi possível resolver o host: "+ Ipserver);
                    }
                }
            }

            Debug.Log("Conectando no IP... "+ip);
            Connection = JsonRPCConnection.CreateConnection(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp, ListenPort, ip, BingoClient.Instance);
            Connection.Connect();
        }
        catch (Exception ex)
        {
            Debug.LogError("Erro ao Connectar ao servidor: " + ex.Message);
        }
    }

	#region SocketEvents
    public void OnConnected()
    {
        if (Instance.Connection != null)
        {
            // FacebookData must be set and ServiceUserId must be a numeric string, otherwise this
            // conversion throws.
            Instance.Connection.ConnectionRequest = new ConnectionRequest()
            {
                FbUserId = Convert.ToInt64(BingoClientFacebookHandler.Instance.FacebookData.ServiceUserId),
                UserAgent = Instance.UserAgent
            };

            Instance.Connection.SendConnect();
        }
        else
        {
            Debug.Log("Facebook data recieved, but not connected to the server.");
        }
    }

    public void OnConnectError()
    {
        BcTcpConnected = false;

        Debug.Log("connection lost...");
    }

    
    void CloseConnection()
    {
        if (Connection != null)
            Connection.Disconnect();
    }
	#endregion
}
