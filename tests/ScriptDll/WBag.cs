using SYSALIN;

namespace SG_Debug
{
    /// <summary>Test data: a window script that needs a data session and an extra prefab before it opens, and ends its close animation at once.</summary>
    public class WBag
    {
        public SBaseWindow _w;
        public int _created;

        public static WBag NewClass(SBaseWindow w)
        {
            w._sSession.Add(3001);
            w._prefabPaths.Add("UI/Com/panLoading");
            return new WBag { _w = w };
        }

        public void OnWindow_Create() { _created++; }

        public void OnWindow_AniCloseInit0(System.Action end) { end(); }
    }
}
