/*
 * Loads an AnimationClip from Resources, or from an asset bundle whose main asset is the clip, and
 * finishes through EndLoad or EndLoad_OnError.
 */
using System;
using UnityEngine;

namespace SYSALIN
{
    public class NL_Item_AnimationClip:NL_Item
    {
        protected override System.Collections.IEnumerator Load_Resources()
        {
            try
            {
                // A missing asset gives null rather than an exception, so the load still ends
                // through EndLoad with _dataU null.
                _d._dataU = Resources.Load<AnimationClip>(_d._fullPath_sys);
            }
            catch (Exception ex)
            {
                EndLoad_OnError(ex.Message);
                yield break;
            }
            EndLoad();
        }
        protected override System.Collections.IEnumerator Load_Com()
        {
            WWW www = null;
            try
            {
                // NRes._verID is the version key of Unity's bundle cache, so the cached download
                // is reused until that number changes.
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
            _d._dataU = www.assetBundle.mainAsset;
            // Unload(false) frees the bundle but keeps the clip already taken from it.
            www.assetBundle.Unload(false);
            www.Dispose();
            EndLoad();
        }
    }
}
