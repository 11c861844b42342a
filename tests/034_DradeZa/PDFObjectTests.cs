using System;
using System.Text;
using System.Threading.Tasks;
using DradeZa.PDFTypes;
using Xunit;

namespace Mirilix.Tests.Engine
{
    // The engine's object parser reads one PDF object from a block of bytes and moves the marker past it.
    public class PDFObjectTests
    {
        // A comment with no line end runs to the end of the data, which then holds no object.
        [Fact]
        public void ACommentThatEndsTheDataGivesNullAndEndsTheData()
        {
            var data = new PDFBlockStream(Encoding.ASCII.GetBytes("% note"));
            int marker = 0;
            PDFObject obj = null;

            Assert.True(Task.Run(() => obj = PDFObject.ParseData(data, ref marker)).Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal("null", obj.ToPDFString());
            Assert.Equal(data.Count, marker);
        }
    }
}
