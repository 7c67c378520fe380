/*
 * Wraps a message type number and its raw payload as a protocol. Marshal appends the payload to an
 * output stream. The size-taking Create reads that many bytes from an incoming stream into a new
 * stream. Process passes the type and data to CmdSender.ToE and hands the result to
 * SessionHelper0.Cmd. Unmarshal always throws NotSupportedException.
 */
using System;
using Aio;
using RENNOTIA;

namespace Game.lua
{
    public sealed class MsgProtocol : IProtocol, IMarshal
    {
        private readonly Int32 _type;
        private readonly OctetsStream _data;

        public MsgProtocol(Int32 type, OctetsStream data)
        {
            _type = type;
            _data = data;
        }

        public static MsgProtocol Create(Int32 type, OctetsStream data)
        {
            return new MsgProtocol(type, data);
        }

        public static MsgProtocol Create(Int32 type, Int32 size, OctetsStream os)
        {
            return new MsgProtocol(type, new OctetsStream(Octets.Wrap(os.UnmarshalBytes(size))));
        }

        public OctetsStream Marshal(OctetsStream os)
        {
            // Only the payload bytes are appended here; _type itself is not written.
            os.Data.Append(_data.Data);
            return os;
        }

        public OctetsStream Unmarshal(OctetsStream os)
        {
            throw new NotSupportedException();
        }

        public Int32 ProtocolType
        {
            get
            {
                return _type;
            }
        }

        public void Process(Link link)
        {
            CmdSender cmd = CmdSender.ToE(_type, _data);
            SessionHelper0.Cmd(cmd);
        }
    }
}
