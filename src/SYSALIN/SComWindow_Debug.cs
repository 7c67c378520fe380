/*
 * Runs a window whose behaviour lives in a separate class found by name at runtime, "SG_Debug."
 * followed by the window's CssName. OnWindow_SetData must run before the other hooks: it resolves
 * the type, creates an instance through its static NewClass, passing this window, and caches one
 * MethodInfo per hook. Each override then calls the base hook and invokes the cached method on
 * that instance if it was found. A hook the class does not declare stays null and is skipped.
 * OnWindow_Update forwards without calling the base.
 */
using ZEx;
using UnityEngine;
using System.Reflection;
using RENNOTIA;

namespace SYSALIN
{
    public class SComWindow_Debug : SBaseWindow
    {
        /// <summary>
        /// Class resolved by name in OnWindow_SetData; it supplies NewClass and the hook methods.
        /// </summary>
        public System.Type _cssType;
        /// <summary>
        /// Instance returned by NewClass, used as the target of every hook invocation.
        /// </summary>
        public object _objCss;

        MethodInfo _fn_Create;
        MethodInfo _fn_Update;
        MethodInfo _fn_OnEnable;
        MethodInfo _fn_OnDisable;
        MethodInfo _fn_OnDestroy;
        MethodInfo _fn_GetData;
        MethodInfo _fn_Refresh;
        MethodInfo _fn_Ani_Show;
        MethodInfo _fn_Ani_Close;
        MethodInfo _fn_ShowEnd;
        MethodInfo _fn_CloseEnd;
        MethodInfo _fn_CmdAllEnd;

        /// <summary>
        /// Base data is set first because the class name is derived from SW_ID.
        /// </summary>
        public override void OnWindow_SetData()
        {
            base.OnWindow_SetData();
            CssName = SW_Path0.GetWindowCssName(SW_ID);
            // On this early return, and on the missing-class one below, every MethodInfo stays
            // null, so later hooks run only their base versions.
            if (CssName == string.Empty)
            {
                Debug.LogError(string.Format("SW_ID未配置SCL.I.GetWindowCssName({0})", SW_ID));
                return;
            }
            string clsn = "SG_Debug." + CssName;
            _cssType = SCL.I.GetClassAssembly(clsn);
            if (_cssType == null) {
                Debug.LogError(string.Format("类不存在：{0}", clsn));
                return;
            }
            // NewClass is invoked as a static method (null target) with this window as its single
            // argument.
            _objCss = _cssType.GetMethod("NewClass").Invoke(null,new object[]{ this });
            // Type.GetMethod(string) looks up public methods only, so a hook that is missing or
            // non-public leaves its field null.
            _fn_Create = _cssType.GetMethod("OnWindow_Create");
            _fn_Update = _cssType.GetMethod("OnWindow_Update");
            _fn_OnEnable = _cssType.GetMethod("OnWindow_Enable");
            _fn_OnDisable = _cssType.GetMethod("OnWindow_Disable");
            _fn_OnDestroy = _cssType.GetMethod("OnWindow_Destroy");
            _fn_GetData = _cssType.GetMethod("OnWindow_GetData");
            _fn_Refresh = _cssType.GetMethod("OnWindow_Refresh");
            // The show and close animation hooks are looked up under names ending in
            // "AniShowInit0" and "AniCloseInit0".
            _fn_Ani_Show = _cssType.GetMethod("OnWindow_AniShowInit0");
            _fn_Ani_Close = _cssType.GetMethod("OnWindow_AniCloseInit0");
            _fn_ShowEnd = _cssType.GetMethod("OnWindow_ShowEnd");
            _fn_CloseEnd = _cssType.GetMethod("OnWindow_CloseEnd");
            _fn_CmdAllEnd = _cssType.GetMethod("OnWindow_CmdAllEnd");
        }
        public override void OnWindow_GetData()
        {
            base.OnWindow_GetData();
            if (null != _fn_GetData){
                _fn_GetData.Invoke(_objCss,null);
            }
        }
        public override void OnWindow_Refresh()
        {
            base.OnWindow_Refresh();
            if (null != _fn_Refresh){
                _fn_Refresh.Invoke(_objCss,null);
            }
        }
        public override void OnWindow_AniShow(System.Action e)
        {
            base.OnWindow_AniShow(e);
            if (null != _fn_Ani_Show){
                // The completion callback e is passed as the only argument, so the target method
                // must take one Action parameter.
                _fn_Ani_Show.Invoke(_objCss,new object[]{ e});
            }
        }
        public override void OnWindow_AniClose(System.Action e)
        {
            base.OnWindow_AniClose(e);
            if (null != _fn_Ani_Close){
                _fn_Ani_Close.Invoke(_objCss, new object[] { e });
            }
        }
        public override void OnWindow_ShowEnd()
        {
            base.OnWindow_ShowEnd();
            if (null != _fn_ShowEnd){
                _fn_ShowEnd.Invoke(_objCss, null);
            }
        }
        public override void OnWindow_CloseEnd()
        {
            base.OnWindow_CloseEnd();
            if (null != _fn_CloseEnd){
                _fn_CloseEnd.Invoke(_objCss,null);
            }
        }
        public override void OnWindow_CmdAllEnd(bool isOpen)
        {
            base.OnWindow_CmdAllEnd(isOpen);
            if (null != _fn_CmdAllEnd){
                // isOpen is passed boxed as the only argument.
                _fn_CmdAllEnd.Invoke(_objCss, new object[] { isOpen });
            }
        }
        public override void OnWindow_Create()
        {
            base.OnWindow_Create();
            if (null != _fn_Create){
                _fn_Create.Invoke(_objCss, null);
            }
        }
        /// <summary>
        /// Unlike the other overrides, this does not call base.OnWindow_Update.
        /// </summary>
        public override void OnWindow_Update()
        {
            if (null != _fn_Update){
                _fn_Update.Invoke(_objCss, null);
            }
        }
        public override void OnWindow_Enable()
        {
            base.OnWindow_Enable();
            if (null != _fn_OnEnable){
                _fn_OnEnable.Invoke(_objCss, null);
            }
        }
        public override void OnWindow_Disable()
        {
            base.OnWindow_Disable();
            if (null != _fn_OnDisable){
                _fn_OnDisable.Invoke(_objCss, null);
            }
        }
        public override void OnWindow_Destroy()
        {
            base.OnWindow_Destroy();
            if (null != _fn_OnDestroy){
                _fn_OnDestroy.Invoke(_objCss, null);
            }
        }
    }
}
