namespace SG_Debug
{
    /// <summary>
    /// 发往服务器的命令
    /// </summary>
    public class SCmd1
    {
    }
}
