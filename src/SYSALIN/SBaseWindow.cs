/*
 * Base window component driven by SW_Cmd commands. Show is an iterator to be stepped, as by a
 * Unity coroutine: it stores the command's argument, puts the object under a UIRoot layer as its
 * last child, activates it, runs OnWindow_GetData and OnWindow_Refresh, waits for the
 * open-animation callback, then calls EndAll_Open. Close0 runs the close animation and calls
 * EndAll_Close once. Unity's Update, OnEnable, OnDisable and OnDestroy messages are passed to
 * virtual OnWindow_* hooks for subclasses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SYSALIN
{
    public enum WindowState
    {
        Closed,
        Opened,
        Open_WaitAni,
    }

    /// <summary>
    /// 窗口基类：由 SUI 打开、关闭，生命周期转给 OnWindow_* 钩子
    /// </summary>
    public class SBaseWindow : SBaseUI
    {
        public int SW_ID { get; set; }
        public string CssName { get; set; }
        public WindowState _windowState = WindowState.Closed;
        /// <summary>
        /// 切换场景时销毁
        /// </summary>
        public bool _canDestroy = true;
        public bool _isShow;
        public bool IsAniPlayed { get; private set; }
        public SW_CmdArg CmdArg { get; set; }
        /// <summary>
        /// 打开前要加载的预制体，及已加载的
        /// </summary>
        public List<string> _prefabPaths = new List<string>();
        public Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
        /// <summary>
        /// 打开前要取得的数据会话
        /// </summary>
        public List<int> _sSession = new List<int>();

        /// <summary>
        /// Follows activeInHierarchy, so it is false while any parent layer is inactive, even with
        /// _isShow true.
        /// </summary>
        public bool IsVisible
        {
            get { return _g.activeInHierarchy; }
        }

        /// <summary>
        /// Loading a path again replaces the earlier object.
        /// </summary>
        public void Loaded_Prfab(string path, GameObject res)
        {
            _prefabs[path] = res;
        }

        public bool IsWaitAniPlay_Open()
        {
            // False whenever CmdArg is null, for example before the first Show.
            return CmdArg != null && CmdArg.WaitAniPlay_Open;
        }

        public string GetWindowName()
        {
            var d = SW_Path0.GetWindowData(SW_ID);
            // An unknown SW_ID gives an empty string, not null.
            return d == null ? string.Empty : d._name;
        }

        /// <summary>
        /// 根节点层：EmRoot 为 UIRoot 层的序号，未设置时在 Root_Main0
        /// </summary>
        Transform GetRoot()
        {
            var r = Origami.UIRoot.I;
            // The 21 layers are indexed 0 to 20 in this order. EmRoot 4 gives Root_Main0, 11 gives
            // Root_Top0 and 20 gives Root_Mask. A null CmdArg, a negative value, or 21 and above
            // fall back to Root_Main0. Reordering this array renumbers every layer.
            Transform[] roots = { r.Root_Base0, r.Root_Base1, r.Root_Base2, r.Root_Base3, r.Root_Main0, r.Root_Main1, r.Root_Main2, r.Root_Main3,
                r.Root_Main4, r.Root_Main5, r.Root_Main6, r.Root_Top0, r.Root_Top1, r.Root_Top2, r.Root_Top3, r.Root_Top4, r.Root_Top5,
                r.Root_Load, r.Root_Tip, r.Root_Net, r.Root_Mask };
            int n = CmdArg == null ? -1 : CmdArg.EmRoot;
            return n >= 0 && n < roots.Length ? roots[n] : r.Root_Main0;
        }

        public IEnumerator Show(SW_Cmd cmd)
        {
            CmdArg = cmd.Arg;
            _isShow = true;
            NGameObj.AddChild_Pos0(GetRoot(), _t);
            // As the last sibling, the window comes after the others already in that layer, so
            // UGUI draws it on top.
            _t.SetAsLastSibling();
            // Activating before the hooks lets OnEnable, and so OnWindow_Enable, run ahead of
            // OnWindow_GetData and OnWindow_Refresh when the layer is active.
            _g.SetActive(true);
            OnWindow_GetData();
            OnWindow_Refresh();
            if (!IsWaitAniPlay_Open())
            {
                bool end = false;
                OnWindow_AniShow(() => end = true);
                // Waits one frame at a time until the hook calls its callback. The base hook calls
                // it at once, so no frame passes. A hook that never calls it leaves the open
                // unfinished.
                while (!end)
                    yield return null;
            }
            cmd.EndAll_Open(this);
        }

        public void Close0(SW_Cmd cmd)
        {
            // Close0 neither deactivates nor reparents the window.
            _isShow = false;
            bool ended = false;
            // 窗口脚本也会调用此回调，关闭只结束一次
            OnWindow_AniClose(() =>
            {
                if (ended)
                    return;
                ended = true;
                IsAniPlayed = false;
                cmd.EndAll_Close(this);
            });
        }

        public virtual void OnWindow_SetData() { }
        public virtual void OnWindow_GetData() { }
        public virtual void OnWindow_Refresh() { }

        /// <summary>
        /// 打开动画，结束时调用 e
        /// </summary>
        public virtual void OnWindow_AniShow(Action e)
        {
            IsAniPlayed = true;
            e();
        }

        public virtual void OnWindow_AniClose(Action e)
        {
            e();
        }

        public virtual void OnWindow_ShowEnd() { }
        public virtual void OnWindow_CloseEnd() { }
        public virtual void OnWindow_CmdAllEnd(bool isOpen) { }
        public virtual void OnWindow_Create() { }
        public virtual void OnWindow_Update() { }
        public virtual void OnWindow_Enable() { }
        public virtual void OnWindow_Disable() { }
        public virtual void OnWindow_Destroy() { }

        void Update()
        {
            OnWindow_Update();
        }

        void OnEnable()
        {
            OnWindow_Enable();
        }

        void OnDisable()
        {
            OnWindow_Disable();
        }

        void OnDestroy()
        {
            OnWindow_Destroy();
        }
    }
}
