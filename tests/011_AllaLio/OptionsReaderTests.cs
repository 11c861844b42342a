using AllaLio;
using Xunit;

namespace Mirilix.Tests.AllaLio
{
    /// <summary>The converter services' option reader (the services' command line: -key=value or /key:value).</summary>
    public class OptionsReaderTests
    {
        private static readonly string[] ServiceOptions =
            { "appname", "name", "conversionsbeforereload", "int", "default=1", "optional", "inputtype", "multi" };

        [Fact]
        public void ReadsAServiceCommandLine()
        {
            var or = new OptionsReader(new[] { "-appname=Word", "/name:word.plugin", "-inputtype=doc,docx", "/inputtype:rtf" }, ServiceOptions);
            Assert.True(or.Valid);
            Assert.Equal("Word", or["appname"]);
            Assert.Equal("word.plugin", or["name"]);
            Assert.Equal("1", or["conversionsbeforereload"]);   // the default
            Assert.Equal(new[] { "doc", "docx", "rtf" }, or.GetMulti("inputtype"));
            Assert.Null(or["unknown"]);
        }

        [Fact]
        public void ReportsMissingRepeatedAndNonNumberOptions()
        {
            // name missing (required), appname given twice (single), the int option not a number
            var or = new OptionsReader(new[] { "-appname=a", "-appname=b", "-conversionsbeforereload=x", "-inputtype=pdf" }, ServiceOptions);
            Assert.False(or.Valid);
            Assert.Contains("name not defined", or.Error);
            Assert.Contains("appname defined too many times", or.Error);
            Assert.Contains("conversionsbeforereload should be an int value", or.Error);
        }
    }
}
