using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Game.Tests
{
    /// <summary>Test data written on the fly: a temp Assets folder, small files, zip bundles, and a local HTTP folder server.</summary>
    static class Files
    {
        public static string NewDir()
        {
            var d = Path.Combine(Path.GetTempPath(), "gt_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(d);
            return d.Replace('\\', '/');
        }

        /// <summary>A copy of the repository's Assets folder, for tests that add their own data to it.</summary>
        public static string CopyAssets()
        {
            var d = NewDir();
            foreach (var f in Directory.GetFiles(Repo.Assets, "*", SearchOption.AllDirectories))
                Write(Path.Combine(d, Path.GetRelativePath(Repo.Assets, f)), File.ReadAllBytes(f));
            return d;
        }

        public static void Write(string path, byte[] data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
        }

        public static void Write(string path, string text) { Write(path, Encoding.UTF8.GetBytes(text)); }

        /// <summary>A PNG header of the given size (the stand-in reads only the size).</summary>
        public static byte[] Png(int w, int h)
        {
            var b = new byte[33];
            new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(b, 0);
            b[16] = (byte)(w >> 24); b[17] = (byte)(w >> 16); b[18] = (byte)(w >> 8); b[19] = (byte)w;
            b[20] = (byte)(h >> 24); b[21] = (byte)(h >> 16); b[22] = (byte)(h >> 8); b[23] = (byte)h;
            return b;
        }

        public static byte[] Zip(params (string name, byte[] data)[] entries)
        {
            var ms = new MemoryStream();
            using (var z = new ZipArchive(ms, ZipArchiveMode.Create, true))
                foreach (var e in entries)
                    using (var s = z.CreateEntry(e.name).Open()) s.Write(e.data, 0, e.data.Length);
            return ms.ToArray();
        }

        public static byte[] Utf8(string s) { return Encoding.UTF8.GetBytes(s); }

        /// <summary>The text as UTF-8, packed with zlib.</summary>
        public static byte[] Zlib(string text)
        {
            var ms = new MemoryStream();
            using (var z = new ZLibStream(ms, CompressionLevel.Optimal)) { var b = Utf8(text); z.Write(b, 0, b.Length); }
            return ms.ToArray();
        }
    }
}
