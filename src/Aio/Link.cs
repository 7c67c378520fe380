/*
 * Holds one TCP connection to a server and moves protocols over it through asynchronous socket
 * callbacks. Connect resolves the host and starts the connect. On success, a receive loop appends
 * each transformed chunk to the input buffer, lets the builder's coder decode complete protocols
 * and hands them to the session. SendProtocol encodes, transforms and appends to the output
 * buffer, and a send loop drains it. Every method and callback locks the Link itself. Each
 * callback checks that its captured socket is still the current one, so late callbacks from a
 * closed socket do nothing.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

namespace Aio
{
    public sealed class Link
    {
        /// <summary>
        /// Closed is both the starting state and the state Close leaves behind. Failure paths set
        /// Error just before calling Close. In the receive and send paths the session's
        /// OnDisconnect runs while the state is still Error, but the connect paths call OnAbort
        /// only after the state is Closed.
        /// </summary>
        private enum State
        {
            Connecting,
            Connected,
            Error,
            Closed
        }

        /// <summary>
        /// Settings read by the Link. recvBufferSize and sendBufferSize size both the socket
        /// buffers and the initial Octets buffers. inputBufferSize is passed on each compaction of
        /// the input buffer, and session receives every lifecycle callback.
        /// </summary>
        public sealed class Builder
        {
            public Server session;
            public string host;
            public int port;
            public Coder coder;
            public int inputBufferSize;
            public int outputBufferSize;
            public int recvBufferSize;
            public int sendBufferSize;
        }

        /// <summary>
        /// Starts Closed with pass-through security in both directions. _input is a fixed 4096-byte
        /// scratch array that each receive fills, so one read delivers at most 4096 bytes.
        /// </summary>
        public Link(Builder builder)
        {
            _builder = builder;
            _input = new byte[4096];
            _inputBuffer = new Octets(builder.recvBufferSize);
            _outputBuffer = new Octets(builder.sendBufferSize);
            _inputSecurity = NullSecurity.Instance;
            _outputSecurity = NullSecurity.Instance;
            _state = State.Closed;
        }

        /// <summary>
        /// Reports the socket's own connected flag rather than _state, so it is false while
        /// Connecting even though IsErrorOrClosed is also false.
        /// </summary>
        public bool Connected
        {
            get
            {
                lock (this)
                {
                    return _socket != null && _socket.Connected;
                }
            }
        }

        /// <summary>
        /// The new transform applies only to bytes sent after this call. Close resets both
        /// directions to NullSecurity, so keys must be set again after every reconnect.
        /// </summary>
        public void SetOutputSecurityKey(byte[] key)
        {
            lock (this)
            {
                _outputSecurity = new Arc4Security { Parameter = new Octets(key) };
            }
        }

        /// <summary>
        /// Unlike the output side, input uses DecompressArc4Security. The swap takes effect from
        /// the next received chunk.
        /// </summary>
        public void SetInputSecurityKey(byte[] key)
        {
            lock (this)
            {
                _inputSecurity = new DecompressArc4Security { Parameter = new Octets(key) };
            }
        }

        public bool IsErrorOrClosed()
        {
            lock (this)
            {
                return _state == State.Closed || _state == State.Error;
            }
        }

        /// <summary>
        /// Returns true only when it actually moved a non-Closed link to Closed, so repeated calls
        /// return false and do nothing. The finally block clears _socket even if closing the socket
        /// throws, which is what makes pending callbacks see a different socket and return.
        /// </summary>
        public bool Close()
        {
            lock (this)
            {
                if (_state != State.Closed)
                {
                    try
                    {
                        Debug.Log("[服务器] 已关闭连接");
                        _state = State.Closed;
                        _inputBuffer.Clear();
                        _outputBuffer.Clear();
                        _inputSecurity = NullSecurity.Instance;
                        _outputSecurity = NullSecurity.Instance;
                        if (_socket != null)
                            _socket.Close();
                    }
                    finally
                    {
                        _socket = null;
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Tears down any previous connection first. Only the first resolved address is tried. An
        /// empty result is passed to Confirm.Check, and the method returns with the state left
        /// Closed and no session hook called.
        /// </summary>
        public void Connect()
        {
            Close();
            lock (this)
            {
                try
                {
                    string hostname = this._builder.host;
                    Debug.Log("host: " + hostname);
                    IPAddress[] addr = Dns.GetHostAddresses(hostname);
                    if (addr == null || addr.Length == 0)
                    {
                        RENNOTIA.OManager0.Confirm.Check("无法解析地址：" + hostname, null, null);
                        return;
                    }
                    IPAddress ip = addr[0];
                    string ipStr = ip.ToString();
                    // The socket family follows the chosen address, so a name whose first address
                    // is IPv6 gets an IPv6 socket.
                    if (ip.AddressFamily == AddressFamily.InterNetworkV6)
                    {
                        _socket = new Socket(AddressFamily.InterNetworkV6, SocketType.Stream, ProtocolType.Tcp);
                    }
                    else
                    {
                        _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    }
                    _socket.SendBufferSize = _builder.sendBufferSize;
                    _socket.ReceiveBufferSize = _builder.recvBufferSize;
                    // Disables Nagle batching so small protocol packets leave at once.
                    _socket.NoDelay = true;
                    _state = State.Connecting;
                    // Captured so that the callback can tell whether this socket is still the
                    // Link's current one.
                    var so = _socket;
                    Debug.LogFormat("[服务器] 开始连接==>> {0}    :  {1}   {2}", ipStr, this._builder.port, ip.AddressFamily);
                    this._builder.session.OnConnecting();
                    so.BeginConnect(ipStr, this._builder.port, (ar) =>
                   {
                        // Runs on a socket callback thread and takes the same lock as the public
                        // methods before touching shared state.
                        lock (this)
                       {
                            try
                           {
                                if (so != _socket)
                                {
                                    return;
                                }
                                so.EndConnect(ar);
                                // The state must be Connected before BeginReceive, which returns
                                // immediately in any other state.
                                _state = State.Connected;
                               this._builder.session.OnConnected();
                                BeginReceive();
                            }
                            catch (Exception e)
                           {
                                Debug.Log(e.Message);
                                _state = State.Error;
                                // Close runs before OnAbort, so the session sees a Closed link
                                // inside the hook.
                                Close();
                               this._builder.session.OnAbort();
                            }
                        }
                   }, so);
                }
                catch (Exception e)
                {
                    Debug.Log(e.Message);
                    _state = State.Error;
                    Close();
                    this._builder.session.OnAbort();
                }
            }
        }

        /// <summary>
        /// Keeps at most one receive outstanding per socket: the callback processes the chunk and
        /// only then starts the next receive, so the shared _input array is never filled twice at
        /// once.
        /// </summary>
        private void BeginReceive()
        {
            lock (this)
            {
                try
                {
                    if (_state != State.Connected)
                    {
                        return;
                    }
                    var so = _socket;
                    so.BeginReceive(_input, 0, _input.Length, SocketFlags.None, (ar) =>
                   {
                        lock (this)
                       {
                            SocketError se = SocketError.Success;
                            try
                           {
                                if (so != _socket)
                                {
                                    return;
                                }
                                // A count of zero ends the loop as a disconnect. se receives the
                                // socket error code and is logged if a later step throws.
                                var n = so.EndReceive(ar, out se);
                                if (n > 0)
                                {
                                    // Each chunk is transformed once, in arrival order, before
                                    // joining any undecoded bytes left from earlier reads.
                                    _inputBuffer.Append(_inputSecurity.Update(Octets.Wrap(_input, n)));
                                    var stream = new OctetsStream(_inputBuffer);
                                    var protocols = new System.Collections.Generic.List<IProtocol>();
                                    // Decode reads from the start of the buffer, and whatever lies
                                    // before the stream's resulting Position is treated as
                                    // consumed. For example, with 30 bytes buffered and one
                                    // 20-byte protocol decoded, Position is 20; those 20 bytes are
                                    // erased and the remaining 10 wait for the next chunk.
                                    _builder.coder.Decode(protocols, stream);
                                    // The session receives the list even when it is empty, and
                                    // does so while the Link's lock is held.
                                    _builder.session.Recv(protocols);
                                    if (stream.Position != 0)
                                    {
                                        _inputBuffer.EraseAndCompact(stream.Position, _builder.inputBufferSize);
                                    }
                                    BeginReceive();
                                }
                                else
                                {
                                    _state = State.Error;
                                    this._builder.session.OnDisconnect();
                                    Close();
                                }
                            }
                            catch (Exception e)
                           {
                                Debug.Log(("ErrorCode : " + se.ToString() + "\n" + e.StackTrace));
                                _state = State.Error;
                                this._builder.session.OnDisconnect();
                                Close();
                            }
                        }
                   }, null);
                }
                catch (Exception e)
                {
                    Debug.Log(e.Message);
                    _state = State.Error;
                    this._builder.session.OnDisconnect();
                    Close();
                }
            }
        }

        /// <summary>
        /// Sends the whole output buffer and, on completion, erases only the bytes actually sent. A
        /// partial send restarts with the rest: 100 buffered and 60 sent leaves 40 for the next
        /// BeginSend. Sends start only from SendProtocol on an empty buffer or from this callback,
        /// so one send is outstanding at a time.
        /// </summary>
        private void BeginSend()
        {
            lock (this)
            {
                try
                {
                    if (_state != State.Connected)
                    {
                        return;
                    }
                    var so = _socket;
                    so.BeginSend(_outputBuffer.ByteArray, 0, _outputBuffer.Count, SocketFlags.None, (ar) =>
                   {
                        lock (this)
                       {
                            try
                           {
                                if (so != _socket)
                                {
                                    return;
                                }
                                var n = so.EndSend(ar);
                                _outputBuffer.Erase(0, n);
                                if (_outputBuffer.Count > 0)
                                {
                                    BeginSend();
                                }
                            }
                            catch (Exception e)
                           {
                                Debug.Log(e.Message);
                                _state = State.Error;
                                this._builder.session.OnDisconnect();
                                Close();
                            }
                        }
                   }, null);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message);
                    _state = State.Error;
                    this._builder.session.OnDisconnect();
                    Close();
                }
            }
        }

        /// <summary>
        /// Protocols are silently dropped when the link is not Connected or the coder does not
        /// return Success. A send starts only when the buffer was empty beforehand; otherwise the
        /// running send loop picks up the appended bytes.
        /// </summary>
        public void SendProtocol(IProtocol proto)
        {
            lock (this)
            {
                if (_state != State.Connected)
                {
                    return;
                }
                var os = new OctetsStream();
                if (_builder.coder.Encode(os, proto) == Coder.Result.Success)
                {
                    bool isEmpty = _outputBuffer.Count == 0;
                    _outputBuffer.Append(_outputSecurity.Update(os.Data));
                    if (isEmpty)
                    {
                        BeginSend();
                    }
                }
            }
        }

        public readonly Builder _builder;
        readonly object _sendLock = new object();
        readonly object _readLock = new object();
        readonly Octets _inputBuffer;
        readonly Octets _outputBuffer;
        readonly byte[] _input;
        /// <summary>
        /// Replaced by the key setters and reset to NullSecurity by Close. Always read and written
        /// under the Link's lock.
        /// </summary>
        ISecurity _inputSecurity;
        ISecurity _outputSecurity;
        System.Net.Sockets.Socket _socket;
        State _state;
    }
}
