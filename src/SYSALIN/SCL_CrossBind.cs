/*
 * `SCL` calls `Bind` with the interpreter domain during code model 2 setup; its body registers
 * nothing.
 */
using System;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using UnityEngine;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace SYSALIN
{
    public class SCL_CrossBind
    {

        public static void Bind(AppDomain _app)
        {
        }
    }
}
