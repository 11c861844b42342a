/*
 * Finds where a rendered template appears in a rendered PDF page, using coarse-to-fine matching on
 * [x, y] byte grids in which every pixel darker than 254 becomes 0. Pages and regions are drawn
 * through GDI, converted to grids, and then repeatedly halved into pyramids. Candidates are found
 * by summed absolute difference at the coarsest level and re-checked at each finer level in a
 * small window around twice their coordinates. When a candidate fails the primary template, the
 * alternate templates are tried, and lists of more than 100 candidates are pruned. At high
 * sensitivity, first-pass survivors must also contain each of the template's separate dark blobs,
 * which are searched for by calling Search again with pFirstPass false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Windows.PDF.PDFGraphicsWin.GDI;

namespace Mirilix.Windows.PDF.Search
{
	public class VisualSearch : VisualSearchBase
	{
		/// <summary>
		/// Draws the whole page and returns its byte grid. PDF units are 1/72 inch, so the scale is
		/// pDPI / 72. At 144 DPI a 612 × 792 page gives a 1224 × 1584 grid. The graphics object is
		/// disposed before the pixels are read.
		/// </summary>
		public byte[,] RenderPage(Document pDoc, int pPageNum, int pDPI)
		{
			float lScale = (float)pDPI / 72f;
			Page lPage = pDoc.DocCatalog.Pages[pPageNum];
			int lWidth = (int)(lPage.Width * lScale);
			int lHeight = (int)(lPage.Height * lScale);

			var lBitmap = DradeZa.Dependencies.Factory.Worker.CreatePDFBitmap(lWidth, lHeight, PDFPixelFormat.PixelFormat32bppPARGB, 1f);
			var lGraph = APDFGraphics.FromImage(lBitmap, APDFGraphicsType.GDI);
			lGraph.Clear(BBColor.Transparent);
			lGraph.SmoothingMode = PDFSmoothingMode.AntiAlias;
			lGraph.InterpolationMode = PDFInterpolationMode.Bicubic;
			lGraph.PixelOffsetMode = PDFPixelOffsetMode.HighQuality;
			// The last argument is the flag RenderTemplate takes from pNoClipping; here it is
			// always true.
			lPage.Draw(lGraph, BBRectangleF.Empty, -1, 0, lScale, 1f, true, false, false, false, true);
			lGraph.Dispose();

			// The cast relies on the factory returning a GDI-backed bitmap, which fits the GDI
			// graphics type asked for above.
			byte[,] lImage = ConvertImage(((PDFBitmapGDI)lBitmap).Bitmap);
			lBitmap.Dispose();
			return lImage;
		}

		/// <summary>
		/// Draws only pRect of the page into a bitmap sized to that rectangle at pDPI, ready to be
		/// used as a template. The bitmap is returned unconverted, and Search converts it.
		/// templateRectangle is reset to an empty rectangle and is not set again here.
		/// </summary>
		public override Bitmap RenderTemplate(Document pDoc, int pPageNum, BBRectangleF pRect, int pDPI, bool pOffsetX, bool pOffsetY, bool pNoClipping,
											  ref BBRectangleF templateRectangle)
		{
			templateRectangle = new BBRectangleF();

			float lScale = (float)pDPI / 72f;
			Page lPage = pDoc.DocCatalog.Pages[pPageNum];
			int lWidth = (int)(pRect.Width * lScale);
			int lHeight = (int)(pRect.Height * lScale);
			float lX = pRect.X;
			float lY = pRect.Y;
			// pRect is given in page coordinates, so it is shifted to be relative to the crop box
			// origin before the translation is worked out.
			var lOffset = lPage.CropBox.Location;
			lX = lX - lOffset.X;
			lY = lY - lOffset.Y;

			int lBitmapWidth = lWidth;
			int lBitmapHeight = lHeight;
			// A page turned a quarter or three quarters swaps its output axes. For example, a 200
			// × 50 pixel region on a page rotated 90 becomes a 50 × 200 bitmap.
			if (lPage.Rotate % 360 == 90 || lPage.Rotate % 360 == 270)
			{
				int lTemp = lBitmapWidth;
				lBitmapWidth = lBitmapHeight;
				lBitmapHeight = lTemp;
			}

			var lBitmap = DradeZa.Dependencies.Factory.Worker.CreatePDFBitmap(lBitmapWidth, lBitmapHeight, PDFPixelFormat.PixelFormat32bppPARGB, 1f);
			var lGraph = APDFGraphics.FromImage(lBitmap, APDFGraphicsType.GDI);
			lGraph.Clear(BBColor.Transparent);
			// The optional half-pixel shifts let the caller nudge sampling on each axis by half a
			// pixel.
			float lCX = pOffsetX ? 0.5f : 0f;
			float lCY = pOffsetY ? 0.5f : 0f;
			// Each rotation uses its own shift to bring the region to the bitmap origin. The 180
			// and 270 cases measure from the page's far edge, which is why page width or height
			// and the bitmap size appear in them. Because C# % keeps the sign, negative Rotate
			// values, like any value not in these cases, get no translation.
			switch (lPage.Rotate % 360)
			{
				case 0:
					lGraph.TranslateTransform(-lX * lScale + lCX, (lY - (float)lPage.Height) * lScale + (float)lBitmapHeight + lCY);
					break;

				case 90:
					lGraph.TranslateTransform(-lY * lScale + lCX, -lX * lScale + lCY);
					break;

				case 180:
					lGraph.TranslateTransform((lX - (float)lPage.Width) * lScale + (float)lBitmapWidth + lCX, -lY * lScale + lCY);
					break;

				case 270:
					lGraph.TranslateTransform((lY - (float)lPage.Width) * lScale + (float)lBitmapWidth + lCX, (lX - (float)lPage.Height) * lScale + (float)lBitmapHeight + lCY);
					break;
			}
			lGraph.SmoothingMode = PDFSmoothingMode.AntiAlias;
			lGraph.InterpolationMode = PDFInterpolationMode.Bicubic;
			lGraph.PixelOffsetMode = PDFPixelOffsetMode.HighQuality;
			lPage.Draw(lGraph, BBRectangleF.Empty, -1, 0, lScale, 1f, true, false, false, false, pNoClipping);
			lGraph.Dispose();

			// The caller receives the inner GDI Bitmap of the wrapper.
			return ((PDFBitmapGDI)lBitmap).Bitmap;
		}

		/// <summary>
		/// Entry point for a full-page search. pImage must already be a grid from RenderPage or
		/// ConvertImage, while the template and alternates are still bitmaps and are converted
		/// here. The first fifth of progress is reported after the template conversion, and
		/// cancellation there returns an empty list.
		/// </summary>
		public List<BBRectangleF> Search(StringBuilder pReport, int pSensitivity, byte[,] pImage, Bitmap pTemplate, List<Bitmap> pAlternateTemplates,
										 HandlerFloat pProgressHandler, HandlerRetBool pCancelChecker)
		{
			float lProgress = 0f;

			DateTime lTime = DateTime.Now;
			byte[,] lSearch = pImage;
			pReport.AppendLine("ConvertImage: " + (DateTime.Now - lTime).TotalSeconds.ToString());

			byte[,] lTemplate = ConvertImage(pTemplate);

			lProgress += 0.2f;
			pProgressHandler(lProgress);
			if (pCancelChecker())
			{
				return new List<BBRectangleF>();
			}

			// A null alternate list is treated as an empty one, because the overload below
			// enumerates the list without checking it.
			var lAlternateTemplates = new List<byte[,]>();
			if (pAlternateTemplates != null)
			{
				foreach (var lTempl in pAlternateTemplates)
				{
					lAlternateTemplates.Add(ConvertImage(lTempl));
				}
			}

			int lOrigDX = lTemplate.GetUpperBound(0) + 1;
			int lOrigDY = lTemplate.GetUpperBound(1) + 1;
			int lOrigWidth = lSearch.GetUpperBound(0) + 1;
			int lOrigHeight = lSearch.GetUpperBound(1) + 1;
			// Covers every top-left position at which the template fits wholly inside the page.
			// For example, a 1224-wide page and a 100-wide template give X from 0 to 1124
			// inclusive, because CheckItemMatches treats Right as inclusive.
			var lSearchRect = new BBRectangle(0, 0, lOrigWidth - lOrigDX, lOrigHeight - lOrigDY);

			return Search(pReport, lSearchRect, pSensitivity, lSearch, lTemplate, lAlternateTemplates, true, pProgressHandler, lProgress, pCancelChecker);
		}

		/// <summary>
		/// Pyramid search over pRect, where pRect holds candidate top-left positions at full
		/// resolution. When pFirstPass is false, the method reports no progress or timings, starts
		/// from a looser ratio base and skips blob verification. That mode is how the verification
		/// step calls back into this method for each blob.
		/// </summary>
		public List<BBRectangleF> Search(StringBuilder pReport, BBRectangle pRect, int pSensitivity, byte[,] pSearch, byte[,] pTemplate, List<byte[,]> pAlternateTemplates,
										 bool pFirstPass, HandlerFloat pProgressHandler, float pProgress, HandlerRetBool pCancelChecker)
		{
			int lOrigDX = pTemplate.GetUpperBound(0) + 1;
			int lOrigDY = pTemplate.GetUpperBound(1) + 1;
			var lListT = new List<byte[,]>();
			lListT.Add(pTemplate);

			byte[,] lConT = pTemplate;
			// Halves the template until either side would drop below 4. For example, 100×40 gives
			// 50×20, 25×10 and 13×5; 7×3 is rejected, so there are four levels.
			while (true)
			{
				byte[,] lNewConT = ConvertImageDownsample(lConT);
				int lConDX = lNewConT.GetUpperBound(0) + 1;
				int lConDY = lNewConT.GetUpperBound(1) + 1;
				if (lConDX >= 4 && lConDY >= 4)
				{
					lListT.Add(lNewConT);
					lConT = lNewConT;
				}
				else
				{
					break;
				}
			}
			// Counts the levels including full resolution; the page and alternates get the same
			// count below.
			int lStepCnt = lListT.Count;

			var lListS = new List<byte[,]>();
			lListS.Add(pSearch);

			var lListA = new List<List<byte[,]>>();
			lListA.Add(pAlternateTemplates);

			var Debug_Template = pTemplate;
			Debug_SaveTemplate(Debug_Template, "T");

			foreach (var lItem in pAlternateTemplates)
			{
				Debug_SaveTemplate(lItem, "A");
			}

			DateTime lTimeFind = DateTime.Now;

			// Index k of lListT, lListS and lListA always refers to the same scale, because each
			// of them is halved exactly lStepCnt - 1 times.
			for (int i = 1; i < lStepCnt; i++)
			{
				pSearch = ConvertImageDownsample(pSearch);
				lListS.Add(pSearch);

				var lDownSamples = new List<byte[,]>();
				foreach (byte[,] lAlternateT in pAlternateTemplates)
				{
					lDownSamples.Add(ConvertImageDownsample(lAlternateT));
				}
				lListA.Add(lDownSamples);
				pAlternateTemplates = lDownSamples;
			}

			// Downsampling takes the next fifth of progress, so the refinement passes share what
			// remains.
			if (pFirstPass)
			{
				pProgress += 0.2f;
				pProgressHandler(pProgress);
				pReport.AppendLine("Downsampling: " + (DateTime.Now - lTimeFind).TotalSeconds.ToString());
			}
			if (pCancelChecker())
			{
				return new List<BBRectangleF>();
			}

			#region Check_Matches

			// Matching starts at the coarsest level, which is the last index.
			int lPassNum = lStepCnt - 1;

			pTemplate = lListT[lPassNum];
			pSearch = lListS[lPassNum];

			var lTWidth = pTemplate.GetUpperBound(0) + 1;
			var lTHeight = pTemplate.GetUpperBound(1) + 1;
			int lSWidth = pSearch.GetUpperBound(0) + 1;
			int lSHeight = pSearch.GetUpperBound(1) + 1;

			// Fraction of dark pixels in the full-resolution template.
			float lPassRatio = (float)CountPassRatio(lListT[0]) / (float)(lOrigDX * lOrigDY);
			const float lMinimumThreshold = 8f;
			const float lMaximumThreshold = 10f;
			// Sensitivity is clamped to give lAdjustedThreshold in 0..10, and lSubthreshold then
			// ranges from 0.08 to 0.18. For sensitivity 5: adjusted = 5 and sub = 0.13.
			float lAdjustedThreshold = lMaximumThreshold - pSensitivity;

			if (lAdjustedThreshold < 0)
			{
				lAdjustedThreshold = 0;
			}
			if (lAdjustedThreshold > lMaximumThreshold)
			{
				lAdjustedThreshold = lMaximumThreshold;
			}

			float lSubthreshold = (lMinimumThreshold / 100f) + (1f / 100f) * lAdjustedThreshold;

			// The ratio is folded so that mostly dark templates are treated like mostly light
			// ones; 0.7 dark becomes 0.3. The ratio is then floored at lSubthreshold.
			if (lPassRatio > 0.5f)
			{
				lPassRatio = 1f - lPassRatio;
			}
			if (lPassRatio < lSubthreshold)
			{
				lPassRatio = lSubthreshold;
			}
			// With base 2 and adjusted 5, the start ratio is 2 + 2 × 0.5 × 3 = 5. A pass ratio of
			// 0.3 then gives lStart 0.06. Higher sensitivity raises the divisor and tightens the
			// finest threshold.
			float lStartRatio = pFirstPass ? 2f : 1.6f;
			lStartRatio += lStartRatio * ((lMaximumThreshold - lAdjustedThreshold) / lMaximumThreshold) * 3;
			float lStart = lPassRatio / lStartRatio;
			float lEnd = lStart;
			float lStep = 0f;
			// The allowed difference fraction shrinks linearly across the levels. With three finer
			// passes, lEnd goes 0.3, 0.22, 0.14, 0.06, so the coarsest level is the most tolerant
			// and full resolution uses lStart.
			if (lPassNum > 0)
			{
				lEnd = lPassRatio;
				lStep = (lEnd - lStart) / (float)lPassNum;
			}

			// The threshold is the number of fully differing pixels allowed, times 255. For
			// example, a 13×5 template at 0.3 gives round(19.5) = 20 and 5100.
			int lThreshold = (int)(Math.Round((double)(lTWidth * lTHeight * lEnd)) * 255);

			var lMatchList = new Dictionary<uint, MatchItem>();
			lTimeFind = DateTime.Now;

			// pRect is scaled down to coarsest-level coordinates and then clipped to positions
			// where the coarse template fits inside the coarse page.
			int lExclusionWidth = (int)Math.Round(Math.Pow(2d, lStepCnt - 1)); //equal to total scaling factor
			var lNewRect = new BBRectangle(pRect.X / lExclusionWidth, pRect.Y / lExclusionWidth,
										   pRect.Width / lExclusionWidth, pRect.Height / lExclusionWidth);
			var lExclusionRect = new BBRectangle(0, 0, lSWidth - lTWidth, lSHeight - lTHeight);
			lNewRect.Intersect(lExclusionRect);

			// Initial Search
			{
				// Exhaustive scan at the coarsest level. The pruning below runs only when finer
				// levels remain to confirm the survivors.
				var lGridRes = CheckItemMatches(pSearch, pTemplate, lThreshold, lNewRect, pCancelChecker);
				AddMatchToDictionary(lMatchList, lGridRes);

				if (lPassNum > 0)
				{
					SelectAlternateMatches(lMatchList);
				}

				if (pFirstPass)
				{
					pReport.AppendLine("Round: " + lPassNum + ", " + lGridRes.Count + " matches");
				}
			}

			// The remaining progress is split evenly across the refinement passes. For example,
			// 0.6 over three passes is 0.2 each.
			float lOldProgress = 1f - pProgress;
			if (lPassNum > 0)
			{
				lOldProgress /= lPassNum;
			}

			// Each pass moves one level finer. It replaces the candidate set with the matches
			// found near the doubled coordinates of the previous set.
			while (lPassNum > 0 && (pCancelChecker() == false))
			{
				lPassNum--;
				lEnd -= lStep;
				pTemplate = lListT[lPassNum];
				pSearch = lListS[lPassNum];
				lTWidth = pTemplate.GetUpperBound(0) + 1;
				lTHeight = pTemplate.GetUpperBound(1) + 1;

				lThreshold = (int)(Math.Round((double)(lTWidth * lTHeight * lEnd)) * 255);

				var lMatchListSecondary = new Dictionary<uint, MatchItem>();

				foreach (MatchItem lMatchItem in lMatchList.Values)
				{
					// Search window about a sixteenth of the template, but at least 4×4, centred
					// on the doubled coarse position. Halving loses one bit of position, so the
					// true spot is near 2X.
					var lTW = (int)Math.Max(4, Math.Ceiling((double)lTWidth / 16));
					var lTH = (int)Math.Max(4, Math.Ceiling((double)lTHeight / 16));
					var lBRect = new BBRectangle(lMatchItem.Point.X * 2 - lTW / 2, lMatchItem.Point.Y * 2 - lTH / 2, lTW, lTH);
					var lGridRes = CheckItemMatches(pSearch, pTemplate, lThreshold, lBRect, pCancelChecker);
					// Alternates are only a fallback: the first alternate with any match near this
					// candidate supplies it.
					if (lGridRes.Count == 0) //Could not match over primary template, so check over alternate templates
					{
						var lAlts = lListA[lPassNum];
						foreach (var lAlt in lAlts)
						{
							lGridRes = CheckItemMatches(pSearch, lAlt, lThreshold, lBRect, pCancelChecker);
							if (lGridRes.Count > 0)
							{
								break;
							}
						}
					}
					// Candidates whose windows overlap can produce the same position; the
					// dictionary merges these.
					AddMatchToDictionary(lMatchListSecondary, lGridRes);
				}

				if (pFirstPass)
				{
					pProgress += lOldProgress;
					pProgressHandler(pProgress);
					pReport.AppendLine("Round: " + lPassNum + ", " + lMatchListSecondary.Count + " matches");
				}

				lMatchList = lMatchListSecondary;
				if (lPassNum > 0) SelectAlternateMatches(lMatchList);
			}

			if (pFirstPass)
			{
				pReport.AppendLine("Search Time: " + (DateTime.Now - lTimeFind).TotalSeconds);
			}

			#endregion Check_Matches

			var lFoundMatches = new List<BBRectangleF>();
			// Candidates left after the last pass are at full resolution, unless cancelled.
			if (lMatchList.Count > 0 && !pCancelChecker())
			{
				List<FeatureItem> lTemplateFeats = null;
				List<List<FeatureItem>> lAlternateFeats = null;
				// Blob verification runs only on the first pass and only when sensitivity is above
				// 2, that is, when the adjusted threshold is under 8.
				if (pFirstPass && (lAdjustedThreshold < 8f))
				{
					// LocateFeatures overwrites every dark pixel of the array it is given with
					// 255, so lListT[0] and the alternate grids are blank after this.
					lTemplateFeats = LocateFeatures(lListT[0]);
					if (lTemplateFeats.Count > 0)
					{
						lAlternateFeats = new List<List<FeatureItem>>();

						foreach (var lAlt in lListA[0])
						{
							var lAltFeats = LocateFeatures(lAlt);
							lAlternateFeats.Add(lAltFeats);
						}
					}

					foreach (var lFTR in lTemplateFeats)
					{
						Debug_SaveTemplate(lFTR.Image, "FTR");
					}
				}

				foreach (var lKey in lMatchList.Keys)
				{
					var lMatchItem = lMatchList[lKey];
					// Each candidate becomes a rectangle the size of the full-resolution template
					// at the matched top-left position.
					var lMatchRect = new BBRectangle(lMatchItem.Point, new BBSize(lOrigDX, lOrigDY));

					bool lIsMatch = false;

					if (lTemplateFeats != null)
					{
						if (lTemplateFeats.Count > 0)
						{
							// pSearch is the full-resolution page here, because the refinement
							// loop ends at level 0.
							var lToMatch = ExtractRegion(pSearch, lMatchRect);
							Debug_SaveTemplate(lToMatch, "M");

							for (int i = 0; i < lTemplateFeats.Count; i++)
							{
								// Allowed drift of a blob. A 20×12 blob gets a radius of 20 / 4 +
								// 1 = 6 pixels in position and size.
								int lRadius = (Math.Max(lTemplateFeats[i].Rect.Width, lTemplateFeats[i].Rect.Height) / 4) + 1;

								byte[,] lFtrImage = lTemplateFeats[i].Image;
								var lFtrRect = lTemplateFeats[i].Rect;
								var lAlts = new List<byte[,]>();
								// An alternate's blob at the same index is used only when its
								// position and size are each within the radius of the primary
								// blob. Blob order comes from the column-by-column scan in
								// LocateFeatures.
								foreach (var lAltFeats in lAlternateFeats)
								{
									if (i < lAltFeats.Count)
									{
										var lFtr = lAltFeats[i];
										var lAltRect = lFtr.Rect;
										if ((Math.Abs(lFtrRect.X - lAltRect.X) <= lRadius) && (Math.Abs(lFtrRect.Y - lAltRect.Y) <= lRadius) &&
											(Math.Abs(lFtrRect.Width - lAltRect.Width) <= lRadius) && (Math.Abs(lFtrRect.Height - lAltRect.Height) <= lRadius))
										{
											lAlts.Add(lFtr.Image);
										}
									}
								}

								// Window of candidate blob origins, extending the radius either
								// side of the blob's place in the template and clipped to the
								// candidate region.
								var lSearchRect = new BBRectangle(lFtrRect.X - lRadius, lFtrRect.Y - lRadius, lRadius * 2, lRadius * 2);
								var lBoundRect = new BBRectangle(0, 0, lMatchRect.Width, lMatchRect.Height);
								lSearchRect.Intersect(lBoundRect);

								var lMatches = Search(pReport, lSearchRect, pSensitivity, lToMatch, lFtrImage, lAlts, false, pProgressHandler, pProgress, pCancelChecker);
								// If any blob cannot be found within its window, the candidate is
								// dropped. A candidate is kept only when every blob is found or
								// when verification did not run.
								if (lMatches.Count == 0)
								{
									lIsMatch = true;
									break;
								}
							}
						}
					}

					if (!lIsMatch)
					{
						lFoundMatches.Add((BBRectangleF)lMatchRect);
					}
				}
			}
			return lFoundMatches;
		}

		/// <summary>
		/// Merges grid hits into a dictionary keyed by packed position. On a duplicate, the lower
		/// score is written into the stored item, which is shared by reference, and its Point stays
		/// as it was.
		/// </summary>
		private void AddMatchToDictionary(Dictionary<uint, MatchItem> pDic, GridMatch pGridMatch)
		{
			if (pGridMatch.Count == 0) //No Matches
			{
				return;
			}

			foreach (MatchItem lMatchItem in pGridMatch)
			{
				uint lPointCode = lMatchItem.PositionCode;
				MatchItem lOldItem;
				if (!pDic.TryGetValue(lPointCode, out lOldItem))
				{
					pDic.Add(lPointCode, lMatchItem);
				}
				else
				{
					if (lMatchItem.Value < lOldItem.Value)
					{
						lOldItem.Value = lMatchItem.Value;
					}
				}
			}
		}

		/// <summary>
		/// When more than 100 candidates exist, only those scoring at or below the 25th-percentile
		/// value are kept. For example, with 200 candidates the value at sorted index 50 is the
		/// cut-off, and ties keep at least 51.
		/// </summary>
		private void SelectAlternateMatches(Dictionary<uint, MatchItem> pDic)
		{
			if (pDic.Count > 100)
			{
				var lValues = new List<int>();

				foreach (uint lKey in pDic.Keys)
				{
					lValues.Add(pDic[lKey].Value);
				}
				lValues.Sort();

				int lIndex = (int)((float)pDic.Count * 0.25f);
				var lLastValue = lValues[lIndex];

				var lRemoveKeys = new List<uint>(pDic.Keys);
				foreach (uint lKey in lRemoveKeys)
				{
					var lMatchItem = pDic[lKey];
					if (lMatchItem.Value > lLastValue)
					{
						pDic.Remove(lKey);
					}
				}
			}
		}

		private void Debug_SaveTemplate(byte[,] pTemplate, string pPrefix)
		{
		}

		/// <summary>
		/// Copies a rectangle of the image with no clamping, so pMatchRect must lie fully inside
		/// pImage.
		/// </summary>
		private byte[,] ExtractRegion(byte[,] pImage, BBRectangle pMatchRect)
		{
			var lWidth = pMatchRect.Width;
			var lHeight = pMatchRect.Height;
			var lByte = new byte[lWidth, lHeight];

			for (int x = 0; x < lWidth; x++)
			{
				for (int y = 0; y < lHeight; y++)
				{
					lByte[x, y] = pImage[pMatchRect.X + x, pMatchRect.Y + y];
				}
			}
			return lByte;
		}

		/// <summary>
		/// Reads the bitmap as 32-bit ARGB, whose bytes are in blue, green, red order, and builds a
		/// [x, y] grayscale grid. Stride is used per row because rows may be padded.
		/// </summary>
		unsafe private byte[,] ConvertImage(Bitmap pBitmap)
		{
			var width = pBitmap.Width;
			int height = pBitmap.Height;

			var lbitmapData = pBitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

			var retby = new byte[width, height];

			int lBitmapOffset;
			int y = 0;
			while (y < height)
			{
				lBitmapOffset = 0;
				byte* srcRow = (byte*)lbitmapData.Scan0 + (y * lbitmapData.Stride);
				int x = 0;
				while (x < width)
				{
					// Weighted luminance from red, green and blue. Anything below 254 becomes 0,
					// so output pixels are only 0, 254 or 255, and near-white antialiasing counts
					// as fully dark.
					byte bw = (byte)(0.3f * *(byte*)(srcRow + lBitmapOffset + 2) +
									 0.59f * *(byte*)(srcRow + lBitmapOffset + 1) +
									 0.11f * *(byte*)(srcRow + lBitmapOffset + 0));
					if (bw < 254)
					{
						bw = 0;
					}
					retby[x, y] = bw;
					x++;
					lBitmapOffset += 4;
				}
				y++;
			}
			pBitmap.UnlockBits(lbitmapData);

			return retby;
		}

		/// <summary>
		/// Halves each side, rounding up, by averaging each 2×2 block. On odd edges the block has
		/// fewer pixels. For example, a 5-wide grid gives 3 columns, the last averaging only column
		/// 4.
		/// </summary>
		private byte[,] ConvertImageDownsample(byte[,] pByte)
		{
			int lOldWidth = pByte.GetUpperBound(0) + 1;
			int lOldHeight = pByte.GetUpperBound(1) + 1;

			var lNewWidth = lOldWidth / 2 + (lOldWidth % 2 == 0 ? 0 : 1);
			var lNewHeight = lOldHeight / 2 + (lOldHeight % 2 == 0 ? 0 : 1);
			var lByte = new byte[lNewWidth, lNewHeight];

			for (int lX = 0; lX < lNewWidth; lX++)
			{
				for (int lY = 0; lY < lNewHeight; lY++)
				{
					int lTotalByte = 0;
					int lCount = 0;

					int lOldX = lX * 2;
					int lOldY = lY * 2;
					var lOldX1 = lOldX + 1;
					var lOldY1 = lOldY + 1;
					SubDownsample(pByte, lOldWidth, lOldHeight, lOldX, lOldY, ref lTotalByte, ref lCount);
					SubDownsample(pByte, lOldWidth, lOldHeight, lOldX1, lOldY, ref lTotalByte, ref lCount);
					SubDownsample(pByte, lOldWidth, lOldHeight, lOldX, lOldY1, ref lTotalByte, ref lCount);
					SubDownsample(pByte, lOldWidth, lOldHeight, lOldX1, lOldY1, ref lTotalByte, ref lCount);

					if (lCount > 0)
					{
						lByte[lX, lY] = (byte)(lTotalByte / lCount);
					}
				}
			}
			return lByte;
		}

		/// <summary>
		/// Adds one pixel to the running total and count only if it lies inside the old grid; that
		/// check is what makes partial edge blocks work.
		/// </summary>
		private void SubDownsample(byte[,] pByte, float pOldWidth, float pOldHeight, int pX, int pY, ref int pTotalByte, ref int pCount)
		{
			if (pX >= 0 && pX < pOldWidth && pY >= 0 && pY < pOldHeight)
			{
				pTotalByte = pTotalByte + pByte[pX, pY];
				pCount++;
			}
		}

		/// <summary>
		/// Returns the count of dark pixels, not a ratio; the caller divides by the area.
		/// </summary>
		private int CountPassRatio(byte[,] pBitmap)
		{
			int width = pBitmap.GetUpperBound(0) + 1;
			int height = pBitmap.GetUpperBound(1) + 1;

			int lTotal = 0;
			int x = 0;
			while (x < width)
			{
				int y = 0;
				while (y < height)
				{
					int bval = pBitmap[x, y];
					// white = 255
					if (bval < 254)
					{
						lTotal++;
					}
					y++;
				}
				x++;
			}
			return lTotal;
		}

		/// <summary>
		/// Scores every top-left position in pRect, clamped to where the template fits, by summed
		/// absolute difference. It then groups positions under pThreshold into clusters, each
		/// holding its best-scoring point. Cancellation returns an empty grid.
		/// </summary>
		private GridMatch CheckItemMatches(byte[,] pSearch, byte[,] pTemplate, int pThreshold, BBRectangle pRect, HandlerRetBool pCancelChecker)
		{
			var lSearchWidth = pSearch.GetUpperBound(0) + 1;
			var lSearchHeight = pSearch.GetUpperBound(1) + 1;

			var lTemplateWidth = pTemplate.GetUpperBound(0) + 1;
			var lTemplateHeight = pTemplate.GetUpperBound(1) + 1;

			var lStartX = Math.Max(0, pRect.X);
			var lStartY = Math.Max(0, pRect.Y);
			var lEndX = Math.Min(pRect.Right, lSearchWidth - lTemplateWidth);
			var lEndY = Math.Min(pRect.Bottom, lSearchHeight - lTemplateHeight);

			// Indexed relative to the clamped start, so the clamped bounds must not cross.
			var lValues = new int[lEndX - lStartX + 1, lEndY - lStartY + 1];

			// A window whose pixels sum to at least 254 per pixel is entirely light.
			var lMaxPixelTotal = 254 * lTemplateWidth * lTemplateHeight;

			var lTWHalf = lTemplateWidth / 2;
			var lTHHalf = lTemplateHeight / 2;
			// A cell is about twice the template width, and at least twice its height, and a hit
			// merges with any earlier hit within half a template.
			var lCheckWidth = lTWHalf * 4;
			var lCheckHeight = Math.Max(lTWHalf, lTHHalf) * 4;

			for (int lX = lStartX; lX <= lEndX; lX ++)
			{
				// Cancellation is polled only every eighth column to keep the check cheap.
				if (lX % 8 == 0 && pCancelChecker())
				{
					return new GridMatch(pRect, lCheckWidth, lCheckHeight);
				}

				for (int lY = lStartY; lY <= lEndY; lY ++)
				{
					int lDiffTotal = 0;
					int lPixelTotal = 0;
					bool lActive = true;
					for (int lTX = 0; lActive && lTX < lTemplateWidth; lTX++)
					{
						for (int lTY = 0; lActive && lTY < lTemplateHeight; lTY++)
						{
							int lOffsetX = lX + lTX;
							int lOffsetY = lY + lTY;

							int lSearchByte = pSearch[lOffsetX, lOffsetY];
							int lTemplateByte = pTemplate[lTX, lTY];
							lPixelTotal += lSearchByte;

							int lDiffByte = Math.Abs(lSearchByte - lTemplateByte); //White = 255, so this will be amplified
							lDiffTotal += lDiffByte;

							// Scoring stops once the threshold is passed. The partial total is
							// still above the threshold, so the position can never qualify.
							if (lDiffTotal > pThreshold)
							{
								lActive = false;
							}
						}
					}

					// Mostly Empty Space, Not a Good Match, so just skip it entirely
					if (lPixelTotal >= lMaxPixelTotal)
					{
						lValues[lX - lStartX, lY - lStartY] = Int32.MaxValue;
					}
					else
					{
						lValues[lX - lStartX, lY - lStartY] = lDiffTotal;
					}
				}
			}

			// collect all pixels below threshold into contiguous groups and store the lowest find
			var lGridMatch = new GridMatch(pRect, lCheckWidth, lCheckHeight);
			for (int lX = lStartX; lX <= lEndX; lX ++)
			{
				if (lX % 8 == 0 && pCancelChecker())
				{
					return new GridMatch(pRect, lCheckWidth, lCheckHeight);
				}

				for (int lY = lStartY; lY <= lEndY; lY ++)
				{
					int lValue = lValues[lX - lStartX, lY - lStartY];
					// Positions are visited column by column. A hit within half a template of an
					// existing cluster replaces that cluster's point only if it scores lower.
					if (lValue < pThreshold)
					{
						var lMatchItem = lGridMatch.FindCurrentMatch(lX, lY, lTWHalf, lTHHalf);
						if (lMatchItem != null)
						{
							if (lValue < lMatchItem.Value)
							{
								lMatchItem.Point = new BBPoint(lX, lY);
								lMatchItem.Value = lValue;
							}
						}
						else
						{
							lGridMatch.AddMatchItem(new MatchItem(new BBPoint(lX, lY), lValue));
						}
					}
				}
			}
			return lGridMatch;
		}

		/// <summary>
		/// Splits a template into 4-connected dark blobs. Each blob is kept with its bounding box,
		/// grown by one pixel, as an image cut from an untouched copy. A blob is rejected if its
		/// cut has a dark border or if its area is not above 25 and under a third of the template.
		/// The input array is whitened as blobs are consumed, and the loop ends when no dark pixel
		/// remains.
		/// </summary>
		List<FeatureItem> LocateFeatures(byte[,] pInputBytes)
		{
			int lOldWidth = pInputBytes.GetUpperBound(0) + 1;
			int lOldHeight = pInputBytes.GetUpperBound(1) + 1;

			// Unmodified copy used for cropping, since DepthFill whitens pInputBytes.
			var lByte = new byte[lOldWidth, lOldHeight];
			for (int lOldX = 0; lOldX < lOldWidth; lOldX++)
			{
				for (int lOldY = 0; lOldY < lOldHeight; lOldY++)
				{
					lByte[lOldX, lOldY] = pInputBytes[lOldX, lOldY];
				}
			}

			int lArea = lOldWidth * lOldHeight;
			int lArea2 = 0;
			var lChecked = new bool[lOldWidth, lOldHeight];

			var lFeatures = new List<FeatureItem>();
			while (true)
			{
				// A fresh light canvas and a cleared visited map are needed for every blob.
				var lCurImage = new byte[lOldWidth, lOldHeight];
				for (int x = 0; x < lOldWidth; x++)
				{
					for (int y = 0; y < lOldHeight; y++)
					{
						lCurImage[x, y] = 254;
						lChecked[x, y]  = false;
					}
				}

				int lX = -1;
				int lY = -1;
				bool lFound = true;
				// Finds the first dark pixel, scanning column by column; this fixes the order of
				// the features.
				for (int x = 0; lFound && x < lOldWidth; x++)
				{
					for (int y = 0; lFound && y < lOldHeight; y++)
					{
						byte lByteValue = pInputBytes[x, y];
						if (lByteValue < 254)
						{
							lFound = false;
							lX = x;
							lY = y;
						}
					}
				}

				if (lX < 0 && lY < 0)
				{
					break;
				}

				// From (x,y), perform a depth search (dark pixels only), adding what's found into CurImage
				// A Cell that has already been added to a CurImage should be marked as "checked" in a separate list
				DepthFill(pInputBytes, lCurImage, lChecked, lX, lY);

				BBRectangle lRect;
				// Crops the blob's bounding box plus one pixel from the original copy, so nearby
				// pixels of other blobs can fall inside the cut.
				lCurImage = DepthFill_Trim(lCurImage, lByte, 1, out lRect);

				int lFeatureWidth = lCurImage.GetUpperBound(0) + 1;
				int lFeatureHeight = lCurImage.GetUpperBound(1) + 1;

				// Examine the edges: reject if there are any non-white pixels
				bool lBadEdge = false;
				// Any dark pixel on the border means another blob crosses the margin, or the blob
				// touches the template edge and its margin was clamped away.
				for (int i = 0; i < lFeatureWidth; i++)
				{
					if((lCurImage[i, 0] < 254) || (lCurImage[i, lFeatureHeight-1] < 254))
					{
						lBadEdge = true;
						break;
					}
				}
				if(!lBadEdge)
				{
					for(int i = 0; i < lFeatureHeight; i++)
					{
						if ((lCurImage[0, i] < 254) || (lCurImage[lFeatureWidth-1, i] < 254))
						{
							lBadEdge = true;
							break;
						}
					}
				}

				int lTempArea = (lFeatureWidth * lFeatureHeight);
				// For a 40×30 template, that is area 1200, a blob's cut must cover 26 to 399
				// pixels.
				if(!lBadEdge && (lTempArea > 25) && lTempArea < (lArea / 3))
				{
					lArea2 += (lFeatureWidth * lFeatureHeight);
					lFeatures.Add(new FeatureItem(lCurImage, lRect));
				}
			}
			return lFeatures;
		}

		/// <summary>
		/// Stack-based 4-connected flood fill from (pX, pY). Each dark pixel reached is copied to
		/// pFeatureImage and set to 255 in pByteImage, so it is not found again. The stack avoids
		/// deep recursion on large blobs.
		/// </summary>
		private void DepthFill(byte[,] pByteImage, byte[,] pFeatureImage, bool[,] pChecked, int pX, int pY)
		{
			var lStack = new Stack<BBPoint>();
			// These hold the upper bounds, not the sizes, so "< lWidth" still allows a step to the
			// last column.
			var lWidth = pByteImage.GetUpperBound(0);
			var lHeight = pByteImage.GetUpperBound(1);
			lStack.Push(new BBPoint(pX, pY));

			while(lStack.Count > 0)
			{
				BBPoint lPoint = lStack.Pop();
				int lX = lPoint.X;
				int lY = lPoint.Y;
				if (pChecked[lX, lY] == false)
				{
					pChecked[lX, lY] = true;

					byte lByte = pByteImage[lX, lY];
					if (lByte < 254)
					{
						pFeatureImage[lX, lY] = lByte;
						pByteImage[lX, lY] = 255;

						// push LEFT
						if (lX > 0)
						{
							lStack.Push(new BBPoint(lX - 1, lY));
						}
						// push UP
						if (lY > 0)
						{
							lStack.Push(new BBPoint(lX, lY - 1));
						}
						// push RIGHT
						if (lX < lWidth)
						{
							lStack.Push(new BBPoint(lX + 1, lY));
						}
						// push DOWN
						if (lY < lHeight)
						{
							lStack.Push(lPoint = new BBPoint(lX, lY + 1));
						}
					} // It's not a blob image, so don't push anything
				} // It's already checked, so don't push anything
			}
		}

		/// <summary>
		/// Finds the bounding box of dark pixels in pImageData, expands it by pEdgeInset within the
		/// grid, and returns that region of pSourceData along with its rectangle.
		/// </summary>
		private byte[,] DepthFill_Trim(byte[,] pImageData, byte[,] pSourceData, int pEdgeInset, out BBRectangle pRect)
		{
			int width = pImageData.GetUpperBound(0) + 1;
			int height = pImageData.GetUpperBound(1) + 1;

			// Set out-of-bounds initial values (will be overwritten)
			int left = int.MaxValue;
			int top = int.MaxValue;
			int right = int.MinValue;
			int bottom = int.MinValue;

			int idx, idy;
			float p;
			for(idx = 0; idx < width; idx++)
			{
				for(idy = 0; idy < height; idy++)
				{
					p = pImageData[idx, idy];
					if(p < 254)
					{
						if(idx < left)
						{
							left = idx;
						}
						if(idy < top)
						{
							top = idy;
						}
						if(idx > right)
						{
							right = idx;
						}
						if(idy > bottom)
						{
							bottom = idy;
						}
					}
				}
			}

			// A blob that fills the whole grid, or an empty image, returns the full source
			// uncropped with a full-size rectangle.
			if (((left == 0) && (top == 0) && (right == (width - 1)) && (bottom == (height - 1))) ||
				((left == int.MaxValue) && (top == int.MaxValue) && (right == int.MinValue) && (bottom == int.MinValue)))
			{
				pRect = new BBRectangle(0, 0, width, height);
				return pSourceData;
			}

			// The one-pixel margin is clamped, so a blob at the template edge gets no margin on
			// that side and is later rejected for its dark border.
			left = Math.Max(0, left - pEdgeInset);
			top = Math.Max(0, top - pEdgeInset);
			right = Math.Min(width - 1, right + pEdgeInset);
			bottom = Math.Min(height - 1, bottom + pEdgeInset);

			int lNewWidth = (right - left) + 1;
			int lNewHeight = (bottom - top) + 1;

			pRect = new BBRectangle(left, top, lNewWidth, lNewHeight);

			var lFeatureOut = new byte[lNewWidth, lNewHeight];

			for(int lNewX = 0; lNewX < lNewWidth; lNewX++)
			{
				for(int lNewY = 0; lNewY < lNewHeight; lNewY++)
				{
					lFeatureOut[lNewX, lNewY] = pSourceData[lNewX + left, lNewY + top];
				}
			}
			return lFeatureOut;
		}

		/// <summary>
		/// Spatial buckets for match clusters over a rectangle. Each cell is at least twice the
		/// merge range in each direction, so a lookup only needs the point's own cell and one
		/// neighbour on each axis.
		/// </summary>
		private class GridMatch : IEnumerable<MatchItem>
		{
			private BBRectangle mRectangle;
			private List<MatchItem>[,] mCells;
			private int mGridWidth;
			private int mGridHeight;
			private int mColumns;
			private int mRows;

			public GridMatch(BBRectangle pRectangle, int pGridWidth, int pGridHeight)
			{
				mRectangle = pRectangle;
				mGridWidth = pGridWidth;
				mGridHeight = pGridHeight;
				// The extra column and row hold positions on the far edge. For example, width 100
				// with cells of 20 gives 6 columns, for offsets 0 to 119.
				mColumns = pRectangle.Width / mGridWidth + 1;
				mRows = pRectangle.Height / mGridHeight + 1;
				mCells = new List<MatchItem>[mColumns, mRows];
				for (int lColumn = 0; lColumn < mColumns; lColumn++)
				{
					for (int lRow = 0; lRow < mRows; lRow++)
					{
						mCells[lColumn, lRow] = new List<MatchItem>();
					}
				}
			}

			public int Count
			{
				get
				{
					int lCount = 0;
					for (int lColumn = 0; lColumn < mColumns; lColumn++)
					{
						for (int lRow = 0; lRow < mRows; lRow++)
						{
							lCount += mCells[lColumn, lRow].Count;
						}
					}
					return lCount;
				}
			}

			/// <summary>
			/// Item positions must lie at or beyond the rectangle's origin, or the cell index would
			/// be negative.
			/// </summary>
			public void AddMatchItem(MatchItem pMatchItem)
			{
				int lColumn = pMatchItem.Point.X - mRectangle.X;
				int lRow = pMatchItem.Point.Y - mRectangle.Y;
				lColumn /= mGridWidth;
				lRow /= mGridHeight;
				mCells[lColumn, lRow].Add(pMatchItem);
			}

			/// <summary>
			/// Returns the lowest-scoring existing item within the given range on both axes, or
			/// null. For example, with a cell width of 20 and a range of 5, offset 23 falls in
			/// column 1 with cellX 3, so column 0 is also searched.
			/// </summary>
			public MatchItem FindCurrentMatch(int pX, int pY, int pMatchRangeWidth, int pMatchRangeHeight)
			{
				int lOffsetX = pX - mRectangle.X;
				int lOffsetY = pY - mRectangle.Y;
				int lColumn = lOffsetX / mGridWidth;
				int lRow = lOffsetY / mGridHeight;
				MatchItem lBest = FindInCell(mCells[lColumn, lRow], pX, pY, pMatchRangeWidth, pMatchRangeHeight, null);

				int lCellX = lOffsetX % mGridWidth;
				int lCellY = lOffsetY % mGridHeight;
				// Points well inside their cell cannot be in range of any neighbouring cell's
				// items.
				if (lCellX > pMatchRangeWidth && lCellY > pMatchRangeHeight && mGridWidth - lCellX > pMatchRangeWidth && mGridHeight - lCellY > pMatchRangeHeight)
				{
					return lBest;
				}

				if (lCellX <= pMatchRangeWidth)
				{
					if (lColumn > 0)
					{
						lBest = FindInCell(mCells[lColumn - 1, lRow], pX, pY, pMatchRangeWidth, pMatchRangeHeight, lBest);
						if (lCellY <= pMatchRangeHeight)
						{
							if (lRow > 0)
							{
								lBest = FindInCell(mCells[lColumn - 1, lRow - 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, lBest);
							}
						}
						else if (mGridHeight - lCellY <= pMatchRangeHeight && lRow < mRows - 1)
						{
							lBest = FindInCell(mCells[lColumn - 1, lRow + 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, lBest);
						}
					}
				}
				else if (mGridWidth - lCellX <= pMatchRangeWidth)
				{
					if (lColumn < mColumns - 1)
					{
						lBest = FindInCell(mCells[lColumn + 1, lRow], pX, pY, pMatchRangeWidth, pMatchRangeHeight, lBest);
						if (lCellY < pMatchRangeHeight)
						{
							if (lRow > 0)
							{
								lBest = FindInCell(mCells[lColumn + 1, lRow - 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, lBest);
							}
						}
						else if (mGridHeight - lCellY <= pMatchRangeHeight && lRow < mRows - 1)
						{
							lBest = FindInCell(mCells[lColumn + 1, lRow + 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, lBest);
						}
					}
				}

				if (lCellY <= pMatchRangeHeight)
				{
					if (lRow > 0)
					{
						lBest = FindInCell(mCells[lColumn, lRow - 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, lBest);
					}
				}
				else if (mGridHeight - lCellY <= pMatchRangeHeight && lRow < mRows - 1)
				{
					lBest = FindInCell(mCells[lColumn, lRow + 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, lBest);
				}
				return lBest;
			}

			/// <summary>
			/// Updates pBest with any in-range item in the cell that scores lower; ties keep the
			/// earlier one.
			/// </summary>
			private MatchItem FindInCell(List<MatchItem> pCell, int pX, int pY, int pMatchRangeWidth, int pMatchRangeHeight, MatchItem pBest)
			{
				foreach (MatchItem lItem in pCell)
				{
					if (Math.Abs(pX - lItem.Point.X) <= pMatchRangeWidth && Math.Abs(pY - lItem.Point.Y) <= pMatchRangeHeight)
					{
						if (pBest == null)
						{
							pBest = lItem;
						}
						else if (lItem.Value < pBest.Value)
						{
							pBest = lItem;
						}
					}
				}
				return pBest;
			}

			/// <summary>
			/// Yields items column by column, then row by row within each column, then in insertion
			/// order within each cell.
			/// </summary>
			public IEnumerator<MatchItem> GetEnumerator()
			{
				for (int lColumn = 0; lColumn < mColumns; lColumn++)
				{
					for (int lRow = 0; lRow < mRows; lRow++)
					{
						foreach (MatchItem lItem in mCells[lColumn, lRow])
						{
							yield return lItem;
						}
					}
				}
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				for (int lColumn = 0; lColumn < mColumns; lColumn++)
				{
					for (int lRow = 0; lRow < mRows; lRow++)
					{
						foreach (MatchItem lItem in mCells[lColumn, lRow])
						{
							yield return lItem;
						}
					}
				}
			}
		}

		/// <summary>
		/// One blob from LocateFeatures. Rect is the blob's cut position and size within its
		/// template at full resolution.
		/// </summary>
		private class FeatureItem
		{
			private byte[,] mImage;
			private BBRectangle mRect;

			public FeatureItem(byte[,] pImage, BBRectangle pRect)
			{
				mImage = pImage;
				mRect = pRect;
			}

			public byte[,] Image
			{
				get { return mImage; }
			}

			public BBRectangle Rect
			{
				get { return mRect; }
			}
		}

		/// <summary>
		/// A candidate top-left position with its difference score, where lower is better. The
		/// instance is mutable and shared between grids and dictionaries.
		/// </summary>
		private class MatchItem
		{
			private BBPoint mPoint;
			private int mValue;

			public MatchItem(BBPoint pPoint, int pValue)
			{
				Point = pPoint;
				Value = pValue;
			}

			public BBPoint Point
			{
				get { return mPoint; }
				set { mPoint = value; }
			}

			public int Value
			{
				get { return mValue; }
				set { mValue = value; }
			}

			public uint PositionCode
			{
				// Packs X into the high 16 bits and adds Y, so a position (3, 7) becomes 196615.
				get { return (uint)((Point.X << 16) + Point.Y); }
			}

			public override string ToString()
			{
				return "X:" + Point.X.ToString() + "  Y:" + Point.Y.ToString() + " Value:" + Value.ToString();
			}
		}
	}
}
