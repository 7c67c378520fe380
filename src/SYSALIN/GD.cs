/*
 * Saves and loads BsonDocument data as text files. Save turns a document into JSON, and WriteTxt
 * UTF-8 encodes it, compresses it with ZZip and turns the bytes into text with ZBase64.ToSys
 * before writing. ReadTxt and Read undo those steps in reverse order. Failures in either direction
 * are swallowed and come back as false, an empty string or null. GetPath places a file name under
 * the persistent data directory, and the Get* helpers read typed fields, returning a default for a
 * null document or a missing key.
 */
using MongoDB.Bson;
using System;
using SYSALIN.IO;
using SYSALIN.Tool;

namespace SYSALIN
{
    public class GD
    {
        public static bool WriteTxt(string p, string msg)
        {
            try
            {
                // ReadTxt reverses exactly these steps (FromSys, then DecompressByte, then UTF-8
                // decode), so the two methods must change together or files already written become
                // unreadable.
                byte[] b = ZZip.CompressByte(System.Text.Encoding.UTF8.GetBytes(msg));
                string text = ZBase64.ToSys(b);
                var result = ZTextFile.Write(p, text);
                return result.IsSuccess;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public static string ReadTxt(string p)
        {
            try
            {
                var text = ZTextFile.ReadToEnd(p);
                // An empty text skips decoding and comes back as the empty string. Any exception
                // while decoding also ends in an empty string.
                if (text == string.Empty)
                    return text;
                byte[] zipped = ZBase64.FromSys(text);
                byte[] bytes = ZZip.DecompressByte(zipped);
                return System.Text.Encoding.UTF8.GetString(bytes);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Joins name onto NDir.Sys_persistentDataPath with ZDirectory.AddPathNode, giving a path
        /// to pass to Save and Read.
        /// </summary>
        public static string GetPath(string name)
        {
            return ZDirectory.AddPathNode(NDir.Sys_persistentDataPath, name);
        }
        public static BsonDocument Read(string path)
        {
            // ReadTxt already turns every failure into an empty string, so an empty or undecodable
            // file, and text that ZBson cannot parse, all yield null here.
            string s = ReadTxt(path);
            try
            {
                if (!string.IsNullOrEmpty(s))
                {
                    return ZBson.ToObject<BsonDocument>(s);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
        public static bool Save(string path, BsonDocument data)
        {
            string s = data.ToJson();
            return WriteTxt(path, s);
        }
        public static bool GetBool(BsonDocument d, string key, bool defaultV = false)
        {
            // The Contains test only covers a missing key. A key holding another BSON type still
            // throws from AsBoolean, and the same holds for the other getters.
            if (d != null && d.Contains(key))
            {
                return d[key].AsBoolean;
            }
            return defaultV;
        }
        public static int GetInt(BsonDocument d, string key, int defaultV = 0)
        {
            if (d != null && d.Contains(key))
            {
                return d[key].AsInt32;
            }
            return defaultV;
        }
        public static long GetLong(BsonDocument d, string key, long defaultV = 0)
        {
            if (d != null && d.Contains(key))
            {
                return d[key].AsInt64;
            }
            return defaultV;
        }
        public static double GetDouble(BsonDocument d, string key, double defaultV = 0)
        {
            if (d != null && d.Contains(key))
            {
                return d[key].AsDouble;
            }
            return defaultV;
        }
        public static float GetFloat(BsonDocument d, string key, float defaultV = 0)
        {
            if (d != null && d.Contains(key))
            {
                // The field must be stored as a BSON double. It is read as double and narrowed to
                // float, so an Int32 field throws here.
                return (float)d[key].AsDouble;
            }
            return defaultV;
        }
        public static string GetString(BsonDocument d, string key, string defaultV = "")
        {
            if (d != null && d.Contains(key))
            {
                return d[key].AsString;
            }
            return defaultV;
        }
        public static DateTime GetDateTime(BsonDocument d, string key)
        {
            if (d != null && d.Contains(key))
            {
                return d[key].AsDateTime;
            }
            // This getter has no default parameter, so a missing key or a null document always
            // gives this fixed DateTime.
            return new DateTime(2000, 1, 1);
        }
    }
}
