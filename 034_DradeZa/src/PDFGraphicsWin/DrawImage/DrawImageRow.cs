/*
 * Hands out one pixel row of a DrawImageTiny, converted to a pixel format fixed at construction.
 * It keeps the last converted row, so asking again for the same index skips the conversion. Only
 * the row index and its data change between calls.
 */
using System;
using BBColor = Mirilix.Core.Graphics.BBColor;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using Mirilix.Core.Dependencies;
using Mirilix.Core.SharedUtilities.Text;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa.Dependencies;
using DradeZa.Util;
using DradeZa.PDFTypes.Extended.XObjects;
using Mirilix.Core.Graphics.Controls;
using Mirilix.Core.Utilities.Visuals;
using Mirilix.Core.Utilities.Visuals.BitmapTools;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
  public class DrawImageRow
  {
    #region Fields
    private int m_iRowIndex;
    private PDFPixelFormat m_ePDFRowPixelFormat;
    private Byte[] m_oRowData;
    private DrawImageTiny m_oDrawImage;
    #endregion

    #region Constructors
    public DrawImageRow(DrawImageTiny pDrawImage, PDFPixelFormat pPDFPixelFormat)
    {
      m_iRowIndex = -1;
      m_ePDFRowPixelFormat = pPDFPixelFormat;
      m_oRowData = null;
      m_oDrawImage = pDrawImage;
    }
    #endregion

    #region Methods
    public Byte[] GetRow(int pRowIndex)
    {
      // m_iRowIndex starts at -1, so the first call always converts. On a cache miss, the previous
      // buffer is passed back to ConvertPixelFormatRow along with the format and the new index.
      if (pRowIndex == m_iRowIndex && m_oRowData != null) 
        return m_oRowData;

      m_iRowIndex = pRowIndex;
      m_oRowData = m_oDrawImage.ConvertPixelFormatRow(m_oRowData, m_ePDFRowPixelFormat, m_iRowIndex);
      return m_oRowData;
    }
    #endregion
  }
}
