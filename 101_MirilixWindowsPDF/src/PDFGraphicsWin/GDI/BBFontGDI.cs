/*
 * Wraps a GDI+ Font so the rendering code can read its name, size and style flags through IBBFont,
 * make a copy at another size and measure text with it.
 */
using System;
using System.Drawing;

using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.PDF.PDFGraphicsWin.GDI;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.GDI
{
    public class BBFontGDI : IBBFont
    {
        private Font m_font;

        public BBFontGDI(Font pFont)
        {
            m_font = pFont;
        }

        public Font Font
        {
            get { return m_font; }
        }

        public String Name
        {
            get { return m_font.Name; }
        }

        /// <summary>
        /// Expressed in the font's own Unit, which need not be points.
        /// </summary>
        public float Size
        {
            get { return m_font.Size; }
        }

        public bool Bold
        {
            get { return m_font.Bold; }
        }

        public bool Italic
        {
            get { return m_font.Italic; }
        }

        public bool Underline
        {
            get { return m_font.Underline; }
        }

        /// <summary>
        /// It said 'Strickout' so, it is now 'Strickout' instead of 'StrikeOut' 
        /// </summary>
        public bool Strickout
        {
            get { return m_font.Strikeout; }
        }

        public IBBFont Clone(float pSize)
        {
            // Keeps the name, style and unit of the wrapped font and changes only the size, so
            // pSize is read in that same unit.
            return new BBFontGDI(new Font(m_font.Name, pSize, m_font.Style, m_font.Unit));
        }

        public BBSizeF MeasureText(String pText)
        {
            return WinExtentions.ToBB(DrawingUtil.MeasureText(m_font, pText));
        }
    }
}
