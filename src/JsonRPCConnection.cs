/*
 * Keeps a TCP connection to a JSON-RPC server from a Unity component, sending UTF-8 JSON text
 * terminated by '\0' and splitting incoming text on '\0'. Outgoing calls from RPCCall get an
 * increasing id stored in RPCidDic, and a coroutine resends the call every _rpcTimeOut seconds
 * while that id is still pending. Socket callbacks run on pool threads and only append, under
 * locks, to RPCResultQueue or to the two event lists. Update, on the main thread, runs one queued
 * connection event of each kind and one queued message per frame. ProcessRPCResult dispatches each
 * message by reflection onto methods of Script and then drops its id; CreateConnection must build
 * the instance before Connect is used.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Reflection;
using System.Threading;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

/// <summary>
/// Per-read state for the receive loop: Receive makes a new one each time, and ReceiveCallback
/// reuses it for follow-up reads so the chunks of one message build up in sb.
/// </summary>
public class StateObject
{
    // Size of receive buffer.
    public const int BufferSize = 4096;
    // Receive buffer.
    public byte[] buffer = new byte[BufferSize];
    // Received data string.
    public StringBuilder sb = new StringBuilder();

    // Client socket.
    public Socket workSocket = null;
}

/// <summary>
/// Record of an outgoing call, kept in RPCidDic until a message with its id is processed; Method
/// and Params let the timeout coroutine resend it, and ResponseType picks the JsonResponse&lt;T&gt;
/// used to decode the reply.
/// </summary>
public class MethodType
{
    public string Method;
    public Type ResponseType;
    public object[] Params;
    public DateTime Time;
}

public class JsonRPCConnection : MonoBehaviour
{
    public delegate void OnConnectErrorDelegate();

    public delegate void OnConnectedDelegate();

    /// <summary>
    /// Seconds _rpcTimeOut waits before checking whether a call is still pending and resending it.
    /// </summary>
    private int _rpcTimeOut = 15;
    public readonly bool EnableLog = true;
    /// <summary>
    /// Last id handed out, incremented under the RPCidDic lock, so the first call gets 1 and id 0
    /// (what ReturnIndexfromRpc yields without a jid) is not a key.
    /// </summary>
    private int _rpcid;
    /// <summary>
    /// Pending calls by id; removing an entry is what stops _rpcTimeOut from resending it.
    /// </summary>
    public Dictionary<int, MethodType> RPCidDic;
    /// <summary>
    /// Raw messages added by ReceiveCallback on a socket thread and consumed from Update, hence the
    /// locks around it.
    /// </summary>
    public List<string> RPCResultQueue;
    /// <summary>
    /// True while a connect is in flight, so IsConnected does not report an error for a socket that
    /// is not connected yet.
    /// </summary>
    private bool _isConnecting;
    /// <summary>
    /// Released by ConnectCallback, on success and in its finally block, so the blocked Connect
    /// always resumes.
    /// </summary>
    private ManualResetEvent connectDone;

    /// <summary>
    /// Set by SendCallback; callers wait on it after each Send.
    /// </summary>
    private ManualResetEvent sendDone;

    /// <summary>
    /// Set by ReceiveCallback after each read completes.
    /// </summary>
    private ManualResetEvent receiveDone;

    public GameObject ConnectionGO;

    /// <summary>
    /// Set on application quit so a later Connect (for example from OnApplicationPause) returns at
    /// once.
    /// </summary>
    private bool _shutingDown;
    /// <summary>
    /// Connected handlers queued from socket threads, each wrapping PostRaiseOnConnected, run one
    /// per frame by Update.
    /// </summary>
    public List<OnConnectedDelegate> SocketConnectionSuccessEvents = new List<OnConnectedDelegate>();
    public List<OnConnectErrorDelegate> SocketConnectionErrorEvents = new List<OnConnectErrorDelegate>();
    public BingoClient Script;
    public Socket ConnectionSocket;
    public EndPoint EpServer;
    public ProtocolType ProtocolType;
    public SocketType SocketType;
    public AddressFamily AddressFamily;
    /// <summary>
    /// Payload SendConnect passes as the single parameter of the "connect" call.
    /// </summary>
    public ConnectionRequest ConnectionRequest;

    public event OnConnectedDelegate OnConnected;

    public event OnConnectErrorDelegate OnConnectError;

    /// <summary>
    /// Runs on the connect callback thread; it clears _isConnecting and queues the event, so
    /// OnConnected handlers run on the main thread inside Update.
    /// </summary>
    protected virtual void RaiseOnConnected()
    {
        _isConnecting = false;
        lock (SocketConnectionSuccessEvents)
        {
            SocketConnectionSuccessEvents.Add(new OnConnectedDelegate(PostRaiseOnConnected));
        }
    }

    /// <summary>
    /// Run from Update; logs only when at least one handler is subscribed.
    /// </summary>
    protected virtual void PostRaiseOnConnected()
    {
        if (OnConnected != null)
        {
            OnConnected();
            Debug.Log("Connected to Bingo Server");
        }
    }

    /// <summary>
    /// Closes the socket and destroys this component before queuing the error event for Update.
    /// </summary>
    protected virtual void RaiseOnConnectError()
    {
        Disconnect();
        lock (SocketConnectionErrorEvents)
        {
            SocketConnectionErrorEvents.Add(new OnConnectErrorDelegate(PostRaiseOnConnectError));
        }
    }

    protected virtual void PostRaiseOnConnectError()
    {
        if (OnConnectError != null)
        {
            OnConnectError();
            Debug.Log("Connection Failed! ");
        }
    }

    /// <summary>
    /// Sends only when a request is set and the socket reports connected; note that IsConnected can
    /// itself queue an error event.
    /// </summary>
    public void SendConnect()
    {
        if (ConnectionRequest != null && IsConnected())
        {
            RPCCall(
                "connect",
                typeof(ConnectionResponse),
                new object[] {ConnectionRequest}
                );
        }
        else
        {
            print("no user data to connect, connected: " + IsConnected());
        }
    }

    /// <summary>
    /// Builds a root GameObject with the component and fills its endpoint, queue, dictionary and
    /// unset reset events without connecting; IPAddress.Parse throws on text that is not an IP
    /// address.
    /// </summary>
    public static JsonRPCConnection CreateConnection(AddressFamily addressFamily, SocketType socketType, ProtocolType protocolType, int listenPort, string serverIP, BingoClient script)
    {
        var connectionGo = new GameObject("_JsonRPCConnection");
        connectionGo.transform.parent = null;
        var connection = connectionGo.AddComponent<JsonRPCConnection>();
        connection.Script = script;
        connection.ProtocolType = protocolType;
        connection.SocketType = socketType;
        connection.ProtocolType = protocolType;
        connection.AddressFamily = addressFamily;
        var ep = new IPEndPoint(IPAddress.Parse(serverIP), listenPort);
        connection.EpServer = ep;
        connection._rpcid = 0;
        connection.RPCidDic = new Dictionary<int, MethodType>();
        connection.RPCResultQueue = new List<string>();
        connection.connectDone = new ManualResetEvent(false);
        connection.sendDone = new ManualResetEvent(false);
        connection.receiveDone = new ManualResetEvent(false);
        return connection;
    }

    /// <summary>
    /// Each list is handled under its lock, and its head delegate runs before it is removed, so at
    /// most one success and one error event fire per frame.
    /// </summary>
    void Update()
    {
        lock (SocketConnectionSuccessEvents)
        {
            if (SocketConnectionSuccessEvents.Any())
            {
                SocketConnectionSuccessEvents[0]();
                SocketConnectionSuccessEvents.RemoveAt(0);
            }
        }

        lock (SocketConnectionErrorEvents)
        {
            if (SocketConnectionErrorEvents.Any())
            {
                SocketConnectionErrorEvents[0]();
                SocketConnectionErrorEvents.RemoveAt(0);
            }
        }

        // Queued messages are handled only while connected, one per frame.
        if (IsConnected())
        {
            ProcessRPCQueue();
        }
    }

    /// <summary>
    /// The flag is set before Disconnect so that no reconnect starts during shutdown.
    /// </summary>
    void OnApplicationQuit()
    {
        _shutingDown = true;
        Disconnect();
    }

    void OnDestroy()
    {
        Disconnect();
    }

    /// <summary>
    /// On resume (pauseStatus false) a new connect is started if the socket reports not connected.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        Debug.Log("Pause Status: " + pauseStatus);
        if (!pauseStatus)
        {
            if (!IsConnected())
            {
                Debug.Log("Recconeting after awake");
                Connect();
            }
        }
    }

    public void ShowMessage(string title, string message)
    {
        if (Script.DragWindowScript != null)
        {
            Script.DragWindowScript.ShowMessage(title, message, new Dictionary<string, string>());
        }
    }

    /// <summary>
    /// A null socket gives false with no side effect; otherwise it returns Socket.Connected, and a
    /// lost connection with no connect in flight triggers RaiseOnConnectError, so polling this can
    /// tear the connection down.
    /// </summary>
    public bool IsConnected()
    {
        if (ConnectionSocket == null)
        {
            return false;
        }

        bool isconnected = ConnectionSocket != null && ConnectionSocket.Connected;
        if (!isconnected && !_isConnecting)
        {
            Debug.Log("Connection Lost on Verifing Conection!");
            RaiseOnConnectError();
        }
        return isconnected;
    }

    /// <summary>
    /// Closes the socket and destroys this component, not its GameObject.
    /// </summary>
    public void Disconnect()
    {
        Debug.Log("Closing Connection...");
        if (ConnectionSocket != null)
        {
            ConnectionSocket.Close();
        }
        Destroy(this);
    }

    /// <summary>
    /// Creates the socket only when none exists, with buffers sized to StateObject.BufferSize, then
    /// starts an asynchronous connect for TCP and blocks the caller on connectDone until
    /// ConnectCallback finishes.
    /// </summary>
    public void Connect()
    {
        if (_shutingDown)
        {
            return;
        }
        if (_isConnecting)
        {
            return;
        }
        try
        {
            _isConnecting = true;
            if (ConnectionSocket == null)
            {
                ConnectionSocket = new Socket(AddressFamily, SocketType, ProtocolType)
                                                 {
                                                     ReceiveBufferSize = StateObject.BufferSize,
                                                     SendBufferSize = StateObject.BufferSize
                                                 };
            }
            // Because _isConnecting is already true, this check does not raise a connect error.
            if (!IsConnected())
            {
                if (ProtocolType == ProtocolType.Tcp)
                {
                    Debug.Log("Connecting Socket");
                    ConnectionSocket.BeginConnect(EpServer, new AsyncCallback(ConnectCallback), ConnectionSocket);
                    connectDone.WaitOne();
                }
            }
        }
        catch (Exception e)
        {
            // On failure the flag and socket are cleared so the next Connect builds a new socket.
            print(string.Format("Error Connecting to a server: {0} . Trying to reconnect.", e.Message));
            if (EnableLog)
            {
                Script.Netlog.Add(string.Format("Error Connecting to a server: {0} . Trying to reconnect.", e.Message));
            }
            _isConnecting = false;
            ConnectionSocket = null;
        }
    }

    /// <summary>
    /// Runs on a socket thread; EndConnect throws on a failed connect, which lands in the catch. On
    /// success it raises the event, releases Connect and starts the receive loop.
    /// </summary>
    private void ConnectCallback(IAsyncResult ar)
    {
        try
        {
            Socket client = (Socket)ar.AsyncState;
            client.EndConnect(ar);
            if (!IsConnected())
            {
                RaiseOnConnectError();
                return;
            }
            Debug.Log("Socket connected to : " + client.RemoteEndPoint);
            RaiseOnConnected();
            connectDone.Set();
            Receive(ConnectionSocket);
            // Blocks this callback thread until the first read completes.
            receiveDone.WaitOne();
        }
        catch (Exception e)
        {
            Debug.Log("Error connecting " + e.ToString());
            RaiseOnConnectError();
        }
        finally
        {
            connectDone.Set();
        }
    }

    /// <summary>
    /// Returns early for a null or empty queue or a dropped socket, then processes the head message
    /// under the queue lock.
    /// </summary>
    public void ProcessRPCQueue()
    {
        if (RPCResultQueue == null)
        {
            return;
        }
        if (RPCResultQueue.Count < 1)
        {
            return;
        }
        if (ConnectionSocket != null)
        {
            if (!IsConnected())
            {
                return;
            }
        }

        string processingstr = null;
        try
        {
            lock (RPCResultQueue)
            {
                processingstr = RPCResultQueue[0];
                if (string.IsNullOrEmpty(processingstr))
                {
                    // An empty head returns without removal, though ReceiveCallback only enqueues
                    // non-empty strings.
                    return;
                }
                if (EnableLog)
                {
                    Script.Netlog.Add(string.Format("Processing: {0}", processingstr));
                }
                ProcessRPCResult(processingstr);
            }
        }
        catch (Exception e)
        {
            // Placeholders: {0} message, {1} inner message, {2} raw text, {3} source, {4} stack
            // trace, {5} inner source, {6} inner stack trace.
            Debug.LogError(string.Format("Error Processing Request: {0} {1} \n\rsource: {3} {5}\n\rstacktrace: {4} {6}\n\rRPC : {2} \n\r",
                                        e.Message,
                                        e.InnerException != null ? e.InnerException.Message : string.Empty,
                                        processingstr,
                                        e.Source,
                                        e.StackTrace,
                                        e.InnerException != null ? e.InnerException.Source : string.Empty,
                                        e.InnerException != null ? e.InnerException.StackTrace : string.Empty
                                        ));
            if (EnableLog)
            {
                Script.Netlog.Add(string.Format("Error Processing Request: {0} {1} ", e.Message, e.InnerException != null ? e.InnerException.Message : string.Empty));
            }
        }
        // Removal sits outside the try, so a message whose handling threw is dropped and not
        // retried every frame.
        lock (RPCResultQueue)
        {
            RPCResultQueue.RemoveAt(0);
        }
    }

    /// <summary>
    /// A null params array becomes empty so "params" serializes as []. Each send, resends included,
    /// starts its own timeout coroutine, then waits for the send to complete.
    /// </summary>
    void _rpcCall(int jid, string method, Type typeResponseData, params object[] param)
    {
        if (param == null)
        {
            param = new object[0];
        }
        var jr = new JsonRequest<object>
        {
            Id = jid,
            Method = method,
            Params = param
        };
        Send(ConnectionSocket, JsonMapper.ToJson(jr));
        StartCoroutine(_rpcCallTimeOut(jid));
        sendDone.WaitOne();
    }

    /// <summary>
    /// For a missing id FirstOrDefault returns a default pair whose Value is null, so a call that
    /// got its reply is not resent; otherwise it resends under the same id.
    /// </summary>
    IEnumerator _rpcCallTimeOut(int jid)
    {
        yield return new WaitForSeconds(_rpcTimeOut);
        var rpcSend = RPCidDic.FirstOrDefault(j => j.Key == jid);
        if (null != rpcSend.Value)
        {
            Debug.Log("Jid : " + jid + " timed out for response, resending. Connected: " + IsConnected());
            _rpcCall(jid, rpcSend.Value.Method, rpcSend.Value.ResponseType, rpcSend.Value.Params);
        }
    }

    /// <summary>
    /// The id is recorded before sending so that a fast reply finds its entry. The returned id is
    /// the jId later passed to the response handler; the first call returns 1, the next 2.
    /// </summary>
    public int RPCCall(string method, Type typeResponseData, params object[] param)
    {
        lock (RPCidDic)
        {
            _rpcid++;
            RPCidDic.Add(_rpcid, new MethodType { Method = method, ResponseType = typeResponseData, Params = param, Time = DateTime.Now });
            _rpcCall(_rpcid, method, typeResponseData, param);
            return _rpcid;
        }
    }

    /// <summary>
    /// Scans text instead of parsing JSON: after the last "jid": it keeps the text up to the first
    /// ',' or '}'. For {"result":5,"jid":12} this gives "12}" then "12", so 12; with no jid it
    /// returns 0, and a non-numeric value makes Convert.ToInt32 throw.
    /// </summary>
    private int ReturnIndexfromRpc(string rpcresult)
    {
        if (!rpcresult.Contains("\"jid\":"))
        {
            return 0;
        }
        var l = rpcresult.Split(new[] { "\"jid\":" }, StringSplitOptions.RemoveEmptyEntries);
        string fid = l[l.Count() - 1].Split(new[] { ',' })[0].Split(new[] { '}' })[0];
        if (string.IsNullOrEmpty(fid))
        {
            fid = "0";
        }
        return Convert.ToInt32(fid);
    }

    /// <summary>
    /// Same scan for "method":, with quotes removed and whitespace trimmed:
    /// "method":"ping","params":[] gives "\"ping\"" and then ping.
    /// </summary>
    private string ReturnMethodNamefromRpc(string rpcresult)
    {
        var l = rpcresult.Split(new[] { "\"method\":" }, StringSplitOptions.RemoveEmptyEntries);
        return l[l.Count() - 1].Split(new[] { ',' })[0].Split(new[] { '}' })[0].Replace("\"", string.Empty).Trim();
    }

    /// <summary>
    /// The "method", "result" and "error" checks are independent substring tests, so one message
    /// can pass through more than one branch.
    /// </summary>
    public void ProcessRPCResult(string rpcresult)
    {
        Debug.Log("rpcprocess: " + rpcresult);
        var jId = ReturnIndexfromRpc(rpcresult);
        // A call sent by the server: it runs the first public method on Script whose JsonRPCMethod
        // UniqueName matches.
        if (rpcresult.Contains("\"method\":"))
        {
            string jrMethod = ReturnMethodNamefromRpc(rpcresult);
            var md = Script.GetType()
                .GetMethods()
                .FirstOrDefault(
                    m => m.IsDefined(typeof(JsonRPCMethod), true)
                         && m.GetCustomAttributes(true).Any(a => a.GetType() == typeof(JsonRPCMethod)
                                                                && ((JsonRPCMethod)a).UniqueName == jrMethod)
                    );
            if (md != null)
            {
                var methodParamList = md.GetParameters()
                    .Select(parameterInfo => parameterInfo.ParameterType)
                    .ToList();
                // Looks up JsonMapper.ToObject<T>(string) by reflection, because T is only known
                // at runtime.
                MethodInfo toObject = typeof(JsonMapper).GetMethods().FirstOrDefault(
                    method =>
                    method.Name == "ToObject" &&
                    method.IsGenericMethod &&
                    method.GetParameters().Any(p => p.ParameterType == typeof(string)));

                if (toObject != null)
                {
                    // Decodes as JsonRequest of the handler's first parameter type (object when it
                    // has none), so every param is read as that one type, then spreads Params as
                    // the arguments.
                    Type jrtype = typeof(JsonRequest<>).MakeGenericType(methodParamList.FirstOrDefault() ?? typeof(object));

                    var invoked = toObject.MakeGenericMethod(jrtype).Invoke(null, new object[] { rpcresult });
                    //get the Params property
                    var jrParamProperty = invoked.GetType().GetProperty("Params");
                    //will always be an array
                    var res = (Array)jrParamProperty.GetValue(invoked, null);
                    //invoke bingoclientdelegate
                    var reqResult = md.Invoke(Script, res.Cast<object>().ToArray());
                    // A non-null return value is sent back as a result under the same jid; methods
                    // returning void give null from Invoke, so no reply is sent.
                    if (reqResult != null)
                    {
                        JsonResponse<object> jrAnswer = new JsonResponse<object>()
                                                            {
                                                                Id = jId,
                                                                Jsonrpc = "2.0",
                                                                Result = reqResult
                                                            };
                        Send(ConnectionSocket, JsonMapper.ToJson(jrAnswer));
                        sendDone.WaitOne();
                        print(JsonMapper.ToJson(jrAnswer));
                    }
                }
                else
                {
                    print(rpcresult);
                }
            }
        }
        // Reply to one of our calls; an id that is not pending (already handled, or 0) returns
        // here, skipping the error branch and the removal below.
        if (rpcresult.Contains("\"result\":"))
        {
            var mtype = GetTypeById(jId);
            if (mtype == null)
            {
                return;
            }
            // Decodes using the response type recorded by RPCCall.
            var responseType = typeof(JsonResponse<>).MakeGenericType(mtype.ResponseType);
            MethodInfo mi = typeof(JsonMapper).GetMethods().FirstOrDefault(
                method =>
                method.Name == "ToObject" &&
                method.IsGenericMethod &&
                method.GetParameters().Any(p => p.ParameterType == typeof(string)));

            if (mi != null)
            {
                //generic to object with response type
                var o = mi.MakeGenericMethod(responseType).Invoke(null, new object[] { rpcresult });
                //get the result property
                mi = Script.GetType()
                .GetMethods()
                .FirstOrDefault(
                    m => m.IsDefined(typeof(JsonRPCMethodResponse), true) &&
                         m.GetCustomAttributes(true).Any(a => a.GetType() == typeof(JsonRPCMethodResponse)
                                                                && ((JsonRPCMethodResponse)a).UniqueName == mtype.Method));
                if (mi != null)
                {
                    // The handler is the JsonRPCMethodResponse method named after the original
                    // call, invoked with (id, Result).
                    mi.Invoke(Script, new object[] { jId, o.GetType().GetProperty("Result").GetValue(o, null) });
                }
                else
                {
                    print(rpcresult);
                }
            }
        }
        // Error reply: decodes the error object and only logs it; an unknown id returns early as
        // above.
        if (rpcresult.Contains("\"error\":"))
        {
            MethodType mtype = GetTypeById(ReturnIndexfromRpc(rpcresult));
            if (mtype == null)
            {
                return;
            }
            var responseType = typeof(JsonResponse<>).MakeGenericType(mtype.ResponseType);
            {
                MethodInfo mi = typeof(JsonMapper).GetMethods().FirstOrDefault(
                                method =>
                                method.Name == "ToObject" &&
                                method.IsGenericMethod &&
                                method.GetParameters().Any(p => p.ParameterType == typeof(string)));
                if (mi != null)
                {
                    var o = mi.MakeGenericMethod(responseType).Invoke(null, new object[] { rpcresult });
                    var jRPCException = (JsonRpcException)o.GetType().GetProperty("Error").GetValue(o, null);

                    print(string.Format("error: message: {0} code: {2} data : {1} ", jRPCException.MessageRPC,
                                        jRPCException.DataRPC, jRPCException.Code));
                    if (EnableLog)
                    {
                        Script.Netlog.Add(string.Format("error: message: {0} code: {2} data : {1} ", jRPCException.MessageRPC,
                                        jRPCException.DataRPC, jRPCException.Code));
                    }
                }
                else
                {
                    print(rpcresult);
                }
            }
        }
        // Dropping the id stops further timeout resends; ids not present are ignored.
        lock (RPCidDic)
        {
            if (RPCidDic.ContainsKey(jId))
            {
                RPCidDic.Remove(jId);
            }
        }
    }

    public MethodType GetTypeById(int id)
    {
        lock (RPCidDic)
        {
            return RPCidDic.ContainsKey(id) ? RPCidDic[id] : null;
        }
    }

    /// <summary>
    /// When not connected it sets receiveDone to release waiters but still tries the read;
    /// exceptions from BeginReceive are only logged.
    /// </summary>
    void Receive(Socket client)
    {
        if (!IsConnected())
        {
            receiveDone.Set();
            receiveDone.WaitOne();
        }
        try
        {
            // Create the state object.
            StateObject state = new StateObject();
            state.workSocket = client;

            // Begin receiving the data from the remote device.
            client.BeginReceive(state.buffer, 0, StateObject.BufferSize, 0,
                new AsyncCallback(ReceiveCallback), state);
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }
    }

    /// <summary>
    /// A message counts as complete when the last byte of a read is 0, matching the '\0' that Send
    /// appends.
    /// </summary>
    void ReceiveCallback(IAsyncResult ar)
    {
        try
        {
            // Retrieve the state object and the client socket 
            // from the asynchronous state object.
            StateObject state = (StateObject)ar.AsyncState;
            Socket client = state.workSocket;

            // Read data from the remote device.
            int bytesRead = client.EndReceive(ar);

            if (bytesRead > 0)
            {
                // There might be more data, so store the data received so far.
                state.sb.Append(Encoding.UTF8.GetString(state.buffer, 0, bytesRead));
                // Check for end-of-file tag. If it is not there, read 
                // more data.
                if (state.buffer[bytesRead - 1] != 0)
                {
                    // Get the rest of the data.
                    client.BeginReceive(state.buffer, 0, StateObject.BufferSize, 0,
                        new AsyncCallback(ReceiveCallback), state);
                    Debug.Log("socket return");
                    return;
                }
                // All the data has been read from the 
                // client. Display it on the console.
                if (state.sb.Length > 1)
                {
                    Debug.Log(state.sb.ToString());
                }
                string text = state.sb.ToString();
                //test to see if we have more than one json rpc in this text
                //split them and send them to the rpc queue
                var rpcLines = text.Split('\0');

                lock (RPCResultQueue)
                {
                    foreach (var s in rpcLines)
                    {
                        if (EnableLog)
                        {
                            Script.Netlog.Add(string.Format("Received a broadcast from {0} : {1}", EpServer, s));
                        }
                        if (!String.IsNullOrEmpty(s))
                        {
                            RPCResultQueue.Add(s);
                        }
                    }
                }
            }
            else client.Close();
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }
        receiveDone.Set();
        // The next read starts only while connected, and this thread blocks until it completes.
        if (IsConnected())
        {
            Receive(ConnectionSocket);
            receiveDone.WaitOne();
        }
    }

    /// <summary>
    /// Appends '\0' as the message delimiter. When not connected it sets sendDone so the caller's
    /// wait returns, but still attempts the send.
    /// </summary>
    void Send(Socket client, String data)
    {
        if (!IsConnected())
        {
            sendDone.Set();
            sendDone.WaitOne();
        }
        // Convert the string data to byte data using UTF-8 encoding.
        byte[] byteData = Encoding.UTF8.GetBytes(data + '\0');
        // Begin sending the data to the remote device.
        client.BeginSend(byteData, 0, byteData.Length, 0,
            new AsyncCallback(SendCallback), client);
    }

    /// <summary>
    /// sendDone is set after the catch, so waiters are released even when EndSend fails.
    /// </summary>
    void SendCallback(IAsyncResult ar)
    {
        try
        {
            // Retrieve the socket from the state object.
            Socket client = (Socket)ar.AsyncState;
            // Complete sending the data to the remote device.
            client.EndSend(ar);
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }
        sendDone.Set();
    }
}
