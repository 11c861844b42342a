/*
 * Collects the flattened items that fall in one rectangular cell of a layer and outputs them
 * either as vector items or as a single bitmap. Add marks the cell for rasterising when an image
 * or texture item arrives. PostProcess draws the cell directly, while FlattenLayer and
 * FlattenLayerRaster return the flattened items or the bitmap. Each of these passes first resets
 * the FlatGraphicStateList cursors, because lookups move shared current pointers. The vector path
 * builds extra intersection items where blending or translucency overlaps earlier items, and falls
 * back to a bitmap when too many are produced.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphicsWin.DrawImage;
using DradeZa.PDFGraphicsWin.GDI.Flattening.FlatItems;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix;

namespace DradeZa.PDFGraphicsWin.GDI.Flattening
{
	internal class GridRegion
	{
		/// <summary>
		/// Rasterize turns the resolutions into pixel sizes as size / 500 * resolution.
		/// </summary>
		internal GridRegion(BBRectangleF pBoundBox, float pHorizontalRes, float pVerticalRes, int pLayer)
		{
			this.m_bRasterize = false;
			this.m_oBBox = pBoundBox;
			this.m_iLayer = pLayer;
			this.m_fHorzRes = pHorizontalRes;
			this.m_fVertRes = pVerticalRes;
			this.m_oFlatItems = new List<AFlatItem>();
		}

		internal void Add(AFlatItem pFlatItem)
		{
			if (pFlatItem is DrawImageFlatItem || pFlatItem is ImageFlatItem || pFlatItem is TextureFlatItem)
			{
				this.m_bRasterize = true;
			}
			this.m_oFlatItems.Add(pFlatItem);
		}

		internal BBRectangleF Bounds
		{
			get
			{
				return this.m_oBBox;
			}
		}

		/// <summary>
		/// Returns how many items were drawn: the vector count, or 1 when the cell went out as one
		/// bitmap. More items than pVectorsLimit force the raster path.
		/// </summary>
		internal int PostProcess(PDFGraphicsGDI pGraphics, FlatGraphicStateList pFlatGraphicStateList, int pVectorsLimit)
		{
			pGraphics.ResetClip();
			pGraphics.Transform = BBMatrix.Identity;
			pFlatGraphicStateList.Reset();
			if (this.m_oFlatItems.Count > pVectorsLimit)
			{
				this.m_bRasterize = true;
			}
			if (this.m_bRasterize)
			{
				return this.RasterizeAndDraw(pGraphics, pFlatGraphicStateList);
			}
			return this.VectorizeAndDraw(pGraphics, pFlatGraphicStateList);
		}

		/// <summary>
		/// On the raster path, the bitmap is wrapped in a DrawImageFlatItem with an identity matrix
		/// and index 0, and its position is reset to the cell bounds. Otherwise the Vectorize
		/// result is returned, which is null when the vector budget was exceeded.
		/// </summary>
		internal List<AFlatItem> FlattenLayer(PDFGraphicsGDI pGraphics, FlatGraphicStateList pFlatGraphicStateList)
		{
			pGraphics.ResetClip();
			pGraphics.Transform = BBMatrix.Identity;
			pFlatGraphicStateList.Reset();
			if (this.m_bRasterize)
			{
				DrawImageTiny drawImageTiny = this.Rasterize(pGraphics, pFlatGraphicStateList, false);
				drawImageTiny.Position.ResetPoints(this.Bounds);
				AFlatItem item = new DrawImageFlatItem(drawImageTiny, BBMatrix.Identity, 0U);
				return new List<AFlatItem>
				{
					item
				};
			}
			return this.Vectorize(pGraphics, pFlatGraphicStateList);
		}

		/// <summary>
		/// Unlike the other entry points, this saves and restores the caller's clip and transform.
		/// An empty cell gives null.
		/// </summary>
		internal DrawImageTiny FlattenLayerRaster(PDFGraphicsGDI pGraphics, FlatGraphicStateList pFlatGraphicStateList)
		{
			if (this.m_oFlatItems.Count == 0)
			{
				return null;
			}
			Region clip = pGraphics.Clip;
			BBMatrix transform = pGraphics.Transform;
			pGraphics.ResetClip();
			pGraphics.Transform = BBMatrix.Identity;
			pFlatGraphicStateList.Reset();
			DrawImageTiny result = this.Rasterize(pGraphics, pFlatGraphicStateList, false);
			pGraphics.Transform = transform;
			pGraphics.Clip = clip;
			return result;
		}

		/// <summary>
		/// A null list means Vectorize gave up, so the cell is rasterised instead.
		/// </summary>
		private int VectorizeAndDraw(APDFGraphics pGraphics, FlatGraphicStateList pFlatGraphicStateList)
		{
			List<AFlatItem> list = this.Vectorize(pGraphics, pFlatGraphicStateList);
			if (list != null)
			{
				this.DrawVectorData(pGraphics.RawGraphics as Graphics, pFlatGraphicStateList, list);
				return list.Count;
			}
			return this.RasterizeAndDraw(pGraphics, pFlatGraphicStateList);
		}

		/// <summary>
		/// The returned list holds only new items: RegionFlatItem conversions on layers above 0,
		/// and intersection items. On layer 0 the original items are not included.
		/// </summary>
		private List<AFlatItem> Vectorize(APDFGraphics pGraphics, FlatGraphicStateList pFlatGraphicStateList)
		{
			List<AFlatItem> list = new List<AFlatItem>();
			bool hasIntersections = false;
			List<AFlatItem> processed = new List<AFlatItem>();
			for (int i = 0; i < this.m_oFlatItems.Count; i++)
			{
				AFlatItem aflatItem = this.m_oFlatItems[i];
				pFlatGraphicStateList.GetBlendModeIndex(aflatItem.Index);
				Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pFlatGraphicStateList.BlendMode;
				if (this.m_iLayer > 0 && aflatItem is GPFlatItem)
				{
					aflatItem = new RegionFlatItem(pGraphics, aflatItem as GPFlatItem);
					list.Add(aflatItem);
				}
				processed.Add(aflatItem);
				// Overlaps are computed when the item is blended, not fully opaque, or on an upper
				// layer. Widening ColorVal to long preserves bits 24 to 31, so the mask test is
				// true only when the top byte is 255.
				if (blendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || (aflatItem.ColorVal & 4278190080L) != 4278190080L || this.m_iLayer > 0)
				{
					// j is fixed before the loop, so intersections added during it are not
					// intersected with the current item again.
					int j = processed.Count - 1;
					int k = 0;
					while (k < j)
					{
						AFlatItem intersection = aflatItem.GetIntersection(pGraphics, this.m_oBBox, blendMode, processed[k], this.m_iLayer, pFlatGraphicStateList);
						if (intersection != null)
						{
							list.Add(intersection);
							processed.Add(intersection);
							hasIntersections = true;
						}
						k++;
					}
				}
				else if (hasIntersections)
				{
					int l = processed.Count - 1;
					for (int m = 0; m < l; m++)
					{
						RegionFlatItem regionFlatItem = processed[m] as RegionFlatItem;
						if (regionFlatItem != null)
						{
							AFlatItem regionIntersection = aflatItem.GetIntersection(pGraphics, this.m_oBBox, blendMode, regionFlatItem, this.m_iLayer, pFlatGraphicStateList);
							if (regionIntersection != null)
							{
								list.Add(regionIntersection);
								processed.Add(regionIntersection);
								hasIntersections = true;
							}
						}
					}
				}
				// Exceeding the configured maximum abandons vectorising and returns null.
				if (list.Count > WinPreferencesBase.Keg.PrintRasterLevel_Max)
				{
					return null;
				}
			}
			return list;
		}

		internal void DrawVectorData(Graphics pGraphics, FlatGraphicStateList pFlatGraphicStateList, List<AFlatItem> pInsertList)
		{
			pGraphics.ResetClip();
			SolidBrush pBrush = new SolidBrush(Color.Black);
			// Drawing is scaled by 0.2, the same factor DrawRasterImage applies, so both paths
			// place their output alike.
			pGraphics.ScaleTransform(0.2f, 0.2f);
			foreach (AFlatItem aflatItem in pInsertList)
			{
				aflatItem.Draw(pGraphics, pBrush);
			}
			pBrush.Dispose();
		}

		private int RasterizeAndDraw(APDFGraphics pGraphics, FlatGraphicStateList pFlatGraphicStateList)
		{
			DrawImageTiny drawImageTiny = this.Rasterize(pGraphics, pFlatGraphicStateList, true);
			this.DrawRasterImage(pGraphics.RawGraphics as Graphics, drawImageTiny);
			drawImageTiny.Dispose();
			return 1;
		}

		/// <summary>
		/// Example: a cell 1000 units wide at horizontal resolution 300 gives ceil(1000 / 500 *
		/// 300) = 600 pixels. The locked bitmap is wrapped as buffered graphics, scaled by
		/// resolution / 500, shifted so the cell's corner maps to the origin, and clipped to the
		/// cell bounds. The caller owns the returned image.
		/// </summary>
		private unsafe DrawImageTiny Rasterize(APDFGraphics pGraphics, FlatGraphicStateList pFlatGraphicStateList, bool pClear)
		{
			bool drawItem = true;
			bool clipIsFull = true;
			Region clip = new Region(this.m_oBBox.ToGDI());
			int pWidth = (int)Math.Ceiling((double)(this.m_oBBox.Width / 500f * this.m_fHorzRes));
			int pHeight = (int)Math.Ceiling((double)(this.m_oBBox.Height / 500f * this.m_fVertRes));
			DrawImageNormal2 drawImageNormal = new DrawImageNormal2(pWidth, pHeight, PDFPixelFormat.Format32bppArgb);
			try
			{
				fixed (byte* ptr = drawImageNormal.LockBitsByteArr(drawImageNormal.PDFPixelFormat))
				{
					bool hasTransparency = pFlatGraphicStateList.HasTransparency;
					PDFGraphicsGDIBuffered pdfgraphicsGDIBuffered = APDFGraphics.FromImage(drawImageNormal.GetNativeBitmap(new IntPtr((void*)ptr)), APDFGraphicsType.Normal, 1f) as PDFGraphicsGDIBuffered;
					// When clearing, a transparent background is used if any recorded state is
					// translucent or blended, so RemoveTransparency below can flatten the result
					// onto white.
					if (pClear)
					{
						pdfgraphicsGDIBuffered.Clear(hasTransparency ? BBColor.Transparent : BBColor.White);
					}
					pdfgraphicsGDIBuffered.ScaleTransform(this.m_fHorzRes / 500f, this.m_fVertRes / 500f);
					pdfgraphicsGDIBuffered.TranslateTransform(-this.m_oBBox.X - 0.25f, -this.m_oBBox.Y);
					pdfgraphicsGDIBuffered.Clip = clip;
					pdfgraphicsGDIBuffered.EnableBlendMode();
					pdfgraphicsGDIBuffered.InterpolationMode = PDFInterpolationMode.NearestNeighbor;
					pdfgraphicsGDIBuffered.PixelOffsetMode = PDFPixelOffsetMode.None;
					pdfgraphicsGDIBuffered.SmoothingMode = PDFSmoothingMode.AntiAlias;
					IPDFBrush pBrush = pdfgraphicsGDIBuffered.CreateBrush(BBColor.Black);
					// drawItem persists between iterations: after a clip change that leaves
					// nothing visible, later items are skipped until a clip change makes the
					// region non-empty.
					for (int i = 0; i < this.m_oFlatItems.Count; i++)
					{
						AFlatItem aflatItem = this.m_oFlatItems[i];
						if (pFlatGraphicStateList.NextBlendModeIndex(aflatItem.Index))
						{
							pdfgraphicsGDIBuffered.SetTransparencyState(pFlatGraphicStateList.BlendMode, pFlatGraphicStateList.StrokeOpacity, pFlatGraphicStateList.FillOpacity);
						}
						if (pFlatGraphicStateList.NextClipIndex(aflatItem.Index))
						{
							Region region = pFlatGraphicStateList.Clip.Clone();
							region.Intersect(clip);
							if (region.IsEmpty(pdfgraphicsGDIBuffered.RawGraphics as Graphics))
							{
								clipIsFull = false;
								drawItem = false;
							}
							else
							{
								// When the clip equals the cell and the graphics clip is already
								// the whole cell, setting it again is skipped.
								bool isFull = region.Equals(clip);
								if (isFull & clipIsFull)
								{
									drawItem = true;
								}
								else
								{
									drawItem = true;
									pdfgraphicsGDIBuffered.Clip = region;
									clipIsFull = isFull;
								}
							}
							region.Dispose();
						}
						if (drawItem)
						{
							aflatItem.Draw(pdfgraphicsGDIBuffered, pBrush);
						}
					}
					if (pClear && hasTransparency)
					{
						pdfgraphicsGDIBuffered.RemoveTransparency(BBColor.White);
					}
					pBrush.Dispose();
					pdfgraphicsGDIBuffered.Dispose(true);
				}
			}
			finally
			{
				// The bits are unlocked and the cell clip disposed even when drawing throws.
				drawImageNormal.UnlockBitsByteArr();
				clip.Dispose();
			}
			return drawImageNormal;
		}

		internal unsafe void DrawRasterImage(Graphics pGraphics, DrawImageTiny pDrawImage)
		{
			RectangleF rectangleF = this.m_oBBox.ToGDI();
			pGraphics.ScaleTransform(0.2f, 0.2f);
			BBColor bbColor;
			// A one-colour bitmap is replaced by a single filled rectangle.
			if (pDrawImage.IsSolidColor(out bbColor))
			{
				Brush brush = new SolidBrush(bbColor.ToGDIColor());
				pGraphics.FillRectangle(brush, rectangleF);
				brush.Dispose();
				return;
			}
			pGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
			try
			{
				fixed (byte* ptr = pDrawImage.LockBitsByteArr())
				{
					PDFBitmapGDI pdfbitmapGDI = pDrawImage.GetNativeBitmap(new IntPtr((void*)ptr));
					pGraphics.DrawImage(pdfbitmapGDI.Bitmap, rectangleF);
					pdfbitmapGDI.Dispose();
				}
			}
			finally
			{
				pDrawImage.UnlockBitsByteArr();
			}
		}

		private BBRectangleF m_oBBox;

		private List<AFlatItem> m_oFlatItems;

		private int m_iLayer;

		private float m_fHorzRes;

		private float m_fVertRes;

		protected bool m_bRasterize;
	}
}
