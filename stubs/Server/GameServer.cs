// Stand-in for the game server (not the real server): a TCP server on 127.0.0.1 that reads the
// client's frames (compact-size type and length, then the body) and answers each command with a
// reply of the same id whose body starts with a result code. After the key exchange its output is
// compressed (RFC 2118) and ARC4-encrypted, and its input ARC4-decrypted.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Aio;

namespace GameServerStandIn
{
    public sealed class GameServer
    {
        public const int LoadProbe = 101, KeyExchange = 100;
        public const int PlatLogin = 1115, YiJIELogin = 1116, QQLogin = 1157, AreaLogin = 1301, Loading = 1205, Recharge = 2204;
        public const int LastMsgUser = 1102, LastMsgArea = 1202, VoiceMsg = 2401;
        /// <summary>Result code of a refused payment: no payment is ever made here.</summary>
        public const int Unpaid = 2000001;
        /// <summary>Result code of an account login whose token is empty.</summary>
        public const int NoToken = 2000002;

        readonly TcpListener _listener;
        readonly List<Client> _clients = new List<Client>();
        public int Port { get; }
        public int Capacity = 1000;

        public GameServer(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public IReadOnlyList<Client> Clients { get { lock (_clients) return _clients.ToArray(); } }

        public void Stop()
        {
            _listener.Stop();
            DropClients();
        }

        /// <summary>Closes every client's link.</summary>
        public void DropClients()
        {
            foreach (var c in Clients) c.Close();
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    var c = new Client(this, _listener.AcceptSocket());
                    lock (_clients) _clients.Add(c);
                    new Thread(c.Run) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
        }

        internal void Remove(Client c) { lock (_clients) _clients.Remove(c); }

        public sealed class Client
        {
            readonly GameServer _server;
            readonly Socket _socket;
            readonly Octets _in = new Octets(1024);
            Arc4Security _inCipher, _outCipher;
            MppcCompressor _compressor;
            string _account, _token;
            byte[] _nonce;
            public bool SecureIn { get { return _inCipher != null; } }
            public bool SecureOut { get { return _outCipher != null; } }
            public readonly List<int> Received = new List<int>();

            internal Client(GameServer server, Socket socket)
            {
                _server = server;
                _socket = socket;
                int online = server.Clients.Count + 1;
                Send(LoadProbe, new OctetsStream().Marshal(online).Marshal(server.Capacity).Marshal(0).Marshal((sbyte)(online * 100 / server.Capacity)), false);
            }

            public void Close() { try { _socket.Close(); } catch (ObjectDisposedException) { } }

            internal void Run()
            {
                var buf = new byte[4096];
                try
                {
                    while (true)
                    {
                        int n = _socket.Receive(buf);
                        if (n <= 0) break;
                        var chunk = Octets.Wrap((byte[])buf.Clone(), n);
                        if (_inCipher != null) _inCipher.Update(chunk);
                        _in.Append(chunk);
                        Frames();
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
                Close();
                _server.Remove(this);
            }

            void Frames()
            {
                var os = new OctetsStream(_in);
                while (Coder.ReadHeader(os, out int type, out int size))
                {
                    var body = new OctetsStream(Octets.Wrap(os.UnmarshalBytes(size)));
                    lock (Received) Received.Add(type);
                    bool wasSecure = SecureIn;
                    Answer(type, body);
                    if (!wasSecure && SecureIn)
                    {
                        // Bytes after this frame were sent with the new key.
                        var rest = Octets.Wrap(os.UnmarshalBytes(os.Remaining));
                        _inCipher.Update(rest);
                        os.Data.Clear();
                        os.Data.Append(rest);
                        os.Position = 0;
                    }
                }
                _in.Erase(0, os.Position);
            }

            static byte[] Key(byte[] password, byte[] identity, byte[] nonce)
            {
                var b = new byte[identity.Length + nonce.Length];
                identity.CopyTo(b, 0);
                nonce.CopyTo(b, identity.Length);
                return new HMACMD5(password).ComputeHash(b);
            }

            byte[] Password()
            {
                byte[] a = Encoding.UTF8.GetBytes(_account), t = Encoding.UTF8.GetBytes(_token);
                var b = new byte[a.Length + t.Length];
                a.CopyTo(b, 0);
                t.CopyTo(b, a.Length);
                return MD5.HashData(b);
            }

            void Answer(int type, OctetsStream body)
            {
                var r = new OctetsStream().Marshal(0);
                switch (type)
                {
                    case PlatLogin:
                    case YiJIELogin:
                    case QQLogin:
                        if (type == QQLogin) _account = body.UnmarshalString();
                        else
                        {
                            body.UnmarshalInt(); body.UnmarshalString(); body.UnmarshalString(); _account = "u_" + body.UnmarshalString();
                            if (body.UnmarshalString().Length == 0) { Send(type, new OctetsStream().Marshal(NoToken)); return; }
                        }
                        _token = Guid.NewGuid().ToString("N");
                        _nonce = new byte[16];
                        RandomNumberGenerator.Fill(_nonce);
                        Send(type, r.Marshal(_account).Marshal(_token).Marshal(_nonce));
                        _inCipher = new Arc4Security { Parameter = Octets.Wrap(Key(Password(), Encoding.UTF8.GetBytes(_account), _nonce)) };
                        return;
                    case KeyExchange:
                        var nonce2 = body.UnmarshalBytes();
                        _compressor = new MppcCompressor();
                        _outCipher = new Arc4Security { Parameter = Octets.Wrap(Key(Password(), Encoding.UTF8.GetBytes(_account), nonce2)) };
                        return;
                    case AreaLogin:
                        r.Marshal(body.UnmarshalString()).Marshal(1);
                        break;
                    case Recharge:
                        r = new OctetsStream().Marshal(Unpaid);
                        break;
                    case LastMsgUser:
                    case LastMsgArea:
                        r.MarshalSize(20);
                        for (int i = 0; i < 20; i++) r.Marshal("系统消息：欢迎来到游戏，祝您游戏愉快！");
                        break;
                    case VoiceMsg:
                        r.Marshal(body.UnmarshalString()).Marshal(new byte[0]);
                        break;
                }
                Send(type, r);
            }

            public void Send(int type, OctetsStream body, bool secure = true)
            {
                var os = new OctetsStream().MarshalSize(type).MarshalSize(body.Data.Count);
                os.Data.Append(body.Data);
                var bytes = os.Data.GetBytes();
                lock (this)
                {
                    if (secure && _outCipher != null)
                    {
                        var o = Octets.Wrap(_compressor.Compress(bytes));
                        _outCipher.Update(o);
                        bytes = o.GetBytes();
                    }
                    try { _socket.Send(bytes); } catch (SocketException) { } catch (ObjectDisposedException) { }
                }
            }
        }
    }
}
