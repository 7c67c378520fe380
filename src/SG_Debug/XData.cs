/*
 * Loads txt/code.bytes and initializes the return-code table from it. It then reports full
 * progress in one step and calls end.
 */
using System;
using Aio;
using RENNOTIA;
using SYSALIN;

namespace SG_Debug
{
    /// <summary>
    /// 游戏数据：返回码表（txt/code.bytes）
    /// </summary>
    public class XData
    {
        public static void Init(Action<float> progress, Action end)
        {
            NRes.Load_Bytes("txt/code.bytes", data =>
            {
                SCode.Init(new OctetsStream(Octets.Wrap(data)));
                progress(1f);
                end();
            });
        }
    }
}
