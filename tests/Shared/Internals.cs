using System;
using System.Linq;
using System.Reflection;

namespace Mirilix.Tests
{
    /// <summary>Reaches a part's internal classes by reflection, as the tests of their rules need.</summary>
    internal static class Internals
    {
        public static object New(Assembly assembly, string typeName)
        {
            return Activator.CreateInstance(assembly.GetType(typeName, true), true);
        }

        /// <summary>Calls the instance method of that name whose parameters take the arguments.</summary>
        public static object Call(object target, string name, params object[] args)
        {
            MethodInfo m = target.GetType()
                .GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .First(x => x.Name == name && x.GetParameters().Length == args.Length
                    && x.GetParameters().Select((p, i) => args[i] == null || p.ParameterType.IsByRef
                        || p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok));
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }
    }
}
