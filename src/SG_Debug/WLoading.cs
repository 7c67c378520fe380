/*
 * Wraps a loading window; when the window is created, it sets the label named _lblDes under the
 * window to the text for key cg@loading.
 */
using RENNOTIA;
using SYSALIN;

namespace SG_Debug
{
    /// <summary>
    /// 加载界面
    /// </summary>
    public class WLoading
    {
        SBaseWindow _w;

        public static WLoading NewClass(SBaseWindow w)
        {
            return new WLoading { _w = w };
        }

        public void OnWindow_Create()
        {
            new UI_Lbl0(_w._t, "_lblDes").SetTextByKey("cg@loading");
        }
    }
}
