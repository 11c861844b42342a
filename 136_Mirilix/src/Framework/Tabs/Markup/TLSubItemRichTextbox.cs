namespace Mirilix.Framework.Tabs.Markup
{
    using System;
    using Mirilix.Core.Graphics;
    using DradeZa.Fonts.RichText;
    using DradeZa.Fonts.RichText.Renderers;
    using Mirilix.Utilities.GUI.TreeListView;
    using Mirilix.Windows.PDF;
    using System.Drawing;
    using System.Drawing.Text;
    using DradeZa.PDFGraphics.Rendering;
    using Mirilix.Utilities.GUI.Support;

    /// <summary>
    /// This is a TreeList subItem that contains a PDFRichText
    /// </summary>
    public class TLSubItemRichTextbox : ATLSubItem
    {
        #region Member Variables

        private PDFRichText m_richText;
        private DeviceRTRenderer m_renderer;
        private float m_iReferenceHeight;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pRichText">Rich text to show</param>
        public TLSubItemRichTextbox(PDFRichText pRichText)
        {
            m_richText = pRichText;
            m_renderer = new DeviceRTRenderer(m_richText, ARTRenderer.DisplayModeEnu.Editor);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pRichText">Rich text to show</param>
        /// <param name="bReadOnly">If the subitem should be readonly</param>
        public TLSubItemRichTextbox(PDFRichText pRichText, bool bReadOnly)
        {
            m_richText = pRichText;
            m_renderer = new DeviceRTRenderer(m_richText, ARTRenderer.DisplayModeEnu.Editor);
            m_bReadOnly = bReadOnly;
        }
        
        #endregion

        #region Method Overrides Properties

        public override int PopupHeight
        {
            get
            {
                return GetPreferredHeight();
            }
        }

        /// <summary>
        /// Get the height of the subitem
        /// </summary>
        public override int Height
        {
            get
            {
                if (IsGroupHeader)
                    return GetPreferredHeight();

                // Layout is done in unscaled rich-text units with an unlimited height, so wrapping
                // depends on the width alone.
                var bbRectangleF = new BBRectangleF(0, 0, Width / Redline.BaseScaleX, float.MaxValue);
                m_renderer.RectangleF = bbRectangleF;
                BBSizeF size = m_renderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.Normal);
                // This cached height is reused by Paint and copied by Clone, so Height must run
                // before Paint to keep the height current.
                m_iReferenceHeight = size.Height;

                // The height is rounded up so wrapped text is never clipped by a fraction of a
                // pixel.
                return (int)Math.Ceiling(m_iReferenceHeight * Redline.BaseScaleY);
            }
        }

        private int GetPreferredHeight()
        {
            Size textSize = DrawingUtil.MeasureText(m_oParent.Font, Text, Width);
            return textSize.Height + (2 * DrawingUtil.TEXT_BORDER);
        }

        /// <summary>
        /// Paints the subitem on the graphics device in the popup window
        /// </summary>
        /// <param name="g">The graphics device to paint on</param>
        /// <param name="pRectangle">The rectangle to paint in</param>
        /// <param name="pForeColor">Recommended fore color</param>
        /// <param name="pActive">Is the subitem active</param>
        /// <param name="pAllowMultiline">Is multiline text allowed</param>
        public override void PaintPopup(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pAllowMultiline)
        {
            Paint(g, pRectangle, pForeColor, pActive);
        }

        /// <summary>
        /// Paints the subitem on the graphics device
        /// </summary>
        /// <param name="g">The graphics device to paint on</param>
        /// <param name="pActive">Whether or not the item is active</param>
        public override void Paint(Graphics g, bool pActive)
        {
            // A group header is drawn as plain flat text, to match its measured height from
            // GetPreferredHeight.
            if (IsGroupHeader)
            {
                Paint(g, Rectangle, m_oParent.GetTextColor(pActive), pActive);
            }
            else
            {
                var pPDFGraphics = new DradeZa.PDFGraphicsWin.PDFGraphicsGDI(g, DradeZa.PDFGraphics.Rendering.APDFGraphicsType.Normal);
                pPDFGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
                // The transform is restored after rendering so later painting on the shared
                // Graphics is not translated or scaled.
                var previousTransfrom = pPDFGraphics.Transform;
                var point = Location;

                pPDFGraphics.TranslateTransform(point.X, point.Y);
                pPDFGraphics.ScaleTransform(Redline.BaseScaleX, Redline.BaseScaleY);

                m_renderer.WordWrapMode = m_oTLView.WordWrap ? ARTRenderer.WordWrapModeEnu.Normal : ARTRenderer.WordWrapModeEnu.LineReturnsOnly;
                // m_iReferenceHeight is already in unscaled units, so it is used as the layout
                // height directly.
                m_renderer.RectangleF = new BBRectangleF(0, 0, Width / Redline.BaseScaleX, m_iReferenceHeight);
                m_renderer.Render(pPDFGraphics, pActive ? ARTRenderer.RenderModeEnu.Selected : ARTRenderer.RenderModeEnu.Normal);

                pPDFGraphics.SmoothingMode = PDFSmoothingMode.None;
                pPDFGraphics.Transform = previousTransfrom;
            }
        }

        private void Paint(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive)
        {
            string sDisplayStr =  Text;
            DrawingUtil.DrawText(g, m_oParent.Font, sDisplayStr, pRectangle, pForeColor, true, false);     
        }
        
        #endregion

        #region ATreeListSubItem Methods
        /// <summary>
        /// Checks if the specified state is compatable with this one
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is TLSubItemRichTextbox))
                return false;
            return Text.Equals((obj as TLSubItemRichTextbox).Text);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Gets the rich text
        /// </summary>
        public string Text
        {
            get { return m_richText.GetFlatText(); }
        }

        /// <summary>
        /// Converts the subitem to a string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Text;
        }

        /// <summary>
        /// Returns the preferred width of this strubItem
        /// </summary>
        /// <returns>(Preferred) Width of the subitem</returns>
        public override int GetPreferredWidth()
        {
            // Loose view measures without wrapping, giving the full single-line width scaled to
            // pixels.
            return (int) Math.Ceiling(m_renderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly).Width * Redline.BaseScaleX);
        }

        /// <summary>
        /// Clones this subitem
        /// </summary>
        public override ATLSubItem Clone()
        {
            // Both the rich text and the cached reference height are shared with the clone, so it
            // can paint before its own Height is computed. The clone does get a new renderer.
            return new TLSubItemRichTextbox(m_richText)
            {
                m_oTLView = m_oTLView,
                m_oParent = null,
                m_oLocation = m_oLocation,
                m_iWidth = m_iWidth,
                m_bReadOnly = m_bReadOnly,
                m_oColumn = m_oColumn,
                m_iReferenceHeight = m_iReferenceHeight
            };
        }
        #endregion
    }
}
