using Aio;
using RENNOTIA;
using SYSALIN;
using UnityEngine;

namespace SG_Debug
{
    /// <summary>
    /// 与游戏服务器的连接状态：断开时发 S_CloseConnect 事件
    /// </summary>
    public class NetCallback : ICallback
    {
        public void OnConnecting()
        {
        }

        public void OnConnected()
        {
            Debug.Log("[SG] 已连接服务器");
        }

        public void OnAbort()
        {
            GEventM.I.RunEvent(SEvent0.S_CloseConnect, null);
        }
    }
}
