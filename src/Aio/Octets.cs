/*
 * A byte buffer and the stream that reads and writes the wire format on it. Octets grows by at
 * least doubling and exposes its backing array, whose bytes past Count are unused. OctetsStream
 * appends writes at the end of the buffer and reads from its own cursor, throwing MarshalException
 * when bytes run short, so callers such as Coder.ReadHeader can roll back with Begin and Rollback.
 */
using System;
using System.Text;

namespace Aio
{
    /// <summary>
    /// 可增长的字节缓冲，数据为 ByteArray[0..Count)
    /// </summary>
    public class Octets
    {
        private byte[] _buffer;
        private int _count;

        public Octets() : this(16)
        {
        }

        public Octets(int capacity)
        {
            _buffer = new byte[Math.Max(capacity, 0)];
        }

        public Octets(byte[] bytes)
        {
            // Copies the array; Wrap below shares the caller's array instead, until a growth
            // replaces it with a new one.
            _buffer = (byte[])bytes.Clone();
            _count = bytes.Length;
        }

        /// <summary>
        /// 不复制，直接使用传入的数组
        /// </summary>
        public static Octets Wrap(byte[] bytes)
        {
            return Wrap(bytes, bytes.Length);
        }

        public static Octets Wrap(byte[] bytes, int count)
        {
            return new Octets(0) { _buffer = bytes, _count = count };
        }

        public int Count
        {
            get { return _count; }
        }

        public byte[] ByteArray
        {
            get { return _buffer; }
        }

        private void Reserve(int size)
        {
            if (_buffer.Length >= size)
                return;
            // Capacity at least doubles; e.g. a full 16-byte buffer with one byte appended becomes
            // 32 bytes.
            var b = new byte[Math.Max(size, _buffer.Length * 2)];
            Buffer.BlockCopy(_buffer, 0, b, 0, _count);
            _buffer = b;
        }

        public Octets Append(byte[] data, int offset, int len)
        {
            Reserve(_count + len);
            Buffer.BlockCopy(data, offset, _buffer, _count, len);
            _count += len;
            return this;
        }

        public Octets Append(byte[] data)
        {
            return Append(data, 0, data.Length);
        }

        public Octets Append(Octets o)
        {
            return Append(o._buffer, 0, o._count);
        }

        public Octets Append(byte b)
        {
            Reserve(_count + 1);
            _buffer[_count++] = b;
            return this;
        }

        public byte[] GetBytes()
        {
            var b = new byte[_count];
            Buffer.BlockCopy(_buffer, 0, b, 0, _count);
            return b;
        }

        public void Clear()
        {
            _count = 0;
        }

        /// <summary>
        /// 删除 [from, to) 的数据
        /// </summary>
        public void Erase(int from, int to)
        {
            // Shifts the tail left over the removed range; the capacity is unchanged.
            Buffer.BlockCopy(_buffer, to, _buffer, from, _count - to);
            _count -= to - from;
        }

        /// <summary>
        /// 删除前 pos 个字节，容量超过 maxKeepCapacity 时收缩
        /// </summary>
        public void EraseAndCompact(int pos, int maxKeepCapacity)
        {
            Erase(0, pos);
            // Shrinks only when the array is larger than the limit and the remaining data fits;
            // e.g. a limit of 1024, a capacity of 4096 and 100 bytes left give a new 1024-byte
            // array.
            if (_buffer.Length > maxKeepCapacity && _count <= maxKeepCapacity)
            {
                var b = new byte[maxKeepCapacity];
                Buffer.BlockCopy(_buffer, 0, b, 0, _count);
                _buffer = b;
            }
        }
    }

    /// <summary>
    /// 在 Octets 上读写：整数为定长大端，长度为压缩整数，字符串为长度 + UTF-8
    /// </summary>
    public class OctetsStream
    {
        private readonly Octets _data;
        /// <summary>
        /// Read cursor; writes ignore it and always append at Count.
        /// </summary>
        private int _pos;

        public OctetsStream() : this(new Octets())
        {
        }

        public OctetsStream(Octets data)
        {
            _data = data;
        }

        public Octets Data
        {
            get { return _data; }
        }

        public int Position
        {
            get { return _pos; }
            set { _pos = value; }
        }

        public int Remaining
        {
            get { return _data.Count - _pos; }
        }

        public int Begin()
        {
            return _pos;
        }

        public void Rollback(int pos)
        {
            _pos = pos;
        }

        private OctetsStream PutBE(ulong v, int n)
        {
            for (int i = n - 1; i >= 0; i--)
                _data.Append((byte)(v >> (i * 8)));
            return this;
        }

        private ulong GetBE(int n)
        {
            // Checked before any byte is read, so a short read throws without moving the cursor.
            if (Remaining < n)
                throw new MarshalException();
            ulong v = 0;
            for (int i = 0; i < n; i++)
                v = (v << 8) | _data.ByteArray[_pos++];
            return v;
        }

        public OctetsStream Marshal(sbyte v) { return PutBE((byte)v, 1); }
        public OctetsStream Marshal(int v) { return PutBE((uint)v, 4); }
        public OctetsStream Marshal(long v) { return PutBE((ulong)v, 8); }

        public OctetsStream Marshal(byte[] v)
        {
            MarshalSize(v.Length);
            _data.Append(v);
            return this;
        }

        public OctetsStream Marshal(string v)
        {
            return Marshal(Encoding.UTF8.GetBytes(v));
        }

        /// <summary>
        /// 压缩整数：1、2、4 或 5 个字节
        /// </summary>
        public OctetsStream MarshalSize(int v)
        {
            // Negative values become large unsigned numbers and take the 5-byte form. The top bits
            // mark the width: 0 for 1 byte, 10 for 2 bytes, 110 for 4 bytes, and a 0xE0 byte
            // before a plain 4-byte value; e.g. 300 is written as 81 2C.
            uint x = (uint)v;
            if (x < 0x80) return PutBE(x, 1);
            if (x < 0x4000) return PutBE(x | 0x8000, 2);
            if (x < 0x20000000) return PutBE(x | 0xC0000000, 4);
            PutBE(0xE0, 1);
            return PutBE(x, 4);
        }

        public sbyte UnmarshalSbyte() { return (sbyte)GetBE(1); }
        public int UnmarshalInt() { return (int)GetBE(4); }
        public long UnmarshalLong() { return (long)GetBE(8); }

        public int UnmarshalSize()
        {
            if (Remaining < 1)
                throw new MarshalException();
            int b = _data.ByteArray[_pos];
            // The top three bits of the first byte, not yet consumed, choose the width; the 2- and
            // 4-byte forms read the marker as part of the value and mask it off.
            switch (b & 0xE0)
            {
                case 0xE0:
                    // Skips the marker byte; if the 4 bytes that follow are short, the cursor
                    // stays one past it, so callers restore their own saved position.
                    _pos++;
                    return (int)GetBE(4);
                case 0xC0:
                    return (int)(GetBE(4) & 0x1FFFFFFF);
                case 0x80:
                case 0xA0:
                    return (int)(GetBE(2) & 0x3FFF);
            }
            return (int)GetBE(1);
        }

        public byte[] UnmarshalBytes(int size)
        {
            // A negative size is rejected in the same way as a short buffer.
            if (size < 0 || Remaining < size)
                throw new MarshalException();
            var b = new byte[size];
            Buffer.BlockCopy(_data.ByteArray, _pos, b, 0, size);
            _pos += size;
            return b;
        }

        public byte[] UnmarshalBytes()
        {
            // If either the size or the bytes are short, the cursor returns to before the size, so
            // the whole value can be read again later.
            int begin = _pos;
            try
            {
                return UnmarshalBytes(UnmarshalSize());
            }
            catch (MarshalException)
            {
                _pos = begin;
                throw;
            }
        }

        public string UnmarshalString()
        {
            return Encoding.UTF8.GetString(UnmarshalBytes());
        }
    }

    public interface IMarshal
    {
        OctetsStream Marshal(OctetsStream os);
        OctetsStream Unmarshal(OctetsStream os);
    }

    /// <summary>
    /// 加密器
    /// </summary>
    public interface ISecurity
    {
        Octets Parameter { set; }
        Octets Update(Octets o);
    }
}
