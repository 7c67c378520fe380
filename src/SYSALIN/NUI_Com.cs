/*
 * Passes Unity's Update, OnEnable, OnDisable and OnDestroy calls on to Action fields assigned from
 * outside, skipping any that are null.
 */
using ZEx;
using UnityEngine;
using UnityEngine.UI;
using Origami;
using System;

namespace SYSALIN
{
    /// <summary>
    /// UI脚本Update使用
    /// </summary>
    public class NUI_Com : SBaseUI
    {
        public Action Fn_Update;
        public Action Fn_OnEnable;
        public Action Fn_OnDisable;
        public Action Fn_OnDestroy;

        public void Update()
        {
            if(null!=Fn_Update){
                Fn_Update();
            }
        }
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
            if (null != Fn_OnDestroy)
            {
                Fn_OnDestroy();
            }
        }

        /// <summary>
        /// Clears all four callbacks, after which each lifecycle method does nothing until new ones
        /// are assigned.
        /// </summary>
        public void Recycle()
        {
            Fn_Update = null;
            Fn_OnEnable = null;
            Fn_OnDisable = null;
            Fn_OnDestroy = null;
        }
    }
}
