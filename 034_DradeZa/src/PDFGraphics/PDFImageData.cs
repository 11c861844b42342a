/*
 * Keeps a lock-guarded list of image rectangles and answers which of them contain a given point.
 * AddImage inflates each rectangle and drops any that stay 16 units or less in width or height.
 * FindImageRectangles scans every stored rectangle, and Clear empties the list.
 */
using Mirilix.Core.Graphics;
using System;
using System.Collections.Generic;

namespace DradeZa.PDFGraphics
{
    public class PDFImageData
    {
        private const float MINIMUM_SIZE = 16;
        private object _syncRoot = new object();
        private List<BBRectangleF> m_oData;

        internal PDFImageData()
        {
            m_oData = new List<BBRectangleF>();
        }

        internal void AddImage(BBRectangleF pRectangle)
        {
            // Inflate the Rectangle
            pRectangle.Inflate(0.5F, 0.5F);

            // The size test sees the inflated rectangle, so a rectangle is kept only if both of
            // its inflated sides exceed MINIMUM_SIZE; a side of exactly 16 is dropped.
            if (pRectangle.Width > MINIMUM_SIZE && pRectangle.Height > MINIMUM_SIZE)
            {
                lock (_syncRoot)
                {
                    m_oData.Add(pRectangle);
                }
            }
        }

        public bool FindImageRectangles(BBPointF pLocation, out List<BBRectangleF> pRectangles)
        {
            // When no rectangle matches, the out list stays null rather than empty, and the method
            // returns false.
            pRectangles = null;

            lock (_syncRoot)
            {
                foreach (BBRectangleF oRect in m_oData)
                {
                    if (oRect.Contains(pLocation))
                    {
                        if (pRectangles == null)
                        {
                            pRectangles = new List<BBRectangleF>();
                        }
                        pRectangles.Add(oRect);
                    }
                }
            }

            return pRectangles != null;
        }

        internal void Clear()
        {
            lock (_syncRoot)
            {
                m_oData.Clear();
            }
        }
    }
}
