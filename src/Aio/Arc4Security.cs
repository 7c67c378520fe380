/*
 * Implements the RC4 stream cipher. Setting Parameter runs the key schedule, which builds a
 * 256-byte permutation from the key bytes and resets both indices. Each Update call then XORs the
 * bytes of the given Octets in place with the next keystream bytes, so the keystream carries on
 * across calls until a new key is set.
 */
namespace Aio
{
    /// <summary>
    /// Arc4加密器
    /// </summary>
    public sealed class Arc4Security : ISecurity
    {
        private byte _index1;
        private byte _index2;
        private readonly byte[] _perm = new byte[256];

        public Octets Parameter
        {
            set
            {
                var size = value.Count;

                for (var i = 0; i < 256; ++i)
                    _perm[i] = (byte)i;

                byte j = 0;
                for (var i = 0; i < 256; ++i)
                {
                    j += _perm[i];
                    // The key is reused cyclically: with a 5-byte key, step i takes byte i % 5.
                    j += value.ByteArray[i % size];

                    var temp = _perm[i];
                    _perm[i] = _perm[j];
                    _perm[j] = temp;
                }

                _index1 = _index2 = 0;
            }
        }

        public Octets Update(Octets o)
        {
            for (var i = 0; i < o.Count; ++i)
            {
                var tmp1 = _perm[++_index1];
                var tmp2 = _perm[_index2 += tmp1];

                _perm[_index2] = tmp1;
                _perm[_index1] = tmp2;

                // All index arithmetic is on bytes and wraps mod 256. The caller's buffer is
                // overwritten and the same Octets is returned.
                o.ByteArray[i] ^= _perm[(byte)(tmp1 + tmp2)];
            }
            return o;
        }
    }
}
