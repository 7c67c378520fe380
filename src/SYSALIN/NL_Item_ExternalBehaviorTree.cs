/*
 * Loads a Behavior Designer external behavior tree into _dataU, either from Resources or from an
 * asset bundle fetched by URL.
 */
using System;
using UnityEngine;

namespace SYSALIN
{
    public class NL_Item_ExternalBehaviorTree : NL_Item
    {
        protected override System.Collections.IEnumerator Load_Resources()
        {
            try
            {
                // A missing asset gives null rather than an exception, so the load still ends
                // through EndLoad.
                _d._dataU = Resources.Load<BehaviorDesigner.Runtime.ExternalBehaviorTree>(_d._fullPath_sys);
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
                // This is a plain WWW request without the versioned cache used by the GameObject
                // and Material loaders.
                www = new WWW(_d._fullPath_www);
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
            // The asset is looked up by the short path inside the bundle.
            _d._dataU = www.assetBundle.LoadAsset<BehaviorDesigner.Runtime.ExternalBehaviorTree>(_d._path);
            // The bundle is unloaded with false, so the tree already loaded stays usable.
            www.assetBundle.Unload(false);
            www.Dispose();
            EndLoad();
        }
    }
}
