/*
 * Gathers static helpers. Confirm fills the dialog and message windows' static fields and calls
 * their Show. Text looks up strings in OText.DictStringData. AniCurve holds two curves that are
 * shared by the tweens that use them.
 */
using System;
using Origami;
using UnityEngine;

namespace RENNOTIA
{
    public class OManager0
    {
        public class Confirm
        {
            public static void Tip(string tip, Action acCheck = null, bool isShowClose = true)
            {
                // Fills the button label from the text table, then delegates.
                Tip(tip, Text.GetByKey("zzj@56"), acCheck, isShowClose);
            }

            public static void Tip(string tip, string checkDes, Action acCheck = null, bool isShowClose = true)
            {
                NWConfirm_Tip._tip = tip;
                NWConfirm_Tip._check = checkDes;
                // Assigned on every call, even when null, so a callback from an earlier notice
                // never carries over.
                NWConfirm_Tip._acCheck = acCheck;
                NWConfirm_Tip._showClose = isShowClose;
                NWConfirm_Tip.Show();
            }

            public static void Check(string tip, string okDes, string noDes, Action acOK = null, Action acNO = null)
            {
                NWConfirm_Check._tip = tip;
                NWConfirm_Check._acOK = acOK;
                NWConfirm_Check._acNO = acNO;
                NWConfirm_Check._okDes = okDes;
                NWConfirm_Check._noDes = noDes;
                NWConfirm_Check.Show();
            }

            /// <summary>
            /// The shorter Check overloads fill missing button labels from the text table, and all
            /// of them end in the five-argument overload.
            /// </summary>
            public static void Check(string tip, string okDes, Action acOK = null, Action acNO = null)
            {
                Check(tip, okDes, Text.GetByKey("zzj@74"), acOK, acNO);
            }

            public static void Check(string tip, Action acOK = null, Action acNO = null)
            {
                Check(tip, Text.GetByKey("zzj@56"), acOK, acNO);
            }

            public static void MsgByKey(string key, params object[] args)
            {
                // With no arguments the raw text is used, so literal braces in it are not parsed
                // as format items.
                if (args.Length == 0)
                {
                    Msg(Text.GetByKey(key));
                }
                else
                {
                    Msg(Text.GetByKey_Format(key, args));
                }
            }

            public static void Msg(string msg)
            {
                NWMsg_Mini._tip = msg;
                NWMsg_Mini.Show();
            }
        }

        public class Text
        {
            public static string GetByKey(string key)
            {
                if (OText.DictStringData.ContainsKey(key))
                {
                    return OText.DictStringData[key];
                }
                // A missing key logs an error and yields an empty string, so the caller shows
                // blank text rather than failing.
                Debug.LogError(string.Format("ID为 {0} 的文本不存在", key));
                return string.Empty;
            }

            public static string GetByKey_Format(string key, params object[] args)
            {
                if (OText.DictStringData.ContainsKey(key))
                {
                    // string.Format throws FormatException when the text refers to more arguments
                    // than were given, for example {1} with a single argument.
                    return string.Format(OText.DictStringData[key], args);
                }
                Debug.LogError(string.Format("ID为 {0} 的文本不存在", key));
                return string.Empty;
            }
        }

        public class AniCurve
        {
            public static AnimationCurve Type0 = new AnimationCurve(new Keyframe[2]
{
    new Keyframe(0.0f, 0.0f, 0.0f, 1f),
    new Keyframe(1f, 1f, 1f, 0.0f)
});
            /// <summary>
            /// Starts with slope 2 and arrives flat at 1, an ease-out; Type0 instead leaves with
            /// slope 1 and arrives with slope 1, a straight line.
            /// </summary>
            public static AnimationCurve Type1 = new AnimationCurve(new Keyframe[2]
{
    new Keyframe(0.0f, 0.0f, 2f, 2f),
    new Keyframe(1f, 1f, 0.0f, 0.0f)
});
        }
    }
}
