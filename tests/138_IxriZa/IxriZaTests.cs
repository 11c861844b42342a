using System.Reflection;
using Xunit;

namespace Mirilix.Tests.IxriZa
{
    public class IxriZaTests
    {
        static int RunMain(params string[] args)
        {
            return (int)Assembly.Load("IxriZa").EntryPoint.Invoke(null, new object[] { args });
        }

        [Fact]
        public void OcrFailsWithMinusOneWithoutItsArgumentsOrEngine()
        {
            // Only an image and an output path are accepted.
            Assert.Equal(-1, RunMain("page.png"));
            // With both, the OCR engine's folder comes from the registry; none is set up here,
            // so the run ends in -1 rather than an exception.
            Assert.Equal(-1, RunMain("page.png", "page.txt"));
        }
    }
}
