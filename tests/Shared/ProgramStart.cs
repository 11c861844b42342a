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
            // Mono's Windows Forms posts the quit of an Application.Exit made outside a message loop to the thread
            // it started on, whichever thread exits; the next message box or dialog there ends at once, unseen.
            // Started on a thread of its own, it leaves the quits of the programs' exits that tests drive where no
            // test runs (the tests run on pool threads, the one that runs this among them).
            var forms = new System.Threading.Thread(() => System.Windows.Forms.Application.DoEvents());
            forms.Start();
            forms.Join();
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
