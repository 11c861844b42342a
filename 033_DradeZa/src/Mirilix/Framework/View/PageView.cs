/*
 * Describes where one page sits on screen, as an offset and a size in screen units, and maps
 * screen points and rectangles back into page coordinates. CheckVisable records whether the page
 * overlaps a given screen rectangle, and Visable then reports that result. ConvertToPDF removes
 * the offset, undoes the document's rotation and the combined scale (document scale times the
 * Redline base scales), then passes the result to the page's own ConvertToPDF.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DradeZa;
using Mirilix.UI;
using Mirilix.UI.Dialogs;
using DradeZa.Annots;
using Mirilix.UI.Bookmarks;
using Mirilix.Security;
using Mirilix.FDF;
using DradeZa.EventHandlers;
using DradeZa.MeasurementProps;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core;
using Mirilix.UI.Snaps;

namespace Mirilix.Framework.View
{
    public class PageView
    {
        private Page m_Page;
        private PointF m_Offset;
        private float m_Width;
        private float m_Height;
        /// <summary>
        /// Only CheckVisable updates this field, so it stays false until that method has been
        /// called.
        /// </summary>
        private bool m_IsVisable;
        private int m_Value;

        public PageView(Page pPage, float pX, float pY, float pWidth, float pHeight)
        {
            m_Value = 0;
            m_Page = pPage;
            m_Offset = new PointF(pX, pY);
            m_Width = pWidth;
            m_Height = pHeight;
        }

        public PageView(Page pPage, PointF pOffset, float pWidth, float pHeight)
        {
            m_Page = pPage;
            m_Offset = pOffset;
            m_Width = pWidth;
            m_Height = pHeight;
        }

        public bool CheckVisable(Rectangle screenRect)
        {
            // The test uses the integer DisplayRectangle, so fractional edges are dropped before
            // overlap is checked.
            m_IsVisable = screenRect.IntersectsWith(DisplayRectangle);
            return m_IsVisable;
            
        }

        public Page Page
        {
            get
            {
                return m_Page;
            }
        }

        public PointF Offset
        {
            get
            {
                return m_Offset;
            }
        }

        public Rectangle DisplayRectangle
        {
            get
            {
                // Casting to int truncates toward zero, so an offset of 10.7 becomes 10.
                return new Rectangle((int)m_Offset.X, (int)m_Offset.Y, (int)m_Width, (int)m_Height);
            }
        }

        public RectangleF DisplayRectangleF
        {
            get
            {
                return new RectangleF(m_Offset.X, m_Offset.Y, m_Width, m_Height);
            }
        }

        public int Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        public float Width
        {
            get { return m_Width; }
        }

        public float Height
        {
            get { return m_Height; }
        }

        public bool Visable
        {
            get { return m_IsVisable; }
        }



        /// <summary>
        /// Rotations whose remainder is not 90, 180 or 270, including negative remainders, fall
        /// through to the unrotated case.
        /// </summary>
        internal PointF ConvertToPDF(DocumentContext pCtx, PointF pnt)
        {
            float pdfx, pdfy;
            switch (pCtx.Rotation % 360)
            {
                case 90:
                    {
                        // At 90 degrees the screen axes swap, so screen X maps to PDF y and screen
                        // Y to PDF x, with neither axis mirrored.
                        pdfy = (pnt.X - m_Offset.X) / (pCtx.Scale * Redline.BaseScaleX);
                        pdfx = (pnt.Y - m_Offset.Y) / (pCtx.Scale * Redline.BaseScaleY);

                        break;
                    }
                case 180:
                    {
                        // At 180 degrees x is mirrored against the page width, while y is left
                        // unflipped.
                        pdfx = m_Page.Width - ((pnt.X - m_Offset.X) / (pCtx.Scale * Redline.BaseScaleX));
                        pdfy = (pnt.Y - m_Offset.Y) / (pCtx.Scale * Redline.BaseScaleY);

                        break;
                    }
                case 270:
                    {
                        // At 270 degrees the axes swap and both are mirrored, against the page
                        // height and the page width.
                        pdfy = m_Page.Height - ((pnt.X - m_Offset.X) / (pCtx.Scale * Redline.BaseScaleX));
                        pdfx = m_Page.Width - ((pnt.Y - m_Offset.Y) / (pCtx.Scale * Redline.BaseScaleY));

                        break;
                    }
                case 0:
                default:
                    {
                        pdfx = (pnt.X - m_Offset.X) / (pCtx.Scale * Redline.BaseScaleX);
                        // Y is flipped because screen y grows downward. For example, an offset of
                        // (100, 50), a combined scale of 2 and a page height of 792 map point
                        // (300, 250) to (100, 692).
                        pdfy = m_Page.Height - ((pnt.Y - m_Offset.Y) / (pCtx.Scale * Redline.BaseScaleY));
                        break;
                    }
            }
            return m_Page.ConvertToPDF(pdfx, pdfy);
        }

        internal RectangleF ConvertToPDF(DocumentContext pCtx, RectangleF pRect)
        {
            // Both corners are converted separately because rotation and mirroring can reorder
            // them, and the result is then rebuilt by Rectangle.
            PointF pdfHome = ConvertToPDF(pCtx, pRect.Location);
            PointF pdfEnd = ConvertToPDF(pCtx, new PointF(pRect.Right, pRect.Bottom));


            return Rectangle(pdfHome, pdfEnd);
        }

        private RectangleF Rectangle(PointF a, PointF b)
        {
            // Taking the minimum corner and the absolute extents makes the corner order
            // irrelevant; for example, (10, 40) and (30, 20) give (10, 20, 20, 20).
            float x = Math.Min(a.X, b.X);
            float y = Math.Min(a.Y, b.Y);
            float width = Math.Abs(a.X - b.X);
            float height = Math.Abs(a.Y - b.Y);

            return new RectangleF(x, y, width, height);
        }
    }

}
