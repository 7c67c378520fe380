/*
 * Loads raw bytes into _dataO from a Resources TextAsset, a disk file, or a packaged or downloaded
 * file. The path type chooses the read method, and for the last case the platform chooses as well.
 */
using System;
using UnityEngine;

namespace SYSALIN
{
    public class NL_Item_Bytes : NL_Item
    {
        protected override System.Collections.IEnumerator Load_Resources()
        {
            try
            {
                // A missing asset returns null, so reading .bytes throws and the load ends through
                // the error path.
                TextAsset v = Resources.Load<TextAsset>(_d._fullPath_sys);
                _d._dataO = v.bytes;
                // The byte array stays in _dataO after the TextAsset is unloaded.
                Resources.UnloadAsset(v);
            }
            catch (Exception ex)
            {
                EndLoad_OnError(ex.Message);
                yield break;
            }
            EndLoad();
        }
        protected override System.Collections.IEnumerator Load_PC()
        {//文件解正常
            try
            {
                // The file is read synchronously through ZFile, so this coroutine finishes in the
                // same frame.
                _d._dataO = SYSALIN.IO.ZFile.GetFileBytes(_d._fullPath_sys);
            }
            catch (System.Exception e)
            {
                EndLoad_OnError(e.Message);
                yield break;
            }
            EndLoad();
            yield break;
        }
        protected override System.Collections.IEnumerator Load_Com()
        {
            switch (Application.platform)
            {
                // On macOS and iOS the file-system path is read directly with ZFile; every other
                // platform fetches the WWW form of the path.
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.IPhonePlayer:
                    try
                    {//文件解压缩
                        _d._dataO = SYSALIN.IO.ZFile.GetFileBytes(_d._fullPath_sys);
                    }
                    catch (System.Exception e)
                    {
                        EndLoad_OnError(e.Message);
                        yield break;
                    }
                    break;
                default://其它线程加载
                    WWW www = new WWW(_d._fullPath_www);
                    yield return www;
                    if (!string.IsNullOrEmpty(www.error))
                    {
                        EndLoad_OnError(www.error);
                        www.Dispose();
                        yield break;
                    }
                    // The bytes are taken before Dispose, so they stay after the request is
                    // released.
                    _d._dataO = www.bytes;
                    www.Dispose();
                    break;
            }
            EndLoad();
        }
    }
}
