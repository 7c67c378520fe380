using System;
using UnityEngine;
using System.Collections;


namespace SYSALIN
{
    public class NL_Item_AudioClip : NL_Item
    {
        public NL_Item_AudioClip()
        {
        }
        protected override System.Collections.IEnumerator Load_Resources()
        {
            try
            {
                // A missing clip loads as null without an error.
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
                www = new WWW(_d._fullPath_www);
            }
            catch (Exception ex)
            {
                EndLoad_OnError(ex.Message);
                yield break;
            }
            yield return www;
            // Both flags are true, so the clip is 3D and streamed.
            _d._dataU = www.GetAudioClip(true, true);
            www.Dispose();
            EndLoad();
        }
    }
}
