/*
 * Loads a Material into _dataU, either from Resources or from the main asset of a bundle cached
 * under NRes._verID.
 */
using System;
using UnityEngine;

namespace SYSALIN
{
    public class NL_Item_Material : NL_Item
    {
        protected override System.Collections.IEnumerator Load_Resources()
        {
            try
            {
                // A missing asset gives null with no exception, so the load ends normally with
                // _dataU null.
                _d._dataU = Resources.Load<Material>(_d._fullPath_sys);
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
            // Unloading with false frees the bundle while keeping the material already taken from
            // it.
            www.assetBundle.Unload(false);
            www.Dispose();
            EndLoad();
        }
    }
}
