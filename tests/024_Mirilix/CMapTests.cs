using System.IO;
using System.Text;
using Mirilix.PostScript;
using Mirilix.PostScript.PSTypes;
using Xunit;

namespace Mirilix.Tests.Fonts
{
    public class CMapTests
    {
        const string ToUnicode =
            "/CIDInit /ProcSet findresource begin\n12 dict begin\nbegincmap\n" +
            "/CIDSystemInfo << /Registry (Adobe) /Ordering (UCS) /Supplement 0 >> def\n" +
            "/CMapName /Adobe-Identity-UCS def\n/CMapType 2 def\n" +
            "1 begincodespacerange\n<0000> <FFFF>\nendcodespacerange\n" +
            "2 beginbfchar\n<0003> <0020>\n<0024> <0041>\nendbfchar\n" +
            "1 beginbfrange\n<0044> <0046> <0061>\nendbfrange\n" +
            "endcmap\nCMapName currentdict /CMap defineresource pop\nend\nend\n";

        [Fact]
        public void LoadsAToUnicodeCMapAsThePdfEngineDoes()
        {
            var ps = new PSInterpreter();
            ps.CMap = true;
            var dict = ps.LoadCmap(null, new MemoryStream(Encoding.ASCII.GetBytes(ToUnicode)), "Adobe-Identity-UCS");

            Assert.NotNull(dict);
            Assert.Equal(2, ((PSNumber)dict["CMapType"]).ValueInt);
            var space = (PSArray)((PSArray)dict["codespacerange"])[0];
            Assert.Equal(2, ((PSString)space[0]).Length);

            // bfchar and each code of a bfrange come out as (code, unicode text) pairs.
            var bf = (PSArray)dict["bflookupchar"];
            var found = new System.Collections.Generic.Dictionary<int, string>();
            for (int i = 0; i < bf.Count; i++)
            {
                var pair = (PSArray)bf[i];
                found[((PSNumber)pair[0]).ValueInt] = ((PSString)pair[1]).Decoded;
            }
            Assert.Equal(" ", found[3]);
            Assert.Equal("A", found[0x24]);
            Assert.Equal("c", found[0x46]);
        }

        [Fact]
        public void KeepsTheNotdefRangesOfEveryBlock()
        {
            const string cmap = "/CIDInit /ProcSet findresource begin\n12 dict begin\nbegincmap\n/CMapName /Test def\n" +
                "1 beginnotdefrange\n<00> <1f> 1\nendnotdefrange\n1 beginnotdefrange\n<80> <9f> 2\nendnotdefrange\n" +
                "endcmap\nCMapName currentdict /CMap defineresource pop\nend\nend\n";
            var ps = new PSInterpreter();
            ps.CMap = true;
            var dict = ps.LoadCmap(null, new MemoryStream(Encoding.ASCII.GetBytes(cmap)), "Test");

            Assert.Equal(2, ((PSArray)dict["notdefrange"]).Count);
        }

        class Parent : Mirilix.Fonts.IFontServiceProvider
        {
            public Stream LoadCMap(string pName) { return new MemoryStream(Encoding.ASCII.GetBytes(
                "/CIDInit /ProcSet findresource begin\n12 dict begin\nbegincmap\n/CMapName /Parent def\n" +
                "1 begincodespacerange\n<00> <FF>\nendcodespacerange\n1 beginbfchar\n<41> <0061>\nendbfchar\n" +
                "endcmap\nCMapName currentdict /CMap defineresource pop\nend\nend\n")); }
            public void CloseStream(Stream pStream) { pStream.Dispose(); }
            public Mirilix.Fonts.IGlyphBuilder GetGlyphBuilder() { return null; }
            public float DPI { get { return 72; } }
            public Mirilix.Fonts.SymbolFlagEnum SourceSymbolFlag { get { return default(Mirilix.Fonts.SymbolFlagEnum); } }
            public string FontCacheFileName { get { return null; } }
            public IFontNameProvider FontNameProvider { get { return null; } }
        }

        [Fact]
        public void UsecmapLeavesTheParentCMapAsItWas()
        {
            const string child = "%%IncludeResource: CMap (Parent)\n/CIDInit /ProcSet findresource begin\n12 dict begin\nbegincmap\n" +
                "/Parent usecmap\n/CMapName /Child def\n1 beginbfchar\n<42> <0062>\nendbfchar\n" +
                "endcmap\nCMapName currentdict /CMap defineresource pop\nend\nend\n";
            var ps = new PSInterpreter();
            ps.CMap = true;
            var dict = ps.LoadCmap(new Parent(), new MemoryStream(Encoding.ASCII.GetBytes(child)), "Child");

            Assert.Equal(2, ((PSArray)dict["bflookupchar"]).Count);
            Assert.Equal(1, ((PSArray)((PSDictionary)ps.CMapDictionary["Parent"])["bflookupchar"]).Count);
        }
    }
}
