namespace DradeZa.PDFGraphics.Rendering.Flattening.FlatItems
{
    #region Using Directives

    using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

    using System.Drawing;
    using CoreTypes = Mirilix.Core.CoreTypes;

    using Mirilix.Utilities.Redline;

    using DradeZa.Util;

    #endregion

    /// <summary>
    /// Base for flattened drawing items: bounding box, source colour and the position of the owning
    /// annotation in draw order.
    /// </summary>
    internal abstract class AFlatItem
    {
        /// <summary>
        /// Identity Matrix used for geometry calcultions. It must never change, and is readonly to prevent it.
        /// </summary>
        internal static readonly System.Drawing.Drawing2D.Matrix sm_iIdentity = new System.Drawing.Drawing2D.Matrix(1.0f, 0.0f, 0.0f, 1.0f, 0.0f, 0.0f);

        protected RectangleF m_oBBox;
        protected int m_oColor;
        protected uint m_iIndex;
        
        /// <summary>
        /// Calculates the intersection of this item with the given bounds and item.
        /// </summary>
        /// <param name="pGraphics"></param>
        /// <param name="pBoundRect"></param>
        /// <param name="pBlendMode"></param>
        /// <param name="pFlatItem"></param>
        /// <param name="pLayer"></param>
        /// <param name="pFlatGraphicStateList"></param>
        /// <returns>
        /// If new path or point list is created, it returns AFlatItem with its calculations.
        /// Otherwise, it return null.
        /// </returns>
        internal abstract AFlatItem GetIntersection(APDFGraphics pGraphics, RectangleF pBoundRect, BlendModeEnum pBlendMode, AFlatItem pFlatItem, int pLayer, FlatGraphicStateList pFlatGraphicStateList);

        /// <summary>
        /// Draws the item.
        /// </summary>
        /// <param name="pGraphics"></param>
        internal abstract void Draw(System.Drawing.Graphics pGraphics, SolidBrush pBrush);

        internal abstract void Draw(APDFGraphics pGraphics, IPDFBrush pBrush);
        
        /// <summary>
        /// Get the index of the annotation in drawn order
        /// </summary>
        internal uint AnnotationIndex
        {
            get
            {
                return m_iIndex;
            }
            set
            {
                m_iIndex = value;
            }
        }

        internal int SourceColor
        {
            get
            {
                return m_oColor;
            }
            set
            {
                m_oColor = value;
            }
        }

        internal RectangleF BBox
        {
            get
            {
                return m_oBBox;
            }
        }

    }


}
