using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using Mirilix.Hydra.LightProgrammaticInterface;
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

        [Fact]
        public void MainHandsTheDrawingToTheServerWhereNoConverterTakesDwg()
        {
            // A DWG converts only through the AutoCAD plug-in's worker service, which needs AutoCAD: the server
            // keeps the job and the sample waits in its connect.
            AppDomain domain;
            ConversionServerRun server = ConversionServerRun.Start(out domain);
            try
            {
                string job;
                string text = ConversionServerRun.RunSample(Type.GetType("CSharp_Sample.Example, CSharp_Sample", true).Assembly.CodeBase,
                    "C:\\Lineweights.dwg", server, out job);
                Assert.Contains("Connecting to Server...", text);
                Assert.DoesNotContain("Error", text);
                Assert.Equal("Lineweights.dwg -> Lineweights.pdf: no converter", job);
            }
            finally
            {
                server.Stop();
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void TheSamplesStepsConvertAnImageOnTheServer()
        {
            // The sample's steps on the nearest task the server converts by itself: a PNG to PostScript.
            string folder = Path.Combine(Path.GetTempPath(), "sample-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string png = Path.Combine(folder, "plan.png"), ps = Path.Combine(folder, "plan.ps");
            using (var image = new Bitmap(40, 20))
                image.Save(png, ImageFormat.Png);
            AppDomain domain;
            ConversionServerRun server = ConversionServerRun.Start(out domain);
            try
            {
                ITask task = TaskManager.CreateNewTask();
                task.InputFiles.Add(png);
                task.OutputFullPath = ps;
                ITaskController control = task.Controller;
                var converters = new List<string>();
                while (control.MoveNext())
                    converters.Add(control.CurrentConverterName);

                Assert.Equal("plan.png -> plan.ps: Image Converter Module", server.FirstJob(0));
                Assert.Equal(new[] { "ImageConverter" }, converters);
                Assert.StartsWith("%!PS", File.ReadAllText(ps));
            }
            finally
            {
                server.Stop();
                AppDomain.Unload(domain);
                Directory.Delete(folder, true);
            }
        }
    }
}
