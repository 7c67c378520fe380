// Stand-in for the ILRuntime script interpreter (not the real library): a script assembly is loaded
// through System.Reflection and its methods are invoked directly. Only what the project's code calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.Runtime.Intepreter;

namespace ILRuntime.Runtime.Enviorment
{
    public class AppDomain
    {
        readonly List<Assembly> _assemblies = new List<Assembly>();
        readonly Dictionary<string, IType> _types = new Dictionary<string, IType>();

        public void LoadAssembly(Stream stream)
        {
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            lock (_assemblies) _assemblies.Add(Assembly.Load(ms.ToArray()));
        }

        /// <summary>
        /// Only types in assemblies loaded through LoadAssembly are found, so a CLR type name gives
        /// null here, unlike ILRuntime, which also resolves CLR types.
        /// </summary>
        public IType GetType(string fullname)
        {
            lock (_assemblies)
            {
                if (_types.TryGetValue(fullname, out var t)) return t;
                foreach (var a in _assemblies)
                {
                    var rt = a.GetType(fullname);
                    if (rt != null) return _types[fullname] = new ILType(rt);
                }
                return null;
            }
        }

        public object Invoke(IMethod m, object instance, params object[] p)
        {
            var target = instance is ILTypeInstance i ? i.CLRInstance : instance;
            try { return ((ILMethod)m).Info.Invoke(target, p); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        /// <summary>Script objects are CLR objects here, so binders and adaptors are accepted and not needed.</summary>
        public void RegisterValueTypeBinder(Type t, ValueTypeBinder binder) { }
        public void RegisterCrossBindingAdaptor(CrossBindingAdaptor adaptor) { }
    }

    public abstract class ValueTypeBinder { }
    public abstract class ValueTypeBinder<T> : ValueTypeBinder where T : struct { }

    /// <summary>Lets script classes derive from or implement a CLR type.</summary>
    public abstract class CrossBindingAdaptor
    {
        public abstract Type BaseCLRType { get; }
        public abstract Type AdaptorType { get; }
        public abstract object CreateCLRInstance(AppDomain appdomain, ILTypeInstance instance);
    }
}

namespace ILRuntime.CLR.TypeSystem
{
    public interface IType
    {
        string FullName { get; }
        Type ReflectionType { get; }
        IMethod GetMethod(string name, int paramCount, bool declaredOnly = false);
    }

    public class ILType : IType
    {
        readonly Type _type;
        internal ILType(Type t) { _type = t; }
        public string FullName { get { return _type.FullName; } }
        public Type ReflectionType { get { return _type; } }

        public IMethod GetMethod(string name, int paramCount, bool declaredOnly = false)
        {
            var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
            if (declaredOnly) flags |= BindingFlags.DeclaredOnly;
            foreach (var m in _type.GetMethods(flags))
                if (m.Name == name && m.GetParameters().Length == paramCount) return new ILMethod(m);
            return null;
        }

        public ILTypeInstance Instantiate(bool callDefaultConstructor = true)
        {
            var o = callDefaultConstructor ? Activator.CreateInstance(_type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(_type);
            return new ILTypeInstance(this, o);
        }
    }
}

namespace ILRuntime.CLR.Method
{
    public interface IMethod
    {
        string Name { get; }
        int ParameterCount { get; }
    }

    public class ILMethod : IMethod
    {
        internal readonly MethodInfo Info;
        internal ILMethod(MethodInfo info) { Info = info; }
        public string Name { get { return Info.Name; } }
        public int ParameterCount { get { return Info.GetParameters().Length; } }
    }
}

namespace ILRuntime.Runtime.Intepreter
{
    public class ILTypeInstance
    {
        public ILType Type { get; }
        /// <summary>Stand-in: the script object itself.</summary>
        public object CLRInstance { get; }
        internal ILTypeInstance(ILType type, object o) { Type = type; CLRInstance = o; }
    }
}
