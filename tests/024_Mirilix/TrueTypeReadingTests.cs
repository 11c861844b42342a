using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Mirilix.Fonts;
using Xunit;

namespace Mirilix.Tests.Fonts
{
    public class TrueTypeReadingTests
    {
        static readonly Assembly Part = typeof(AFont).Assembly;

        // DejaVu Sans comes with libgdiplus, which Mono's System.Drawing and WinForms install.
        const string Font = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";

        static object ReadStream(Stream s)
        {
            return Activator.CreateInstance(Part.GetType("Mirilix.Fonts.TrueType.TTReadStream", true), s);
        }

        static object Parser(object readStream, long offset)
        {
            try { return Activator.CreateInstance(Part.GetType("Mirilix.TrueType.Table.OTTableParser", true), readStream, offset); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        static object Field(object o, string name)
        {
            var t = o.GetType();
            var f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
            return f != null ? f.GetValue(o) : t.GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        static string[] Tags(object list)
        {
            return ((Array)list).Cast<object>().Select(x => (string)Field(x, "Tag")).ToArray();
        }

        [Fact]
        public void ReadsTheGlyphSubstitutionTableOfAnInstalledFont()
        {
            using (var file = File.OpenRead(Font))
            {
                var rs = ReadStream(file);
                Assert.Equal(1.0f, (float)Internals.Call(rs, "ReadFixed"));
                int tables = (ushort)Internals.Call(rs, "ReadUShort");
                Internals.Call(rs, "ReadBytes", 6u);

                long gsub = -1;
                for (int i = 0; i < tables && gsub < 0; i++)
                {
                    string tag = (string)Internals.Call(rs, "ReadString", 4);
                    Internals.Call(rs, "ReadULong");
                    uint offset = (uint)Internals.Call(rs, "ReadULong");
                    Internals.Call(rs, "ReadULong");
                    if (tag == "GSUB") gsub = offset;
                }
                Assert.True(gsub > 0);

                var parser = Parser(rs, gsub);
                Assert.Equal(1.0f, (float)Field(parser, "_ver"));
                Assert.Contains("latn", Tags(Field(parser, "_scriptList")));
                Assert.Contains("liga", Tags(Field(parser, "_featureList")));
                var lookups = (Array)Field(parser, "_lookupList");
                Assert.Equal(40, lookups.Length);
                // Every feature points at lookups that the lookup list holds.
                foreach (var feature in (Array)Field(parser, "_featureList"))
                    Assert.All((ushort[])Field(feature, "LookupListIndex"), i => Assert.InRange(i, 0, lookups.Length - 1));
            }
        }

        [Fact]
        public void TruncatedTablesFailAndACutTagIsReported()
        {
            // A GSUB header whose script list offset points past the end of the data.
            var header = new byte[] { 0, 1, 0, 0, 0, 10, 0, 10, 0, 10 };
            Assert.Throws<EndOfStreamException>(() => Parser(ReadStream(new MemoryStream(header)), 0));

            // A table tag cut off by the end of the data: the part read is returned and the
            // error goes to the font debug event.
            Exception reported = null;
            Action<Exception, string> handler = (e, m) => reported = e;
            FontUtil.OnDebugException += handler;
            try
            {
                var rs = ReadStream(new MemoryStream(new byte[] { (byte)'G', (byte)'S' }));
                Assert.Equal("GS", (string)Internals.Call(rs, "ReadString", 4));
                Assert.IsType<EndOfStreamException>(reported);
            }
            finally { FontUtil.OnDebugException -= handler; }
        }
    }
}
