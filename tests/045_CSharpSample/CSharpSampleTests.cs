using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Mirilix.Tests.Part045
{
    /// <summary>The samples' tests take the process's console for their run, one at a time.</summary>
    [CollectionDefinition("SampleConsole", DisableParallelization = true)]
    public class SampleConsoleCollection { }

    [Collection("SampleConsole")]
    public class CSharpSampleTests
    {
        [Fact]
        public void MainStopsBeforeTheServerWhenTheDrawingIsMissing()
        {
            // The sample converts C:\Lineweights.dwg, which is not there: it says so before it connects or saves a stamp.
            MethodInfo main = Type.GetType("CSharp_Sample.Example, CSharp_Sample", true)
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                main.Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                Console.SetOut(console);
            }
            string text = output.ToString();
            Assert.Contains("SourceFile: C:\\Lineweights.dwg", text);
            Assert.Contains("Error: Source file not found", text);
            Assert.DoesNotContain("Connecting to Server", text);
        }
    }
}
