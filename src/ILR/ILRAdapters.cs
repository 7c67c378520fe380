/*
 * Lets classes interpreted by ILRuntime be used where CLR code expects IEnumerator,
 * IEnumerator<object>, IDisposable or Aio.ICallback. Each CrossBindingAdaptor reports the
 * interface and its nested Adaptor type, and builds an Adaptor around a script instance. Every
 * interface member then goes through ILRAdaptor.Call, which finds the script's parameterless
 * method by name and invokes it on that instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using UnityEngine;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILR
{
    /// <summary>
    /// Uses ILRuntime's value-type binding for Quaternion, with no members of its own.
    /// </summary>
    public class QuaternionBinder : ValueTypeBinder<Quaternion>
    {
    }

    /// <summary>
    /// 适配器基类：把接口调用转给脚本对象
    /// </summary>
    public class ILRAdaptor
    {
        protected AppDomain _app;
        protected ILTypeInstance _ins;

        public ILRAdaptor(AppDomain app, ILTypeInstance ins)
        {
            _app = app;
            _ins = ins;
        }

        protected object Call(string name)
        {
            // Looks up a method with zero parameters by name on every call, with nothing cached; a
            // missing method yields null without invoking anything.
            IMethod m = _ins.Type.GetMethod(name, 0);
            return m == null ? null : _app.Invoke(m, _ins);
        }
    }

    public class IEnumeratorObjectAdapter : CrossBindingAdaptor
    {
        public override Type BaseCLRType { get { return typeof(IEnumerator<object>); } }
        public override Type AdaptorType { get { return typeof(Adaptor); } }
        public override object CreateCLRInstance(AppDomain app, ILTypeInstance ins) { return new Adaptor(app, ins); }

        public class Adaptor : ILRAdaptor, IEnumerator<object>
        {
            public Adaptor(AppDomain app, ILTypeInstance ins) : base(app, ins) { }
            /// <summary>
            /// Properties are called through their getter method name, get_Current.
            /// </summary>
            public object Current { get { return Call("get_Current"); } }
            /// <summary>
            /// The script's return value is unboxed to bool, so the script's MoveNext must return
            /// one.
            /// </summary>
            public bool MoveNext() { return (bool)Call("MoveNext"); }
            public void Reset() { Call("Reset"); }
            public void Dispose() { Call("Dispose"); }
        }
    }

    public class IEnumeratorAdapter : CrossBindingAdaptor
    {
        public override Type BaseCLRType { get { return typeof(IEnumerator); } }
        public override Type AdaptorType { get { return typeof(Adaptor); } }
        public override object CreateCLRInstance(AppDomain app, ILTypeInstance ins) { return new Adaptor(app, ins); }

        /// <summary>
        /// The same as the generic adapter but for the non-generic IEnumerator, which has no
        /// Dispose.
        /// </summary>
        public class Adaptor : ILRAdaptor, IEnumerator
        {
            public Adaptor(AppDomain app, ILTypeInstance ins) : base(app, ins) { }
            public object Current { get { return Call("get_Current"); } }
            public bool MoveNext() { return (bool)Call("MoveNext"); }
            public void Reset() { Call("Reset"); }
        }
    }

    public class IDisposableAdapter : CrossBindingAdaptor
    {
        public override Type BaseCLRType { get { return typeof(IDisposable); } }
        public override Type AdaptorType { get { return typeof(Adaptor); } }
        public override object CreateCLRInstance(AppDomain app, ILTypeInstance ins) { return new Adaptor(app, ins); }

        public class Adaptor : ILRAdaptor, IDisposable
        {
            public Adaptor(AppDomain app, ILTypeInstance ins) : base(app, ins) { }
            public void Dispose() { Call("Dispose"); }
        }
    }

    public class ICallbackAdapter : CrossBindingAdaptor
    {
        public override Type BaseCLRType { get { return typeof(Aio.ICallback); } }
        public override Type AdaptorType { get { return typeof(Adaptor); } }
        public override object CreateCLRInstance(AppDomain app, ILTypeInstance ins) { return new Adaptor(app, ins); }

        public class Adaptor : ILRAdaptor, Aio.ICallback
        {
            public Adaptor(AppDomain app, ILTypeInstance ins) : base(app, ins) { }
            /// <summary>
            /// Each connection event calls the script method of the same name; a script class that
            /// lacks one leaves that event without effect.
            /// </summary>
            public void OnConnecting() { Call("OnConnecting"); }
            public void OnConnected() { Call("OnConnected"); }
            public void OnAbort() { Call("OnAbort"); }
        }
    }
}
