/*
 * Fixed window ids; SW_Path0 uses them as keys, and its _windowDatas0 maps each one to a panel
 * name.
 */
namespace RENNOTIA
{
    public class SW0
    {
        public const int Msg_Mini = 685692;
        public const int Confirm_Check = 1970294;
        public const int Confirm_Net = 1394120;
        public const int Confirm_Tip = 1398218;
        public const int SysInfo = 539450;
        public const int UpdateCheck = 1388460;
        public const int UpdateSelect = 1689143;
        public const int UpdateStart = 1415909;
        public const int Login_Bg = 696936;
    }
}
