using System;
using UnityEngine;
using System.Collections;


namespace SYSALIN
{
    public class NL_Item_AudioClip : NL_Item
    {
        protected override System.Collections.IEnumerator Load_Resources()
        {
            try
            {
                // A missing asset gives null with no exception, so the load ends through EndLoad.
                _d._dataU = Resources.Load<AudioClip>(_d._fullPath_sys);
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
                // This is a plain WWW request rather than the versioned bundle cache, so the file
                // is fetched on every load.
                www = new WWW(_d._fullPath_www);
            }
            catch (Exception ex)
            {
                EndLoad_OnError(ex.Message);
                yield break;
            }
            yield return www;
            // A non-empty error text means the request failed; the message is logged and the
            // request is disposed before the load ends.
            if (!string.IsNullOrEmpty(www.error))
            {
                EndLoad_OnError(www.error);
                www.Dispose();
                yield break;
            }
            // The clip is 3D and not streamed, so it stays whole after the request is disposed.
            _d._dataU = www.GetAudioClip(true, false);
            www.Dispose();
            EndLoad();
        }
    }
}
