/*
 * Loads a Texture2D into _dataU, either from Resources or by decoding a WWW download.
 */
using System;
using UnityEngine;

namespace SYSALIN
{
    public class NL_Item_Texture:NL_Item
    {
        protected override System.Collections.IEnumerator Load_Resources()
        {
            try
            {
                // A missing texture gives null rather than an exception, so EndLoad still runs.
                _d._dataU = Resources.Load<Texture2D>(_d._fullPath_sys);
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
                www = new WWW(_d._fullPath_www);
            }
            catch (Exception ex)
            {
                EndLoad_OnError(ex.Message);
                yield break;
            }
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                EndLoad_OnError(www.error);
                www.Dispose();
                yield break;
            }
            // The texture is taken before Dispose, so it stays after the request is released.
            _d._dataU = www.texture;
            www.Dispose();
            EndLoad();
        }
    }
}
