/*
 * Shows a rich text value as a cell in a tree list view: normal rows draw the formatted text
 * through a device renderer, while group headers and popups draw its plain text. The renderer
 * works in unscaled units, so widths are divided by the Redline base scale before measuring or
 * rendering, and measured sizes are multiplied back when they are returned. Height measures the
 * text again on each call, and Paint reads Height, so every paint also measures. Equality,
 * hashing, sorting text and ToString all use the flattened plain text.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphicsWin;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Windows.Tabs.Markup
{
    public class TLSubItemRichTextbox : ATLSubItem
    {
        #region Protected Members...

        #region Private / Protected Members...

        /// <summary>
        /// Passed in by reference and never copied, so a clone shares the same rich text object
        /// with this subitem.
        /// </summary>
        PDFRichText mRichText;
        DeviceRTRenderer mGDIRenderer;
        /// <summary>
        /// Last measured height in renderer units. It is set only by Height and is copied by Clone.
        /// </summary>
        float mHeight;

        #endregion

        #endregion

        public TLSubItemRichTextbox( PDFRichText pRichText )
        {
            mRichText = pRichText;
            
            // override for page numbers in property grid
            mGDIRenderer = new DeviceRTRenderer( mRichText, ARTRenderer.DisplayModeEnu.ForPropertyGrid );
        }

        public TLSubItemRichTextbox( PDFRichText pRichText, bool bReadOnly )
        {
            mRichText = pRichText;
            // override for page numbers in property grid
            mGDIRenderer = new DeviceRTRenderer( mRichText, ARTRenderer.DisplayModeEnu.ForPropertyGrid );

            m_bReadOnly = bReadOnly;
        }

        public override int PopupHeight
        {       
            get { return FlatHeight; }
        }

        public override int Height
        {
            get 
            {
                // Group headers draw only flat text, so their height is the measured plain text
                // height.
                if(IsGroupHeader)
                    return FlatHeight;

                // check if we need to calculate size based on one line
                if ( mRichText.AutoFontSize )
                {
                    // With auto font size the layout box is held to the one-line flat height, so
                    // the measured height follows the text fitted into that box.
                    mGDIRenderer.RectangleF = new Core.Graphics.BBRectangleF( 0, 0, Width / Mirilix.Windows.Tabs.Markup.Redline.BaseScaleX, FlatHeight );
                    Core.Graphics.BBSizeF oSize = mGDIRenderer.GetPreferredSize( ARTRenderer.WordWrapModeEnu.WordWrap );
                    mHeight = oSize.Height;
                }
                else
                {
                    // Without auto font size the box height is unbounded, so the measured height
                    // is the full height of the wrapped text at the current width.
                    mGDIRenderer.RectangleF = new Core.Graphics.BBRectangleF( 0, 0, Width / Mirilix.Windows.Tabs.Markup.Redline.BaseScaleX, float.MaxValue );
                    Core.Graphics.BBSizeF oSize = mGDIRenderer.GetPreferredSize( ARTRenderer.WordWrapModeEnu.WordWrap );
                    mHeight = oSize.Height;
                }
                // Converts back to device pixels and rounds up so the text is never clipped, for
                // example 10.2 units at a scale of 1.5 gives 15.3 and so 16 pixels.
                return (int)System.Math.Ceiling(mHeight * Mirilix.Windows.Tabs.Markup.Redline.BaseScaleY);
            }
        }

        private int FlatHeight
        {
            get 
            {
                // Plain text height at the cell width plus one border on each side.
                return DrawingUtil.MeasureText(
                    m_oParent.Font,
                    Text, Width, 
                    TextFormatFlags.Default ).Height + DrawingUtil.TEXT_BORDER * 2;
            }
        }

        #region Public Methods
	
	    public override void PaintPopup( Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pAllowMultiline )
	    {
            PaintFlat(g, pRectangle, pForeColor, pActive);
	    }

        public override void Paint(Graphics g, bool pActive)
        {
            if(IsGroupHeader)
                PaintFlat(g, Rectangle, m_oParent.GetTextColor(pActive), pActive);
            else
            {
                // Wraps the WinForms Graphics so the rich text renderer can draw on it. The
                // smoothing mode and transform set here are restored at the end of the branch.
                PDFGraphicsGDI G = new PDFGraphicsGDI( g, APDFGraphicsType.PageRendering );
                G.SmoothingMode = PDFSmoothingMode.HighQuality;

                Core.Graphics.BBMatrix oOld = G.Transform;

                Point oPos = Location;
                G.TranslateTransform( oPos.X, oPos.Y );
                // After the translate and scale, the renderer draws in unscaled units starting at
                // the subitem's top-left corner.
                G.ScaleTransform( Mirilix.Windows.Tabs.Markup.Redline.BaseScaleX, Mirilix.Windows.Tabs.Markup.Redline.BaseScaleY );

                mGDIRenderer.WordWrapMode =
                    m_oTLView.WordWrap ? ARTRenderer.WordWrapModeEnu.WordWrap : ARTRenderer.WordWrapModeEnu.None;
                // Uses the full cell size converted to unscaled units. Reading Height here
                // measures the text again.
                mGDIRenderer.RectangleF = new Core.Graphics.BBRectangleF(0, 0, Width / Mirilix.Windows.Tabs.Markup.Redline.BaseScaleX, Height / Mirilix.Windows.Tabs.Markup.Redline.BaseScaleY );
                mGDIRenderer.Render( G, pActive ? ARTRenderer.RenderModeEnu.Hot : ARTRenderer.RenderModeEnu.Normal );

                G.SmoothingMode = PDFSmoothingMode.AntiAlias;
                G.Transform = oOld;
            }
        }

        /// <summary>Paints the subitem statically. This is used for popup pieces.</summary>
        /// <param name="g">The graphics object to print to.</param>
        /// <param name="pRectangle">The bounds for the paint.</param>
        /// <param name="pForeColor">Text color for the paint.</param>
        /// <param name="pActive">Whether active or not.</param>
        private void PaintFlat(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive)
        {
            DrawingUtil.DrawText(g, m_oParent.Font, Text, pRectangle, pForeColor, true, false);
        }

        public override bool Equals( object obj )
        {
            if ( !( obj is TLSubItemRichTextbox ) )
            {
                return false;
            }

            // Two rich text subitems are equal when their flattened text matches, which agrees
            // with GetHashCode because ToString returns the same text.
            return Text.Equals( (obj as TLSubItemRichTextbox ).Text );
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        #endregion

        #region Public Properties

        #region Public Get Only Properties...

        /// <summary>
        /// Sorting value.
        /// </summary>
        public string Text
        {
            get 
            { 
                return mRichText.GetFlatText(); 
            }
        }

        #endregion

        #endregion

        #region Protected and Private...
        public override string ToString()
        {
            return Text;
        }

        public override int GetPreferredWidth()
        {
            // Width of the text laid out on one line without wrapping, scaled to pixels and
            // rounded up.
            return (int)System.Math.Ceiling( 
                mGDIRenderer.GetPreferredSize( ARTRenderer.WordWrapModeEnu.None ).Width * 
                Mirilix.Windows.Tabs.Markup.Redline.BaseScaleX
            );

        }

        public override ATLSubItem Clone()
        {
            // The new subitem gets its own renderer from the constructor but shares the rich text
            // object. Its parent is left null, so it must be attached to a parent before painting,
            // which reads the parent's font.
            return new TLSubItemRichTextbox(mRichText)
            {
                m_oTLView = this.m_oTLView,
                m_oParent = null,
                m_oLocation = this.m_oLocation,
                m_iWidth = this.m_iWidth,
                m_bReadOnly = this.m_bReadOnly,
                m_oColumn = this.m_oColumn,
                mHeight = this.mHeight
            };
        }
        #endregion

    };
    
}
