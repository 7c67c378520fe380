/*
 * Byte and text helpers: in-memory zlib compression, Base64, BSON deserialization from JSON text
 * and a hex MD5 hash. DecompressStringSys chains them: Base64 text is decoded, inflated, then read
 * as UTF-8.
 */
using System;
using System.IO;
using System.IO.Compression;
using MongoDB.Bson.Serialization;

namespace SYSALIN.Tool
{
    /// <summary>
    /// zlib 压缩
    /// </summary>
    public class ZZip
    {
        public static byte[] CompressByte(byte[] data)
        {
            var ms = new MemoryStream();
            using (var z = new ZLibStream(ms, CompressionLevel.Optimal))
                z.Write(data, 0, data.Length);
            return ms.ToArray();
        }

        public static byte[] DecompressByte(byte[] data)
        {
            var ms = new MemoryStream();
            using (var z = new ZLibStream(new MemoryStream(data), CompressionMode.Decompress))
                z.CopyTo(ms);
            return ms.ToArray();
        }
    }

    public class ZBase64
    {
        public static string ToSys(byte[] data)
        {
            return Convert.ToBase64String(data);
        }

        public static byte[] FromSys(string s)
        {
            // Text that is not valid Base64 throws FormatException.
            return Convert.FromBase64String(s);
        }
    }

    public class ZBson
    {
        public static T ToObject<T>(string json)
        {
            return BsonSerializer.Deserialize<T>(json);
        }
    }
}

namespace SYSALIN.Tool
{
    public class ZlibCompress
    {
        public static byte[] DecompressBytes(byte[] data)
        {
            return ZZip.DecompressByte(data);
        }

        /// <summary>
        /// Base64 的 zlib 数据解成 UTF-8 文本
        /// </summary>
        public static string DecompressStringSys(string packed)
        {
            return System.Text.Encoding.UTF8.GetString(ZZip.DecompressByte(ZBase64.FromSys(packed)));
        }
    }

    public class ZEncrypt
    {
        /// <summary>
        /// 小写十六进制
        /// </summary>
        public static string MD5(byte[] data)
        {
            // The sixteen hash bytes give 32 hex characters.
            return Convert.ToHexString(System.Security.Cryptography.MD5.HashData(data)).ToLowerInvariant();
        }
    }
}
