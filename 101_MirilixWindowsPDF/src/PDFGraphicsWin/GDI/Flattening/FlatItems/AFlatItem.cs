/*
 * Defines the common base for flattened drawing items, each carrying a bounding box, an item index
 * and a colour packed as an ARGB Int32. Subclasses decide through GetIntersection how they combine
 * with another overlapping item, returning a new item or null. They draw themselves either onto a
 * raw GDI+ Graphics with a shared SolidBrush or onto an APDFGraphics.
 */
using System;
using Mirilix.Windows.PDF.PDFGraphicsWin.GDI.Flattening;
using System.Runtime.CompilerServices;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFResources;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Windows.PDF.PDFGraphicsWin.BasicGraphics;
using Mirilix.Core.Utilities.Graphics;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFTypes.PDFObjects;
using Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.GDI.Flattening.FlatItems
{
    abstract class AFlatItem : IDisposable
    {
        protected BBRectangleF m_oBBox;
        protected Int32 m_oColor;
        protected UInt32 m_iIndex;
        /// <summary>
        /// Shared identity matrix, created once for all items.
        /// </summary>
        internal static readonly BBMatrix m_IdentityMatrix = BBMatrix.Identity;

        internal abstract AFlatItem GetIntersection(APDFGraphics pGraphics, 
                                                    BBRectangleF pBoundRect, 
                                                    BlendModeEnum pBlendMode, 
                                                    AFlatItem pFlatItem, 
                                                    Int32 pLayer,
                                                    FlatGraphicStateList pFlatGraphicStateList);

        internal abstract void Draw(System.Drawing.Graphics pGraphics, System.Drawing.SolidBrush pBrush);
        internal abstract void Draw(APDFGraphics pGraphics, IPDFBrush pBrush);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal UInt32 GetIndex()
        {
            return m_iIndex;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetIndex(UInt32 pIndex)
        {
            m_iIndex = pIndex;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal Int32 GetColor()
        {
            return m_oColor;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetColor(Int32 pColor)
        {
            m_oColor = pColor;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal BBRectangleF GetBBox()
        {
            return m_oBBox;
        }

        /// <summary>
        /// Does nothing by default; subclasses that own disposable resources override it.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}
