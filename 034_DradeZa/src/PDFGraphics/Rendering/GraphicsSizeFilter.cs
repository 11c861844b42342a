/*
 * Decides which vector and image objects to draw, based on a measuring pass over the same content.
 * In measure mode, the bounds checks record three things: the colors of objects inside a
 * page-sized box, the largest object dimension times ToleranceRatio, and whether any image touches
 * the box. InitializeDrawLimitMode then installs a length limit, a color set and an image flag.
 * After that the same check methods filter: they reject objects whose color is missing from the
 * set or whose transformed box exceeds the length limit. Bounds are first mapped through the base
 * graphics' current transform, so results depend on the transform at call time.
 */
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Rendering
{

    public class GraphicsSizeFilter
    {

        protected const byte WHITE_THRESHOLD = 250; // 255 would be nice but appears that due to color conversion, sometimes there is a few values off
        private bool m_bMeasureMode;
        private HashSet<BBColor> m_oColorSet;
        private float m_fMinWidth;
        private float m_fMinHeight;
        private float m_fMaxWidth;
        private float m_fMaxHeight;
        private float m_fMaxLength;
        protected bool m_bHasImage;
        protected bool m_bDrawImage = true;
        private BBRectangleF m_oImageBox;
        private APDFGraphics m_oBaseGraphics;

        public GraphicsSizeFilter(APDFGraphics pBaseGraphics)
        {
            KeepWhiteObjects = false;
            ToleranceRatio = 1.6f;
            CheckBound = true;
            FilterColors = true;
            m_oBaseGraphics = pBaseGraphics;
            // Reference box for the containment and intersection tests: the size of the base
            // graphics' background rectangle, placed at the origin.
            m_oImageBox = new BBRectangleF(BBPoint.Empty, pBaseGraphics.BackgroundRectangle.Size);
            InitializeMeasureMode();
        }

        #region State Variables

        public BBSizeF MeasureMinSize { get { return new BBSizeF(m_fMinWidth, m_fMinHeight); } }

        public BBSizeF MeasureMaxSize { get { return new BBSizeF(m_fMaxWidth, m_fMaxHeight); } }

        public float MaxLength { get { return m_fMaxLength; } }

        public bool HasImage { get { return m_bHasImage; } }

        public bool DrawImage { get { return m_bDrawImage; } }

        public HashSet<BBColor> MeasureColorSet { get { return m_oColorSet; } }

        public bool KeepWhiteObjects { get; set; }

        public bool CheckBound { get; set; }

        public bool FilterColors { get; set; }

        public float ToleranceRatio { get; set; }

        /// <summary>
        /// Starts a fresh measuring pass: minimums start at float.MaxValue and maximums at 0 so the
        /// first recorded object sets them, and the color set starts new and empty.
        /// </summary>
        public void InitializeMeasureMode()
        {
            m_fMinWidth = float.MaxValue;
            m_fMinHeight = float.MaxValue;
            m_fMaxWidth = 0;
            m_fMaxHeight = 0;
            m_fMaxLength = 0;
            m_bHasImage = false;
            m_oColorSet = new HashSet<BBColor>();
            m_bMeasureMode = true;
        }

        /// <summary>
        /// Switches to filtering with the given limits, such as MaxLength, MeasureColorSet and
        /// HasImage read after a measuring pass; a null color set turns off color filtering.
        /// </summary>
        public void InitializeDrawLimitMode(float fMaxLength, HashSet<BBColor> pLimitColorSet, bool hasImage)
        {
            m_fMaxLength = fMaxLength;
            this.m_bHasImage = hasImage;
            m_oColorSet = pLimitColorSet;
            m_bMeasureMode = false;
        }

        #endregion

        #region Image

        /// <summary>
        /// In filter mode an image passes only if the flag says one was seen. In measure mode the
        /// result is whether the transformed bounds intersect the reference box, and a hit is
        /// remembered in HasImage.
        /// </summary>
        public bool CheckBoundsImage(params BBPointF[] points)
        {
            if (!m_bMeasureMode && !m_bHasImage)
                return false;
            m_oBaseGraphics.Transform.TransformPoints(points);
            var result = CheckBoundsTransformedImage(GraphicUtil.FindBoundingBoxPoints(points));
            if (m_bMeasureMode)
                m_bHasImage |= result;
            return result;
        }

        public bool CheckBoundsImage(BBRectangleF pBounds)
        {
            if (!m_bMeasureMode && !m_bHasImage)
                return false;
            var points = PDFRectangle.RectangleFToPointFArray(pBounds);
            m_oBaseGraphics.Transform.TransformPoints(points);
            var result = CheckBoundsTransformedImage(GraphicUtil.FindBoundingBoxPoints(points));
            if (m_bMeasureMode)
                m_bHasImage |= result;
            return result;
        }

        private bool CheckBoundsTransformedImage(BBRectangleF pBounds)
        {
            // Outside measure mode this accepts every image, so the HasImage check in the callers
            // is the only image filter.
            return !m_bMeasureMode || m_oImageBox.IntersectsWith(pBounds);
        }

        #endregion

        #region Vectors

        public bool CheckBounds(BBColor pColor, params BBPointF[] points)
        {
            // Colors are rejected before the transform, so rejected objects skip the point work.
            if (!m_bMeasureMode && m_oColorSet != null && !m_oColorSet.Contains(pColor))
                return false;
            m_oBaseGraphics.Transform.TransformPoints(points);
            return CheckBoundsTransformed(pColor, GraphicUtil.FindBoundingBoxPoints(points));
        }

        public bool CheckBounds(BBColor pColor, BBRectangleF pBounds)
        {
            if (!m_bMeasureMode && m_oColorSet != null && !m_oColorSet.Contains(pColor))
                return false;
            var points = PDFRectangle.RectangleFToPointFArray(pBounds);
            m_oBaseGraphics.Transform.TransformPoints(points);
            return CheckBoundsTransformed(pColor, GraphicUtil.FindBoundingBoxPoints(points));
        }

        public bool CheckBoundsTransformed(BBColor pColor, BBRectangleF pBounds)
        {
            // Measurement happens only for boxes fully inside the reference box, or for every box
            // when CheckBound is off. In both cases the return value is whether the box intersects
            // the reference box.
            if (m_bMeasureMode)
            {
                if (m_oImageBox.Contains(pBounds) || !CheckBound)
                {
                    if (!m_oColorSet.Contains(pColor) && FilterColors)
                    {
                        // With CheckBound on this always holds, since the box is contained; with
                        // it off, a color is recorded only for boxes that overlap the reference
                        // box.
                        if (CheckBound || m_oImageBox.IntersectsWith(pBounds))
                        {
                            m_oColorSet.Add(pColor);
                        }
                    }
                    
                    if (CheckBound)
                    {
                        // Example: with the default ratio 1.6, a 100 by 40 box raises MaxLength to
                        // at least 160, so in filter mode an object up to 160 on each side passes.
                        if (m_fMaxLength < pBounds.Width*ToleranceRatio)
                            m_fMaxLength = (float)(pBounds.Width * ToleranceRatio);
                        if (m_fMaxLength < pBounds.Height * ToleranceRatio)
                            m_fMaxLength = (float)(pBounds.Height * ToleranceRatio);
                    }
                    else
                    {
                        // Without bound checking no length limit is kept, so in filter mode only
                        // the color test can reject.
                        m_fMaxLength = float.MaxValue;
                    }
                }

                return m_oImageBox.IntersectsWith(pBounds);
            }
            else
            {
                if (m_oColorSet != null && !m_oColorSet.Contains(pColor))
                    return false;
                // When KeepWhiteObjects is set, near-white objects skip the size limit, but only
                // after passing the color test; all three channels must exceed the threshold.
                if (KeepWhiteObjects && pColor.R > WHITE_THRESHOLD && pColor.G > WHITE_THRESHOLD && pColor.B > WHITE_THRESHOLD)
                    return true;
                return pBounds.Width <= m_fMaxLength && pBounds.Height <= m_fMaxLength;
            }
        }
        #endregion

    }


}
