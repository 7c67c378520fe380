/*
 * Ping message identified by protocol type 6571796, carrying a client send time and a
 * received-message count. Marshal writes the two longs in field order and Unmarshal reads them
 * back in that same order, so both sides must agree on it. Process does nothing on receipt.
 */
using Aio;
using SYSALIN;
using RENNOTIA;

namespace torlero.gs
{
    public class CPing : Aio.IProtocol, Aio.IMarshal
    {
        public long sendclienttime;
        public long receivedmessagecount;

        public CPing()
        {
            sendclienttime = 0L;
            receivedmessagecount = 0L;
        }

        public CPing(long _sendclienttime_, long _receivedmessagecount_)
        {
            this.sendclienttime = _sendclienttime_;
            this.receivedmessagecount = _receivedmessagecount_;
        }

        public int ProtocolType
        {
            get
            {
                return 6571796;
            }
        }

        public void Process(Aio.Link link)
        {
        }

        public Aio.OctetsStream Marshal(Aio.OctetsStream _os_)
        {
            _os_.Marshal(this.sendclienttime);
            _os_.Marshal(this.receivedmessagecount);
            return _os_;
        }

        public Aio.OctetsStream Unmarshal(Aio.OctetsStream _os_)
        {
            this.sendclienttime = _os_.UnmarshalLong();
            this.receivedmessagecount = _os_.UnmarshalLong();
            return _os_;
        }

        /// <summary>
        /// Each value is followed by a comma, so CPing(5, 7) prints "(5,7,)".
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder _sb_=new System.Text.StringBuilder();
            _sb_.Append("(");
            _sb_.Append(sendclienttime).Append(",");
            _sb_.Append(receivedmessagecount).Append(",");
            _sb_.Append(")");
            return _sb_.ToString();
        }
    }
}
