using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Mirilix.Fonts;
using Mirilix.Fonts.Type1;
using Mirilix.PostScript;
using Xunit;

namespace Mirilix.Tests.Fonts
{
    public class Type1FontTests
    {
        // Records the outline a charstring draws.
        class Glyph : IGlyph
        {
            public string Path;
            public IGlyph Clone() { return this; }
            public void Dispose() { }
            public bool CenterGlyph { get; set; }
            public string SerializedPath { get { return Path; } }
        }

        class Builder : IGlyphBuilder
        {
            readonly StringBuilder m_Path = new StringBuilder();
            public bool Validate(IGlyph pGlyph) { return pGlyph != null; }
            public void SetFillMode(GlyphFillMode pMode) { }
            public void Transform(float a, float b, float c, float d, float e, float f) { }
            public void AddLine(float x1, float y1, float x2, float y2) { m_Path.AppendFormat("L{0},{1}-{2},{3} ", x1, y1, x2, y2); }
            public void AddBezier(float a, float b, float c, float d, float e, float f, float g, float h) { m_Path.Append("B "); }
            public void CloseFigure() { m_Path.Append("Z "); }
            public void Initialize() { m_Path.Clear(); }
            public IGlyph Build() { return new Glyph { Path = m_Path.ToString().Trim() }; }
            public IGlyph Build(float pItalicAngle) { return Build(); }
            public void Add(IGlyph pGlyph) { }
            public IGlyphBuilder NewBuilder() { return new Builder(); }
            public bool Empty { get { return m_Path.Length == 0; } }
            public IGlyph EmptyGlyph { get { return new Glyph { Path = "" }; } }
        }

        class Provider : IFontServiceProvider
        {
            public readonly Builder Builder = new Builder();
            public Stream LoadCMap(string pName) { return null; }
            public void CloseStream(Stream pStream) { pStream.Dispose(); }
            public IGlyphBuilder GetGlyphBuilder() { return Builder; }
            public float DPI { get { return 72; } }
            public SymbolFlagEnum SourceSymbolFlag { get { return default(SymbolFlagEnum); } }
            public string FontCacheFileName { get { return null; } }
            public IFontNameProvider FontNameProvider { get { return null; } }
        }

        // Type 1 encryption (Adobe Type 1 Font Format, ch. 7): eexec uses r = 55665, charstrings 4330.
        static byte[] Encrypt(byte[] plain, ushort r)
        {
            var outp = new byte[plain.Length + 4];
            var all = new byte[plain.Length + 4];
            Array.Copy(plain, 0, all, 4, plain.Length);
            for (int i = 0; i < all.Length; i++)
            {
                byte c = (byte)(all[i] ^ (r >> 8));
                r = (ushort)((c + r) * 52845 + 22719);
                outp[i] = c;
            }
            return outp;
        }

        static byte[] Ascii(string s) { return Encoding.ASCII.GetBytes(s); }

        static byte[] SmallFont()
        {
            // 'A' (code 65 in StandardEncoding): width 500; a right triangle 300 wide, 700 high.
            // 0 500 hsbw  100 0 rmoveto  300 0 rlineto  0 700 rlineto  closepath  endchar
            var a = Encrypt(new byte[] { 139, 248, 136, 13, 239, 139, 21, 247, 192, 139, 5, 139, 249, 80, 5, 9, 14 }, 4330);
            // 'B': 0 500 hsbw  100 200 setcurrentpoint  300 0 rlineto  endchar
            var bChar = Encrypt(new byte[] { 139, 248, 136, 13, 239, 247, 92, 12, 33, 247, 192, 139, 5, 14 }, 4330);
            var notdef = Encrypt(new byte[] { 139, 139, 13, 14 }, 4330);
            var priv = new MemoryStream();
            void W(string s) { var b = Ascii(s); priv.Write(b, 0, b.Length); }
            void B(byte[] b) { priv.Write(b, 0, b.Length); }
            W("dup /Private 8 dict dup begin\n/RD {string currentfile exch readstring pop} executeonly def\n");
            W("/ND {noaccess def} executeonly def\n/NP {noaccess put} executeonly def\n/lenIV 4 def\n");
            W("/Subrs 0 array ND\n2 index /CharStrings 3 dict dup begin\n");
            W("/.notdef " + notdef.Length + " RD "); B(notdef); W(" ND\n");
            W("/A " + a.Length + " RD "); B(a); W(" ND\n");
            W("/B " + bChar.Length + " RD "); B(bChar); W(" ND\n");
            W("end\nend\nreadonly put\nnoaccess put\ndup /FontName get exch definefont pop\nmark currentfile closefile\n");

            var font = new MemoryStream();
            var clear = Ascii("%!FontType1-1.0: Tiny 001.000\n12 dict begin\n/FontName /Tiny def\n/FontType 1 def\n" +
                "/PaintType 0 def\n/FontMatrix [0.001 0 0 0.001 0 0] readonly def\n/FontBBox {0 0 500 700} readonly def\n" +
                "/Encoding StandardEncoding def\ncurrentdict end\ncurrentfile eexec\n");
            font.Write(clear, 0, clear.Length);
            var enc = Encrypt(priv.ToArray(), 55665);
            font.Write(enc, 0, enc.Length);
            var tail = Ascii("\n" + new string('0', 512) + "\ncleartomark\n");
            font.Write(tail, 0, tail.Length);
            font.Position = 0;
            return font.ToArray();
        }

        [Fact]
        public void ReadsAType1FontAndBuildsAGlyphFromItsCharstring()
        {
            var provider = new Provider();
            var font = new Type1Font(provider, new PSInterpreter(), new MemoryStream(SmallFont()));

            Assert.Equal("Tiny", font.FontName);
            Assert.Equal(0.5f, font.GetWidth(65), 3);
            var glyph = font.GetGlyf(65);
            Assert.EndsWith("L100,0-400,0 L400,0-400,700 Z", glyph.SerializedPath);
        }

        [Fact]
        public void SetCurrentPointTakesXThenY()
        {
            var font = new Type1Font(new Provider(), new PSInterpreter(), new MemoryStream(SmallFont()));

            Assert.EndsWith("L100,200-400,200", font.GetGlyf(66).SerializedPath);
        }

        [Fact]
        public void RejectsAFileWithoutAType1Header()
        {
            var ex = Assert.ThrowsAny<Exception>(() =>
                new Type1Font(new Provider(), new PSInterpreter(), new MemoryStream(Ascii("%!PS-Adobe-3.0 EPSF-3.0 drawing, not a font\n"))));
            Assert.Equal("This is not a valid Type 1 font file.", ex.Message);
            Assert.Equal(-1, Type1Font.ReadHeader(new MemoryStream(Ascii("hello world"))));
        }
    }
}
