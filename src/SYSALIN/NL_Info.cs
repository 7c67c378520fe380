/*
 * Describes one resource to load and, in Init, works out where it comes from. Init sorts _path
 * into a disk path, an http address, a Resources path or a bundle file. For bundle files it picks
 * the downloaded copy under persistent data or the packaged copy under StreamingAssets, and fills
 * in both the WWW form and the file-system form of the full path. CheckEn then retypes files with
 * a name prefix. Loader items read these fields, fill _dataO or _dataU and call the callbacks, and
 * Clear resets every field so the object can be reused.
 */
using System;
using UnityEngine;

namespace SYSALIN
{
    /// <summary>
    /// 所有资源的加载监控类
    /// 加载器必须上第一句    _event._eventID = EventID._onDLNRes;
    /// 
    /// 加载器依赖解决类
    /// NRes.Load     加载中上报
    /// NRes.LoadEnd  加载完成上报
    /// </summary>
    public class NL_Info
    {
        public string _path;
        public string _fullPath_www;
        public string _fullPath_sys;
        public NResType _type;
        public NResPathType _pathType;
        public bool _fileNoExist;
        public object _dataO;
        public UnityEngine.Object _dataU;
        public Action<NL_Info> _onEnd;
        public Action<NL_Info> _onLoadItemEnd;
        public void Clear()
        {
            _path = null;
            _fullPath_www = null;
            _fullPath_sys = null;
            _type = NResType.None;
            _pathType = NResPathType.None;
            _fileNoExist = false;
            _dataO = null;
            _dataU = null;
            _onEnd = null;
            _onLoadItemEnd = null;
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        public bool Init()
        {
            // NDir is initialised first because its directory strings are used below.
            NDir.Init();
            //首先看是不是绝对路径
            
            if (_path.IndexOf(':') != -1)
            {//绝对磁盘路径
                if (_path.IndexOf(':') == 1)
                {
                    _fullPath_sys = _path;
                    _pathType = NResPathType.PC;
                    return true;
                }
                if (_path.ToLower().StartsWith("http"))
                {
                    _fullPath_www = _path;
                    _fullPath_sys = _fullPath_www;
                    _pathType = NResPathType.Http;
                    return true;
                }
            }
            //这些情况都在 Resources
            if (_path.IndexOf('.') == -1)
            {
                // A path with no dot, such as "ui/panel", is used unchanged as a Resources path.
                _fullPath_sys = _path;
                _pathType = NResPathType.Resources;
                return true;
            }
            //无扩展名的直接求
            //一定是独立包的情况
            //开始组合目录
            string ext = GetAB_Ext();
            //全部转成小写
            string compStr = _path;
            // Only names ending in ".ab" are lowercased: "UI/Main.ab" becomes "ui/main.ab", while
            // "code/Logic.dll" keeps its case.
            if(compStr.EndsWith(".ab"))
            {
                compStr = compStr.ToLower();
            }
            //如果是下载 处理逻辑,(不在下载 跳过)
            if (_pathType == NResPathType.Auto || _pathType == NResPathType.PersistentDataPath)
            {
                // 先取出下载路径下的AB名,看是否存在 没有就到后面取包内的
                _fullPath_www = string.Format("{0}{1}{2}", NDir.WWW_persistentDataPath, compStr, ext);
                // The persistent data copy wins when the file exists. Otherwise Auto falls back to
                // StreamingAssets, while a forced PersistentDataPath makes Init return false.
                _fullPath_sys = string.Format("{0}{1}{2}", NDir.Sys_persistentDataPath, compStr, ext);
                if (System.IO.File.Exists(_fullPath_sys))
                {
                    _pathType = NResPathType.PersistentDataPath;
                    CheckEn();
                    return true;
                }
                if (_pathType == NResPathType.PersistentDataPath)
                {//强制下载时解决不存在 异常
                    return false;
                }
            }
            //包内的路径,
            _fullPath_www = string.Format("{0}{1}{2}", NDir.WWW_StreamingAssets, compStr, ext);
            _fullPath_sys = string.Format("{0}{1}{2}", NDir.Sys_StreamingAssets, compStr, ext);
            //ios Window 下调用 System.IO.File 会有异常 待查
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.WindowsPlayer:
                    // Only Windows platforms check for the file. A missing StreamingAssets file
                    // falls back to NRes._PathAB; if that file is missing too, _fileNoExist is set
                    // and the error is logged, but Init still returns true.
                    if (!System.IO.File.Exists(_fullPath_sys))
                    {//编辑器下是从 这里来的

                        _fullPath_www = string.Format("{0}{1}{2}", NRes._PathAB, compStr, ext);
                        _fullPath_sys = _fullPath_www;
                        //不存在时再从路径中走一遍
                        if (!System.IO.File.Exists(_fullPath_sys))
                        {
                            _fileNoExist = true;//文件不存在,清除任务
                            Debug.LogError("文件不存在：" + _fullPath_sys);
                        }
                    }
                    break;
            }
            // Every path that reaches this point is marked StreamingAssets, including the Windows
            // fallback.
            _pathType = NResPathType.StreamingAssets;
            CheckEn();
            return true;
        }
        /// <summary>
        /// 检查自加装的文件
        /// </summary>
        private void CheckEn()
        {//对加密文件解密
            // Tests the file name after the last '/'; when there is no '/', LastIndexOf gives -1
            // and the whole path is used.
            int i = _fullPath_sys.LastIndexOf('/');
            string n = _fullPath_sys.Substring(i + 1);
            // "__Cache" is tested before the bare "__" prefix because it would match that too. So
            // "__CacheCfg.ab" becomes En_Text, "__hero.ab" becomes En_GameObject, and other names
            // keep their type.
            if (n.IndexOf("UX__") == 0)
            {

                _type = NResType.En_Text;
            }
            else if (n.IndexOf("__Cache") == 0)
            {
                _type = NResType.En_Text;
            }
            else if (n.IndexOf("__") == 0)
            {
                _type = NResType.En_GameObject;
            }
        }
        /// <summary>
        /// 取出 独立包名或本地独立包文件加规则
        /// </summary>
        /// <returns></returns>
        public string GetAB_Ext()
        {
            switch (_type)
            {
                case NResType.Text:
                    break;
                case NResType.Bytes:
                    // Only Bytes resources whose path contains ".dll" or ".pdb" get ".bytes"
                    // appended, so "code/Logic.dll" resolves to "code/Logic.dll.bytes"; every
                    // other case adds nothing.
                    if (_path.IndexOf(".dll") != -1 || _path.IndexOf(".pdb") != -1)
                    {
                        return ".bytes";
                    }
                    return string.Empty;
                case NResType.GameObject:
                    break;
                case NResType.AudioClip:
                    break;
                case NResType.AnimationClip:
                    break;
                case NResType.Material:
                    break;
            }
            return string.Empty;
        }
    }
}
