using System;
using System.IO;
using System.Reflection;
using Mirilix.Tests.Part045;
using Xunit;

namespace Mirilix.Tests.Part166
{
    [Collection("SampleConsole")]
    public class VisualBasicSampleTests
    {
        [Fact]
        public void MainStopsBeforeTheServerWhenTheDrawingIsMissing()
        {
            // The sample converts C:\colorwh.dwg, which is not there: it says so and never reads the task's controller.
            MethodInfo main = Type.GetType("Visual_Basic.Net_Sample.Example, Visual_Basic.Net_Sample", true)
                .GetMethod("Main", BindingFlags.Public | BindingFlags.Static);
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                main.Invoke(null, null);
            }
            finally
            {
                Console.SetOut(console);
            }
            string text = output.ToString();
            Assert.Contains("SourceFile: C:\\colorwh.dwg", text);
            Assert.Contains("Error: Source file not found", text);
            Assert.DoesNotContain("Could not connect", text);
        }

        [Fact]
        public void MainHandsTheDrawingToTheServerWhereNoConverterTakesDwg()
        {
            // As the C# sample: the server keeps the DWG job, which only the AutoCAD plug-in's worker converts.
            AppDomain domain;
            ConversionServerRun server = ConversionServerRun.Start(out domain);
            try
            {
                string job;
                string text = ConversionServerRun.RunSample(Type.GetType("Visual_Basic.Net_Sample.Example, Visual_Basic.Net_Sample", true).Assembly.CodeBase,
                    "C:\\colorwh.dwg", server, out job);
                Assert.Contains("SourceFile: C:\\colorwh.dwg", text);
                Assert.DoesNotContain("Error", text);
                Assert.Equal("colorwh.dwg -> colorwh.pdf: no converter", job);
            }
            finally
            {
                server.Stop();
                AppDomain.Unload(domain);
            }
        }
    }
}
