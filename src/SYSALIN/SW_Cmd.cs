/*
 * Tracks one window command, opening when _cmdType is 1 and closing when it is 0, for the window
 * with _id. The ...CmdAdd methods raise the UI mask and count each raise; ...CmdStart only logs.
 * EndAll_Open and EndAll_Close finish the window's state, then End removes the command from
 * SUI.I._swCmding, runs _onEnd and closes the mask as many times as it was raised, before the
 * window's OnWindow_CmdAllEnd is called.
 */
using System;
using System.Collections.Generic;
using Origami;
using UnityEngine;

namespace SYSALIN
{
    public class SW_CmdArg
    {
        /// <summary>
        /// Defaults: EmRoot -1 and no wait for the open animation.
        /// </summary>
        public int EmRoot = -1;
        public bool WaitAniPlay_Open = false;
    }

    public class SW_Cmd
    {
        public int _id;
        public int _cmdType; //1打开 0关闭
        public Action _onEnd;

        public SW_CmdArg Arg;

        private SWData _xd;

        public int _maskN;

        public bool IsOpen()
        {
            return _cmdType == 1;
        }

        /// <summary>
        /// Close gives Closed; open gives Open_WaitAni only when Arg asks to wait for the
        /// animation, otherwise Opened.
        /// </summary>
        public WindowState GetWindowState()
        {
            if (_cmdType == 0)
            {
                return WindowState.Closed;
            }
            if(null!=Arg && Arg.WaitAniPlay_Open){
                return WindowState.Open_WaitAni;
            }
            return WindowState.Opened;
        }

        /// <summary>
        /// Loaded on first access; a null result is fetched again on the next access.
        /// </summary>
        public SWData XD
        {
            get
            {
                if (null == _xd)
                {
                    _xd = SW_Path0.GetWindowData(_id);
                }
                return _xd;
            }
        }

        public string GetWindowName()
        {
            if (XD == null)
            {
                return string.Empty;
            }
            return XD._name;
        }

        public void OpenCmdAdd()
        {
            if (SUI.I != null)
            {
                SUI.I.F_MaskOpen ();
                // Counts masks raised by this command so End can close each one.
                _maskN++;
            }
        }

        public void OpenCmdStart()
        {
            Debug.LogFormat("【打开窗口开始】" + GetWindowName());
        }

        void OpenCmdEnd(SBaseWindow w)
        {
            // Registers the window once; an existing entry for the id is kept.
            if (!SUI.I._allWindows.ContainsKey(_id))
            {
                SUI.I._allWindows.Add(_id, w);
            }
        }

        public void CloseCmdAdd()
        {
            if (SUI.I != null)
            {
                SUI.I.F_MaskOpen ();
                _maskN++;
            }
        }

        public void CloseCmdStart()
        {
            Debug.LogFormat("【关闭窗口开始】" + GetWindowName());
        }

        /// <summary>
        /// Hides the window, moves it under Root_Temp and marks it Closed.
        /// </summary>
        void CloseCmdEnd(SBaseWindow w)
        {
            w._g.SetActive(false);
            NGameObj.AddChild_Pos0(Origami.UIRoot.I.Root_Temp, w._t);
            w._windowState = WindowState.Closed;
        }

        void End()
        {
            if(SUI.I!=null){
                SUI.I._swCmding.Remove(_id);
            }
            if(_onEnd!=null){
                _onEnd();
            }
            if(SUI.I!=null){
                // Two CmdAdd calls leave _maskN at 2, giving two F_MaskClose calls back to 0.
                while (_maskN > 0)
                {
                    SUI.I.F_MaskClose ();
                    _maskN--;
                }
            }
        }

        public void EndAll_Open(SBaseWindow w)
        {
            OpenCmdEnd(w);
            // A window waiting on its open animation does not get OnWindow_ShowEnd here.
            if (w.IsWaitAniPlay_Open())
            {
                w._windowState = WindowState.Open_WaitAni;
                Debug.LogFormat("【打开窗口结束】等待Open动画： " + GetWindowName());
            }
            else
            {
                w._windowState = WindowState.Opened;
                w.OnWindow_ShowEnd();
                Debug.LogFormat("【打开窗口结束】" + GetWindowName());
            }
            End();
            // Called after End, so _onEnd and the mask release have already run.
            w.OnWindow_CmdAllEnd(true);
        }
        public void EndAll_Close(SBaseWindow w)
        {
            // With no window, only the log and End run.
            if (w != null)
            {
                CloseCmdEnd(w);
                w.OnWindow_CloseEnd();
            }
            Debug.LogFormat("【关闭窗口结束】" + GetWindowName());
            End();
            if (w != null){
                w.OnWindow_CmdAllEnd(false);
            }
        }
    }
}
