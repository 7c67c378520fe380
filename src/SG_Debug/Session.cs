/*
 * Holds the latest payload stream for each command ID, filled by OnCmd, and the account name set
 * on account login.
 */
using System.Collections.Generic;
using Aio;

namespace SG_Debug
{
    /// <summary>
    /// 收到的会话数据，按命令ID保存
    /// </summary>
    public class Session
    {
        public static Dictionary<int, OctetsStream> _data = new Dictionary<int, OctetsStream>();
        public static string _account;
    }
}
