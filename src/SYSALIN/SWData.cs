/*
 * Holds a window's panel name for SW_Path0; its Dispose does nothing.
 */
namespace SYSALIN
{
    public class SWData
    {
        public string _name;

        public SWData(string name)
        {
            _name = name;
        }

        public static void Dispose()
        {
         
        }
    }
}
