using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Mirilix.Q.API.DataModel.Internal;
using Mirilix.Q.API.DataModel.Operations.Base;
using Mirilix.Q.API.DataModel.Operations.ConversionTasks;
using Mirilix.Q.API.DataModel.Operations.Results;
using Mirilix.Q.API.DataModel.Operations.Results.Base;
using Mirilix.Q.API.DataModel.Operations.ScriptTasks;
using Xunit;

namespace Mirilix.Tests.QAPIDataModelOperations
{
    public class DataModelOperationsTests
    {
        private static JobResult ScriptJson(string lastCommand, params string[] values)
        {
            // The JSON a Q script job sends back: an Open command, then the command of interest.
            Func<string, string> q = v => "\"" + v.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n") + "\"";
            string json = "{\"ResultType\":\"ScriptResult\",\"CommandResults\":[{\"CommandName\":\"Open\",\"ReturnValues\":[]},"
                + "{\"CommandName\":" + q(lastCommand) + ",\"ReturnValues\":[" + string.Join(",", values.Select(q)) + "]}]}";
            return new JobResult { ResultCode = 0, ResultJson = json };
        }

        private static T WithInvariantCulture<T>(Func<T> f)
        {
            var old = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try { return f(); } finally { Thread.CurrentThread.CurrentCulture = old; }
        }

        [Fact]
        public void ScriptJobTurnsEachTaskIntoAQScriptActivityInOrder()
        {
            var job = new Job(7);
            job.AddTask(new ScriptTask { Command = "Open", Options = new OpenOptions { FileName = "a.pdf", Password = "pw" } });
            job.AddTask(new ScriptTask { Command = "InsertPages", Options = new InsertPagesOptions { PageIndex = 2, FileNameToInsert = "b.pdf", InsertBookmarks = true } });
            job.AddTask(new ScriptTask { Command = "Close", Options = new CloseOptions { Save = true, SaveMode = SaveModeEnum.Publish } });

            var bodies = job.Tasks.Select(t => t.CreateActivity()).ToList();
            Assert.All(bodies, a => Assert.Equal("QScript", a.Type));
            Assert.Equal(new[] {
                "Open(\"a.pdf\",\"pw\")",
                "InsertPages(2, \"b.pdf\", True, False, False, False, False)",
                "Close(True, 1)" }, bodies.Select(a => a.Body).ToArray());
            // Close without Save sends no arguments even if a save mode is set.
            Assert.Equal("", new CloseOptions { SaveMode = SaveModeEnum.Publish }.ToParamString());
        }

        [Fact]
        public void SecurityOptionsDropTrailingArgumentsThatCannotBeSent()
        {
            var o = new SetPDFSecurityOptions { PermissionPassword = "p", PermissionFlags = PermissionFlags.Print | PermissionFlags.CopyContent };
            Assert.Equal("'p',65", o.ToParamString());
            o.OpenPassword = "open";
            Assert.Equal("'p',65,'open','40bit'", o.ToParamString());
            o.EncryptionLevel = "";
            Assert.Equal("'p',65,'open'", o.ToParamString());
        }

        [Fact]
        public void PageSizesAreSentWithAPointUnderACommaCulture()
        {
            var old = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal("0, 8.5, 11, 1, 0", new InsertBlankPagesOptions().ToParamString());
            }
            finally { Thread.CurrentThread.CurrentCulture = old; }
        }

        [Fact]
        public void ConversionTaskSplitsPathsAndSendsOptionsAsBody()
        {
            string input = Path.Combine(Path.GetTempPath(), "in", "a.ps");
            string output = Path.Combine(Path.GetTempPath(), "out", "a.pdf");
            var task = new ConversionTask { Type = "Convert.Ps2Pdf", InputFilePath = input, OutputFilePath = output, ConversionOptions = new Ps2PdfOptions() };
            Activity a = task.CreateActivity();
            Assert.Equal("Convert.Ps2Pdf", a.Type);
            Assert.Equal(new[] { "a.ps" }, a.Input);
            Assert.Equal(Path.GetDirectoryName(input), a.InputPath);
            Assert.Equal("a.pdf", a.Output);
            Assert.Equal(Path.GetDirectoryName(output), a.OutputPath);
            Assert.Contains("\"ImageResolution\":300", a.Body);
            Assert.Contains("\"TimeoutSeconds\":180000", a.Body);

            // No output path and no options: those fields stay null.
            var bare = new ConversionTask { Type = "Convert.Dwg2Pdf", InputFilePath = input }.CreateActivity();
            Assert.Null(bare.Output);
            Assert.Null(bare.OutputPath);
            Assert.Null(bare.Body);

            // A script conversion carries only type and "command,params," body.
            var script = new ConversionScriptTask { Command = "run.cmd", Options = new Dwg2PdfOptions() }.CreateActivity();
            Assert.Equal("Convert.Script", script.Type);
            Assert.Equal("run.cmd,,", script.Body);
            Assert.Null(script.InputPath);
        }

        [Fact]
        public void ParserTypesTheLastScriptCommandResult()
        {
            var count = JobResultParser.GenerateTypedJobResult(ScriptJson("GETPAGECOUNT", "12"));
            Assert.Equal(12, Assert.IsType<PageCountResult>(count).PageCount);

            var size = WithInvariantCulture(() => JobResultParser.GenerateTypedJobResult(ScriptJson("GetPageSize", "8.5", "11")));
            var ps = Assert.IsType<PageSizeResult>(size).PageSize;
            Assert.Equal(8.5f, ps.Width);
            Assert.Equal(11f, ps.Height);

            var ids = Assert.IsType<GetMarkupListResult>(JobResultParser.GenerateTypedJobResult(ScriptJson("GetMarkupList", "A", "B", "A")));
            Assert.Equal(new[] { "A", "B", "A" }, ids.MarkupIds);

            Assert.Equal(90, Assert.IsType<GetPageRotationResult>(JobResultParser.GenerateTypedJobResult(ScriptJson("GetPageRotation", "90"))).PageRotation);
            Assert.Equal("<x/>", Assert.IsType<CopyMarkupResult>(JobResultParser.GenerateTypedJobResult(ScriptJson("CopyMarkup", "<x/>"))).XmlContent);
        }

        [Fact]
        public void ParserFallsBackToTheUntypedResultWhenOutputCannotBeRead()
        {
            // Unparsable values, too few values, and unknown commands keep the original result.
            foreach (var jr in new[] {
                ScriptJson("GetPageCount", "12.0"),
                ScriptJson("GetPageSize", "8"),
                ScriptJson("GetPageRotation"),
                ScriptJson("Flatten", "x"),
                new JobResult { ResultJson = "{\"ResultType\":\"ScriptResult\", broken" } })
            {
                Assert.Same(jr, JobResultParser.GenerateTypedJobResult(jr));
            }

            var empty = new JobResult { ResultCode = 3, ResultJson = "" };
            Assert.Same(empty, JobResultParser.GenerateTypedJobResult(empty));
            // A payload that is not a script result keeps the original result too.
            var other = new JobResult { ResultJson = "{\"ResultType\":\"Other\"}" };
            Assert.Same(other, JobResultParser.GenerateTypedJobResult(other));
        }

        [Fact]
        public void GetMarkupThenEditSendsOnlyChangedPropertiesUnderServerKeys()
        {
            var get = new GetMarkupOptions { PageIndex = 3, MarkupId = "M1" };
            get.PropertyNames.AddRange(new[] { MarkupPropertyName.Author, MarkupPropertyName.ColorFill, MarkupPropertyName.Extended });
            Assert.Equal("GetMarkup(3, \"M1\", \"a\", \"cf\", \"extended\")",
                new ScriptTask { Command = "GetMarkup", Options = get }.CreateActivity().Body);

            string payload = "{\"a\":\"bob\",\"c\":\"note\",\"ch\":\"True\",\"zz\":\"one\"}";
            var typed = JobResultParser.GenerateTypedJobResult(ScriptJson("GetMarkup", payload));
            var result = Assert.IsType<GetMarkupResult>(typed);
            var markup = new Markup(result, get.MarkupId, get.PageIndex);
            Assert.Equal("bob", markup.Author);
            Assert.True(markup.Checked);
            Assert.Equal("one", markup.ExtendedProperties["zz"]);

            // Unchanged markup: nothing to send.
            Assert.Empty(markup.GetChangedProperties());

            markup.Author = "ann";
            markup.Checked = false;
            markup.ExtendedProperties["zz"] = "two";
            markup.ExtendedProperties["new"] = "ignored";

            var set = new SetMarkupOptions(markup);
            Assert.Equal(3, set.PageIndex);
            Assert.Equal("M1", set.MarkupId);
            Assert.Equal("{'author':'ann','checked':'False'}", set.NormalPropertiesToChange);
            Assert.Equal("{'zz':'two'}", set.ExtendedPropertiesToChange);

            var cmd = new SetMarkupCommandOptions { PageIndex = set.PageIndex, MarkupId = set.MarkupId, NormalPropertiesToChange = set.NormalPropertiesToChange };
            Assert.Equal("SetMarkup(3, 'M1', '{'author':'ann','checked':'False'}')",
                new ScriptTask { Command = "SetMarkup", Options = cmd }.CreateActivity().Body);
        }

        [Fact]
        public void ChangedValuesAreEscapedAndMultiWordKeysAreLowerCase()
        {
            var result = Assert.IsType<GetMarkupResult>(JobResultParser.GenerateTypedJobResult(ScriptJson("GetMarkup", "{\"c\":\"x\"}")));
            var markup = new Markup(result, "M", 1);
            markup.Comment = "a|b\"c";
            markup.ColorFill = "#FF0000";
            markup.LineStyle = "dashed1";
            var changed = markup.GetChangedProperties();
            Assert.Equal(@"a\|b\""c", changed["comment"]);
            Assert.Equal("#FF0000", changed["colorfill"]);
            Assert.Equal("dashed1", changed["linestyle"]);
            Assert.Equal(3, changed.Count);
        }

        [Fact]
        public void ExtendedMarkupResultsDecodeNestedDictionaries()
        {
            var inner = new Dictionary<string, string> { { "a", "bob" }, { "MarkupProperties", ScriptUtilities.EncodeDictionary(new Dictionary<string, string> { { "Trade", "Elec" } }) } };
            string single = ScriptUtilities.EncodeDictionary(inner);
            var ex = Assert.IsType<GetMarkupResult>(JobResultParser.GenerateTypedJobResult(ScriptJson("GetMarkupEx", single)));
            Assert.Equal(new[] { "a", "Trade" }, ex.MarkupProperties.Select(p => p.NameAsString).ToArray());
            Assert.Equal(MarkupPropertyName.Extended, ex.MarkupProperties[1].Name);

            string nested = ScriptUtilities.EncodeNestedDictionary(new Dictionary<string, Dictionary<string, string>> {
                { "M1", new Dictionary<string, string> { { "a", "bob" } } },
                { "M2", new Dictionary<string, string> { { "s", "Cloud" } } } });
            var list = Assert.IsType<GetMarkupListExResult>(JobResultParser.GenerateTypedJobResult(ScriptJson("GetMarkupListEx", nested)));
            Assert.Equal(new[] { "M1", "M2" }, list.GetMarkupResults.Select(r => r.MarkupId).ToArray());
            Assert.Equal(MarkupPropertyName.Subject, list.GetMarkupResults[1].MarkupProperties.Single().Name);
            Assert.Equal("Cloud", new Markup(list.GetMarkupResults[1], "M2", 1).Subject);
        }

        [Fact]
        public void DictionaryEncodingRoundTripsSpecialCharactersAndRejectsBadText()
        {
            var d = new Dictionary<string, string> { { "k'ey", "it's \"q\" a|b, c:d {e}" }, { "line", "one\r\ntwo" } };
            string enc = ScriptUtilities.EncodeDictionary(d);
            var back = ScriptUtilities.DecodeDictionary(enc);
            Assert.Equal("it's \"q\" a|b, c:d {e}", back["k'ey"]);
            // A CRLF line break comes back as one CR.
            Assert.Equal("one\rtwo", back["line"]);

            Assert.Empty(ScriptUtilities.DecodeDictionary(null));
            Assert.Empty(ScriptUtilities.DecodeDictionary("{}"));
            Assert.Throws<Exception>(() => ScriptUtilities.DecodeDictionary("{'a':'b'"));
            Assert.Throws<Exception>(() => ScriptUtilities.DecodeDictionary("{a:'b'}"));
            Assert.Throws<Exception>(() => ScriptUtilities.DecodeDictionary("{'':'b'}"));
        }

        [Fact]
        public void MarkupCodesMapBothWaysAndUnknownCodesAreExtended()
        {
            foreach (MarkupPropertyName n in Enum.GetValues(typeof(MarkupPropertyName)))
            {
                if (n == MarkupPropertyName.Unknown) continue;
                Assert.Equal(n, GetMarkupOptions.String2MarkupProperty(GetMarkupOptions.MarkupProperty2String(n).ToUpperInvariant()));
            }
            Assert.Equal("", GetMarkupOptions.MarkupProperty2String(MarkupPropertyName.Unknown));
            Assert.Equal(MarkupPropertyName.Extended, GetMarkupOptions.String2MarkupProperty("nope"));
            Assert.Equal(MarkupPropertyName.Extended, GetMarkupOptions.String2MarkupProperty(null));
        }

        [Fact]
        public void HeaderTextWithQuotesIsSentEscapedForTheScriptParser()
        {
            var o = new ApplyHeaderAndFooterOptions { HeaderTextTopLeft = "The \"Final\" Plan", BatesKey = "A|B" };
            Assert.Equal("\"The |\"Final|\" Plan\", \"\", \"\", \"\", \"\", \"\", 72, 36, 72, 36, \"Arial\", 8, False, False, False, \"#000000\", False, 0, \"A||B\", \"-\"",
                o.ToParamString());
        }

        [Fact]
        public void SaveRefusesToOverwriteWhenAskedToFail()
        {
            string file = Path.GetTempFileName();
            try
            {
                Assert.Equal("", new SaveOptions().ToParamString());
                Assert.Equal("\"" + file + "\",2", new SaveOptions { FileName = file, SaveMode = SaveModeEnum.PublishCompressed, OutputOption = OutputOptionEnum.Overwrite }.ToParamString());
                Assert.Equal("\"" + file + "\"", new SaveOptions { FileName = file }.ToParamString());
                Assert.Throws<WillNotOverwriteFileException>(() => new SaveOptions { FileName = file, OutputOption = OutputOptionEnum.Fail }.ToParamString());
                string missing = file + ".none";
                Assert.Equal("\"" + missing + "\"", new SaveOptions { FileName = missing, OutputOption = OutputOptionEnum.Fail }.ToParamString());
            }
            finally { File.Delete(file); }
        }
    }
}
