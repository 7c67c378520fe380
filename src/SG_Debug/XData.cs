using System;

namespace SG_Debug
{
    /// <summary>
    /// 游戏数据
    /// </summary>
    public class XData
    {
        public static void Init(Action<float> progress, Action end)
        {
            progress(1f);
            end();
        }
    }
}
