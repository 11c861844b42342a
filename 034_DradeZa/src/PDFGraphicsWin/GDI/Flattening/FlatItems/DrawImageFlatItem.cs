/*
 * Flattened item for an image. The constructor keeps the image and its matrix and computes bounds
 * from the first three draw points after transforming them. The item never yields intersection
 * items and cannot draw onto a plain GDI+ Graphics; GridRegion.Add marks any region holding one
 * for rasterising, and the APDFGraphics overload draws it there.
 */
using System;
using System.Drawing;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphicsWin.DrawImage;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Utilities;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.PDFGraphicsWin.GDI.Flattening.FlatItems
{
	internal class DrawImageFlatItem : AFlatItem
	{
		public DrawImageFlatItem(DrawImageTiny pDrawImage, BBMatrix pMatrix, uint pIndex)
		{
			this.m_oDrawImage = pDrawImage;
			this.m_iIndex = pIndex;
			this.m_oImageMatrix = pMatrix;
			if (pDrawImage.IsImageMaskColor)
			{
				// For colour masks, the first palette entry is cached so Draw can set the mask
				// colour again before each draw.
				this.m_oCachedFillColor = pDrawImage.PaletteEntries[0];
			}
			BBPointF[] drawPoints = pDrawImage.DrawPoints;
			// Only the first three draw points are transformed and passed to the non-orthogonal
			// bounding helper.
			BBPointF[] array = new BBPointF[]
			{
				drawPoints[0],
				drawPoints[1],
				drawPoints[2]
			};
			GraphicUtil.TransformPoints(pMatrix, array);
			this.m_oBBox = (BBRectangleF)PDFRectangle.GetBoundingRectNoneOrthogonal(array);
		}

		internal override AFlatItem GetIntersection(APDFGraphics pGraphics, BBRectangleF pBoundRect, Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum pBlendMode, AFlatItem pFlatItem, int pLayer, FlatGraphicStateList pFlatGraphicStateList)
		{
			return null;
		}

		internal override void Draw(Graphics pGraphics, SolidBrush pBrush)
		{
			throw new InvalidOperationException();
		}

		internal override void Draw(APDFGraphics pGraphics, IPDFBrush pBrush)
		{
			if (this.m_oDrawImage.IsImageMaskColor)
			{
				this.m_oDrawImage.SetImageMaskColor(BBColor.FromArgb(this.m_oCachedFillColor), true);
			}
			// The graphics transform is saved and restored so the image matrix does not carry over
			// to items drawn after this one.
			BBMatrix transform = pGraphics.Transform;
			pGraphics.MultiplyTransform(this.m_oImageMatrix);
			pGraphics.DrawImage(this.m_oDrawImage, null, null);
			pGraphics.Transform = transform;
		}

		private DrawImageTiny m_oDrawImage;

		private BBMatrix m_oImageMatrix;

		private int m_oCachedFillColor;
	}
}
