/*
 * Window whose hooks are forwarded to a script object. OnWindow_SetData reads CssName for SW_ID
 * from SW_Path0 and finds the type "SG_Debug." + CssName through NCodeM. It then creates the
 * object with that type's static NewClass, passing this window. The other hooks run their base
 * body, then the script method for that hook if the type has one.
 */
using System;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.TypeSystem;

namespace SYSALIN
{
    /// <summary>
    /// 发布模式的窗口：钩子转给脚本类 "SG_Debug." + CssName（经 SCL）
    /// </summary>
    public class SComWindow : SBaseWindow
    {
        IType _css;
        object _objCss;

        public override void OnWindow_SetData()
        {
            base.OnWindow_SetData();
            CssName = SW_Path0.GetWindowCssName(SW_ID);
            _css = NCodeM.GetCss_i("SG_Debug." + CssName);
            if (_css == null)
                return;
            _objCss = SCL.I.Run_Static(_css, "NewClass", 1, new object[] { this });
        }

        /// <summary>
        /// Does nothing until OnWindow_SetData has found the type. The method is asked of SCL by
        /// name and args.Length, so a script method with another parameter count is not run, and a
        /// missing one is skipped.
        /// </summary>
        void Run(string fn, params object[] args)
        {
            if (_css == null)
                return;
            IMethod m = SCL.I.GetRun(_css, fn, args.Length);
            if (m != null)
                SCL.I.Run(m, _objCss, args);
        }

        public override void OnWindow_GetData() { base.OnWindow_GetData(); Run("OnWindow_GetData"); }
        public override void OnWindow_Refresh() { base.OnWindow_Refresh(); Run("OnWindow_Refresh"); }
        public override void OnWindow_AniShow(Action e) { base.OnWindow_AniShow(e); Run("OnWindow_AniShowInit0", e); }
        /// <summary>
        /// The base body already calls e and the script receives e as well, so e may run twice;
        /// Close0 ignores the second call.
        /// </summary>
        public override void OnWindow_AniClose(Action e) { base.OnWindow_AniClose(e); Run("OnWindow_AniCloseInit0", e); }
        public override void OnWindow_ShowEnd() { base.OnWindow_ShowEnd(); Run("OnWindow_ShowEnd"); }
        public override void OnWindow_CloseEnd() { base.OnWindow_CloseEnd(); Run("OnWindow_CloseEnd"); }
        public override void OnWindow_CmdAllEnd(bool isOpen) { base.OnWindow_CmdAllEnd(isOpen); Run("OnWindow_CmdAllEnd", isOpen); }
        public override void OnWindow_Create() { base.OnWindow_Create(); Run("OnWindow_Create"); }
        public override void OnWindow_Update() { Run("OnWindow_Update"); }
        public override void OnWindow_Enable() { base.OnWindow_Enable(); Run("OnWindow_Enable"); }
        public override void OnWindow_Disable() { base.OnWindow_Disable(); Run("OnWindow_Disable"); }
        public override void OnWindow_Destroy() { base.OnWindow_Destroy(); Run("OnWindow_Destroy"); }
    }
}
