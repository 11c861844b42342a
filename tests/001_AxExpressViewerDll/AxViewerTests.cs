using AxExpressViewerDll;
using System.Windows.Forms;
using Xunit;

namespace Mirilix.Tests.AxExpressViewer
{
    /// <summary>The ActiveX wrapper of the DWF viewer (PrintDWF's viewer). The viewer control itself is a COM server
    /// that is not on this machine, so only the wrapper's own rule is tried: before the control is created, its
    /// properties refuse with AxHost's InvalidActiveXStateException.</summary>
    public class AxViewerTests
    {
        [Fact]
        public void PropertiesRefuseBeforeTheViewerIsCreated()
        {
            var viewer = new AxCExpressViewerControl();
            Assert.Throws<AxHost.InvalidActiveXStateException>(() => viewer.SourcePath);
            Assert.Throws<AxHost.InvalidActiveXStateException>(() => { viewer.SourcePath = "a.dwf"; });
        }
    }
}
