/*
 * Provides two pieces of update support: CsVer parses a three-part dotted version string, and
 * NUpdate holds static state for an in-game update run. NUpdate.Init builds the shared
 * NUpdateData, Init_UpdateNormal creates the normal-update worker, and Start_UpdateNormal stores
 * the progress callbacks and starts it. The OnEnd, OnMsg and OnTip helpers forward events to those
 * callbacks on the main thread. A small integer, _verPart, loaded from verPart.txt, drives the
 * part-package checks, and Dispose tears the callbacks and workers down again.
 */
using System;
using System.IO;
using SYSALIN.IO;
using SYSALIN.Tool;
using RENNOTIA;
using UnityEngine;

namespace SYSALIN
{
    public class CsVer
    {
        public string _ver;
        public string _verB;
        public string _v1;
        public string _v2;
        public string _v3;
        public int _n1;
        public int _n2;
        /// <summary>
        /// int.MaxValue marks a failed parse. It remains only when the string lacks three parts or
        /// when ZString.IsNum rejects the third part.
        /// </summary>
        public int _n3 = int.MaxValue;

        public CsVer(string ver)
        {
            _ver = ver.Trim();
            var s = _ver.Split('.');
            if (s.Length != 3) return;
            _v1 = s[0];
            _v2 = s[1];
            _v3 = s[2];
            // The two leading parts are parsed only after the third passes, and a non-numeric
            // leading part becomes 0 because int.TryParse writes 0 on failure. Example: " 1.4.0 "
            // trims to "1.4.0", giving _n1 1, _n2 4, _n3 0 and _verB "1.4".
            if (!ZString.IsNum(_v3)) return;
            int.TryParse(_v1, out _n1);
            int.TryParse(_v2, out _n2);
            int.TryParse(_v3, out _n3);
            _verB = _v1 + "." + _v2;
        }

        /// <summary>
        /// 是否可以更新
        /// </summary>
        public bool IsVer0
        {
            get { return _n3 == 0; }
        }

        public string GetVer0()
        {
            // Rebuilds the version with its last part set to 0 from _verB, which is assigned only
            // at the end of a successful parse.
            return _verB + ".0";
        }

        /// <summary>
        /// 版本是否正确
        /// </summary>
        public bool IsTrue
        {
            get { return _n3 != int.MaxValue; }
        }

        public override string ToString()
        {
            return _ver;
        }
    }

    /// <summary>
    /// 游戏内更新代码
    /// </summary>
    public class NUpdate
    {
        public static bool IsInited = false;
        public static NUpdateData _data;
        public static NUpdateNormal _updateNormal;
        public static NUpdateInPlayBefore _updateInPlayBefore;
        public static Action _onEnd;
        public static Action<string, string> _onMsg;
        public static Action<string> _onTip;

        public static bool _isStartUpdatePart = false;

        public static int _verPart = 0;

        public static void Dispose()
        {
            _onEnd = null;
            _onTip = null;
            _onMsg = null;
            if (_updateNormal != null)
            {
                _updateNormal.Dispose();
                _updateNormal = null;
            }

            if (_updateInPlayBefore != null)
            {
                _updateInPlayBefore.Dispose();
                _updateInPlayBefore = null;
            }

            NUpdateInPlay.Dispose();
            IsInited = false;
        }

        /*-------------------数据----------------*/

        public static void Init(string s)
        {
            _data = new NUpdateData();
            _data.Init(s);
            IsInited = true;
        }

        public static void OnEnd()
        {
            // The early return skips scheduling when no handler is set. The second null check
            // inside the lambda covers a Dispose that clears the handler before the queued call
            // runs on the main thread.
            if (_onEnd == null) return;
            NThread.RunOnMainThread(() =>
            {
                if (_onEnd != null) _onEnd();
            });
        }

        public static void OnMsg(string e, string arg)
        {
            if (_onMsg == null) return;
            NThread.RunOnMainThread(() =>
            {
                if (_onMsg != null) _onMsg(e, arg);
            });
        }

        public static void OnTip(string e)
        {
            if (_onTip == null) return;
            NThread.RunOnMainThread(() =>
            {
                if (_onTip != null) _onTip(e);
            });
        }

        /*------------------------tools-------------------------*/
        /// <summary>
        /// 启动普通更新
        /// </summary>
        public static void Init_UpdateNormal()
        {
            // The previous worker is disposed before a new one replaces it.
            if (_updateNormal != null)
            {
                _updateNormal.Dispose();
            }

            _updateNormal = new NUpdateNormal();
            _updateNormal.Init();
        }

        /// <summary>
        /// 启动普通更新
        /// </summary>
        public static void Start_UpdateNormal(Action<string, string> onMsg, Action<string> onTip, Action onEnd)
        {
            // Start dereferences _updateNormal, so Init_UpdateNormal must have run first. The
            // callbacks are stored before Start so that events raised during it can reach them.
            _onEnd = onEnd;
            _onMsg = onMsg;
            _onTip = onTip;
            _updateNormal.Start();
        }
        /*-----------------------------*/

        public static string GetDownloadDir()
        {
            return NDir.Sys_persistentDataPath + "download0/";
        }

        /// <summary>
        /// 删除目录
        /// </summary>
        /// <param name="path"></param>
        public static void DeleteDir(string path)
        {
            if (Directory.Exists(path))
                Directory.Delete(path, true);
        }

        public static bool FileIsChanged(string path, NUpdateDataItem d)
        {
            FileInfo fo = new FileInfo(path);
            // Missing files and size mismatches count as changed without reading the file. Only
            // when the sizes match is the whole file read and its MD5 compared with the stored
            // key.
            if (!fo.Exists) return true;
            if (fo.Length != d.Size) return true;
            var bs = ZFile.GetFileBytes(path);
            var key = ZEncrypt.MD5(bs);
            return d.Key != key;
        }

        /// <summary>
        /// 显示窗口是否去更改分包
        /// </summary>
        /// <returns></returns>
        public static bool GoToUpdatePart_Check()
        {
            return _verPart == 2;
        }

        public static void GoToUpdatePart()
        {
            if (!GoToUpdatePart_Check()) return;
            // The flag is set before NApp.ResetGame so that IsUpdatePart can see it; Dispose
            // clears neither this flag nor _verPart.
            _isStartUpdatePart = true;
            NApp.ResetGame();
        }

        /// <summary>
        /// 是否启动分包
        /// </summary>
        /// <returns></returns>
        public static bool IsUpdatePart()
        {
            return _verPart == 2 && _isStartUpdatePart;
        }

        /// <summary>
        /// 分包是否处于更新
        /// </summary>
        /// <returns></returns>
        public static bool IsUpdatePart_Playing()
        {
            return _verPart == 3;
        }

        /// <summary>
        /// 检测分包情况
        /// </summary>
        public static void CheckUpdatePart(Action endFn)
        {
            // With _verPart 1 the file is not read at all. Otherwise, non-null text that fails to
            // parse sets _verPart to 0, while a null result leaves the previous value; endFn runs
            // in every case.
            if (_verPart == 1)
            {
                if (endFn != null) endFn();
            }
            else
            {
                NRes.Load_Text("verPart.txt", e =>
                {
                    if (e != null) int.TryParse(e, out _verPart);
                    if (endFn != null) endFn();
                });
            }
        }

        public static void UpdatePartEnd()
        {
            // Only the started part-package case (_verPart 2 with the start flag set) writes -1,
            // both to memory and to verPart.txt under the persistent data path.
            if (_verPart <= 0) return;
            if (IsUpdatePart())
            {
                _verPart = -1;
                var p = NDir.Sys_persistentDataPath + "verPart.txt";
                ZTextFile.Write(p, "-1");
            }
        }
    }
}
