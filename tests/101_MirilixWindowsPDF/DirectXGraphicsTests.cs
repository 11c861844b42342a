using System;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Dependencies;
using Mirilix.Windows.PDF.PDFGraphicsWin;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.WindowsPDF
{
    /// <summary>The Direct2D page graphics that the older view asks for before it falls back to GDI.</summary>
    public class DirectXGraphicsTests
    {
        public DirectXGraphicsTests()
        {
            // The program's start sets the utilities and PDF factories the preferences read.
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
        }

        [Fact]
        public void WithoutDirect3DNoBufferedGraphicsIsMade()
        {
            // Under Mono there is no Direct3D device: Create hands back null and the view draws with GDI.
            if (Type.GetType("Mono.Runtime") == null)
                return;

            Assert.Null(PDFGraphicsDXBuffered.Create(APDFGraphicsType.Normal, 16, 16, 1f));
        }
    }
}
