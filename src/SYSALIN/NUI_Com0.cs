/*
 * Passes Unity's OnEnable, OnDisable and OnDestroy calls on to optional Action fields, skipping
 * null ones; having no Update method, it adds no per-frame call.
 */
using ZEx;
using UnityEngine;
using UnityEngine.UI;
using Origami;
using System;

namespace SYSALIN
{
    /// <summary>
    /// UI脚本没有使用Update
    /// </summary>
    public class NUI_Com0 : SBaseUI
    {
        public Action Fn_OnEnable;
        public Action Fn_OnDisable;
        public Action Fn_OnDestroy;

        public void OnEnable()
        {
            if(null!=Fn_OnEnable){
                Fn_OnEnable();
            }
        }
        public void OnDisable()
        {
            if(null!=Fn_OnDisable){
                Fn_OnDisable();
            }
        }
        public void OnDestroy()
        {
            if (null != Fn_OnDestroy){
                Fn_OnDestroy();
            }
        }

        /// <summary>
        /// Clears the three callbacks so later lifecycle calls do nothing.
        /// </summary>
        public void Recycle()
        {
            Fn_OnEnable = null;
            Fn_OnDisable = null;
            Fn_OnDestroy = null;
        }
    }
}
