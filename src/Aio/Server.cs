/*
 * Server.I is the one shared instance, and it owns at most one Link, which it also receives
 * callbacks from. OnConnected, OnConnecting, OnAbort and Recv do not act directly; each queues an
 * action into tempActions under lock(this). ProcessMsg, the main-thread pump, moves those actions
 * into actions and runs them. ProcessConnect is polled to retry when auto-reconnect is on, the
 * link is errored or closed, and the time chosen by CheckReconnect has passed. Connect closes any
 * previous link, then builds a Coder and a Link.Builder and starts the connection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Aio
{
    public sealed class Server : ICallback
    {
        private Link _link;
        private ICallback _callback;
        /// <summary>
        /// Only ProcessMsg touches actions. Add fills tempActions under the lock, and ProcessMsg
        /// drains it.
        /// </summary>
        private List<Action> actions = new List<Action>();
        private List<Action> tempActions = new List<Action>();

        private Int64 _lastReconnectTime;
        private Int64 _nextReconnectTime;

        /// <summary>
        /// Reconnect delays are in milliseconds. They grow in 4000 ms steps, stay within 1000 to
        /// 8000, and reset once 60000 ms pass between attempts.
        /// </summary>
        private readonly Int32 _reconnectDelayMin = 1000;
        private readonly Int32 _reconnectDelayMax = 8000;
        private readonly Int32 _reconnectStepDelay = 4000;
        private readonly Int32 _reconnectIntervalMax = 60000;
        private Int32 _reconnectDelay;
        private bool _autoReconnect;

        private Server()
        {
        }

        public static readonly Server I = new Server();

        public static void Send_I(Int32 type, OctetsStream o)
        {
            Game.lua.MsgProtocol info = new Game.lua.MsgProtocol(type, o);
            I.Send(info);
        }

        public Link Link { get { return _link; } }

        public bool AutoReconnect
        {
            get { return _autoReconnect; }
            set { _autoReconnect = value; }
        }


        /// <summary>
        /// 强迫当前的主线程执行action
        /// </summary>
        public void ProcessMsg()
        {
            // This read is unlocked and only serves as a quick exit; the count is checked again
            // under the lock before anything is moved.
            if (tempActions.Count == 0)
            {
                return;
            }
            lock (this)
            {
                if (tempActions.Count > 0)
                {
                    actions.AddRange(tempActions);
                    tempActions.Clear();
                }
            }
            // Actions run outside the lock so they can call Add. Anything they add goes into
            // tempActions and runs on the next call. If one action throws, the exception is logged
            // and the remaining actions still run.
            for (int i = 0; i <  actions.Count ; i ++ )
            {
                try
                {
                    if (actions[i] != null)
                        actions[i]();
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
            }
            actions.Clear();
        }

        public void ProcessConnect()
        {
            if (_autoReconnect && _link != null && _link.IsErrorOrClosed() &&  _nextReconnectTime <= Utils.CurrentTimeMillis())
            {
                UnityEngine.Debug.Log("begin reconnect  ");
                _lastReconnectTime = Utils.CurrentTimeMillis();
                // The next attempt is pushed 60000 ms out, so it is the later abort's
                // CheckReconnect that sets the real retry time.
                _nextReconnectTime = _lastReconnectTime + _reconnectIntervalMax;
                _link.Connect();
            }
        }


        private void Add(Action action)
        {
            lock (this)
            {
                tempActions.Add(action);
            }
        }

        private void _Connect(Link.Builder builder)
        {
          
            // Recording the time here lets CheckReconnect tell a quick failure apart from a
            // long-lived connection.
            _lastReconnectTime = Utils.CurrentTimeMillis();

            _link = new Link(builder);
            _link.Connect();
        }

        public void Connect(string host, Int32 port, Int32 recvBufferSize, Int32 sendBufferSize,
            Int32 inputBufferSize, Int32 outputBufferSize, ICallback linkCallback)
        {
            // The old link's disconnect path runs only when its Close returns true. That path
            // queues an abort to the old callback before _callback is replaced below.
            if (_link != null && _link.Close())
            {
                OnDisconnect();
            }

            _callback = linkCallback;

            var coder = new Coder();
            client.Coderclient.RegisterAll(coder);

            var builder = new Link.Builder
            {
                session = this,
                host = host,
                port = port,
                inputBufferSize = inputBufferSize,
                outputBufferSize = outputBufferSize,
                coder = coder,
                recvBufferSize = recvBufferSize,
                sendBufferSize = sendBufferSize
            };

            _Connect(builder);
        }

        public void Send(IProtocol msg)
        {
            Send(msg, false);
        }

        public void Send(IProtocol msg, bool isReSend)
        {
            if (_link != null)
            {
                _link.SendProtocol(msg);
            }
        }

        public void Recv(List<IProtocol> msgs)
        {
            foreach (IProtocol msg in msgs)
            {
                // Each closure gets its own msg, because foreach declares a fresh variable per
                // iteration. Process is deferred to ProcessMsg and given a null link.
                Add(() => msg.Process(null));
            }

        }

        public void OnConnected()
        {
            Add(() =>
            {
                Debug.Log("[服务器] 已连接");
                if (_callback != null)
                {
                    _callback.OnConnected();
                }
            });
        }

        public void OnAbort()
        {
            // The link is closed at once, while the log, the reconnect scheduling and the callback
            // run later inside ProcessMsg.
            _link.Close();
            // The callback of the link that ended is told, not one set by a later Connect.
            var callback = _callback;
            Add(() =>
            {
                Debug.LogError(string.Format("[服务器] 连接退出 {0}:{1}", _link._builder.host, _link._builder.port));
                CheckReconnect();
                if (callback != null)
                {
                    callback.OnAbort();
                }
            });

        }

        public void OnDisconnect()
        {
            OnAbort();
        }

        private void CheckReconnect()
        {
            if (_autoReconnect)
            {
                Int64 now = Utils.CurrentTimeMillis();
                // Example: a failure 500 ms after an attempt, with a previous delay of 4000, gives
                // min(8000, 8000) = 8000. After more than 60000 ms the delay drops back to 1000.
                // Starting from 0, it gives max(4000, 1000) = 4000.
                Int64 time = now - _lastReconnectTime;
                if (_reconnectIntervalMax < time)
                {
                    _reconnectDelay = _reconnectDelayMin;
                }
                else
                {
                    _reconnectDelay = Math.Max(Math.Min(_reconnectDelay + _reconnectStepDelay, _reconnectDelayMax), _reconnectDelayMin);
                }
                _nextReconnectTime = now + _reconnectDelay;
            }
        }

        public void CloseAll()
        {
            // The callback is cleared first, so the abort queued by Close notifies no one.
            _callback = null;
            Close();
        }

        public void Close()
        {
            if (_link == null)
            {
                return;
            }
            if (_link.Close())
            {
                OnDisconnect();
            }
        }

        public bool Connected { get { return _link != null && _link.Connected; } }

        public void ResetLastReconnectTime()
        {
            // With this at 0, the next CheckReconnect sees a gap over 60000 ms and restarts from
            // the 1000 ms delay.
            _lastReconnectTime = 0;
        }

        public void OnConnecting()
        {
            Add(() =>
            {
                UnityEngine.Debug.Log("[服务器] 正在连接...");
                if (_callback != null)
                {
                    _callback.OnConnecting();
                }
            });
        }
    }
}
