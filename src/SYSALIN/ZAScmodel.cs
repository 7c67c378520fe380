namespace SYSALIN.Tool
{
    public class ZAScmodel
    {
        /// <summary>
        /// Passes the bytes through unchanged.
        /// </summary>
        public static byte[] Log3(byte[] data)
        {
            return data;
        }
    }
}
