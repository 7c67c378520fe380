/*
 * Tests for networking and event plumbing: Arc4Security and NullSecurity on Octets, OctetsStream
 * marshalling, the SCode code table, SessionHelper0 command dispatch, the GEventM queue, GEvent
 * reply helpers and time-limited GArgsData. Payloads are built with OctetsStream and read back
 * through the same types the handlers use. The GEvent test clears the SCode statics it changes.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Aio;
using RENNOTIA;
using SYSALIN;
using Xunit;

namespace Game.Tests
{
    public class WireTests : EngineTest
    {
        [Fact]
        public void Arc4_encrypts_a_known_vector_and_the_same_key_decrypts_it()
        {
            // Arc4Security changes data in place. Encrypting with key "Key" gives the checked hex,
            // and a fresh instance with the same key restores the plaintext, since the cipher XORs
            // the same keystream again. NullSecurity returns the same instance with the data
            // unchanged.
            var data = Octets.Wrap(Encoding.ASCII.GetBytes("Plaintext"));
            new Arc4Security { Parameter = new Octets(Encoding.ASCII.GetBytes("Key")) }.Update(data);
            Assert.Equal("BBF316E8D940AF0AD3", System.Convert.ToHexString(data.GetBytes()));
            new Arc4Security { Parameter = new Octets(Encoding.ASCII.GetBytes("Key")) }.Update(data);
            Assert.Equal("Plaintext", Encoding.ASCII.GetString(data.GetBytes()));
            Assert.Same(data, NullSecurity.Instance.Update(data));
            Assert.Equal("Plaintext", Encoding.ASCII.GetString(data.GetBytes()));
        }

        [Fact]
        public void OctetsStream_round_trips_every_kind_and_guards_short_reads()
        {
            var os = new OctetsStream();
            // One stream holds every kind of value. Sizes 5, 300 and 70000 go through MarshalSize
            // and come back in order with nothing remaining, and an int is written big-endian, so
            // 13 becomes 00 00 00 0D.
            os.Marshal((sbyte)-3).Marshal(13).Marshal(1L << 40).Marshal("中a").Marshal(new byte[] { 9, 8 }).MarshalSize(5).MarshalSize(300).MarshalSize(70000);
            var rd = new OctetsStream(Octets.Wrap(os.Data.GetBytes()));
            Assert.Equal(-3, rd.UnmarshalSbyte());
            Assert.Equal(13, rd.UnmarshalInt());
            Assert.Equal(1L << 40, rd.UnmarshalLong());
            Assert.Equal("中a", rd.UnmarshalString());
            Assert.Equal(new byte[] { 9, 8 }, rd.UnmarshalBytes());
            Assert.Equal((5, 300, 70000), (rd.UnmarshalSize(), rd.UnmarshalSize(), rd.UnmarshalSize()));
            Assert.Equal(0, rd.Remaining);
            Assert.Equal(new byte[] { 0, 0, 0, 13 }, new OctetsStream().Marshal(13).Data.GetBytes());

            // A string of length 5 with only two bytes present throws MarshalException. Rollback
            // to the Begin mark resets Position to 0, so once three more bytes are appended the
            // same read gives abcde, and the stream is then empty, so an int read throws.
            var half = new OctetsStream(Octets.Wrap(new byte[] { 5, (byte)'a', (byte)'b' }));
            int begin = half.Begin();
            Assert.Throws<MarshalException>(() => half.UnmarshalString());
            half.Rollback(begin);
            Assert.Equal(0, half.Position);
            half.Data.Append(Encoding.ASCII.GetBytes("cde"));
            Assert.Equal("abcde", half.UnmarshalString());
            Assert.Throws<MarshalException>(() => half.UnmarshalInt());

            // After EraseAndCompact(4, 8), the buffer that held 1 to 6 holds only 5 and 6.
            var buf = new Octets(4).Append(new byte[] { 1, 2, 3, 4, 5, 6 });
            buf.EraseAndCompact(4, 8);
            Assert.Equal(new byte[] { 5, 6 }, buf.GetBytes());
        }

        [Fact]
        public void SCode_reads_a_code_table_and_logs_duplicates()
        {
            // The table is a count of 3 followed by id and text pairs, with 1001 appearing twice.
            // The first text is kept and one error is logged, and an unknown id gives an empty
            // string.
            var os = new OctetsStream().MarshalSize(3).Marshal(1001).Marshal("余额不足").Marshal(1002).Marshal("x").Marshal(1001).Marshal("dup");
            SCode.Init(new OctetsStream(os.Data));
            Assert.Equal("余额不足", SCode.Get(1001));
            Assert.Equal(string.Empty, SCode.Get(7));
            Assert.Single(Log, l => l.StartsWith("Error:"));
        }

        [Fact]
        public void A_command_handed_to_SessionHelper0_reaches_its_handler()
        {
            // _cmdFn receives each command passed to Cmd, with its EventID and payload stream;
            // after Dispose, Cmd still returns without throwing.
            CmdSender got = null;
            SessionHelper0._cmdFn = c => got = c;
            var data = new OctetsStream().Marshal(5);
            SessionHelper0.Cmd(CmdSender.ToE(1301, data));
            Assert.Equal(1301, got.EventID);
            Assert.Equal(5, got._o.UnmarshalInt());
            SessionHelper0.Dispose();
            SessionHelper0.Cmd(CmdSender.ToE(1, data));
        }

        [Fact]
        public void GEventM_queues_subscribers_from_any_thread_and_removes_them()
        {
            // RunEvent and RunNewEvent from a worker thread only queue entries. The loop drains
            // them with RunData_Get and skips owners turned off by EnableEvent, so a sees 10 with
            // no args, then 10 with two args, and the disabled b adds nothing.
            var bus = new GEventM();
            object a = new object(), b = new object();
            var runs = new List<string>();
            bus.AddEvent(a, 10, e => runs.Add("a" + e.ID + e.GetRunArgs()?.Length));
            bus.AddEvent(b, 10, e => runs.Add("b" + e.ID));
            bus.AddEvent(b, 11, e => runs.Add("b11"));
            Task.Run(() => { bus.RunEvent(10, null); bus.RunNewEvent(10, null, 1, 2); }).Wait();
            bus.EnableEvent(b, false);
            for (var e = bus.RunData_Get(); e != null; e = bus.RunData_Get())
                if (bus.IsEnableEvent(e._event._owner)) e.Run();
            Assert.Equal(new[] { "a10", "a102" }, runs);
            Assert.False(bus.IsEnableEvent(new object()));

            // A queued entry outlives its owner's removal: the 10 raised while b was enabled is
            // still returned, while the 11 raised after RemoveEventByOwner queues nothing.
            bus.RemoveEventByOwnerEvent(a, 10);
            bus.EnableEvent(b, true);
            bus.RunEvent(10, null);
            bus.RemoveEventByOwner(b);
            bus.RunEvent(11, null);
            Assert.Equal(10, bus.RunData_Get().ID);
            Assert.Null(bus.RunData_Get());
        }

        [Fact]
        public void GEvent_gives_the_reply_code_and_shows_errors_unless_told_not_to()
        {
            // No 2000001 is not OK, its text comes from SCode._data, and Ext returns AddExt values
            // or null. Only ShowCodeDes_Err shows the code: ShowCodeDes is blocked first by
            // auto-show being off for event 77, then by the no-message mark on 2000001.
            var shown = new List<int>();
            SCode.F_ShowCodeDes = shown.Add;
            SCode._data[2000001] = "失败";
            var cmd = new CmdSender { No = 2000001 };
            cmd.AddExt("gold", 5);
            var e = new GEvent { _event = new GEventRun { _eventID = 77 }, _cmd = cmd };
            Assert.False(e.IsOK);
            Assert.Equal("失败", e.CodeDes);
            Assert.True(e.HasExt("gold"));
            Assert.Equal(5, e.Ext("gold"));
            Assert.Null(e.Ext("none"));
            e.ShowCodeDes_Err();
            SCode.Set_AutoShowErrDes(77, false);
            e.ShowCodeDes();
            SCode.Set_AutoShowErrDes(77, true);
            SCode.Set_NoMsg_ErrID(2000001, true);
            e.ShowCodeDes();
            Assert.Equal(new[] { 2000001 }, shown);
            // A default command has No 0 and passes both OK checks.
            var local = new GEvent { _event = new GEventRun(), _cmd = new CmdSender() };
            Assert.True(local.IsOK && local.IsOK_0 && local.No == 0);
            Assert.Null(local.Ext("gold"));
            SCode._autoShowErrDes.Clear(); SCode._noMsg_ErrID.Clear(); SCode.F_ShowCodeDes = null;
        }

        [Fact]
        public void GArgsData_drops_entries_after_their_time()
        {
            // Once id 1's RemoveTime is in the past, the next Add leaves id 1 gone and id 2
            // present.
            var d = new GArgsData();
            d.Add(1, "x");
            Assert.Equal(new object[] { "x" }, d.Get(1));
            d._data[1].RemoveTime = System.DateTime.Now.AddSeconds(-1).Ticks;
            d.Add(2, "y");
            Assert.Null(d.Get(1));
            Assert.NotNull(d.Get(2));
        }
    }
}
