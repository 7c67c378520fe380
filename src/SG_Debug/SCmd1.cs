/*
 * Sends each outgoing command through Server.Send_I, passing the command ID and an OctetsStream
 * with the arguments marshalled in parameter order. Login, loading and purchase commands take
 * their IDs from SEvent0 groups; the others use the constants here. GetData uses the session ID
 * itself as the command ID, with an empty body.
 */
using System.Collections.Generic;
using Aio;
using RENNOTIA;

namespace SG_Debug
{
    /// <summary>
    /// 发往服务器的命令：命令ID为协议类型，参数依次写入协议体
    /// </summary>
    public class SCmd1
    {
        public const int E_KeyExchange = 100;
        public const int E_UserHeartBeat = 1101;
        public const int E_LastMsg_user = 1102;
        public const int E_AreaHeartBeat = 1201;
        public const int E_LastMsg_area = 1202;
        public const int E_GetVoiceMsg = 2401;

        /// <summary>
        /// Writes the count first and then each ID, so an empty list sends only a size of zero; for
        /// example, [3, 7] becomes size 2, then 3, then 7.
        /// </summary>
        static OctetsStream Ids(List<int> ids)
        {
            var os = new OctetsStream().MarshalSize(ids.Count);
            foreach (var id in ids)
                os.Marshal(id);
            return os;
        }

        public static void AreaLogin(string accountName, string random, string serverId)
        {
            // Field order must match what the server reads: account name, random value, then
            // server ID.
            Server.Send_I(SEvent0.Player.E_AreaLogin, new OctetsStream().Marshal(accountName).Marshal(random).Marshal(serverId));
        }

        public static void Loading(List<int> ids)
        {
            Server.Send_I(SEvent0.Other.E_Loading, Ids(ids));
        }

        /// <summary>
        /// Heartbeats carry an empty body, so only the command ID matters.
        /// </summary>
        public static void AreaHeartBeat()
        {
            Server.Send_I(E_AreaHeartBeat, new OctetsStream());
        }

        public static void LastMsg_area(List<int> ids)
        {
            Server.Send_I(E_LastMsg_area, Ids(ids));
        }

        /// <summary>
        /// Parameters are written exactly in signature order, so reordering them here changes the
        /// wire layout.
        /// </summary>
        public static void PlatLogin(int platId, string sdk, string app, string sid, string sess, string imei)
        {
            Server.Send_I(SEvent0.Account.E_PlatLogin, new OctetsStream().Marshal(platId).Marshal(sdk).Marshal(app).Marshal(sid).Marshal(sess).Marshal(imei));
        }

        public static void YiJIELogin(int platId, string sdk, string app, string uin, string sess, string imei)
        {
            Server.Send_I(SEvent0.Account.E_YiJIELogin, new OctetsStream().Marshal(platId).Marshal(sdk).Marshal(app).Marshal(uin).Marshal(sess).Marshal(imei));
        }

        public static void UserHeartBeat()
        {
            Server.Send_I(E_UserHeartBeat, new OctetsStream());
        }

        public static void LastMsg_user(List<int> ids)
        {
            Server.Send_I(E_LastMsg_user, Ids(ids));
        }

        /// <summary>
        /// Unlike PlatLogin, the account ID is written before the platform ID.
        /// </summary>
        public static void QQLogin(string accountId, int platId, string imei)
        {
            Server.Send_I(SEvent0.Account.E_QQLogin, new OctetsStream().Marshal(accountId).Marshal(platId).Marshal(imei));
        }

        public static void Recharge_Plat(string gameOrder, string orderId, int id)
        {
            Server.Send_I(SEvent0.Vip.E_Recharge_Plat, new OctetsStream().Marshal(gameOrder).Marshal(orderId).Marshal(id));
        }

        public static void GetVoiceMsg(string uuid)
        {
            Server.Send_I(E_GetVoiceMsg, new OctetsStream().Marshal(uuid));
        }

        /// <summary>
        /// 请求一个会话的数据，回复的命令ID与会话ID相同
        /// </summary>
        public static void GetData(int sessionID)
        {
            Server.Send_I(sessionID, new OctetsStream());
        }

        /// <summary>
        /// The nonce is written as a single byte-array field.
        /// </summary>
        public static void KeyExchange(byte[] nonce)
        {
            Server.Send_I(E_KeyExchange, new OctetsStream().Marshal(nonce));
        }
    }
}
