/*
 * Bridges Unity to methods on the current Android activity, reached through
 * UnityPlayer.currentActivity, and adds helpers for resolving server addresses. Init must run
 * first: it stores Unity's device identifier in IMEI, looks up the activity and then asks the
 * activity for its own IMEI value. Every RunApi variant calls a named activity method; Run, RunN
 * and RunS send a command name plus a JSON form of an optional BSON document.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using MongoDB.Bson;
using UnityEngine;

namespace RENNOTIA
{
    public class GameSDKImp
    {
        /// <summary>
        /// Starts as Unity's device identifier and is replaced by the activity's GetIMEI result
        /// when that call succeeds.
        /// </summary>
        public static string IMEI = string.Empty;

        public static AndroidJavaClass _javaClass;
        /// <summary>
        /// 获取Activity的对象。
        /// </summary>
        public static AndroidJavaObject _javaObj;

        enum ADDRESSFAM
        {
            IPv4,
            IPv6
        }

        public static void Init()
        {
            IMEI = SystemInfo.deviceUniqueIdentifier;
            InitJava();
        }

        private static void InitJava()
        {
            _javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            _javaObj = _javaClass.GetStatic<AndroidJavaObject>("currentActivity");
            GetIMEI();
        }

        public static void GetIMEI()
        {
            try
            {
                IMEI = RunApi_string("GetIMEI");
            }
            catch (Exception e)
            {
                // If the Java call throws, the error is logged and IMEI keeps the value set in
                // Init.
                Debug.LogError(e.ToString());
            }
            Debug.Log("IMEI:" + IMEI);
        }

        public static void RunApi(string apiName, params object[] args)
        {
            // _javaObj is null until InitJava runs, so every bridge method depends on Init having
            // been called.
            _javaObj.Call(apiName, args);
        }
        public static string RunApi_string(string apiName, params object[] args)
        {
            return _javaObj.Call<string>(apiName, args);
        }
        public static int RunApi_int(string apiName, params object[] args)
        {
            return _javaObj.Call<int>(apiName, args);
        }

        public static void Run(string cmd, MongoDB.Bson.BsonDocument e)
        {
            string n = string.Empty;
            if (e != null)
            {
                // A null document sends an empty string instead of JSON, so the Java side always
                // receives two string arguments.
                n = e.ToJson();
            }
            RunApi("Run", cmd, n);
        }

        public static int RunN(string cmd, MongoDB.Bson.BsonDocument e)
        {
            string n = string.Empty;
            if (e != null)
            {
                n = e.ToJson();
            }
            return RunApi_int("RunN", cmd, n);
        }

        public static string RunS(string cmd, MongoDB.Bson.BsonDocument e)
        {
            string n = string.Empty;
            if (e != null)
            {
                n = e.ToJson();
            }
            return RunApi_string("RunS", cmd, n);
        }
        public static int CopyText(string e)
        {
            return RunApi_int("copyTextToClipboard", e);
        }
        public static string GetCopyText()
        {
            return RunApi_string("getTextFromClipboard");
        }

        public static void ShowToast(string e)
        {
            RunApi("ShowToast", e);
        }

        public static void HideBottomMenu()
        {
            RunApi("HideBottomMenu");
        }
        public static void ClickHome()
        {
            RunApi("ClickHome");
        }

        public static void OpenUrl(string e)
        {
            RunApi("OpenUrl", e);
        }

        static string GetIPv6(string host)
        {
            // Builds host&&ipv4; GetIPType splits this on && and reads the second part as the
            // address type.
            string mOut = host + "&&ipv4";

            return mOut;
        }


        static void GetIPType(string serverIp, out string newServerIp, out AddressFamily IPType)
        {
            IPType = AddressFamily.InterNetwork;
            newServerIp = serverIp;
            try
            {
                string ipv6 = GetIPv6(serverIp);
                if (!string.IsNullOrEmpty(ipv6))
                {
                    // For "example.net&&ipv4" the split gives ["example.net", "ipv4"]; only a
                    // second part exactly "ipv6" replaces the address and switches the family to
                    // InterNetworkV6, otherwise the input and InterNetwork stand.
                    string[] strArray = Regex.Split(ipv6, "&&");
                    if (strArray != null && strArray.Length >= 2)
                    {
                        string type = strArray[1];
                        if (type == "ipv6")
                        {
                            newServerIp = strArray[0];
                            IPType = AddressFamily.InterNetworkV6;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("GetIPv6 error: {0}", ex.Message);
            }
        }

        static string GetIPAddress(string hostName, ADDRESSFAM AF)
        {
            // Returns null when IPv6 is asked for but the OS lacks it, or when no host is given; a
            // failed lookup instead returns an empty string.
            if (AF == ADDRESSFAM.IPv6 && !Socket.OSSupportsIPv6)
            {
                return null;
            }

            if (string.IsNullOrEmpty(hostName))
            {
                return null;
            }

            IPHostEntry host;
            string IPAddr = string.Empty;
            try
            {
                host = Dns.GetHostEntry(hostName);
                // Each matching address overwrites the previous one, so the last address of the
                // requested family in AddressList is returned.
                foreach (IPAddress ip in host.AddressList)
                {
                    if (AF == ADDRESSFAM.IPv4)
                    {
                        if (ip.AddressFamily == AddressFamily.InterNetwork)
                        {
                            IPAddr = ip.ToString();
                        }
                    }
                    else if (AF == ADDRESSFAM.IPv6)
                    {
                        if (ip.AddressFamily == AddressFamily.InterNetworkV6)
                        {
                            IPAddr = ip.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("GetIPAddress error: {0}", ex.Message);
            }
            return IPAddr;
        }


        private static bool IsIPAddress(string data)
        {
            // Looks for four dot-separated groups of one to three digits anywhere in the string,
            // bounded by word breaks.
            Match match = new Regex(@"\b\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}\b").Match(data);
            return match.Success;
        }

        /// <summary>
        /// 检查IP地址
        /// </summary>
        public static void CheckIPAddress(ref String server, ref AddressFamily addressFamily)
        {
            // The first resolved address replaces server, and addressFamily is set to its family.
            IPAddress[] serverAddr = Dns.GetHostAddresses(server);
            // On an empty result the unresolved name is shown to the user and server and
            // addressFamily stay unchanged.
            if (serverAddr == null || serverAddr.Length == 0)
            {
                OManager0.Confirm.Check("无法解析地址：" + server);
                return;
            }
            server = serverAddr[0].ToString();
            addressFamily = serverAddr[0].AddressFamily;

            Debug.LogFormat("Connecting to {0}, protocol {1}", server, addressFamily);
        }

        public static string IPv4To6(IPAddress[] address,string ip)
        {
            string IPAdress = string.Empty;
            // The prefix is the text before the first "::" of the first resolved address, and only
            // when that address is IPv6; otherwise it stays empty.
            if (address[0].AddressFamily == AddressFamily.InterNetworkV6)
            {
                string[] strs = address[0].ToString().Split(new string[] { "::" }, StringSplitOptions.RemoveEmptyEntries);
                IPAdress = strs[0];
            }

            string result = string.Empty;

            int[] tmp = new int[4];
            string[] ips = ip.Split('.');
            for (int i = 0; i < 4; i++)
            {
                // The ip argument must have at least four dot-separated decimal parts; int.Parse
                // throws on anything else.
                tmp[i] = int.Parse(ips[i]);
            }

            result = IPAdress + "::" + tmp[0].ToString("x8").Substring(tmp[0].ToString("x8").Length - 2) + tmp[1].ToString("x8").Substring(tmp[1].ToString("x8").Length - 2)
                + ":" + tmp[2].ToString("x8").Substring(tmp[2].ToString("x8").Length - 2) + tmp[3].ToString("x8").Substring(tmp[3].ToString("x8").Length - 2);

            return result;
        }
    }
}
