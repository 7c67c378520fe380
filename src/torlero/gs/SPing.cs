/*
 * Ping message identified by protocol type 6572349, carrying four longs: a client send time, a
 * server send time, a client receive time and a message count. Marshal and Unmarshal use the same
 * field order, so reordering the fields changes the wire layout in both directions. Process does
 * nothing on receipt.
 */
using Aio;
using SYSALIN;
using RENNOTIA;

namespace torlero.gs
{
    public class SPing : Aio.IProtocol, Aio.IMarshal
    {
        public long sendclienttime;
        public long sendservertime;
        public long recvclienttime;
        public long sendmessagecount;

        public SPing()
        {
            sendclienttime = 0L;
            sendservertime = 0L;
            recvclienttime = 0L;
            sendmessagecount = 0L;
        }

        public SPing(long _sendclienttime_, long _sendservertime_, long _recvclienttime_, long _sendmessagecount_)
        {
            this.sendclienttime = _sendclienttime_;
            this.sendservertime = _sendservertime_;
            this.recvclienttime = _recvclienttime_;
            this.sendmessagecount = _sendmessagecount_;
        }

        public int ProtocolType
        {
            get
            {
                return 6572349;
            }
        }

        public void Process(Aio.Link link)
        {
        }

        /// <summary>
        /// Writes exactly four longs with no field tags, so position alone identifies each value.
        /// </summary>
        public Aio.OctetsStream Marshal(Aio.OctetsStream _os_)
        {
            _os_.Marshal(this.sendclienttime);
            _os_.Marshal(this.sendservertime);
            _os_.Marshal(this.recvclienttime);
            _os_.Marshal(this.sendmessagecount);
            return _os_;
        }

        public Aio.OctetsStream Unmarshal(Aio.OctetsStream _os_)
        {
            this.sendclienttime = _os_.UnmarshalLong();
            this.sendservertime = _os_.UnmarshalLong();
            this.recvclienttime = _os_.UnmarshalLong();
            this.sendmessagecount = _os_.UnmarshalLong();
            return _os_;
        }

        /// <summary>
        /// Each value is followed by a comma, so SPing(1, 2, 3, 4) prints "(1,2,3,4,)".
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder _sb_=new System.Text.StringBuilder();
            _sb_.Append("(");
            _sb_.Append(sendclienttime).Append(",");
            _sb_.Append(sendservertime).Append(",");
            _sb_.Append(recvclienttime).Append(",");
            _sb_.Append(sendmessagecount).Append(",");
            _sb_.Append(")");
            return _sb_.ToString();
        }
    }
}
