using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageTiny1x1
    {
        /// <summary>
        /// Builds m_iColor, the one pixel as ARGB, with pAlpha (the fill opacity) multiplied into its alpha and the
        /// dim applied. It is rebuilt only when the opacity or the dim differ from the last call.
        /// </summary>
        private void BuildColorData(int pAlpha, DimParams pDimParams)
        {
            if (pAlpha == this.m_iLastAlpha && pDimParams.Equals(this.m_oLastDimParams))
            {
                return;
            }

            // The single pixel in the image's own format: an index into the palette (1 bit: the high bit of the
            // first byte), or blue, green, red (and alpha) bytes.
            int iPixel;
            switch (this.m_ePDFPixelFormat)
            {
                case PDFPixelFormat.Format1bppIndexed:
                    iPixel = this.m_oPaletteEntries[(this.m_oData[0] >> 7) & 0x01];
                    break;
                case PDFPixelFormat.Format8bppIndexed:
                    iPixel = this.m_oPaletteEntries[this.m_oData[0]];
                    break;
                case PDFPixelFormat.Format24bppRgb:
                case PDFPixelFormat.Format32bppRgb:
                case PDFPixelFormat.Format32bppXrgb:
                    iPixel = unchecked((int)0xFF000000) | (this.m_oData[2] << 16) | (this.m_oData[1] << 8) | this.m_oData[0];
                    break;
                default:
                    iPixel = (this.m_oData[3] << 24) | (this.m_oData[2] << 16) | (this.m_oData[1] << 8) | this.m_oData[0];
                    break;
            }

            BBColor oColor = BBColor.FromArgb(iPixel);
            if (!pDimParams.IsNone)
            {
                oColor = pDimParams.GetColor(oColor);
            }
            int iAlpha = (oColor.A * pAlpha) / 255;
            this.m_iColor = (iAlpha << 24) | (oColor.ToArgb() & 0x00FFFFFF);

            this.m_iLastAlpha = pAlpha;
            this.m_oLastDimParams = pDimParams;
        }
    }
}
