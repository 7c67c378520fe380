/*
 * Tracks whether the game-server connection is up and keeps one login action to replay on every
 * OnConnected. OnAbort clears the flag and raises S_CloseConnect with no command attached.
 */
using Aio;
using RENNOTIA;
using SYSALIN;
using UnityEngine;

namespace SG_Debug
{
    /// <summary>
    /// 与游戏服务器的连接状态：断开时发 S_CloseConnect 事件，每次连接后执行登录
    /// </summary>
    public class NetCallback : ICallback
    {
        System.Action _onConnected;
        bool _connected;

        /// <summary>
        /// 每次连接后执行（重连后重新登录），已连接时立即执行一次
        /// </summary>
        public void RunConnected(System.Action ac)
        {
            // Only one action is kept, so a later call replaces the earlier one.
            _onConnected = ac;
            if (_connected)
                ac();
        }

        public void OnConnecting()
        {
        }

        public void OnConnected()
        {
            Debug.Log("[SG] 已连接服务器");
            _connected = true;
            if (_onConnected != null)
                _onConnected();
        }

        public void OnAbort()
        {
            _connected = false;
            GEventM.I.RunEvent(SEvent0.S_CloseConnect, null);
        }
    }
}
