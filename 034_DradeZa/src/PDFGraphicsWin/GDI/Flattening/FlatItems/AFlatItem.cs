/*
 * Base type for flattened drawing items. Each item carries the index of its drawing step, which is
 * matched against the histories in FlatGraphicStateList; a colour value whose top byte GridRegion
 * tests for opacity; and a bounding box. Subclasses supply overlap items through GetIntersection,
 * where null means none. They draw either onto a GDI+ Graphics in the vector path or onto an
 * APDFGraphics while rasterising.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Utilities;
using DradeZa.PDFTypes.Extended;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.PDFGraphicsWin.GDI.Flattening.FlatItems
{
	internal abstract class AFlatItem : IDisposable
	{
		protected AFlatItem()
		{
		}

		internal uint Index
		{
			get
			{
				return this.m_iIndex;
			}
			set
			{
				this.m_iIndex = value;
			}
		}

		internal int ColorVal
		{
			get
			{
				return this.m_oColor;
			}
			set
			{
				this.m_oColor = value;
			}
		}

		internal BBRectangleF Bounds
		{
			get
			{
				return this.m_oBBox;
			}
		}

		internal abstract AFlatItem GetIntersection(APDFGraphics pGraphics, BBRectangleF pBoundRect, Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum pBlendMode, AFlatItem pFlatItem, int pLayer, FlatGraphicStateList pFlatGraphicStateList);

		internal abstract void Draw(Graphics pGraphics, SolidBrush pBrush);

		internal abstract void Draw(APDFGraphics pGraphics, IPDFBrush pBrush);

		public virtual void Dispose()
		{
		}

		internal static readonly BBMatrix BASE_MATRIX = BBMatrix.Identity;

		protected BBRectangleF m_oBBox;

		protected int m_oColor;

		protected uint m_iIndex;
	}
}
