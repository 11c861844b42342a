using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Mirilix.Tests.OfficeRegistration
{
    public class OfficeRegistrationTests
    {
        static string RunMain(params string[] args)
        {
            var old = Console.Out;
            var sw = new StringWriter();
            Console.SetOut(sw);
            try { Assembly.Load("Mirilix.Office.Registration").EntryPoint.Invoke(null, new object[] { args }); }
            finally { Console.SetOut(old); }
            return sw.ToString();
        }

        [Fact]
        public void RegistersOnlyWithTheInstallersKeyAndAlwaysEndsComplete()
        {
            Assert.Contains("only to be run during the installation", RunMain());
            // Without the Office install key nothing is loaded or registered.
            string output = RunMain("/UNREGISTER");
            Assert.DoesNotContain("OfficePath", output);
            Assert.EndsWith("Complete" + Environment.NewLine, output);
        }
    }
}
