using System.Runtime.CompilerServices;

namespace Mirilix.Tests
{
    // The programs create the utilities factory first thing at their start; the tests do the same
    // once, when the test assembly loads, so no test meets the product's static settings before it.
    internal static class ProgramStart
    {
        [ModuleInitializer]
        internal static void CreateUtilitiesFactory()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
        }
    }
}

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
