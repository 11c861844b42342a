using System.Windows.Forms;
using AxExpressViewerDll;
using Xunit;

namespace Mirilix.Tests.PrintDWF
{
    /// <summary>The DWF printer's hidden form, as its Main creates it before running it.</summary>
    public class PrintDWFTests
    {
        [Fact]
        public void TheFormIsCreatedWithItsViewerAndTheViewersSavedState()
        {
            using (var form = new global::PrintDWF.FormDWFPrinter())
            {
                Assert.NotNull(form.Icon);
                var viewer = Assert.IsType<AxCExpressViewerControl>(Assert.Single(form.Controls));
                Assert.Equal("dwfViewer", viewer.Name);
                Assert.Equal(DockStyle.Fill, viewer.Dock);
                Assert.NotNull(viewer.OcxState);
            }
        }
    }
}
