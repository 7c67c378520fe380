/*
 * Probes one server over TCP and reports its load through a callback. TryConnect resolves the
 * host, connects to the first address and, once connected, starts a receive. The receive callback
 * appends to _inputBuf and parses a header holding a type and a body length. A type-101 body of
 * length 13 yields the load byte, which is stored and passed with serverid to the callback before
 * the socket is closed. An incomplete body triggers another receive instead. Failures close the
 * socket without calling the callback, which runs on a socket callback thread.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace Aio
{
    class ServerLoad
    {
        private bool IsConnectionSuccessful = false;
        private System.Net.Sockets.Socket client;
        private int timeoutMiliSecond;

        private readonly Octets _inputBuf = new Octets(64);
        private byte[] _input = new byte[32];
        private readonly ConcurrentQueue<Action> _actions = new ConcurrentQueue<Action>();

        /// <summary>
        /// Stays -1 until a reply has been parsed.
        /// </summary>
        private sbyte load;
        private int serverid;
        private Action<int, sbyte> action;
        public ServerLoad(int serverid, string host, int port, Action<int, sbyte> action)
        {
            Host = host;
            Port = port;
            this.serverid = serverid;
            this.action = action;
            load = -1;
        }

        public String Host { get; private set; }
        public int Port { get; private set; }

        private void BeginReceive()
        {
            //调用begin开始异步接收 回掉函数是EndReceive
            var so = client;
            try
            {
                so.BeginReceive(_input, 0, _input.Length, SocketFlags.None, (ar) =>
                {
                    try
                    {
                        int datalen = so.EndReceive(ar);//接收完成
                        if (datalen > 0)
                        {
                            _inputBuf.Append(Octets.Wrap(_input, datalen));
                            var stream = new OctetsStream(_inputBuf);
                            // Each pass re-parses _inputBuf from its start, so bytes from earlier
                            // incomplete reads are used again once more data arrives.
                            int begin = stream.Begin();
                            int type = stream.UnmarshalSize();
                            int len = stream.UnmarshalSize();
                            if (len > stream.Remaining) // 接收的数据没有接受完全
                            {
                                stream.Rollback(begin); // 重新来
                                // The partial bytes stay in _inputBuf and the socket is left open
                                // for the next receive.
                                BeginReceive();
                                return;
                            }
                            // Only this exact shape is read: three ints that are skipped, then the
                            // one-byte load. Any other type or length is ignored.
                            if (type == 101 && len == 13)
                            {
                                stream.UnmarshalInt();
                                stream.UnmarshalInt();
                                stream.UnmarshalInt();
                                load = stream.UnmarshalSbyte();
                                action(serverid, load);
                            }
                        }
                        // Closes after any complete reply, matched or not, so the probe reads at
                        // most one message.
                        client.Close();
                    }
                    catch (Exception e)
                    {
                        client.Close();
                    }
                }, null);
            }
            catch (Exception e)
            {
                client.Close();
            }

        }

        public void OnConnected()
        {
        }
        /// <summary>
        /// Returns quietly when the name resolves to nothing. A connect failure clears
        /// IsConnectionSuccessful and closes the socket without reporting to the callback.
        /// </summary>
        public void TryConnect()
        {
            try
            {
                // 查询主机地址
                string hostname = Host;
                IPAddress[] addr = Dns.GetHostAddresses(hostname);
                if (addr == null || addr.Length == 0)
                {
                    return;
                }
                IPAddress ip = addr[0];

                //连接
                client = new System.Net.Sockets.Socket(ip.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

                // The socket family follows the address. _inputBuf is cleared only after a
                // successful connect, so a repeated TryConnect starts parsing from an empty
                // buffer.
                client.BeginConnect(ip, Port, (ar) =>
                {
                    try
                    {
                        client.EndConnect(ar);
                        if (client.Connected)
                        {
                            IsConnectionSuccessful = true;
                            _inputBuf.Clear();
                            BeginReceive();
                        }
                    }
                    catch (Exception e)
                    {
                        IsConnectionSuccessful = false;
                        client.Close();
                    }
                },
                    client);
            }
            catch (Exception e)
            {
                IsConnectionSuccessful = false;
                if (client != null)
                {
                    client.Close();
                }
            }
        }
    }
}
