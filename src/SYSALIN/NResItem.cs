/*
 * Base class for loader items. StartLoad stores the NL_Info and starts, on NRes_LoadM.I, the
 * coroutine that matches the path type. Subclasses fill _dataO or _dataU and finish with EndLoad
 * or EndLoad_OnError. EndLoad registers Unity objects with NRes, calls _onLoadItemEnd and hands
 * the item back to NRes_Load for reuse. NL_Item_AB loads whole asset bundles from files.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SYSALIN
{
    /// <summary>
    /// 加载文件用的item基类
    /// </summary>
    public class NL_Item
    {
        public NL_Info _d;
        /// <summary>
        /// 加载完毕直接调用
        /// </summary>
        protected void EndLoad()
        {
            switch (_d._type)
            {
                case NResType.None:
                    break;
                case NResType.Text:
                    break;
                case NResType.Bytes:
                    break;
                case NResType.AB:
                case NResType.GameObject:
                case NResType.AudioClip:
                case NResType.AnimationClip:
                case NResType.Texture:
                case NResType.Material:
                case NResType.ExternalBehaviorTree:
                    // This also runs on the error path, so whatever _dataU holds at that point,
                    // null included, is registered under _path.
                    NRes.AddRes(_d._path, _d._dataU);
                    break;
                case NResType.En_Text:
                    break;
                case NResType.En_GameObject:
                    break;
                case NResType.Scene:
                    break;
                default:
                    break;
            }
            // The callback must be set; it runs before Recycle, while _d still refers to this
            // load.
            _d._onLoadItemEnd(_d);
            Recycle();
        }
        /// <summary>
        /// 加载发现错误直接调用
        /// </summary>
        /// <param name="msg"></param>
        protected void EndLoad_OnError(string msg = "")
        {
            // An error is logged and then finishes the same way as a success, so _onLoadItemEnd
            // fires in both cases.
            LoadError(msg);
            EndLoad();
        }
        protected void LoadError(string msg)
        {
            Debug.LogError(string.Format("文件加载错误：{0}  {1}   \r\n{2}", _d._path, _d._fullPath_sys, msg));
        }
        //**启动加载
        public void StartLoad(NL_Info e)
        {
            _d = e;
            // Persistent, StreamingAssets and Http paths all share Load_Com. An unknown path type
            // only logs the path and starts nothing, so the item never calls back and is never
            // recycled.
            switch (_d._pathType)
            {
                case NResPathType.Resources://Resources
                    NRes_LoadM.I.StartCoroutine(Load_Resources());
                    break;
                case NResPathType.PC:
                    NRes_LoadM.I.StartCoroutine(Load_PC());
                    break;
                case NResPathType.StreamingAssets:
                case NResPathType.PersistentDataPath:
                    NRes_LoadM.I.StartCoroutine(Load_Com());//除了进入游戏时要释放文件，其它时间基本不用
                    break;
                case NResPathType.Http://http
                    NRes_LoadM.I.StartCoroutine(Load_Com());
                    break;
                default:
                    Debug.LogError(e._path);//当前没有此路径方式
                    break;
            }
        }
        /// <summary>
        /// 从Resource中加载
        /// </summary>
        /// <returns></returns>
        protected virtual System.Collections.IEnumerator Load_Resources()
        {
            // The base loaders finish without calling EndLoad, so a subclass that does not
            // override one of them never completes a load of that path type.
            yield break;
        }
        /// <summary>
        /// 从内存中加载数据
        /// </summary>
        /// <returns></returns>
        protected virtual System.Collections.IEnumerator Load_Com()
        {
            yield break;
        }
        protected virtual System.Collections.IEnumerator Load_PC()
        {
            yield break;
        }
        /// <summary>
        /// 回收队列
        /// </summary>
        protected void Recycle()
        {
            NRes_Load.RecycleItem(this);
        }
    }

    //unity5.5 编辑显示
    public class NL_Item_AB : NL_Item
    {
        protected override System.Collections.IEnumerator Load_Resources()
        {
            // Resources is not a source for whole bundles, so this loader always ends with an
            // empty error.
            EndLoad_OnError(string.Empty);
            yield break;
        }
        protected override System.Collections.IEnumerator Load_Com()
        {
            // Loads from the file-system form of the path, not the WWW form.
            AssetBundleCreateRequest www = AssetBundle.LoadFromFileAsync(_d._fullPath_sys);
            yield return www;
            if (www.assetBundle == null)
            {
                EndLoad_OnError(string.Empty);
                yield break;
            }
            // The bundle itself is kept loaded and stored, unlike the asset loaders, which unload
            // the bundle after taking one asset from it.
            _d._dataU = www.assetBundle;
            EndLoad();
        }
    }
}
