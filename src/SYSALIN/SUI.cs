/*
 * Manages UI windows through a command queue. ShowWindow and CloseWindow only append an SW_Cmd to
 * _swCmds; each frame, Update moves commands into _swCmding, one per window id, and runs them as
 * coroutines. Those coroutines either reuse a window from _allWindows or load, instantiate and
 * prepare a new one under Root_Temp. State queries consult the newest queued command, then the
 * running one, then the window itself. Batch helpers wrap several commands in a shared countdown
 * and the mask handlers, and DestroyOnScence drops destroyable windows along with all pending
 * work.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RENNOTIA;
using UnityEngine;

namespace SYSALIN
{
    public class SUI : SBaseUI
    {
        /// <summary>
        /// Live windows keyed by SW id; GetWindow and the state queries read it, and
        /// DestroyOnScence removes the destroyable entries.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, SBaseWindow> _allWindows =
            new System.Collections.Generic.Dictionary<int, SBaseWindow>();

        /// <summary>
        /// Lock flags by window id. A key stays after unlocking with its value set to false, and
        /// CloseOtherWindows skips locked windows.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, bool> _lockIDs =
            new System.Collections.Generic.Dictionary<int, bool>();

        /// <summary>
        /// Commands waiting to start, in the order they were issued.
        /// </summary>
        public System.Collections.Generic.List<SW_Cmd> _swCmds = new System.Collections.Generic.List<SW_Cmd>();

        /// <summary>
        /// Holds at most one running command per window id. In this class, entries leave it only
        /// through the Clear in DestroyOnScence, and while an id is present that window's later
        /// commands wait in _swCmds.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, SW_Cmd> _swCmding =
            new System.Collections.Generic.Dictionary<int, SW_Cmd>();

        [HideInInspector]
        public static SUI I;

        /// <summary>
        /// Only clears the static reference; the component itself is not destroyed here.
        /// </summary>
        public static void Dispose()
        {
            I = null;
        }

        /*------------------------------ windows event ---------------------------------*/
        public System.Action F_MaskOpen;

        /// <summary>
        /// The batch methods invoke F_MaskOpen and F_MaskClose without a null check, so both
        /// handlers must be assigned before ShowWindows, CloseWindows or the AniPlay methods run
        /// with a non-empty id list.
        /// </summary>
        public System.Action F_MaskClose;

        public System.Action F_LoadNet_Add;

        public System.Action F_LoadNet_Rmv;

        public System.Action F_LoadNet_Clear;

        /// <summary>
        /// The static LoadNet wrappers do nothing when no SUI instance exists or the matching
        /// handler is unset.
        /// </summary>
        public static void LoadNet_Add()
        {
            if (I != null)
                if (I.F_LoadNet_Add != null)
                    I.F_LoadNet_Add();
        }

        public static void LoadNet_Rmv()
        {
            if (I != null)
                if (I.F_LoadNet_Rmv != null)
                    I.F_LoadNet_Rmv();
        }

        public static void LoadNet_Clear()
        {
            if (I != null)
                if (I.F_LoadNet_Clear != null)
                    I.F_LoadNet_Clear();
        }

        /*---------------------------------lock window------------------------*/
        public bool IsLock(int id)
        {
            bool tmp;
            // Unknown ids count as unlocked.
            if (_lockIDs.TryGetValue(id, out tmp))
            {
                return tmp;
            }

            return false;
        }

        public void AddLockID(int id)
        {
            bool tmp;
            // Adds the key or overwrites it, so locking twice is harmless and a single RmvLockID
            // undoes it.
            if (_lockIDs.TryGetValue(id, out tmp))
            {
                _lockIDs[id] = true;
            }
            else
            {
                _lockIDs.Add(id, true);
            }
        }

        public void RmvLockID(int id)
        {
            bool tmp;
            if (_lockIDs.TryGetValue(id, out tmp))
            {
                _lockIDs[id] = false;
            }
        }

        public SW_Cmd GetLastCmd(int SW_id)
        {
            SW_Cmd swCmd;
            // Queued commands are searched newest first so the most recent intent wins. The
            // running command is used only when nothing is queued for the id.
            for (var i = _swCmds.Count - 1; i >= 0; i--)
            {
                swCmd = _swCmds[i];
                if (swCmd._id == SW_id)
                {
                    return swCmd;
                }
            }

            if (_swCmding.TryGetValue(SW_id, out swCmd))
            {
                return swCmd;
            }

            return null;
        }

        public System.Collections.Generic.Dictionary<int, WindowState> GetAllWindowState()
        {
            var allWindowState = new System.Collections.Generic.Dictionary<int, WindowState>();
            SW_Cmd cmd;
            WindowState tmp;
            // Sources are read in priority order: newest queued command, then running commands,
            // then the windows themselves. The TryGetValue skip keeps the first state found for
            // each id.
            for (int i = _swCmds.Count - 1; i >= 0; i--)
            {
                cmd = _swCmds[i];
                if (allWindowState.TryGetValue(cmd._id, out tmp))
                {
                    continue;
                }

                allWindowState.Add(cmd._id, cmd.GetWindowState());
            }

            foreach (var wCmd in _swCmding)
            {
                cmd = wCmd.Value;
                if (allWindowState.TryGetValue(cmd._id, out tmp))
                {
                    continue;
                }

                allWindowState.Add(cmd._id, cmd.GetWindowState());
            }

            SBaseWindow win;
            foreach (var wk in _allWindows)
            {
                win = wk.Value;
                if (allWindowState.TryGetValue(win.SW_ID, out tmp))
                {
                    continue;
                }

                allWindowState.Add(win.SW_ID, win._windowState);
            }

            return allWindowState;
        }
        /*-----------------------------check-window-state-----------------------*/

        public void Update()
        {
            if (_swCmds.Count > 0)
            {
                // RemoveAt plus i-- keeps the loop on the next element after a removal. A command
                // for a window that already has one running stays queued. For example, a show and
                // a close for id 5 in one frame start the show now and the close on a later frame,
                // once 5 leaves _swCmding.
                for (int i = 0; i < _swCmds.Count; i++)
                {
                    var cmd = _swCmds[i];
                    if (_swCmding.ContainsKey(cmd._id))
                    {
                        continue;
                    }

                    _swCmding.Add(cmd._id, cmd);
                    _swCmds.RemoveAt(i);
                    i--;
                    // ShowWindow sets _cmdType 1 and CloseWindow sets 0.
                    if (cmd._cmdType == 1)
                    {
                        StartCoroutine(ShowWindow0(cmd));
                    }
                    else
                    {
                        StartCoroutine(CloseWindow0(cmd));
                    }
                }
            }
        }

        public void DestroyOnScence()
        {
            // Destroyable windows are collected first because removing from _allWindows inside the
            // foreach would invalidate the enumeration.
            var destroyList = new List<SBaseWindow>();
            foreach (var wK in _allWindows)
            {
                if (wK.Value._canDestroy)
                {
                    destroyList.Add(wK.Value);
                }
            }

            for (var i = 0; i < destroyList.Count; i++)
            {
                var win = destroyList[i];
                _allWindows.Remove(win.SW_ID);
                if (win.IsVisible)
                    win.StopAllCoroutines();
                GameObject.DestroyImmediate(win._g);
            }

            _swCmding.Clear();
            _swCmds.Clear();
            // Walked backwards because DestroyImmediate detaches the child at once and shifts the
            // later indices. Children without an SBaseWindow are always destroyed; windows are
            // destroyed only when _canDestroy is set.
            for (var i = Origami.UIRoot.I.Root_Temp.childCount - 1; i >= 0; i--)
            {
                Transform item = Origami.UIRoot.I.Root_Temp.GetChild(i);
                SBaseWindow win = item.GetComponent<SBaseWindow>();
                if (win != null)
                {
                    if (win._canDestroy)
                    {
                        win.StopAllCoroutines();
                        GameObject.DestroyImmediate(item.gameObject);
                    }

                    continue;
                }
                GameObject.DestroyImmediate(item.gameObject);
            }

            // Stops coroutines started on this component, which include the ShowWindow0 and
            // CloseWindow0 runs and the window Show coroutines launched from them.
            StopAllCoroutines();
            SDataLoader.Dispose();
        }

        /*-----------------------------windows---------------------------------*/
        public static void Init()
        {
            I = NApp.I._g.AddComponent<SUI>();
            NApp.I.InitEnd_One();
        }

        public bool IsOpen(int SW_id)
        {
            SW_Cmd cmd = GetLastCmd(SW_id);
            // A pending or running command decides the answer before the window's own _isShow, so
            // a window with a queued close already reports closed.
            if (cmd != null) return cmd.IsOpen();
            SBaseWindow win;
            if (_allWindows.TryGetValue(SW_id, out win)) return win._isShow;
            return false;
        }

        public bool IsClose(int SW_id)
        {
            return !IsOpen(SW_id);
        }

        public bool IsOpened(int SW_id)
        {
            SW_Cmd cmd = GetLastCmd(SW_id);
            // Any queued or running command for the id means the window is in transition, so both
            // IsOpened and IsClosed return false. An id with no command and no window counts as
            // closed.
            if (cmd != null) return false;
            SBaseWindow win;
            if (_allWindows.TryGetValue(SW_id, out win)) return win._windowState == WindowState.Opened;
            return false;
        }

        public bool IsClosed(int SW_id)
        {
            SW_Cmd cmd = GetLastCmd(SW_id);
            if (cmd != null) return false;
            SBaseWindow win;
            if (_allWindows.TryGetValue(SW_id, out win)) return win._windowState == WindowState.Closed;
            return true;
        }

        /*--------------------------show-window--------------------------*/
        public void ShowWindow(int SW_id, int emRoot, Action onEnd = null)
        {
            // emRoot travels in a new SW_CmdArg, whereas the overload without it passes a null
            // arg.
            var arg = new SW_CmdArg
            {
                EmRoot = emRoot
            };
            ShowWindow(SW_id, arg, onEnd);
        }

        public void ShowWindow(int SW_id, Action onEnd = null)
        {
            ShowWindow(SW_id, null, onEnd);
        }

        public void ShowWindow(int SW_id, SW_CmdArg arg, Action onEnd = null)
        {
            SW_Cmd cmd = new SW_Cmd
            {
                _id = SW_id,
                _cmdType = 1,
                _onEnd = onEnd,
                Arg = arg
            };
            // Nothing is shown yet; the command starts on a later Update.
            cmd.OpenCmdAdd();
            _swCmds.Add(cmd);
        }

        private IEnumerator ShowWindow0(SW_Cmd cmd)
        {
            // A window that already exists is reused. If it is shown, the command finishes at
            // once; if hidden, it is reactivated and its Show coroutine runs on this component.
            cmd.OpenCmdStart();
            SBaseWindow w = GetWindow(cmd._id);
            if (w != null)
            {
                if (w._isShow)
                {
                    cmd.EndAll_Open(w);
                    yield break;
                }

                w._g.SetActive(true);
                StartCoroutine(w.Show(cmd));
                yield break;
            }

            // Otherwise the prefab loads asynchronously and the coroutine itself ends here; the
            // rest happens in the load callback.
            NRes.Load_Window(cmd._id, e1 =>
            {
                var e = GameObject.Instantiate(e1);
                // Instantiate appends "(Clone)" to the name, so it is stripped to keep the
                // prefab's name.
                e.name = e.name.Replace("(Clone)", string.Empty);
                w = AddComWindowCss(e);
                w.SW_ID = cmd._id;
                NGameObj.AddChild_Pos0(Origami.UIRoot.I.Root_Temp, e.transform);
                if (!e.activeSelf) e.SetActive(true);
                // OnWindow_SetData runs before the dependency lists are counted, and
                // OnWindow_Create plus Show wait until the counter has been handed every load.
                w.OnWindow_SetData();
                Action wFun = () =>
                {
                    w.OnWindow_Create();
                    StartCoroutine(w.Show(cmd));
                };
                // Each prefab load adds 1 and the data loader adds the whole session count once
                // when it finishes, so the increments sum to wTotalNum. Example: 2 prefabs and 3
                // sessions give a total of 5 from 1 + 1 + 3. With nothing to load, wFun runs
                // directly.
                var wTotalNum = (w._prefabPaths.Count) + (w._sSession.Count);
                if (wTotalNum == 0)
                {
                    wFun();
                    return;
                }

                GCounter wCounter = new GCounter(wTotalNum, wFun);
                if (w._prefabPaths.Count > 0)
                {
                    for (var i = 0; i < w._prefabPaths.Count; i++)
                    {
                        var p1 = w._prefabPaths[i];
                        NRes.Load_RItem(p1, u =>
                        {
                            w.Loaded_Prfab(p1, u);
                            wCounter.Add(1);
                        });
                    }
                }

                if (w._sSession.Count > 0)
                {
                    var sloader = new SDataLoader();
                    sloader.Add(w._sSession);
                    sloader.Start(() => { wCounter.Add(w._sSession.Count); });
                }
            });
        }

        /*--------------------------close-window--------------------------*/
        public void CloseWindow(int SW_id, Action onEnd = null)
        {
            SW_Cmd cmd = new SW_Cmd
            {
                _id = SW_id,
                _cmdType = 0,
                _onEnd = onEnd
            };
            cmd.CloseCmdAdd();
            _swCmds.Add(cmd);
        }

        private IEnumerator CloseWindow0(SW_Cmd cmd)
        {
            cmd.CloseCmdStart();
            // A missing window, or one already Closed, completes the command immediately, with w
            // possibly null. Otherwise the command is handed to Close0.
            SBaseWindow w = GetWindow(cmd._id);
            if (w == null)
            {
                cmd.EndAll_Close(w);
                yield break;
            }

            if (w._windowState == WindowState.Closed)
            {
                cmd.EndAll_Close(w);
                yield break;
            }
            w.Close0(cmd);
        }

        /*------------------------other--------------------------------*/
        public SBaseWindow GetWindow(int id)
        {
            if (_allWindows.ContainsKey(id))
            {
                return _allWindows[id];
            }

            return null;
        }

        private SBaseWindow AddComWindowCss(GameObject e)
        {
            // NApp.IsDebug selects the debug window component.
            if (NApp.IsDebug)
                return e.AddComponent<SYSALIN.SComWindow_Debug>();
            return e.AddComponent<SYSALIN.SComWindow>();
        }

        public void ShowWindows(params int[] SW_ids)
        {
            ShowWindows(null, null, SW_ids);
        }

        public void ShowWindows(Action onEnd, params int[] SW_ids)
        {
            ShowWindows(onEnd, null, SW_ids);
        }

        public void ShowWindows(Action onEnd, SW_CmdArg arg, params int[] SW_ids)
        {
            // needNum is captured by every callback and counts down once per finished window. The
            // last callback calls onEnd and then closes the mask opened once for the whole batch.
            // An empty id list calls onEnd at once without touching the mask.
            var needNum = SW_ids.Length;
            if (needNum == 0)
            {
                if (onEnd != null) onEnd();
                return;
            }

            F_MaskOpen();
            for (var i = 0; i < SW_ids.Length; i++)
            {
                ShowWindow(SW_ids[i], arg, () =>
                {
                    needNum--;
                    if (needNum == 0)
                    {
                        if (onEnd != null) onEnd();
                        F_MaskClose();
                    }
                });
            }
        }

        public void ShowWindows_NoAniPlay(Action onEnd, params int[] SW_ids)
        {
            // The same arg object, with WaitAniPlay_Open set, is shared by every window in the
            // batch. AniPlay_Window is the later step that plays the open animation for such
            // windows.
            var arg = new SW_CmdArg
            {
                WaitAniPlay_Open = true
            };
            ShowWindows(onEnd, arg, SW_ids);
        }

        /// <summary>
        /// 前提窗口已经打开,动画未播放
        /// </summary>
        /// <param name="onEnd"></param>
        /// <param name="SW_ids"></param>
        public void AniPlay_Window(Action onEnd, params int[] SW_ids)
        {
            var needNum = SW_ids.Length;
            if (needNum == 0)
            {
                if (onEnd != null) onEnd();
                return;
            }

            F_MaskOpen();
            for (var i = 0; i < SW_ids.Length; i++)
            {
                var win = GetWindow(SW_ids[i]);
                // Missing windows, and windows already shown with their animation played, count as
                // done immediately.
                if (win == null || ((win._isShow) && (win.IsAniPlayed)))
                {
                    needNum--;
                    if (needNum == 0)
                    {
                        if (onEnd != null) onEnd();
                        F_MaskClose();
                    }

                    continue;
                }

                win.CmdArg = null;
                if (win.CmdArg != null && win.CmdArg.WaitAniPlay_Open)
                {
                    win.CmdArg.WaitAniPlay_Open = false;
                }

                win.OnWindow_AniShow(() =>
                {
                    // Only a window still waiting in Open_WaitAni is promoted to Opened here,
                    // which also fires its show-end and command-end hooks.
                    if (win._windowState == WindowState.Open_WaitAni)
                    {
                        win._windowState = WindowState.Opened;
                        win.OnWindow_ShowEnd();
                        win.OnWindow_CmdAllEnd(true);
                    }
                    Debug.LogFormat("【打开窗口结束】Open动画结束： " + win.GetWindowName());
                    needNum--;
                    if (needNum == 0)
                    {
                        if (onEnd != null) onEnd();
                        F_MaskClose();
                    }
                });
            }
        }

        public void AniPlay_Window_Force(Action onEnd, params int[] SW_ids)
        {
            var needNum = SW_ids.Length;
            if (needNum == 0)
            {
                if (onEnd != null) onEnd();
                return;
            }

            F_MaskOpen();
            for (var i = 0; i < SW_ids.Length; i++)
            {
                // Unlike AniPlay_Window, this replays the animation for every existing window
                // whatever its state, and it changes no window state.
                var win = GetWindow(SW_ids[i]);
                if (win == null)
                {
                    needNum--;
                    if (needNum == 0)
                    {
                        if (onEnd != null) onEnd();
                        F_MaskClose();
                    }

                    continue;
                }

                win.CmdArg = null;
                win.OnWindow_AniShow(() =>
                {
                    needNum--;
                    if (needNum == 0)
                    {
                        if (onEnd != null) onEnd();
                        F_MaskClose();
                    }
                });
            }
        }

        //在成功建立打开窗口后：  关闭其他窗口（除了当前打开窗口和锁定窗口）
        public void ShowWindows_CloseOtherWithBg(Action onEnd, int SW_closeBg, params int[] SW_openIDs)
        {
            // The steps run in order: open the targets without their animation, then close every
            // other unlocked window except the targets and SW_closeBg. Next, SW_closeBg is closed
            // if positive, and only then do the targets' open animations play. The mask opened
            // here closes once the other windows have closed, while AniPlay_Window holds its own
            // mask for the animations.
            F_MaskOpen();
            I.ShowWindows_NoAniPlay(() =>
            {
                CloseOtherWindows(() =>
                    {
                        if (SW_closeBg > 0)
                        {
                            I.CloseWindow(SW_closeBg, () => { I.AniPlay_Window(onEnd, SW_openIDs); });
                        }
                        else
                        {
                            I.AniPlay_Window(onEnd, SW_openIDs);
                        }

                        F_MaskClose();
                    },
                    SW_openIDs, SW_closeBg);
            }, SW_openIDs);
        }

        public void ShowWindows_CloseOther(Action onEnd, params int[] SW_openIDs)
        {
            ShowWindows_CloseOtherWithBg(onEnd, 0, SW_openIDs);
        }

        public void CloseOtherWindows(Action onEnd, int[] SW_ids, int SW_bg)
        {
            // The snapshot marks the kept ids and the background as Closed so the filter below
            // skips them along with windows that really are closed. Ids missing from the snapshot
            // are not added.
            var allWindowStateDic = GetAllWindowState();
            WindowState tmp;
            {
                for (int i = 0; i < SW_ids.Length; i++)
                {
                    var id = SW_ids[i];
                    if (allWindowStateDic.TryGetValue(id, out tmp))
                    {
                        allWindowStateDic[id] = WindowState.Closed;
                    }
                }
            }
            if (SW_bg > 0 && allWindowStateDic.TryGetValue(SW_bg, out tmp))
            {
                allWindowStateDic[SW_bg] = WindowState.Closed;
            }

            System.Collections.Generic.List<int> tmpSWs = new System.Collections.Generic.List<int>();
            foreach (var swK in allWindowStateDic)
            {
                if (swK.Value == WindowState.Closed) continue;
                // This sweep never closes locked windows.
                if (IsLock(swK.Key)) continue;
                tmpSWs.Add(swK.Key);
            }

            CloseWindows(onEnd, tmpSWs.ToArray());
        }

        public void CloseWindows(params int[] SW_ids)
        {
            CloseWindows(null, SW_ids);
        }

        public void CloseWindows(Action onEnd, params int[] SW_ids)
        {
            // Uses the same countdown and single mask as ShowWindows, applied to close commands.
            var needNum = SW_ids.Length;
            if (needNum == 0)
            {
                if (onEnd != null) onEnd();
                return;
            }

            F_MaskOpen();
            for (var i = 0; i < SW_ids.Length; i++)
            {
                CloseWindow(SW_ids[i], () =>
                {
                    needNum--;
                    if (needNum == 0)
                    {
                        if (onEnd != null) onEnd();
                        F_MaskClose();
                    }
                });
            }
        }
    }
}
