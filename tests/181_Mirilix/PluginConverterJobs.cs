using System;
using System.Collections.Generic;
using Mirilix.Converters;
using Xunit;

namespace Mirilix.Tests.Converters
{
    // The plug-in converter as a plug-in worker service (012) sets it up: its calls into the plug-in's
    // host program run on the converter's own command thread. No host program is installed here.
    public class PluginConverterJobs
    {
        public PluginConverterJobs() { Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true); }   // as the worker's start does

        private static PluginConverterFactory Factory()
        {
            return new PluginConverterFactory
            {
                Appname = "Microsoft Word", Name = "Microsoft Word", CodeName = new List<string> { "Word" },
                InputType = new List<string> { "docx" }, OutputType = new List<string> { "pdf" }, KillExeName = new List<string>()
            };
        }

        [Fact]
        public void WithNoPlugInInstalledAConversionFailsAndKeepsNoApplication()
        {
            PluginConverterFactory factory = Factory();
            IConverter converter = factory.CreateConverter();
            Assert.True(converter.SupportsInputType("docx"));
            Assert.Null(converter.Convert("letter.docx", "letter.pdf", new ConversionJob(), 0));   // tried twice, both fail
            Assert.False(converter.PreConvert("letter.docx", "letter.pdf", new ConversionJob(), 0));
            factory.Dispose();
        }

        [Fact]
        public void AConverterTheFactoryHasReplacedRunsNoFurtherCalls()
        {
            PluginConverterFactory factory = Factory();
            IConverter first = factory.CreateConverter();
            factory.CreateConverter();
            Exception e = Assert.ThrowsAny<Exception>(() => first.PreConvert("letter.docx", "letter.pdf", new ConversionJob(), 0));
            Assert.Contains("not a registered command", e.Message);
            factory.Dispose();
        }
    }
}
