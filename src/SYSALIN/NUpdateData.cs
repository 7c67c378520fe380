/*
 * Works out and downloads a resource update. NUpdateData parses the server info and the
 * per-version file lists. On a pool thread it compares each listed file with its local copy, and
 * then runs the callback on the main thread. NUpdateNormal takes the changed files, downloads each
 * one into a staging folder and checks it. Only when all files pass does it copy them into the
 * download folder and remove the staging folder. A download error or failed check stops the run
 * with a tip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using RENNOTIA;
using SYSALIN.Tool;

namespace SYSALIN
{
    /// <summary>
    /// 更新文件项：路径、大小、MD5，及所在的版本目录
    /// </summary>
    public class NUpdateDataItem
    {
        public string Path;
        public long Size;
        public string Key;
        public string Ver;
    }

    /// <summary>
    /// 服务器更新信息。信息文本每行一个字段：ver=版本，url=下载地址，apk=新安装包地址；
    /// verData 每行一个文件：路径|大小|MD5
    /// </summary>
    public class NUpdateData
    {
        public CsVer _updateVer;
        string _url = string.Empty;
        string _apk = string.Empty;
        /// <summary>
        /// Keyed by relative path, so each path has one entry, taken from whichever version was
        /// added last.
        /// </summary>
        Dictionary<string, NUpdateDataItem> _items = new Dictionary<string, NUpdateDataItem>();
        public List<NUpdateDataItem> _updateItems = new List<NUpdateDataItem>();

        public void Init(string serverInfo)
        {
            foreach (var line in serverInfo.Split('\n'))
            {
                // Splits at the first '=', so a value may itself contain '='. Lines without one,
                // and unknown keys, are ignored. For example, "url = res/ " sets _url to "res/".
                int i = line.IndexOf('=');
                if (i < 0) continue;
                string k = line.Substring(0, i).Trim(), v = line.Substring(i + 1).Trim();
                if (k == "ver") _updateVer = new CsVer(v);
                else if (k == "url") _url = v;
                else if (k == "apk") _apk = v;
            }
        }

        public string GetNewApkUrl()
        {
            return _apk;
        }

        public string GetDownloadUrl(string path)
        {
            // This is plain concatenation, so _url needs a trailing separator: "res/" plus
            // "3/a.bytes" gives res/3/a.bytes.
            return _url + path;
        }

        /// <summary>
        /// 加入一个版本的文件列表，后加入的版本覆盖先前的同名文件
        /// </summary>
        public void AddDataItem_Up(string verData, string ver)
        {
            foreach (var line in verData.Split('\n'))
            {
                // Lines that do not split into exactly three fields, such as blank lines, are
                // skipped. For example, "ui/main.ab|2048|k" records size 2048 for ui/main.ab. A
                // non-numeric size makes long.Parse throw.
                var s = line.Trim().Split('|');
                if (s.Length != 3) continue;
                _items[s[0]] = new NUpdateDataItem { Path = s[0], Size = long.Parse(s[1]), Key = s[2], Ver = ver };
            }
        }

        /// <summary>
        /// 本地文件（下载目录中的，没有时包内的）
        /// </summary>
        public static string GetLocalPath(string path)
        {
            var p = NDir.Sys_persistentDataPath + path;
            // Falls back to the StreamingAssets path without checking that the file exists there.
            return File.Exists(p) ? p : NDir.Sys_StreamingAssets + path;
        }

        /// <summary>
        /// 在后台比较本地文件的大小和MD5，得出要下载的文件，完成后在主线程执行 onEnd
        /// </summary>
        public void GetUpdateDatas(Action onEnd)
        {
            NThread.Run(() =>
            {
                var list = new List<NUpdateDataItem>();
                foreach (var item in _items.Values)
                {
                    if (NUpdate.FileIsChanged(GetLocalPath(item.Path), item))
                        list.Add(item);
                }
                // The list is built locally and assigned in one step once the scan ends.
                _updateItems = list;
                NThread.RunOnMainThread(onEnd);
            });
        }
    }

    /// <summary>
    /// 普通更新：把要更新的文件下载到下载目录并校验大小和MD5，全部完成后移到数据目录
    /// </summary>
    public class NUpdateNormal
    {
        public int _sizeT;
        public int _n;
        public int _nT;
        int _size;
        List<NUpdateDataItem> _items;
        bool _isDisposed;

        public void Init()
        {
            // Init must follow GetUpdateDatas; it takes that list and totals its sizes. For
            // example, files of 1000 and 2500 bytes give _sizeT 3500 and _nT 2.
            _items = NUpdate._data._updateItems;
            _nT = _items.Count;
            _n = 0;
            _size = 0;
            _sizeT = 0;
            foreach (var item in _items)
                _sizeT += (int)item.Size;
        }

        public bool NeedLoad()
        {
            return _nT > 0;
        }

        /// <summary>
        /// 已下载的字节数
        /// </summary>
        public int GetSize()
        {
            return _size;
        }

        public void Start()
        {
            NThread.Run(() =>
            {
                string dir = NUpdate.GetDownloadDir();
                var http = new HttpClient();
                foreach (var item in _items)
                {
                    // Dispose only sets a flag checked before each file, so a download already
                    // running finishes, and the return skips all copying.
                    if (_isDisposed) return;
                    string p = dir + item.Path;
                    try
                    {
                        // Each file comes from its own version folder under the update URL.
                        var bytes = http.GetByteArrayAsync(NUpdate._data.GetDownloadUrl(item.Ver + "/" + item.Path)).Result;
                        Directory.CreateDirectory(Path.GetDirectoryName(p));
                        File.WriteAllBytes(p, bytes);
                    }
                    catch (Exception e)
                    {
                        NUpdate.OnTip(item.Path + " " + e.GetBaseException().Message);
                        return;
                    }
                    // A downloaded file that still differs from its list entry stops the update,
                    // with the path as the tip.
                    if (NUpdate.FileIsChanged(p, item))
                    {
                        NUpdate.OnTip(item.Path);
                        return;
                    }
                    _size += (int)item.Size;
                    _n++;
                }
                // Copying starts only after every file has downloaded and passed its check, so a
                // failed or disposed run copies nothing.
                foreach (var item in _items)
                {
                    string to = NDir.Sys_persistentDataPath + item.Path;
                    Directory.CreateDirectory(Path.GetDirectoryName(to));
                    File.Copy(dir + item.Path, to, true);
                }
                NUpdate.DeleteDir(dir);
                NUpdate.OnEnd();
            });
        }

        public void Dispose()
        {
            _isDisposed = true;
        }
    }

    /// <summary>
    /// 游戏中更新（未启用）
    /// </summary>
    public class NUpdateInPlayBefore
    {
        public void Dispose()
        {
        }
    }

    public class NUpdateInPlay
    {
        public static void Dispose()
        {
        }
    }
}
