// Stand-in for the game server (not the real server): the compression of its output stream as
// RFC 2118 (MPPC) describes it. The history is 8192 bytes and starts over when full; each call ends
// with a flush (a copy of offset 0) padded to a byte boundary.
using System.Collections.Generic;

namespace GameServerStandIn
{
    public sealed class MppcCompressor
    {
        const int HistSize = 8192;
        readonly byte[] _hist = new byte[HistSize];
        readonly Dictionary<int, int> _last = new Dictionary<int, int>();
        int _pos, _indexed;
        readonly List<byte> _out = new List<byte>();
        int _acc, _nbits;

        void Bits(int v, int n)
        {
            for (int i = n - 1; i >= 0; i--)
            {
                _acc = (_acc << 1) | ((v >> i) & 1);
                if (++_nbits == 8) { _out.Add((byte)_acc); _acc = 0; _nbits = 0; }
            }
        }

        static int Key(byte[] b, int i) { return b[i] | (b[i + 1] << 8) | (b[i + 2] << 16); }

        void Index()
        {
            for (; _indexed + 2 < _pos; _indexed++) _last[Key(_hist, _indexed)] = _indexed;
        }

        public byte[] Compress(byte[] data)
        {
            _out.Clear();
            int i = 0;
            while (i < data.Length)
            {
                if (_pos == HistSize) { _pos = 0; _indexed = 0; _last.Clear(); }
                int len = 0, offset = 0;
                if (i + 2 < data.Length && _last.TryGetValue(Key(data, i), out int p))
                {
                    int max = System.Math.Min(System.Math.Min(data.Length - i, HistSize - _pos), 8191);
                    while (len < max && p + len < _pos && _hist[p + len] == data[i + len]) len++;
                    offset = _pos - p;
                }
                if (len >= 3)
                {
                    if (offset < 64) { Bits(0xF, 4); Bits(offset, 6); }
                    else if (offset < 320) { Bits(0xE, 4); Bits(offset - 64, 8); }
                    else { Bits(0x6, 3); Bits(offset - 320, 13); }
                    if (len == 3) Bits(0, 1);
                    else
                    {
                        int k = 1;
                        while (len >= 1 << (k + 2)) k++;
                        Bits((1 << (k + 1)) - 2, k + 1);
                        Bits(len - (1 << (k + 1)), k + 1);
                    }
                }
                else
                {
                    len = 1;
                    if (data[i] < 0x80) Bits(data[i], 8);
                    else Bits(0x100 | (data[i] & 0x7F), 9);
                }
                for (int j = 0; j < len; j++) _hist[_pos++] = data[i + j];
                i += len;
                Index();
            }
            Bits(0x3C0, 10);
            if (_nbits > 0) Bits(0, 8 - _nbits);
            return _out.ToArray();
        }
    }
}
