using PrintUtil;
using Xunit;

namespace Mirilix.Tests.Printing
{
    public class PrintUtilListTests
    {
        // A paper list as PaperList builds it (name, DC_PAPERSIZE point in 0.1 mm, DC_PAPERS number),
        // walked the way 091_PrintDWF walks a printer's papers.
        [Fact]
        public void PaperListKeepsDriverOrderAndValues()
        {
            List papers = new List();
            Assert.Null(papers.head());
            papers.add(new Paper("Letter", new Size(2159u, 2794u), (ushort)1));
            papers.add(new Paper("A4", new Size(2100u, 2970u), (ushort)9));
            papers.add(new Paper("A3", new Size(2970u, 4200u), (ushort)8));

            string names = "";
            ushort numbers = 0;
            Paper a4 = null;
            for (Paper p = (Paper)papers.head(); p != null; p = (Paper)p.next())
            {
                names += p + ";";
                numbers = (ushort)(numbers * 10 + p.paperNum());
                if (p.ToString() == "A4") a4 = p;
            }
            Assert.Equal("Letter;A4;A3;", names);
            Assert.Equal((ushort)198, numbers);
            // height() gives the POINT's x, width() its y.
            Assert.Equal(2100u, a4.size().height());
            Assert.Equal(2970u, a4.size().width());
            Assert.Equal(Paper.Portrait, a4.orientation());
            a4.setOrientation(Paper.Landscape);
            Assert.Equal(Paper.Landscape, a4.orientation());
            Size copy = new Size(a4.size());
            Assert.Equal(2100u, copy.height());
            Assert.Equal(2970u, copy.width());
        }

        // add links only the tail to the new node; the node's own next link is kept, so a node
        // that is already chained brings its chain along.
        [Fact]
        public void AddKeepsTheAddedNodesOwnLink()
        {
            Paper a = new Paper("A", new Size(1u, 2u), (ushort)1);
            Paper b = new Paper("B", new Size(3u, 4u), (ushort)2);
            Paper c = new Paper("C", new Size(5u, 6u), (ushort)3);
            b.setNext(c);

            List list = new List();
            list.add(a);
            Assert.Same(a, list.head());
            Assert.Null(a.next());
            list.add(b);
            Assert.Same(a, list.head());
            Assert.Same(b, a.next());
            Assert.Same(c, b.next());
            // The tail is b, not c: the next add relinks b and drops c from the walk.
            Paper d = new Paper("D", new Size(7u, 8u), (ushort)4);
            list.add(d);
            Assert.Same(d, b.next());
            Assert.Null(d.next());
        }
    }
}
