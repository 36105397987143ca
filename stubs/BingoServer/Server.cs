// Bingo server stand-in (a game's server is not rebuilt): JSON-RPC over TCP on 127.0.0.1, framed as JsonRPCConnection
// reads it (UTF-8 JSON + one zero byte), with the round cycle listening -> running -> finishing. State in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BingoServer
{
    public class ServerOptions
    {
        public int Port = 6969;
        public double ListeningSeconds = 30;
        public double FinishingSeconds = 10;
        public int BingosPerRound = 3;
        public double BallSeconds = 4;
    }

    // One game connected: its socket, and once it has connected, its user and session with this round's cards.
    class Conn
    {
        public int No;
        public Socket Socket;
        public string PendingFbId;
        public User User;
        public string SessionId;
        public List<Card> Cards = new List<Card>();
        public HashSet<int> Marked = new HashSet<int>();
        public HashSet<string> Claimed = new HashSet<string>();
    }

    public partial class Server
    {
        readonly ServerOptions _options;
        readonly object _gate = new object();
        readonly List<Conn> _conns = new List<Conn>();
        readonly ManualResetEvent _stop = new ManualResetEvent(false);
        readonly Random _random = new Random();
        TcpListener _listener;
        Thread _acceptThread, _roundThread;
        int _connNo;
        bool _stopping;

        // The round: its state, id, shuffled steps, balls drawn, bingos claimed and when the phase or next ball is due.
        string _state = "listening";
        int _roundId;
        List<int> _steps = new List<int>();
        int _balls, _bingos;
        DateTime _phaseEnd, _nextBall;

        public Server(ServerOptions options)
        {
            _options = options ?? new ServerOptions();
            BuildCatalog();
        }

        public int Start()
        {
            _listener = new TcpListener(IPAddress.Loopback, _options.Port);
            _listener.Start();
            lock (_gate)
            {
                NewRound();
            }
            _acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "bingo-accept" };
            _acceptThread.Start();
            _roundThread = new Thread(RoundLoop) { IsBackground = true, Name = "bingo-round" };
            _roundThread.Start();
            return ((IPEndPoint)_listener.LocalEndpoint).Port;
        }

        public void Stop()
        {
            lock (_gate)
            {
                if (_stopping)
                    return;
                _stopping = true;
                foreach (var c in _conns)
                    c.Socket.Close();
                _conns.Clear();
            }
            _stop.Set();
            if (_listener != null)
                _listener.Stop();
            if (_roundThread != null)
                _roundThread.Join(2000);
            if (_acceptThread != null)
                _acceptThread.Join(2000);
        }

        static void Log(string text)
        {
            Console.WriteLine("[server] " + text);
        }

        void AcceptLoop()
        {
            while (true)
            {
                Socket socket;
                try
                {
                    socket = _listener.AcceptSocket();
                }
                catch (Exception)
                {
                    return;
                }
                var c = new Conn { Socket = socket };
                lock (_gate)
                {
                    if (_stopping)
                    {
                        socket.Close();
                        return;
                    }
                    c.No = ++_connNo;
                    _conns.Add(c);
                    Log("#" + c.No + " accepted");
                    SendUsersOnline();
                }
                new Thread(() => ReadLoop(c)) { IsBackground = true, Name = "bingo-conn-" + c.No }.Start();
            }
        }

        // Reads messages split on the zero byte (a read may hold several, or half of one) and handles each.
        void ReadLoop(Conn c)
        {
            var pending = new List<byte>();
            var buffer = new byte[4096];
            try
            {
                int read;
                while ((read = c.Socket.Receive(buffer)) > 0)
                {
                    pending.AddRange(buffer.Take(read));
                    int end;
                    while ((end = pending.IndexOf(0)) >= 0)
                    {
                        var text = Encoding.UTF8.GetString(pending.GetRange(0, end).ToArray());
                        pending.RemoveRange(0, end + 1);
                        if (text.Trim().Length > 0)
                            lock (_gate)
                                Handle(c, text);
                    }
                }
            }
            catch (Exception e)
            {
                if (!(e is SocketException || e is ObjectDisposedException))
                    Log("#" + c.No + " " + e.GetType().Name + ": " + e.Message);
            }
            c.Socket.Close();
            lock (_gate)
            {
                if (!_conns.Remove(c))
                    return;
                Log("#" + c.No + " closed");
                if (c.User != null && !Online(c.User))
                    Others(c.User, "user_off", new UserOff { FbUserId = c.User.FbId, Name = c.User.Name });
                SendUsersOnline();
            }
        }

        // A call of the game ("method") gets its answer; an answer ("result") can only be to the registration call.
        void Handle(Conn c, string text)
        {
            JObject message;
            try
            {
                message = JObject.Parse(text);
            }
            catch (JsonException)
            {
                Log("#" + c.No + " unreadable: " + text);
                return;
            }
            var jidToken = message["jid"];
            var jid = jidToken == null || jidToken.Type == JTokenType.Null ? "0" : jidToken.ToString(Formatting.None);
            var method = (string)message["method"];
            if (method == null)
            {
                var result = message["result"];
                if (result != null && result.Type == JTokenType.Object && c.PendingFbId != null)
                    Registered(c, JsonMapper.ToObject<FacebookUserData>(result.ToString(Formatting.None)));
                return;
            }
            var parameters = message["params"] as JArray;
            var param = parameters != null && parameters.Count > 0 && parameters[0].Type != JTokenType.Null
                ? parameters[0].ToString(Formatting.None)
                : "{}";
            Log("#" + c.No + " " + method + " " + (param.Length > 160 ? param.Substring(0, 160) + "..." : param));
            try
            {
                Dispatch(c, jid, method, param);
            }
            catch (JsonException e)
            {
                Fail(c, jid, -32602, "parâmetros ilegíveis: " + e.Message);
            }
        }

        void Send(Conn c, string json)
        {
            try
            {
                c.Socket.Send(Encoding.UTF8.GetBytes(json + '\0'));
            }
            catch (Exception)
            {
                c.Socket.Close();
            }
        }

        void Answer(Conn c, string jid, object result)
        {
            Send(c, "{\"jsonrpc\":\"2.0\",\"result\":" + JsonMapper.ToJson(result) + ",\"jid\":" + jid + "}");
        }

        void Fail(Conn c, string jid, int code, string message)
        {
            Log("#" + c.No + " refused: " + message);
            Send(c, "{\"jsonrpc\":\"2.0\",\"error\":{\"code\":" + code + ",\"message\":" + JsonMapper.ToJson(message) + "},\"jid\":" + jid + "}");
        }

        void Call(Conn c, string method, object param)
        {
            Send(c, "{\"jsonrpc\":\"2.0\",\"method\":\"" + method + "\",\"params\":[" + (param == null ? string.Empty : JsonMapper.ToJson(param)) + "],\"jid\":0}");
        }

        IEnumerable<Conn> Sessions()
        {
            return _conns.Where(c => c.SessionId != null).ToList();
        }

        bool Online(User user)
        {
            return _conns.Any(c => c.User == user && c.SessionId != null);
        }

        void SendUsersOnline()
        {
            var online = new UsersOnline { UsersOnlineNumber = Sessions().Select(c => c.User).Distinct().Count() };
            foreach (var c in _conns.ToList())
                Call(c, "users_online", online);
        }

        // Calls every connected game of users other than this one.
        void Others(User user, string method, object param)
        {
            Log("-> others of " + user.FbId + ": " + method);
            foreach (var c in Sessions().Where(s => s.User != user))
                Call(c, method, param);
        }

        void ToSessions(string method, object param)
        {
            Log("-> all: " + method + " " + JsonMapper.ToJson(param));
            foreach (var c in Sessions())
                Call(c, method, param);
        }

        ServerCurrentState CurrentState()
        {
            var left = _state == "running" ? 0 : (int)Math.Ceiling(Math.Max(0, (_phaseEnd - DateTime.UtcNow).TotalSeconds));
            return new ServerCurrentState { ServerState = _state, Seconds = left, RoundId = _roundId };
        }

        void RoundLoop()
        {
            while (!_stop.WaitOne(20))
            {
                lock (_gate)
                {
                    if (!_stopping)
                        Tick(DateTime.UtcNow);
                }
            }
        }

        void Tick(DateTime now)
        {
            if (_state == "listening" && now >= _phaseEnd)
            {
                _state = "running";
                _nextBall = now.AddSeconds(_options.BallSeconds);
                ToSessions("server_status", CurrentState());
            }
            else if (_state == "running" && (_bingos >= _options.BingosPerRound || (_balls >= _steps.Count && now >= _nextBall)))
            {
                _state = "finishing";
                _phaseEnd = now.AddSeconds(_options.FinishingSeconds);
                ToSessions("server_status", CurrentState());
            }
            else if (_state == "running" && now >= _nextBall)
            {
                _nextBall = _nextBall.AddSeconds(_options.BallSeconds);
                ToSessions("manda_bolinha", _steps[_balls++].ToString("00"));
            }
            else if (_state == "finishing" && now >= _phaseEnd)
            {
                NewRound();
                ToSessions("server_status", CurrentState());
            }
        }

        // Listening for the next round: a new id, a new shuffled draw of 1-90, no cards bought yet.
        void NewRound()
        {
            _roundId++;
            _state = "listening";
            _steps = Enumerable.Range(1, 90).OrderBy(n => _random.Next()).ToList();
            _balls = 0;
            _bingos = 0;
            _phaseEnd = DateTime.UtcNow.AddSeconds(_options.ListeningSeconds);
            foreach (var c in _conns)
            {
                c.Cards = new List<Card>();
                c.Marked.Clear();
                c.Claimed.Clear();
            }
        }
    }
}
