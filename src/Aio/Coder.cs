using System;
using System.Collections.Generic;

namespace Aio
{
    /// <summary>
    /// 协议
    /// </summary>
    public interface IProtocol : IMarshal
    {
        int ProtocolType { get; }
        void Process(Link link);
    }

    /// <summary>
    /// 编解码：一帧为压缩整数的协议类型和长度，后接协议体
    /// </summary>
    public class Coder
    {
        public enum Result
        {
            Success,
            Failure,
        }

        public Result Encode(OctetsStream os, IProtocol p)
        {
            var body = p.Marshal(new OctetsStream());
            os.MarshalSize(p.ProtocolType);
            os.MarshalSize(body.Data.Count);
            os.Data.Append(body.Data);
            return Result.Success;
        }

        /// <summary>
        /// 解出所有完整的帧，不完整的留在缓冲中
        /// </summary>
        public Result Decode(List<IProtocol> outList, OctetsStream s)
        {
            while (s.Remaining > 0)
            {
                int begin = s.Begin();
                int type, size;
                try
                {
                    type = s.UnmarshalSize();
                    size = s.UnmarshalSize();
                }
                catch (MarshalException)
                {
                    s.Rollback(begin);
                    break;
                }
                if (size > s.Remaining)
                {
                    s.Rollback(begin);
                    break;
                }
                outList.Add(Game.lua.MsgProtocol.Create(type, size, s));
            }
            return Result.Success;
        }
    }

    public class Utils
    {
        public static long CurrentTimeMillis()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
