using System.Collections.Generic;
using Mirilix.Q.API.DataModel.Operations.ConversionTasks;
using Mirilix.Q.API.DataModel.Operations.ScriptTasks;
using Mirilix.Q.API.Operations;
using Xunit;

namespace Mirilix.Tests.QAPI
{
    /// <summary>The conversion server's client: the conversion tasks it builds.</summary>
    public class ConversionTests
    {
        [Fact]
        public void ConversionTasksCarryTheirFilesAndTheImageTaskAddsItsInputToTheOptions()
        {
            var ps = (ConversionTask)Conversion.Ps2Pdf(@"C:\in\a.ps", @"C:\out\a.pdf", null);
            Assert.Equal(@"C:\in\a.ps", ps.InputFilePath);
            Assert.Equal(@"C:\out\a.pdf", ps.OutputFilePath);
            Assert.Null(ps.ConversionOptions);

            var options = new ConvertImagesToPDFOptions();
            var first = (ConversionScriptTask)Conversion.Image2Pdf("a.png", "a.pdf", options);
            Conversion.Image2Pdf("b.png", "b.pdf", options);
            // The options object is shared: each call adds its input to the same list.
            Assert.Equal(new List<string> { "a.png", "b.png" }, options.ImageFileNames);
            Assert.Same(options, first.Options);
            Assert.Same(options, first.ConversionOptions);
            Assert.NotEqual(ps.Type, first.Type);
        }
    }
}
