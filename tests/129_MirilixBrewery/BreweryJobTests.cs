using System;
using System.IO;
using Mirilix.Brewery;
using Mirilix.Brewery.Printer;
using Mirilix.Core.Utilities;
using Xunit;

namespace Mirilix.Tests.Brewery
{
    public class BreweryJobTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "brewery-tests-" + Guid.NewGuid().ToString("N"));

        public BreweryJobTests() { Directory.CreateDirectory(_dir); }

        public void Dispose() { try { Directory.Delete(_dir, true); } catch { } }

        private string Write(string name, string text)
        {
            string path = Path.Combine(_dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        private static string Emit(Func<StreamWriter, bool> write)
        {
            var ms = new MemoryStream();
            var sw = new StreamWriter(ms);
            Assert.True(write(sw));
            sw.Flush();
            ms.Position = 0;
            return new StreamReader(ms).ReadToEnd();
        }

        // Job: load a .joboptions file, read its settings, save them and load them back.
        [Fact]
        public void JobOptionsLoadSaveRoundTripKeepsSettingsAndTail()
        {
            string path = Write("Standard Document.joboptions",
                "%HeightValue 1100\r\n%WidthValue 850.5\r\n%ImageCompression 1\r\n%DownSampleResolution 150\r\n" +
                "%LineMergeOn 1\r\n%LineMergeBlendAlpha 0.25\r\n%\r\n/ColorConversionStrategy /LeaveColorUnchanged\r\n% note\r\n/AutoRotatePages /None\r\n");

            JobOptions jo = JobOptions.Load(path);
            Assert.Equal("Standard Document.joboptions", jo.Name);
            Assert.Equal(1100, jo.Height);
            Assert.Equal(850.5, jo.Width);
            Assert.Equal(ConverterImageCompression.JPEG, jo.ImageCompression);
            Assert.Equal(150, jo.ImageResolution);
            Assert.True(jo.LineMergeOn);
            Assert.Equal(0.25, jo.BlendAlpha);

            jo.ImageResolution = 300;
            Assert.True(jo.Save());
            Assert.True(jo.Save()); // a second save must not repeat the header keys
            string saved = File.ReadAllText(path);
            Assert.Equal(1, CountOf(saved, "%DownSampleResolution"));
            Assert.Equal(1, CountOf(saved, "/AutoRotatePages /None"));
            // a "%" comment in the body is no header end: the lines before it are kept
            Assert.Equal(1, CountOf(saved, "/ColorConversionStrategy /LeaveColorUnchanged\r\n% note\r\n"));

            JobOptions again = JobOptions.Load(path);
            Assert.Equal(300, again.ImageResolution);
            Assert.Equal(850.5, again.Width);
            Assert.Equal(0.25, again.BlendAlpha);

            Assert.Null(JobOptions.Load(Path.Combine(_dir, "missing.joboptions")));
        }

        // Rules of the parser: values end at CR (LF-only files keep defaults); a bad value stops parsing.
        [Fact]
        public void JobOptionsParseRules()
        {
            JobOptions lfOnly = JobOptions.Load(Write("lf.joboptions", "%DownSampleResolution 150\n%WidthValue 400\n"));
            Assert.Equal(JobOptions.DEFAULT_IMAGE_RESOLUTION, lfOnly.ImageResolution);
            Assert.Equal(JobOptions.DEFAULT_WIDTH, lfOnly.Width);

            // Height parses, Width is bad: parsing stops there, so the later resolution keeps its default.
            JobOptions bad = JobOptions.Load(Write("bad.joboptions", "%HeightValue 500\r\n%WidthValue abc\r\n%DownSampleResolution 150\r\n"));
            Assert.Equal(500, bad.Height);
            Assert.Equal(JobOptions.DEFAULT_WIDTH, bad.Width);
            Assert.Equal(JobOptions.DEFAULT_IMAGE_RESOLUTION, bad.ImageResolution);
        }

        // Job: a PostScript source gets the job options written in front of it as distiller parameters.
        [Fact]
        public void JobOptionsPostScriptDropsColorStrategyAndAddsDistillerParameters()
        {
            string path = Write("jpeg.joboptions",
                "%ImageCompression 1\r\n%DownSampleResolution 150\r\n/ColorConversionStrategy /sRGB\r\n/AutoRotatePages /None\r\n\r\n/AfterBlank true\r\n");
            var ps = new PsFile(Write("in.ps", "%!PS\n"), 0, JobOptions.Load(path), pbPsFileTypeEnu.GenericPsFile);

            string text = Emit(ps.AppendJobOptionsPostScript);
            Assert.Contains("/AutoRotatePages /None", text);
            Assert.DoesNotContain("/ColorConversionStrategy", text);
            Assert.Contains("/AfterBlank", text); // a blank line does not end the copy
            Assert.Contains("%DistillerParameter Mods", text);
            Assert.Contains("/ColorImageFilter /DCTEncode", text);
            Assert.Contains("/ColorImageResolution 150", text);
            Assert.DoesNotContain("/FlateEncode", text);
        }

        // Job: an AutoCAD print file is appended without its leading blank page and showpage lines.
        [Fact]
        public void AcadPsFileSkipsLeadingShowpagePage()
        {
            string src = Write("acad.ps", "%!PS lead\nblank page\nshowpage\nshowpage\nBODY 1\nBODY 2\n");
            string acad = Emit(new PsFile(src, 1, null, pbPsFileTypeEnu.AcadPsFile).AppendPostScript);
            Assert.DoesNotContain("blank page", acad);
            Assert.DoesNotContain("\nshowpage", acad);
            Assert.True(acad.IndexOf("BODY 1") < acad.IndexOf("BODY 2"));
            Assert.Contains("Ending PS source file", acad);

            string generic = Emit(new PsFile(src, 1, null, pbPsFileTypeEnu.GenericPsFile).AppendPostScript);
            Assert.Contains("blank page", generic);

            // A source that cannot be read reports failure.
            var ms = new StreamWriter(new MemoryStream());
            Assert.False(new PsFile(Path.Combine(_dir, "none.ps"), 2, null, pbPsFileTypeEnu.GenericPsFile).AppendPostScript(ms));
        }

        // Job: the batch joins its PostScript parts into one target; PDFs are passed on untouched.
        [Fact]
        public void AppendFilesJoinsPostScriptAndLeavesPdfs()
        {
            string a = Write("a.ps", "AAA\n");
            string pdf = Write("doc.pdf", "%PDF-1.4\n");
            string b = Write("b.ps", "BBB\n");
            string target = Write("out.ps", "old content");

            ABrewFile.AppendFiles(new[] { a, pdf, Path.Combine(_dir, "gone.ps"), b }, target, true, true);

            Assert.Equal("AAA\nBBB\n", File.ReadAllText(target));
            Assert.False(File.Exists(a));
            Assert.False(File.Exists(b));
            Assert.True(File.Exists(pdf));
        }

        // Rule: the GhostScript rotation comes from the job options' application table, then the standard one.
        [Fact]
        public void GhostScriptPageRotationUsesApplicationTableThenStandard()
        {
            JobOptions acad = JobOptions.Load(Write("AutoCAD.joboptions", "%\r\n"));
            Assert.Equal(3, PageRotation.GhostScriptPageRotation(acad, 1, 2));
            Assert.Equal(2, acad.UserRotation);

            JobOptions revu = JobOptions.Load(Write("Revu.joboptions", "%\r\n"));
            Assert.Equal(3, PageRotation.GhostScriptPageRotation(revu, 1, 4));
            Assert.Equal(PageRotation.GhostScriptPageRotation(JobOptions.Load(Write("Other.joboptions", "%\r\n")), 1, 2),
                         PageRotation.GhostScriptPageRotation(revu, 1, 2));
            Assert.Equal(4, PageRotation.GhostScriptPageRotation(revu, 0, 4)); // in no table: unchanged
        }

        private static int CountOf(string s, string part)
        {
            int n = 0, i = 0;
            while ((i = s.IndexOf(part, i, StringComparison.Ordinal)) >= 0) { n++; i += part.Length; }
            return n;
        }
    }
}
