/*
 * The three connection-state notifications, which ICallbackAdapter forwards to script methods.
 */
namespace Aio
{
    /// <summary>
    /// 连接状态回调
    /// </summary>
    public interface ICallback
    {
        void OnConnecting();
        void OnConnected();
        void OnAbort();
    }
}
