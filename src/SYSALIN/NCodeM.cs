/*
 * Caches type lookups by full name, one map for native `Type` results and one for interpreter
 * `IType` results, so each name is resolved through `SCL` only once. A missing type is logged and
 * its null result is cached too, so later calls return null without logging again. `Dispose`
 * empties both caches.
 */
using System;
using System.Collections.Generic;
using ILRuntime.CLR.TypeSystem;
using UnityEngine;

namespace SYSALIN
{
    public class NCodeM
    {
        // 注册类集合
        private static Dictionary<string, Type> _css = new Dictionary<string, Type>();
        // 注册类集合
        private static Dictionary<string, IType> _css_i = new Dictionary<string, IType>();

        public static void Dispose()
        {
            _css.Clear();
            _css_i.Clear();
        }

        // 获取注册类
        public static Type GetCss(string css)
        {
            Type t_class;
            if (_css.TryGetValue(css, out t_class))
                return t_class;

            // Without a live `SCL` instance the name goes to `Type.GetType`, which needs an
            // assembly-qualified name unless the type sits in the calling assembly or mscorlib.
            if (SCL.I == null)
            {
                t_class = Type.GetType(css);
            }
            else
            {
                t_class = SCL.I.GetClassAssembly(css);
            }
            if (t_class == null)
                Debug.LogError(string.Format("类不存在：{0}", css));
            _css.Add(css, t_class);

            return t_class;
        }

        public static IType GetCss_i(string css)
        {
            IType t_class;
            if (_css_i.TryGetValue(css, out t_class))
                return t_class;

            // Requires `SCL.I` to be set, since there is no fallback here as there is in `GetCss`.
            t_class = SCL.I.GetClass(css);
            if (t_class == null)
                Debug.LogError(string.Format("类不存在：{0}", css));
            _css_i.Add(css, t_class);

            return t_class;
        }
    }
}
