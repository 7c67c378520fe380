/*
 * Loads a GameObject prefab into _dataU, either from Resources or from the main asset of a bundle
 * cached by version.
 */
using System;
using UnityEngine;

namespace SYSALIN
{
    public class NL_Item_GameObject : NL_Item
    {
        protected override System.Collections.IEnumerator Load_Resources()
        {
                _d._dataU = Resources.Load<GameObject>(_d._fullPath_sys);
            // Resources.Load returns null for a missing prefab, so this null test, not an
            // exception, sends the load to the error path with the path in the message.
            if(_d._dataU==null)
            {
                EndLoad_OnError("文件不存在："+_d._fullPath_sys);
                yield break;
            }
            EndLoad();
        }
        protected override System.Collections.IEnumerator Load_Com()
        {
            WWW www = null;
            try
            {
                // The cache is keyed by NRes._verID, so a new version number forces a fresh
                // download.
                www = WWW.LoadFromCacheOrDownload(_d._fullPath_www, NRes._verID);
            }
            catch (Exception ex)
            {
                EndLoad_OnError(ex.Message);
                yield break;
            }
            yield return www;
            if (www.assetBundle == null)
            {
                EndLoad_OnError(string.Empty);
                www.Dispose();
                yield break;
            }
            _d._dataU = www.assetBundle.mainAsset;//这里只取主体对象
            www.assetBundle.Unload(false);
            www.Dispose();
            EndLoad();
        }
    }
}
