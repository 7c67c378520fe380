/*
 * Loads the hot-update code library and then lets callers look up and invoke its types. `Awake`
 * either finishes at once (code model 0) or starts byte loads through `BuildFiles`. Each completed
 * load calls `Add` on `_initCounter`, which was built with `initCounter_End`. `initCounter_End1`
 * then loads the bytes either natively into `_ass` or into the interpreter `_app`, registers
 * bindings in model 2, and returns to `CodeEnd` through `RunOnMainThread`. The lookup and `Run`
 * helpers select methods by name and argument count only, then call `_app.Invoke`.
 */
using System;
using System.Collections.Generic;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using UnityEngine;
using System.IO;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace SYSALIN
{
    /// <summary>
    /// 脚本热更注册管理器
    /// </summary>
    public class SCL : SBaseUI
    {
        public static bool _isEnDll = true;
        public static SCL I;

        public AppDomain _app; //ILRuntime的AppDomain
        /// <summary>
        /// Keyed by the path strings in `_csFiles`, so the byte buffers are read back by list
        /// position in `initCounter_End1`.
        /// </summary>
        private Dictionary<string, byte[]> _dllData = new Dictionary<string, byte[]>(); //可热更代码Dll对应文件字节数据
        /// <summary>
        /// Order matters: entry 0 is loaded as the library and entry 1, if present, as its symbol
        /// data.
        /// </summary>
        public List<string> _csFiles = new List<string>(); //可热更代码Dll名称
        public GCounter _initCounter;
        public static bool _useSystemAssm = false;
        public System.Reflection.Assembly _ass;

        public static void Dispose()
        {
            NCodeM.Dispose();
            I = null;
        }

        public override void Awake()
        {
            base.Awake();

            var item = "esh";
            var ext = "ab";

            // Set before the model check so `NCodeM` and other callers can reach this instance
            // even when nothing is loaded.
            I = this;
            if (RENNOTIA.NConfig._codeModel == 0)
            {
                CodeEnd();
                return;
            }

            _app = new AppDomain();
            _csFiles.Clear();
            _csFiles.Add(NResPath.P_AB(string.Format("sc/navm{0}.{1}", item, ext)));
            // The counter size equals the number of paths (one here), and each completed load in
            // `BuildFiles` adds to it.
            _initCounter = new GCounter(_csFiles.Count, initCounter_End);
            BuildFiles();
        }

        private void initCounter_End()
        {
            RENNOTIA.NThread.Run(initCounter_End1);
        }

        private void initCounter_End1()
        {
            // With two files the second buffer goes to `Assembly.Load(byte[], byte[])` as raw
            // symbol data, alongside the library image.
            byte[] d1 = _dllData[_csFiles[0]];
            var fs1 = new MemoryStream(d1);
            MemoryStream fs2 = null;

            if (_csFiles.Count > 1)
            {
                byte[] d2 = _dllData[_csFiles[1]];
                fs2 = new MemoryStream(d2);
            }

            // With _useSystemAssm or code model 1 the library is loaded natively and _app receives
            // no assembly.
            if (_useSystemAssm || RENNOTIA.NConfig._codeModel == 1)
            {
                var p1 = fs1.ToArray();
                if (fs2 == null)
                {
                    _ass = System.Reflection.Assembly.Load(p1);
                }
                else
                {
                    var p2 = fs2.ToArray();
                    _ass = System.Reflection.Assembly.Load(p1, p2);
                }
            }
            else
            {
                if (fs2 == null)
                {
                    _app.LoadAssembly(fs1);
                }
                else
                {
                    _app.LoadAssembly(fs1);
                }

                if (RENNOTIA.NConfig._codeModel == 2)
                {
                    //绑定继承重写
                    SCL_CrossBind.Bind(_app);
                    _app.RegisterValueTypeBinder(typeof(Quaternion), new ILR.QuaternionBinder());

                    BindAdapter(_app);
                }
            }

            // Frees the counter and the byte buffers once they have been loaded, before control
            // goes back to the main thread.
            _initCounter = null;
            _dllData = null;
            RENNOTIA.NThread.RunOnMainThread(CodeEnd);
        }

        /// <summary>
        /// Public and static so the same four adaptors can be registered on any `AppDomain`, not
        /// only `_app`.
        /// </summary>
        public static void BindAdapter(AppDomain app)
        {
            app.RegisterCrossBindingAdaptor(new ILR.IEnumeratorObjectAdapter());
            app.RegisterCrossBindingAdaptor(new ILR.IDisposableAdapter());
            app.RegisterCrossBindingAdaptor(new ILR.IEnumeratorAdapter());
            app.RegisterCrossBindingAdaptor(new ILR.ICallbackAdapter());
        }


        /// <summary>
        /// Reached on both paths: directly from `Awake` in code model 0, or after the library has
        /// been loaded.
        /// </summary>
        public void CodeEnd()
        {
            RENNOTIA.MAuto0.Init();
            if (RENNOTIA.NApp.I != null)
                RENNOTIA.NApp.I.InitEnd_One();
        }

        public void BuildFiles()
        {
            //可热更代码Dll文件转成字节存起来
            //文件的后缀格式自己定义
            foreach (var v in _csFiles)
            {
                // Captures this path so each callback stores its bytes under the key of its own
                // file.
                var v1 = v;
                NRes.Load_Bytes(v1, (e) =>
                {
                    // The loaded bytes pass through `ZAScmodel.Log3` before they are stored, and
                    // that result is what gets loaded as the assembly.
                    _dllData[v1] = SYSALIN.Tool.ZAScmodel.Log3(e);
                    _initCounter.Add();
                });
            }
        }

        public Type GetClassAssembly(string css)
        {
            // In model 1, `_ass` must already be loaded by `initCounter_End1`; other models
            // resolve through `Type.GetType`.
            if (RENNOTIA.NConfig._codeModel == 1)
            {
                return _ass.GetType(css);
            }
            return Type.GetType(css);
        }

        public IType GetClass(string fullname)
        {
            return _app.GetType(fullname);
        }

        public IMethod GetRun_Static(string fullname, string methodName, Type[] argTypes = null)
        {
            //获取需要执行的类
            var type = _app.GetType(fullname);
            // Only the count of `argTypes` is used, not the types themselves. For example, `{int,
            // string}` gives 2, which picks the overload named `methodName` that takes two
            // parameters.
            var len = argTypes == null ? 0 : argTypes.Length;
            return type.GetMethod(methodName, len, false);
        }

        public IMethod GetRun_Static(IType classType, string methodName, Type[] argTypes = null)
        {
            var len = argTypes == null ? 0 : argTypes.Length;
            return classType.GetMethod(methodName, len, false);
        }

        public object Run_Static(string fullname, string methodName, Type[] argTypes = null, object[] args = null)
        {
            //获取需要执行的类
            var type = _app.GetType(fullname);
            var len = argTypes == null ? 0 : argTypes.Length;
            var method = type.GetMethod(methodName, len, false);
            //执行该函数，参数作为数组，依次写在后面
            return _app.Invoke(method, null, args);
        }
        public object Run_Static(IType classType, string methodName, int argN, object[] args = null)
        {
            var method = classType.GetMethod(methodName, argN, false);
            return _app.Invoke(method, null, args);
        }
        public object Run_Static(IType classType, string methodName, Type[] argTypes = null, object[] args = null)
        {
            var len = argTypes == null ? 0 : argTypes.Length;
            var method = classType.GetMethod(methodName, len, false);
            return _app.Invoke(method, null, args);
        }

        public object Run_Static(object context, IType classType, string methodName, Type[] argTypes = null, object[] args = null)
        {
            var len = argTypes == null ? 0 : argTypes.Length;
            var method = classType.GetMethod(methodName, len, false);
            return _app.Invoke(method, null, args);
        }

        public object Run_Static(IMethod r, object[] args = null)
        {
            //执行该函数，参数作为数组，依次写在后面
            return _app.Invoke(r, null, args);
        }

        //创建一个类的新实例
        public ILTypeInstance NewClass(IType classType)
        {
            // Passing a native type makes the `as` cast yield null, so this call would then throw.
            // Passing `true` asks the interpreter to run the default constructor.
            return (classType as ILType).Instantiate(true);
        }

        public object Run(IType classType, object newClass, string methodName, Type[] argTypes = null, object[] args = null)
        {
            var len = argTypes == null ? 0 : argTypes.Length;
            var method = classType.GetMethod(methodName, len, false);
            //执行该函数，参数作为数组，依次写在后面
            return _app.Invoke(method, newClass, args);
        }
        /// <summary>
        /// Returns the method so callers can keep it and call `Run(IMethod, ...)` repeatedly
        /// without repeating the lookup.
        /// </summary>
        public IMethod GetRun(IType classType, string methodName, int argN = 0)
        {
            return classType.GetMethod(methodName, argN, false);
        }
        public object Run(IMethod r, object newClass, object[] args = null)
        {
            return _app.Invoke(r, newClass, args);
        }
    }
}
