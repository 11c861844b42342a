/*
 * Collects the flattened drawing items that fall in one rectangular cell and renders them either
 * as vector items or as one raster image covering the cell. AddItem stores items in order. Image,
 * draw-image and texture items, or more items than Render's limit, switch the cell to raster
 * output. The vector path builds extra intersection items where blend mode, the item's top bits or
 * a positive layer call for them. It falls back to rasterizing once that list passes a preference
 * limit. Render, GetFlatItems and RasterizeToImage reset the target's clip, its transform and the
 * shared state list before walking the items.
 */
using System;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Utilities;
using Mirilix.Core.Graphics;
using System.Collections.Generic;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.QbsMgmt;
using System.Drawing.Drawing2D;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa;
using DradeZa.PDFGraphics;
using System.Drawing;
using Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.GDI.Flattening
{
	internal class GridRegion
	{
		internal GridRegion(BBRectangleF pBoundBox, float pHorizontalRes, float pVerticalRes, int pLayer)
		{
			this.m_bRasterize = false;
			this.m_BoundBox = pBoundBox;
			this.m_Layer = pLayer;
			this.m_HorizontalRes = pHorizontalRes;
			this.m_VerticalRes = pVerticalRes;
			this.m_Items = new List<FlatItems.AFlatItem>();
		}

		internal BBRectangleF GetBoundBox()
		{
			return this.m_BoundBox;
		}

		internal void AddItem(FlatItems.AFlatItem item)
		{
			// Once set, the raster flag is never cleared by this class, so one such item makes the
			// whole cell raster.
			if (item is FlatItems.DrawImageFlatItem || item is FlatItems.ImageFlatItem || item is FlatItems.TextureFlatItem)
			{
				this.m_bRasterize = true;
			}
			this.m_Items.Add(item);
		}

		internal int Render(APDFGraphics graphics, FlatGraphicStateList stateList, int maxItems)
		{
			graphics.ResetClip();
			graphics.Transform = BBMatrix.Identity;
			stateList.Reset();
			// Passing maxItems sets the flag for good, so later calls also rasterize even with a
			// larger limit.
			if (this.m_Items.Count > maxItems)
			{
				this.m_bRasterize = true;
			}
			int result;
			if (this.m_bRasterize)
			{
				result = this.DrawRasterized(graphics, stateList);
			}
			else
			{
				result = this.DrawVector(graphics, stateList);
			}
			return result;
		}

		internal List<FlatItems.AFlatItem> GetFlatItems(APDFGraphics graphics, FlatGraphicStateList stateList)
		{
			graphics.ResetClip();
			graphics.Transform = BBMatrix.Identity;
			stateList.Reset();
			List<FlatItems.AFlatItem> result;
			if (this.m_bRasterize)
			{
				// The background is not cleared here, and ResetPoints places the image over the
				// cell box, so the cell becomes a single item with an identity matrix.
				ADrawImage aground = this.CreateImage(graphics, stateList, false);
				aground.ResetPoints(this.GetBoundBox());
				FlatItems.DrawImageFlatItem item = new FlatItems.DrawImageFlatItem(aground, BBMatrix.Identity, 0u);
				result = new List<FlatItems.AFlatItem>
				{
					item
				};
			}
			else
			{
				// This can be null when the computed list passes PrintRasterLevel_Max.
				result = this.ComputeFlatItems(graphics, stateList);
			}
			return result;
		}

		internal ADrawImage RasterizeToImage(APDFGraphics graphics, FlatGraphicStateList stateList)
		{
			if (this.m_Items.Count == 0)
			{
				return null;
			}
			// The caller's clip and transform are saved and put back, so only the state list is
			// left changed; an empty cell yields null.
			IPDFClipPath savedClip = graphics.ClipPath;
			BBMatrix savedTransform = graphics.Transform;
			graphics.ResetClip();
			graphics.Transform = BBMatrix.Identity;
			stateList.Reset();
			ADrawImage image = this.CreateImage(graphics, stateList, false);
			graphics.Transform = savedTransform;
			graphics.ClipPath = savedClip;
			return image;
		}

		private int DrawVector(APDFGraphics graphics, FlatGraphicStateList stateList)
		{
			// A null list means too many items, so the cell is drawn as an image instead; the
			// result is the number of items drawn, or 1 for the image.
			List<FlatItems.AFlatItem> v = this.ComputeFlatItems(graphics, stateList);
			int result;
			if (v != null)
			{
				this.DrawItems(graphics.RawGraphics as System.Drawing.Graphics, stateList, v);
				result = v.Count;
			}
			else
			{
				result = this.DrawRasterized(graphics, stateList);
			}
			return result;
		}

		private List<FlatItems.AFlatItem> ComputeFlatItems(APDFGraphics graphics, FlatGraphicStateList stateList)
		{
			// The returned list receives only region conversions and intersection items, while
			// list2 holds every processed item, originals included, as the pool for later
			// intersections.
			List<FlatItems.AFlatItem> list = new List<FlatItems.AFlatItem>();
			bool flag = false;
			List<FlatItems.AFlatItem> list2 = new List<FlatItems.AFlatItem>();
			for (int i = 0; i < this.m_Items.Count; i++)
			{
				FlatItems.AFlatItem aflatItem = this.m_Items[i];
				// Advancing the state list to this item's index makes BlendMode reflect the item.
				stateList.GetBlendModeIndex(aflatItem.ᐁ());
				BlendModeEnum armelde = stateList.BlendMode;
				if (this.m_Layer > 0 && aflatItem is FlatItems.GPFlatItem)
				{
					aflatItem = new FlatItems.RegionFlatItem(graphics, aflatItem as FlatItems.GPFlatItem);
					list.Add(aflatItem);
				}
				list2.Add(aflatItem);
				// A non-normal blend, any of the top eight bits of the item's value clear, or a
				// positive layer makes the item intersect with every earlier pooled item.
				if (armelde != BlendModeEnum.Normal || (aflatItem.ᐁ() & 4278190080L) != 4278190080L || this.m_Layer > 0)
				{
					// j is taken before the loop, so intersections appended during it are not
					// revisited; with three pooled entries, j is 2 and indices 0 and 1 are tested.
					int j = list2.Count - 1;
					int m = 0;
					while (m < j)
					{
						FlatItems.AFlatItem aflatItem2 = aflatItem.GetIntersection(graphics, this.m_BoundBox, armelde, list2[m], this.m_Layer, stateList);
						if (aflatItem2 != null)
						{
							list.Add(aflatItem2);
							list2.Add(aflatItem2);
							flag = true;
						}
						m++;
					}
				}
				else if (flag)
				{
					// After any intersection exists, an ordinary item is intersected only with
					// earlier RegionFlatItem entries.
					int j = list2.Count - 1;
					for (int m = 0; m < j; m++)
					{
						FlatItems.RegionFlatItem regionFlatItem;
						if ((regionFlatItem = (list2[m] as FlatItems.RegionFlatItem)) != null)
						{
							FlatItems.AFlatItem aflatItem2 = aflatItem.GetIntersection(graphics, this.m_BoundBox, armelde, regionFlatItem, this.m_Layer, stateList);
							if (aflatItem2 != null)
							{
								list.Add(aflatItem2);
								list2.Add(aflatItem2);
								flag = true;
							}
						}
					}
				}
				// The limit is checked after each item, so an oversized cell stops early with
				// null.
				if (list.Count > WinPreferencesBase.Keg.PrintRasterLevel_Max)
				{
					return null;
				}
			}
			return list;
		}

		internal void DrawItems(System.Drawing.Graphics graphics, FlatGraphicStateList stateList, List<FlatItems.AFlatItem> items)
		{
			// ScaleTransform multiplies the caller's current transform and is not undone, and
			// every item shares one black brush.
			graphics.ResetClip();
			SolidBrush solidBrush = new SolidBrush(Color.Black);
			graphics.ScaleTransform(0.2f, 0.2f);
			foreach (FlatItems.AFlatItem aflatItem in items)
			{
				aflatItem.Draw(graphics, solidBrush);
			}
			solidBrush.Dispose();
		}

		private int DrawRasterized(APDFGraphics graphics, FlatGraphicStateList stateList)
		{
			// The background is cleared first, and the image is disposed right after drawing.
			ADrawImage aground = this.CreateImage(graphics, stateList, true);
			this.DrawImage(graphics.RawGraphics as System.Drawing.Graphics, aground);
			aground.Dispose();
			return 1;
		}

		private unsafe ADrawImage CreateImage(APDFGraphics graphics, FlatGraphicStateList stateList, bool clearBackground)
		{
			// flag decides whether the current item is drawn; flag2 records whether the active
			// clip is exactly the cell clip.
			bool flag = true;
			bool flag2 = true;
			IPDFClipPath pdfclipPath = graphics.CreateClipPath(this.m_BoundBox);
			// Pixel size is box size divided by 500, times the resolution, rounded up; a box 1000
			// wide at 300 gives 600 pixels.
			int width = (int)Math.Ceiling((double)(this.m_BoundBox.Width / 500f * this.m_HorizontalRes));
			int height = (int)Math.Ceiling((double)(this.m_BoundBox.Height / 500f * this.m_VerticalRes));
			ADrawImage aground = ADrawImage.CreateNew(null, null, width, height, PDFPixelFormat.Display32bppPARGB, false, true);
			try
			{
				fixed (byte* pointer = aground.LockBitsByteArr(aground.PDFPixelFormat))
				{
					// When clearing, a true value gives a transparent background that is removed
					// after drawing; otherwise the background is white.
					bool flag3 = stateList.ᐁ();
					IPDFBitmap pdfbitmap = aground.GetPDFBitmap(new IntPtr((void*)pointer));
					PDFGraphicsGDIBuffered pdfgraphicsGDIBuffered = APDFGraphics.FromImage(pdfbitmap, APDFGraphicsType.GDI) as PDFGraphicsGDIBuffered;
					if (clearBackground)
					{
						pdfgraphicsGDIBuffered.Clear(flag3 ? BBColor.Transparent : BBColor.White);
					}
					pdfgraphicsGDIBuffered.ScaleTransform(this.m_HorizontalRes / 500f, this.m_VerticalRes / 500f);
					// Together with the scale, this maps the box origin to the bitmap origin, with
					// an extra 0.25 shift on x.
					pdfgraphicsGDIBuffered.TranslateTransform(-this.m_BoundBox.X - 0.25f, -this.m_BoundBox.Y);
					pdfgraphicsGDIBuffered.ClipPath = pdfgraphicsGDIBuffered.CreateClipPath(this.m_BoundBox);
					pdfgraphicsGDIBuffered.EnableBlendMode();
					pdfgraphicsGDIBuffered.InterpolationMode = PDFInterpolationMode.NearestNeighbor;
					pdfgraphicsGDIBuffered.PixelOffsetMode = PDFPixelOffsetMode.None;
					pdfgraphicsGDIBuffered.SmoothingMode = PDFSmoothingMode.AntiAlias;
					IPDFBrush brush = pdfgraphicsGDIBuffered.CreateBrush(BBColor.Black);
					for (int i = 0; i < this.m_Items.Count; i++)
					{
						FlatItems.AFlatItem aflatItem = this.m_Items[i];
						// Blend and opacity are pushed to the target only when the item's index
						// moves to a new state.
						if (stateList.NextBlendModeIndex(aflatItem.ᐁ()))
						{
							pdfgraphicsGDIBuffered.SetTransparencyState(stateList.BlendMode, stateList.StrokeOpacity, stateList.FillOpacity);
						}
						// On a clip change, the item clip is cut to the cell; an empty result
						// skips items until the next clip change, and a clip equal to the cell is
						// not reassigned if the cell clip is already active.
						if (stateList.ᐁ(aflatItem.ᐁ()))
						{
							IPDFClipPath ipdfclipPath = stateList.Clip.Clone();
							ipdfclipPath.Intersect(pdfclipPath);
							if (ipdfclipPath.IsEmpty())
							{
								flag2 = false;
								flag = false;
							}
							else
							{
								bool flag4 = ipdfclipPath.Equals(pdfclipPath);
								if (flag4 && flag2)
								{
									flag = true;
								}
								else
								{
									flag = true;
									pdfgraphicsGDIBuffered.ClipPath = ipdfclipPath;
									flag2 = flag4;
								}
							}
						}
						if (flag)
						{
							aflatItem.Draw(pdfgraphicsGDIBuffered, brush);
						}
					}
					if (clearBackground && flag3)
					{
						pdfgraphicsGDIBuffered.RemoveTransparency();
					}
					((IDisposable)brush).Dispose();
					((IDisposable)pdfgraphicsGDIBuffered).Dispose();
					((IDisposable)pdfbitmap).Dispose();
				}
			}
			finally
			{
				// Unlocking in finally releases the pixel buffer even when drawing throws.
				aground.UnlockBitsByteArr();
			}
			return aground;
		}

		internal unsafe void DrawImage(System.Drawing.Graphics graphics, ADrawImage image)
		{
			BBColor color;
			// The box is drawn under the same cumulative 0.2 scale that DrawItems uses.
			RectangleF rectangle = WinExtentions.ToGDI(this.m_BoundBox);
			graphics.ScaleTransform(0.2f, 0.2f);
			// A single-color image becomes one rectangle fill instead of a bitmap draw.
			if (image.IsSolidColor(out color))
			{
				Brush brush = new SolidBrush(WinExtentions.ToGDIColor(color));
				graphics.FillRectangle(brush, rectangle);
				brush.Dispose();
			}
			else
			{
				// Nearest-neighbor keeps pixels sharp when the bitmap is stretched to the box.
				graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
				try
				{
					fixed (byte* pointer = image.LockBitsByteArr())
					{
						IPDFBitmap pdfbitmap = image.GetPDFBitmap(new IntPtr((void*)pointer));
						graphics.DrawImage((pdfbitmap as PDFBitmapGDI).Bitmap, rectangle);
						((IDisposable)pdfbitmap).Dispose();
					}
				}
				finally
				{
					image.UnlockBitsByteArr();
				}
			}
		}

		private BBRectangleF m_BoundBox;

		private List<FlatItems.AFlatItem> m_Items;

		private int m_Layer;

		private float m_HorizontalRes;

		private float m_VerticalRes;

		/// <summary>
		/// This is set by AddItem and Render and read by Render and GetFlatItems.
		/// </summary>
		protected bool m_bRasterize;
	}
}
