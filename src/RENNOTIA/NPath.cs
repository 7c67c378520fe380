namespace RENNOTIA
{
    /// <summary>
    /// 数据文件路径
    /// </summary>
    public class NPath
    {
        /// <summary>
        /// 公共文本表
        /// </summary>
        public static string GetTxtPath_public()
        {
            return "txt/public.bytes";
        }
    }
}
