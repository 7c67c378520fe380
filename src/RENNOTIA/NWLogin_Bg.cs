/*
 * Shows the login background window as a single shared instance. The first Show loads and
 * instantiates the window prefab, attaches this component and runs Init. Init reads a "key|image"
 * table from a label's text and loads config.txt, which is decompressed first when it starts with
 * "WBCG". It then picks the background from the skin name in the ini, or from the skin plus
 * channel, and streams that image in. Only after the image is set and one frame has ended is the
 * window parented under Root_Base0, activated and endFn called. Later Show calls just reactivate
 * the window and call endFn at once.
 */
using SYSALIN;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA
{
    public class NWLogin_Bg : SBaseUI
    {
        /// <summary>
        /// The single live instance, set when the first Show finishes loading and cleared by
        /// Dispose; Show and Close do nothing but reuse it while it exists.
        /// </summary>
        public static NWLogin_Bg I;
        public UI_Ico0 _icoBg;
        /// <summary>
        /// Set to true only after the background image has loaded and been sized.
        /// </summary>
        public bool IsInited = false;

        public static void Dispose()
        {
            if (I != null)
            {
                GameObject.Destroy(I._g);
                I = null;
            }
        }

        public static void Show(Action endFn)
        {
            // A window already exists, so it is shown again with no reload, and endFn runs at once
            // rather than after a frame.
            if (I != null)
            {
                I._g.SetActive(true);
                if (endFn != null)
                {
                    endFn();
                }
                return;
            }
            NRes.Load_Window(SW0.Login_Bg, (GameObject e) => {
                e = UnityEngine.Object.Instantiate(e);
                // Removes the "(Clone)" suffix that Instantiate adds, so the object keeps the
                // prefab's name.
                e.name = e.name.Replace("(Clone)", string.Empty);
                I = e.AddComponent<NWLogin_Bg>();

                I.Init(() => {
                    // Parenting and activation wait until Init has finished, so the window first
                    // appears with its background already in place.
                    NGameObj.AddChild_Pos0(Origami.UIRoot.I.Root_Base0, e.transform);
                    if (e.activeSelf == false)
                    {
                        e.SetActive(true);
                    }
                    if (endFn != null)
                    {
                        endFn();
                    }
                });
            });
        }

        public static void Close()
        {
            if (I != null)
            {
                I._g.SetActive(false);
            }
        }

        /// <summary>
        /// Left empty on purpose: AddComponent calls Awake at once, so base setup is moved into
        /// Init, which runs it before it looks up any child.
        /// </summary>
        public override void Awake()
        {
          
        }

        public void Init(Action endFn)
        {
            base.Awake();
            _icoBg = new UI_Ico0(_t.Find("_icoBg"));

            // Prefers the "_lblConfigNew" child as the table source and falls back to "_lblConfig"
            // when it is missing.
            Transform cfg = _icoBg._t.Find("_lblConfigNew");
            if (cfg == null)
            {
                cfg = _icoBg._t.Find("_lblConfig");
            }
            UI_Lbl0 lbl = new UI_Lbl0(cfg);

            // Default background, kept when no table line matches.
            string bgName = "Bg/LoginBg.jpg";
            // The label's text is used as data: one "key|imagePath" entry per line, with blank
            // lines skipped.
            string cfgTxt = lbl.Text;
            
            NRes.Load_Text("config.txt", (string e) => {
                // 解压
                if (e.StartsWith("WBCG"))
                {
                    int ss = 4;
                    if (Convert.ToInt32(e[0]) == 65279) {  ss = 5; }

                    string txt = ZString.Substring(e, ss, e.Length - 2);
                    // Content tagged "WBCG" is zlib data, and it is expanded before being parsed
                    // as ini text.
                    e = SYSALIN.Tool.ZlibCompress.DecompressStringSys(txt);
                }
                SYSALIN.IO.ZIniFile ini = new SYSALIN.IO.ZIniFile(string.Empty);
                ini.InitData( e);

                SYSALIN.IO.ZIniFile.IniNode nd = ini.Get("皮肤");
                // Stays empty when the ini has no 皮肤 section, so only table keys equal to the
                // channel alone can then match in the channel check.
                string skin = string.Empty;

                // [CG] 用皮肤加载
                if (nd != null)
                {
                    skin = nd.GetString("Name");
                }

                string[] raw = cfgTxt.Split('\n');
                for (int i = 0; i < raw.Length; i++)
                {
                    string str = raw[i].Trim();
                    if (string.IsNullOrEmpty(str)) {
                        continue;
                    }
                    string[] arr = str.Split('|');
                    // The first line that matches wins, and in each line the plain skin key is
                    // tested before the skin-plus-channel key. For example, with skin "A" and
                    // channel "X", a line "AX|Bg/x.jpg" selects Bg/x.jpg.
                    if (arr[0] == skin)
                    {
                        bgName = arr[1];
                        break;
                    }

                    // [CG] 用渠道加载
                    if (arr[0] == skin + NConfig._channel)
                    {
                        bgName = arr[1];
                        break;
                    }
                }

                _icoBg.SetImg_Stream(bgName, () => {
                    // Resizes the image to the texture's native size before the window is shown.
                    _icoBg.Snap();
                    IsInited = true;

                    StartCoroutine(LoadEnd(endFn));

                });

            });

        }
        /// <summary>
        /// Waits for the end of the current frame before calling endFn, so the new image has been
        /// drawn once.
        /// </summary>
        IEnumerator LoadEnd( Action endFn)
        {
            yield return new WaitForEndOfFrame();

            if (endFn != null)
            {
                endFn();
            }
        }
    }
}
