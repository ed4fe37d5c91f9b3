// Stand-in for the SolidWorks API (a CAD system, not rebuilt): the way the stand-in's objects are
// handed out. Each behaviour class names the API interface it plays; callers get a proxy of that
// interface whose members run the behaviour class's public member of the same name and parameter
// count. A member the behaviour class does not have does nothing and returns the default, so members
// added to the interfaces later need no change here.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace SolidWorks.StandIn
{
    /// <summary>
    /// Gives an interface member a different name on the behaviour class, for API names that a
    /// class cannot use (e.g. GetType).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    internal sealed class ApiNameAttribute : Attribute
    {
        public ApiNameAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    /// <summary>
    /// Base of the stand-in's behaviour classes; <see cref="Com"/> is the object the API hands out.
    /// </summary>
    internal abstract class ComObject
    {
        private object _com;

        /// <summary>The API interface this object plays.</summary>
        protected abstract Type ComInterface { get; }

        public object Com
        {
            get
            {
                if (_com == null)
                {
                    var proxy = (ComProxy)DispatchProxy.Create(ComInterface, typeof(ComProxy));
                    proxy.Target = this;
                    _com = proxy;
                }
                return _com;
            }
        }

        /// <summary>The behaviour object behind an object the stand-in handed out, or null.</summary>
        public static T From<T>(object com) where T : ComObject =>
            com as T ?? (com as ComProxy)?.Target as T;
    }

    /// <summary>
    /// Runs interface calls on the behaviour object by member name and parameter count.
    /// </summary>
    internal class ComProxy : DispatchProxy
    {
        private static readonly ConcurrentDictionary<(Type, MethodInfo), MethodInfo> Members = new();

        internal ComObject Target { get; set; }

        /// <summary>Objects handed out are equal when their behaviour objects are, as COM gives an object one identity.</summary>
        public override bool Equals(object obj) => obj is ComProxy other && Equals(Target, other.Target);

        public override int GetHashCode() => Target.GetHashCode();

        protected override object Invoke(MethodInfo method, object[] args)
        {
            var member = Members.GetOrAdd((Target.GetType(), method), key => Find(key.Item1, key.Item2));
            object result;
            if (member == null)
            {
                result = null;
            }
            else
            {
                try
                {
                    result = member.Invoke(Target, args);
                }
                catch (TargetInvocationException ex) when (ex.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                    throw;
                }
            }

            // Out and ref values that stay unset get their type's default, as a COM call leaves them.
            var parameters = method.GetParameters();
            for (var i = 0; i < parameters.Length; i++)
            {
                var type = parameters[i].ParameterType;
                if (type.IsByRef && args[i] == null && type.GetElementType().IsValueType)
                {
                    args[i] = Activator.CreateInstance(type.GetElementType());
                }
            }

            if (result is ComObject comObject)
            {
                result = comObject.Com;
            }

            var returnType = method.ReturnType;
            if (result == null && returnType != typeof(void) && returnType.IsValueType)
            {
                result = Activator.CreateInstance(returnType);
            }
            return result;
        }

        private static MethodInfo Find(Type targetType, MethodInfo method)
        {
            var count = method.GetParameters().Length;
            var candidates = targetType
                .GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.DeclaringType != typeof(object) && m.GetParameters().Length == count)
                .ToList();
            return candidates.FirstOrDefault(m => ApiName(m) == method.Name)
                ?? candidates.FirstOrDefault(m => m.Name == method.Name && ApiName(m) == m.Name);
        }

        private static string ApiName(MethodInfo method)
        {
            var attribute = method.GetCustomAttribute<ApiNameAttribute>();
            if (attribute == null && method.IsSpecialName)
            {
                // A property's accessors take the property's API name.
                var property = method.DeclaringType.GetProperties()
                    .FirstOrDefault(p => p.GetMethod == method || p.SetMethod == method);
                var propertyAttribute = property?.GetCustomAttribute<ApiNameAttribute>();
                if (propertyAttribute != null)
                {
                    return method.Name.Substring(0, 4) + propertyAttribute.Name;
                }
            }
            return attribute?.Name ?? method.Name;
        }
    }
}
