namespace RENNOTIA
{
    /// <summary>
    /// 配置
    /// </summary>
    public class NConfig
    {
        /// <summary>
        /// 0 不加载脚本，1 原生加载脚本程序集，2 ILRuntime
        /// </summary>
        public static int _codeModel = 0;
        /// <summary>
        /// 0 单位数据为散文件，其它为AB包
        /// </summary>
        public static int AB_Unit = 0;
        public static SYSALIN.CsVer _ver;
        public static string _channel = string.Empty;
        /// <summary>
        /// 更新服务器信息地址
        /// </summary>
        public static string ServerUrl = "http://127.0.0.1:8080/serverInfo.txt";
        /// <summary>
        /// 游戏服务器
        /// </summary>
        public static string ServerHost = "127.0.0.1";
        public static int ServerPort = 9000;
    }
}
