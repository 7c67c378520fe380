/*
 * Frames protocols for the connection. Encode writes a compressed-integer type and body length,
 * then the body. Decode peeks each header with ReadHeader and, only once the whole body is
 * buffered, hands the type, the size and the stream to the script-side protocol factory. An
 * incomplete frame puts the stream position back where that frame began, so more received bytes
 * can be appended and decoding retried.
 */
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
        }

        public Result Encode(OctetsStream os, IProtocol p)
        {
            // The body is marshalled into its own stream first so its length is known before the
            // header is written; e.g. type 5 with a 3-byte body gives the bytes 05 03 followed by
            // the body.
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
            int type, size;
            while (ReadHeader(s, out type, out size))
                outList.Add(Game.lua.MsgProtocol.Create(type, size, s));
            return Result.Success;
        }

        /// <summary>
        /// 读一帧的类型和长度；帧不完整时回到帧头并返回 false
        /// </summary>
        public static bool ReadHeader(OctetsStream s, out int type, out int size)
        {
            int begin = s.Begin();
            type = size = 0;
            try
            {
                type = s.UnmarshalSize();
                size = s.UnmarshalSize();
            }
            catch (MarshalException)
            {
                s.Rollback(begin);
                return false;
            }
            if (size <= s.Remaining)
                return true;
            s.Rollback(begin);
            return false;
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
