/*
 * Tests the client network layer against a local GameServer that each test instance starts on its
 * own port. After booting to a full login, tests send commands through SCmd0 and wait for the
 * matching GEvent. Other tests check the ARC4 and MPPC stream transforms, the ping protocol types
 * and ServerLoad without booting. Dispose closes the client links before it stops the server.
 */
using System.Collections.Generic;
using System.Linq;
using Aio;
using GameServerStandIn;
using RENNOTIA;
using SYSALIN;
using torlero.gs;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class NetTests : EngineTest
    {
        readonly GameServer _server = new GameServer(0);
        /// <summary>
        /// Only tags this test's handlers, so Wait can remove them by owner and event id.
        /// </summary>
        readonly object _owner = new object();

        public NetTests()
        {
            NConfig.ServerPort = _server.Port;
        }

        public override void Dispose()
        {
            Server.I.CloseAll();
            _server.Stop();
            base.Dispose();
        }

        /// <summary>Boots; the SDK login then runs the account login, the key exchange, the area login and loading.</summary>
        void Boot() { BootUntil("Log: [SG] 登录完成：u_10001"); }

        /// <summary>
        /// The handler is added after the command has been sent, so the test relies on the reply
        /// being dispatched during a later EngineLoop.Step inside RunUntil. The handler is removed
        /// once an event has arrived.
        /// </summary>
        GEvent Wait(int id)
        {
            GEvent got = null;
            GEventM.I.AddEvent(_owner, id, e => got = e);
            Assert.True(RunUntil(() => got != null));
            GEventM.I.RemoveEventByOwnerEvent(_owner, id);
            return got;
        }

        [Fact]
        public void A_command_reply_arrives_as_an_event_with_its_code()
        {
            Boot();
            // Loading succeeds with code 0, while Recharge_Plat is answered with the server's
            // Unpaid code. GetData(3001) is answered as event 3001, and after it session 3001 is
            // no longer null.
            SCmd0.Other.Loading(new List<int> { 1, 2 });
            var e = Wait(SEvent0.Other.E_Loading);
            Assert.True(e.IsOK);
            Assert.Equal(0, e.No);
            SCmd0.Vip.Recharge_Plat("order", "o1", 6);
            var r = Wait(SEvent0.Vip.E_Recharge_Plat);
            Assert.False(r.IsOK);
            Assert.Equal(GameServer.Unpaid, r.No);
            SCmd0.GetData(3001);
            Assert.True(Wait(3001).IsOK);
            Assert.False(SSession0.IsNull(3001));
        }

        [Fact]
        public void After_the_key_exchange_both_directions_are_encrypted_and_replies_still_arrive()
        {
            Boot();
            // Checked on the server's side of the single connection.
            Assert.True(_server.Clients.Single().SecureIn && _server.Clients.Single().SecureOut);
            SCmd0.Player.AreaLogin("u_10001", "r", "1");
            var e = Wait(SEvent0.Player.E_AreaLogin);
            Assert.Equal("u_10001", e._cmd._o.UnmarshalString());
            SCmd0.Account.LastMsg(new List<int>());
            // The reply to LastMsg arrives as event 1102; its payload is a count followed by that
            // many strings.
            var m = Wait(1102)._cmd._o;
            int n = m.UnmarshalSize();
            Assert.Equal(20, n);
            for (int i = 0; i < n; i++) Assert.Equal("系统消息：欢迎来到游戏，祝您游戏愉快！", m.UnmarshalString());
        }

        /// <summary>
        /// Spaces are removed, zeros are appended up to a whole byte, and each 8 characters are
        /// parsed as binary with the most significant bit first. For example, "1 0" becomes
        /// "10000000", which is 0x80.
        /// </summary>
        static byte[] Bits(string bits)
        {
            bits = bits.Replace(" ", "");
            bits = bits.PadRight((bits.Length + 7) / 8 * 8, '0');
            return Enumerable.Range(0, bits.Length / 8).Select(i => System.Convert.ToByte(bits.Substring(i * 8, 8), 2)).ToArray();
        }

        [Fact]
        public void The_input_security_decrypts_and_decompresses_an_RFC_2118_stream_in_any_pieces()
        {
            // "abc", copy offset 3 length 6, 0xE4 as a 9-bit literal, flush, then "a" and copy offset 0x40+1 unreachable is avoided.
            var plain = Bits("0 1100001 0 1100010 0 1100011 1111 000011 10 10 10 1100100 1111 000000");
            // The stream is ARC4-encrypted with the same key, then fed to the decrypting
            // decompressor one byte at a time. This shows that its state carries over between
            // pieces.
            var key = new byte[] { 1, 2, 3 };
            var enc = Octets.Wrap((byte[])plain.Clone());
            new Arc4Security { Parameter = new Octets(key) }.Update(enc);
            var sec = new DecompressArc4Security { Parameter = new Octets(key) };
            var got = new List<byte>();
            foreach (var b in enc.GetBytes()) got.AddRange(sec.Update(Octets.Wrap(new[] { b })).GetBytes());
            Assert.Equal(new byte[] { 0x61, 0x62, 0x63, 0x61, 0x62, 0x63, 0x61, 0x62, 0x63, 0xE4 }, got);

            // In the second case, 900 repeats must shrink below a quarter of their size, and then
            // decode back in a single piece.
            var comp = new MppcCompressor();
            var text = System.Text.Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("压缩数据 compressed data ", 900)));
            var c = Octets.Wrap(comp.Compress(text));
            Assert.True(c.Count < text.Length / 4);
            new Arc4Security { Parameter = new Octets(key) }.Update(c);
            var sec2 = new DecompressArc4Security { Parameter = new Octets(key) };
            Assert.Equal(text, sec2.Update(c).GetBytes());
        }

        [Fact]
        public void ServerLoad_reports_the_servers_load()
        {
            // Capacity is set before connecting. The expected load of 25 follows from this setting
            // on the server.
            _server.Capacity = 4;
            int id = 0; sbyte load = -1;
            var done = new System.Threading.ManualResetEventSlim();
            // No boot is needed. The callback signals the event, and the test waits up to 5000 ms
            // of real time.
            new ServerLoad(7, "127.0.0.1", _server.Port, (s, l) => { id = s; load = l; done.Set(); }).TryConnect();
            Assert.True(done.Wait(5000));
            Assert.Equal((7, (sbyte)25), (id, load));
        }

        [Fact]
        public void CPing_and_SPing_marshal_and_unmarshal()
        {
            // The CPing is read back from the marshalled bytes; ToString lists its two fields,
            // each followed by a comma.
            var os = new CPing(5, 6).Marshal(new OctetsStream());
            var c = new CPing();
            c.Unmarshal(new OctetsStream(os.Data));
            Assert.Equal("(5,6,)", c.ToString());
            Assert.Equal(6571796, c.ProtocolType);
            var s = new SPing(1, 2, 3, 4);
            var s2 = new SPing();
            s2.Unmarshal(s.Marshal(new OctetsStream()));
            Assert.Equal((1L, 2L, 3L, 4L), (s2.sendclienttime, s2.sendservertime, s2.recvclienttime, s2.sendmessagecount));
            Assert.Equal(6572349, s2.ProtocolType);
        }

        [Fact]
        public void An_unresolvable_host_aborts_the_link_without_throwing()
        {
            // Names under .invalid never resolve. The link must end with an S_CloseConnect event
            // and leave Connected false, with no exception escaping the frame loop.
            Boot();
            bool aborted = false;
            GEventM.I.AddEvent(_owner, SEvent0.S_CloseConnect, e => aborted = true);
            Server.I.Connect("no-such-host.invalid", 1, 1024, 1024, 1024, 1024, new SG_Debug.NetCallback());
            Assert.True(RunUntil(() => aborted));
            Assert.False(Server.I.Connected);
        }
    }
}
