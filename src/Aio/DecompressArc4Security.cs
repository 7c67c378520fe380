/*
 * Turns the server's encrypted, compressed stream back into plain bytes. Update passes each chunk
 * to an ARC4 stage, appends its bytes to a pending bit buffer and decodes symbols with Next until
 * one is incomplete. Next reads bits through Get and writes through Literal and Put, which also
 * fill the history that copies read from. The bit cursor and the history persist across calls, so
 * chunks must arrive in stream order.
 */
using System.Collections.Generic;

namespace Aio
{
    /// <summary>
    /// 服务器数据流的解密和解压：先 ARC4 解密，再按 RFC 2118（MPPC）解压。
    /// 历史缓冲 8192 字节，写满后从头开始；偏移为 0 的复制表示冲刷，其后补位到字节边界。
    /// 不完整的数据留到下次。
    /// </summary>
    public sealed class DecompressArc4Security : ISecurity
    {
        private const int HistSize = 8192;
        private readonly Arc4Security _arc4 = new Arc4Security();
        private readonly byte[] _hist = new byte[HistSize];
        private int _histPos;
        private readonly List<byte> _in = new List<byte>();
        private int _bit;

        public Octets Parameter
        {
            set { _arc4.Parameter = value; }
        }

        public Octets Update(Octets o)
        {
            _arc4.Update(o);
            for (int i = 0; i < o.Count; i++)
                _in.Add(o.ByteArray[i]);
            var output = new Octets();
            while (true)
            {
                // The cursor is saved before each symbol so that a symbol cut off by the end of
                // the chunk is read again whole on the next call.
                int begin = _bit;
                if (!Next(output))
                {
                    _bit = begin;
                    break;
                }
            }
            // Only whole consumed bytes are dropped; e.g. a cursor at bit 21 drops 2 bytes and
            // leaves the cursor at bit 5 of the new first byte.
            int drop = _bit >> 3;
            _in.RemoveRange(0, drop);
            _bit -= drop << 3;
            return output;
        }

        private bool Get(int n, out int v)
        {
            v = 0;
            if (_bit + n > _in.Count * 8)
                return false;
            for (int i = 0; i < n; i++, _bit++)
                v = (v << 1) | ((_in[_bit >> 3] >> (7 - (_bit & 7))) & 1);
            return true;
        }

        /// <summary>
        /// 解一个符号（字面字节、复制或冲刷）；数据不够时返回 false
        /// </summary>
        private bool Next(Octets output)
        {
            int b, v, offset;
            if (!Get(1, out b)) return false;
            if (b == 0)
            {
                if (!Get(7, out v)) return false;
                Literal(output, v);
                return true;
            }
            if (!Get(1, out b)) return false;
            if (b == 0)
            {
                if (!Get(7, out v)) return false;
                Literal(output, v | 0x80);
                return true;
            }
            // Prefix 110 reads a 13-bit offset counted from 320; prefix 1110 below reads 8 bits
            // counted from 64, and 1111 reads 6 bits for offsets 0 to 63.
            if (!Get(1, out b)) return false;
            if (b == 0)
            {
                if (!Get(13, out v)) return false;
                offset = v + 320;
            }
            else
            {
                if (!Get(1, out b)) return false;
                if (b == 0)
                {
                    if (!Get(8, out v)) return false;
                    offset = v + 64;
                }
                else
                {
                    if (!Get(6, out v)) return false;
                    offset = v;
                    if (offset == 0)
                    {
                        // Offset 0 ends a block: the cursor skips to the next byte boundary.
                        _bit = (_bit + 7) & ~7;
                        return true;
                    }
                }
            }
            // The length is k one-bits and then a zero. When k is 0 the length is 3; otherwise k+1
            // more bits give v and the length is 2^(k+1)+v, e.g. bits 10 then 10 give k 1, v 2 and
            // length 6.
            int k = 0;
            while (true)
            {
                if (!Get(1, out b)) return false;
                if (b == 0) break;
                if (++k > 11) throw new CodecException("MPPC: bad length");
            }
            int length = 3;
            if (k > 0)
            {
                if (!Get(k + 1, out v)) return false;
                length = (1 << (k + 1)) + v;
            }
            // A full history wraps to 0 before the next write, and a copy must lie wholly inside
            // the current pass or decoding fails.
            if (_histPos == HistSize) _histPos = 0;
            if (offset > _histPos || _histPos + length > HistSize)
                throw new CodecException("MPPC: copy out of history");
            // Source and destination advance together, so an offset smaller than the length
            // repeats recent bytes; e.g. offset 1 repeats one byte length times.
            for (int i = 0; i < length; i++)
                Put(output, _hist[_histPos - offset]);
            return true;
        }

        private void Literal(Octets output, int c)
        {
            if (_histPos == HistSize) _histPos = 0;
            Put(output, (byte)c);
        }

        private void Put(Octets output, byte c)
        {
            _hist[_histPos++] = c;
            output.Append(c);
        }
    }
}
