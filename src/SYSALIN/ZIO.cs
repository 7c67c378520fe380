/*
 * Small wrappers over System.IO: whole-file byte and text reads, a text write that creates its
 * folder first, and path joining. Only Write reports failure in a ZFileResult; the reads let
 * exceptions through.
 */
using System.IO;

namespace SYSALIN.IO
{
    /// <summary>
    /// 文件操作结果
    /// </summary>
    public class ZFileResult
    {
        public bool IsSuccess;
        public string Error;
    }

    public class ZFile
    {
        public static byte[] GetFileBytes(string path)
        {
            return File.ReadAllBytes(path);
        }
    }

    public class ZTextFile
    {
        /// <summary>
        /// 写入文本（UTF-8），目录不存在时创建
        /// </summary>
        public static ZFileResult Write(string path, string text)
        {
            var r = new ZFileResult();
            try
            {
                var dir = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(dir))
                    Directory.CreateDirectory(dir);
                File.WriteAllText(path, text);
                r.IsSuccess = true;
            }
            catch (IOException e)
            {
                // Only IOException is caught; errors of other types, such as
                // UnauthorizedAccessException, still propagate.
                r.Error = e.Message;
            }
            return r;
        }

        public static string ReadToEnd(string path)
        {
            return File.ReadAllText(path);
        }
    }

    public class ZDirectory
    {
        /// <summary>
        /// 拼接路径，中间只留一个 /
        /// </summary>
        public static string AddPathNode(string dir, string name)
        {
            // Trailing slashes of dir and leading slashes of name collapse to one /, so ("a/",
            // "/b") gives "a/b", and an empty name gives "a/".
            return dir.TrimEnd('/', '\\') + "/" + name.TrimStart('/', '\\');
        }
    }
}
