/*
 * Runs the startup update check as a single window. Awake reads the local version from verID.txt,
 * downloads the server info and hands it to NUpdate, and then LoadEnd compares the local and
 * server versions. Depending on the result it finishes at once, asks the player to install a new
 * package, or downloads one or two compressed verData.bytes lists. ToUpdate then either opens the
 * update selection window or ends the check through CheckEnd. A failed request shows a tip whose
 * confirm button retries the same request, and the flow waits until that retry succeeds.
 */
using SYSALIN;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace RENNOTIA
{
    public class NWUpdateCheck : SBaseUI
    {
        public static NWUpdateCheck I;
        public UI_Lbl0 _lblDes;

        public static void Dispose()
        {
            if (I != null)
            {
                GameObject.Destroy(I._g);
                I = null;
            }
        }

        public static void Show()
        {
            if (I != null)
            {
                I._g.SetActive(true);
                return;
            }

            NRes.Load_Window(SW0.UpdateCheck, (GameObject e) => {
                e = UnityEngine.Object.Instantiate(e);
                e.name = e.name.Replace("(Clone)", string.Empty);
                I = e.AddComponent<NWUpdateCheck>();

                {
                    NGameObj.AddChild_Pos0(Origami.UIRoot.I.Root_Main0, e.transform);

                    if (e.activeSelf == false)
                    {
                        e.SetActive(true);
                    }
                }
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
        /// The check starts as soon as the component is added inside Show's load callback, so
        /// showing the window begins the whole process.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            this._lblDes = new UI_Lbl0(this._t.Find("_lblDes"));
            Check();
        }

        void Check()
        {
            NRes.Load_Text("verID.txt", (string e) => {
                // Must be set before GetServerInfo completes, because LoadEnd reads NConfig._ver
                // as the local version.
                NConfig._ver = new CsVer(e.Trim());

                StartCoroutine(GetServerInfo(LoadEnd));
            });
        }

        /// <summary>
        /// Marks one startup step as done in NApp, then destroys the selection window, the progress
        /// window and this window.
        /// </summary>
        public void CheckEnd()
        {
            NApp.I.InitEnd_One();

            NWUpdateSelect.Dispose();
            NWUpdateStart.Dispose();
            Dispose();
        }

        /// <summary>
        /// Runs after the version lists have been added. If the normal update still has content to
        /// load, this window hides and the selection window opens; otherwise the check ends.
        /// </summary>
        void ToUpdate()
        {
            NUpdate._data.GetUpdateDatas(() => {

                NUpdate.Init_UpdateNormal();

                if (NUpdate._updateNormal.NeedLoad())
                {
                    Close();
                    NWUpdateSelect.Show();
                }else
                {
                    CheckEnd();
                }

            });
        }

        // ===================================
        #region 服务器对比
        void LoadEnd()
        {
            CsVer _cur = NConfig._ver;
            CsVer _update = NUpdate._data._updateVer;
            // 有些项目全局更新数据是带在完整包里的
            if (NUpdate.IsUpdatePart())
            {
                Update_Ver();
                return;
            }
            if (_cur._ver == _update._ver)
            {
                CheckEnd();
                return;
            }
            // A different _v1 cannot be handled by an in-game update. The tip's confirm opens the
            // new package URL, and CheckEnd is never reached on this path.
            if (_cur._v1 != _update._v1)
            {
                string str = OManager0.Text.GetByKey("cg@58");

                OManager0.Confirm.Tip(str, () => {
                    Application.OpenURL(NUpdate._data.GetNewApkUrl());
                }, false);
                return;
            }
            if (_cur._verB != _update._verB)
            {
                // 提示是否退出游戏 部分更新 还是重启游戏
                NUpdate._isStartUpdatePart = true;
            }

            // update
            if (_cur._verB != _update._verB && _update.IsVer0 == false)
            {
                Update_1();
            }
            else
            {
                if (_cur._n3 > _update._n3)
                {
					Update_1 ();
				}
				else 
                {
                    Update_0();
                }
            }
        }

        /// <summary>
        /// 完整包更新数据
        /// </summary>
        void Update_Ver()
        {
            CsVer _update = NUpdate._data._updateVer;
            if (_update.IsVer0)
            {
                Update_0();
            }
            else
            {
                Update_1();
            }
        }
        
        // getInfo -> getInfo
        void Update_1()
        {
            CsVer _update = NUpdate._data._updateVer;
            string url = NUpdate._data.GetDownloadUrl(_update.GetVer0() + "/verData.bytes");
            StartCoroutine(GetUpdateInfo(url, (byte[] e0) => {

                e0 = SYSALIN.Tool.ZlibCompress.DecompressBytes(e0);
                string str = Encoding.ASCII.GetString(e0);

                NUpdate._data.AddDataItem_Up(str, _update.GetVer0());

                string url1 = NUpdate._data.GetDownloadUrl(_update._ver + "/verData.bytes");

                StartCoroutine(GetUpdateInfo(url1, (byte[] e1) => {
                    e1 = SYSALIN.Tool.ZlibCompress.DecompressBytes(e1);
                    string str1 = Encoding.ASCII.GetString(e1);

                    NUpdate._data.AddDataItem_Up(str1, _update._ver);

                    ToUpdate();
                }));
            }));
        }

        // getInfo -> update
        void Update_0()
        {
            CsVer _update = NUpdate._data._updateVer;
            string url = NUpdate._data.GetDownloadUrl(_update._ver + "/verData.bytes");
            StartCoroutine(GetUpdateInfo(url, (byte[] e1) => {
                e1 = SYSALIN.Tool.ZlibCompress.DecompressBytes(e1);
                string str = Encoding.ASCII.GetString(e1);

                NUpdate._data.AddDataItem_Up(str, _update._ver);

                ToUpdate();
            }));
        }

        /// <summary>
        /// 获取基础信息
        /// 有一次自动重试，没有必要就算了能复用的逻辑太少
        /// </summary>
        IEnumerator GetServerInfo(Action endFn)
        {
            // Uses the legacy WWW API. On error it logs, shows the "cg@24" tip and ends this run,
            // and the tip's confirm starts a fresh run with the same endFn.
            string url = NConfig.ServerUrl;
            WWW wr = new WWW(url);
            yield return wr;
            if (!string.IsNullOrEmpty(wr.error))
            {
                Debug.LogError(wr.error + "  =  " + url);
                string str = OManager0.Text.GetByKey("cg@24");
                
                OManager0.Confirm.Tip(str, () => {
                    StartCoroutine(GetServerInfo(endFn));
                }, false);

                wr.Dispose();
                yield break;
            }
            if (wr.isDone)
            {
                string text = wr.text;
                Debug.Log( text);
                NUpdate.Init(text);
            }
            wr.Dispose();
            endFn();
        }

        /// <summary>
        /// 保险有一次自动重试了，没有必要就算了，能复用的逻辑太少
        /// </summary>
        IEnumerator GetUpdateInfo(string url, Action<byte[]> endFn)
        {
            UnityWebRequest wr = UnityWebRequest.Get(url);
            // The request gives up after 5 seconds, which lands in the same error-and-retry
            // prompt.
            wr.timeout = 5;
            yield return wr.SendWebRequest();

            if (!string.IsNullOrEmpty(wr.error))
            {
                Debug.LogError(wr.error + "  =  " + url);
                string str = OManager0.Text.GetByKey("cg@24");
                
                OManager0.Confirm.Tip(str, () => {
                    StartCoroutine(GetUpdateInfo(url, endFn));
                }, false);

                wr.Dispose();
                yield break;
            }
            if (wr.isDone)
            {
                // The bytes are read before Dispose, which by default also disposes the download
                // handler.
                byte[] data = wr.downloadHandler.data;
                wr.Dispose();
                endFn(data);
                yield break;
            }

            wr.Dispose();
            // A request that ended without an error but is not done is restarted straight away,
            // with no prompt.
            StartCoroutine(GetUpdateInfo(url, endFn));
        }
        #endregion
    }
}
