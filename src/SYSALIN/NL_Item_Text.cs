using System;
using UnityEngine;

namespace SYSALIN
{
    public class NL_Item_Text : NL_Item
    {
        protected override System.Collections.IEnumerator Load_Resources()
        {
            try{
            TextAsset v = Resources.Load<TextAsset>(_d._fullPath_sys);
            // A missing asset makes v null, so this line throws and the load ends through the
            // error path.
            _d._dataO = v.text;
            // The string stays in _dataO after the asset is released.
            Resources.UnloadAsset(v);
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
            {
                WWW www = null;
                try
                {
                    www = new WWW(_d._fullPath_www);
                }
                catch (Exception e)
                {
                    EndLoad_OnError(e.Message);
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
                // The text is copied out before the request is disposed.
                _d._dataO = www.text;
                www.Dispose();
            }
            EndLoad();
        }
    }
}
