/*
 * Turns window ids and panel names into prefab paths and class names. There are two pairs of
 * tables: the built-in _windowDatas0 and _prefabPaths0, and the configured _windowDatas and
 * _prefabPaths that Init replaces. Id lookups try the configured table first and fall back to the
 * built-in one, while prefab path lookups try the built-in table first. _panNames is the reverse
 * name-to-id map and is built only from the configured window table.
 */
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

namespace SYSALIN
{
    public class SW_Path0
    {
        public static Dictionary<int, SWData> _windowDatas = new Dictionary<int, SWData>();
        public static Dictionary<string, String> _prefabPaths = new Dictionary<string, string>();
        public static Dictionary<String, int> _panNames = new Dictionary<string, int>();

        /// <summary>
        /// GetWindowData reads this only after _windowDatas misses, so a configured entry with the
        /// same id takes precedence.
        /// </summary>
        public static Dictionary<int, SWData> _windowDatas0 = new Dictionary<int, SWData>()
        {
            { RENNOTIA.SW0.Confirm_Check,new SWData("panConfirm_Check") },
            { RENNOTIA.SW0.Confirm_Net,new SWData("panConfirm_Net") },
            { RENNOTIA.SW0.Confirm_Tip,new SWData("panConfirm_Tip") },
            { 517669,new SWData("panLoading") },
            { 502034,new SWData("panLoadMin") },
            { 501531,new SWData("panLoadNet") },
            { 884456,new SWData("panLoadQuick") },
            { 1707833,new SWData("panSplashScreen") },
            { RENNOTIA.SW0.SysInfo,new SWData("panSysInfo") },
            { RENNOTIA.SW0.UpdateCheck,new SWData("panUpdateCheck") },
            { RENNOTIA.SW0.UpdateSelect,new SWData("panUpdateSelect") },
            { RENNOTIA.SW0.UpdateStart,new SWData("panUpdateStart") },
            { RENNOTIA.SW0.Msg_Mini,new SWData("panMsg_Mini") },
            { RENNOTIA.SW0.Login_Bg,new SWData("panLogin_Bg") },
        };

        /// <summary>
        /// Values without a '.' are folders that GetPrefabPath joins with the panel name; this
        /// table is checked before _prefabPaths, so its entries take precedence over configured
        /// ones.
        /// </summary>
        public static Dictionary<string, string> _prefabPaths0 = new Dictionary<string, string>()
        {
                { "panConfirm_Check","UI/Com/" },
                { "panConfirm_Net","UI/Com/" },
                { "panConfirm_Tip","UI/Com/" },
                { "panLoading","UI/Com/" },
                { "panLoadMin","UI/Com/" },
                { "panLoadNet","UI/Com/" },
                { "panLoadQuick","UI/Com/" },
                { "panMsg_Mini","UI/Com/" },
                { "panRule_Menu","UI/Com/" },
                { "panSysInfo","UI/Com/" },
                { "panSplashScreen","UI/Start/" },
                { "panUpdateCheck","UI/Update/" },
                { "panUpdateSelect","UI/Update/" },
                { "panUpdateStart","UI/Update/" },
                { "panLogin_Bg","UI/Login/" },
        };

        public static void Dispose()
        {
            // Clears only the reverse map; the window and path tables keep their entries.
            _panNames.Clear();
        }

        /// <summary>
        /// Stores the given dictionaries themselves and rebuilds _panNames from e; two entries
        /// sharing a panel name make Dictionary.Add throw ArgumentException.
        /// </summary>
        public static void Init(Dictionary<int, SWData> e, Dictionary<String, String> ps)
        {
            _windowDatas = e;
            _prefabPaths = ps;
            _panNames.Clear();
            foreach (var item in e)
            {
                _panNames.Add(item.Value._name, item.Key);
            }
        }

        public static String GetWindowCssName(int SW_id)
        {
            SWData _SWData = GetWindowData(SW_id);

            // Drops the first three characters and adds W in front. Example: panConfirm_Tip gives
            // WConfirm_Tip. For an unknown id GetWindowData returns null, and this throws
            // NullReferenceException.
            return "W" + _SWData._name.Substring(3);
        }

        public static string GetRootCssName()
        {
            // Example: an active scene named Login gives Root_Login.
            return "Root_" + SceneManager.GetActiveScene().name;
        }

        /// <summary>
        /// 根据panel的name获取ID
        /// </summary>
        /// <param name="panName"></param>
        /// <returns></returns>
        public static int GetWindowID_panName(String panName)
        {
            // Only windows from the configured table are found here; unknown names log an error
            // and return -1.
            if (!_panNames.ContainsKey(panName))
            {
                Debug.LogError("不存在panName：" + panName);
                return -1;
            }
            return _panNames[panName];
        }

        public static string GetPrefabPath(int id)
        {
            SWData _SWData = GetWindowData(id);
            if (_SWData == null)
            {
                return string.Empty;
            }
            else
            {
                return GetPrefabPath(_SWData._name);
            }

        }

        public static string GetPrefabPath(string name)
        {
            if (_prefabPaths0.ContainsKey(name))
            {
                var _p = _prefabPaths0[name];
                // Example: panLoading maps to UI/Com/ and gives UI/Com/panLoading; a value
                // containing '.' is returned as it stands, as a full path.
                if (_p.IndexOf('.') == -1)
                {
                    return _p + name;
                }
                else
                {
                    return _p;
                }
            }

            // A name found in neither table logs an error and returns an empty string.
            if (!_prefabPaths.ContainsKey(name))
            {
                Debug.LogError("未配置Prefab路径：" + name);
                return string.Empty;
            }
            var _path = _prefabPaths[name];
            if (_path.IndexOf('.') == -1)
            {
                return _path + name;
            }
            else
            {
                return _path;
            }

        }

        public static bool ExistPrefabPath(string name)
        {
            // Checks only the configured table, so a built-in panel such as panLoading reports
            // false unless it is also configured.
            return _prefabPaths.ContainsKey(name);
        }

        public static SWData GetWindowData(int id)
        {
            if (_windowDatas.ContainsKey(id))
            {
                return _windowDatas[id];
            }

            if (_windowDatas0.ContainsKey(id))
            {
                return _windowDatas0[id];
            }

            // An id missing from both tables logs an error and returns null, which
            // GetPrefabPath(int) turns into an empty string.
            Debug.LogError(String.Format("SW_Path 找不到或未生成：" + id));
            return null;
        }
    }
}
