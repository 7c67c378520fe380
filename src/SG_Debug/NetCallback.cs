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
        System.Action _onConnected;

        /// <summary>
        /// 已连接时立即执行，否则连接后执行
        /// </summary>
        public void RunConnected(System.Action ac)
        {
            if (Server.I.Connected)
                ac();
            else
                _onConnected = ac;
        }

        public void OnConnecting()
        {
        }

        public void OnConnected()
        {
            Debug.Log("[SG] 已连接服务器");
            var ac = _onConnected;
            _onConnected = null;
            if (ac != null)
                ac();
        }

        public void OnAbort()
        {
            GEventM.I.RunEvent(SEvent0.S_CloseConnect, null);
        }
    }
}
