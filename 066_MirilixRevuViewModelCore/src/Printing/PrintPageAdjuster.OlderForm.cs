/*
 * Turns a print configuration plus page and paper sizes into the rotation, scale and offset used
 * to place one page. Rotation is resolved first; for 90 or 270 degrees the page's width and height
 * are swapped before scale and position are computed, so both work in the rotated page's frame.
 * Custom offsets come from the configuration in application units and are converted to points;
 * otherwise the scaled page is centered on the paper.
 */
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Enums;

using System;

namespace Mirilix.Revu.ViewModel.Core.Printing
{
	public class PrintPageAdjuster : IPrintPageAdjuster
	{
		private readonly IAppUnitConverter _unitConverter;

		public PrintPageAdjuster(IAppUnitConverter pUnitConverter)
			=> _unitConverter = pUnitConverter;

		public PrintPageMetrics GetAdjustedPrintPageMetrics(IPrintConfigurationViewModel pConfig, float pPageWidth, float pPageHeight, float pPaperWidth, float pPaperHeight)
		{
			var adjustedRotation = GetAdjustedRotation(pConfig.SelectedPrintRotation.Value, pPageWidth, pPageHeight, pPaperWidth, pPaperHeight);

			float adjustedScale;
			Tuple<float,float> adjustedPosition;
			// A quarter turn makes the page's width run along the paper's height, so a 612×792
			// page rotated 90 is measured as 792×612.
			if (adjustedRotation == 90 || adjustedRotation == 270)
			{
				adjustedScale = GetAdjustedScale(pConfig, pPageHeight, pPageWidth, pPaperWidth, pPaperHeight);
				adjustedPosition = GetAdjustedPositionPts(pConfig, pPageHeight, pPageWidth, pPaperWidth, pPaperHeight, adjustedScale);
			}
			else
			{
				adjustedScale = GetAdjustedScale(pConfig, pPageWidth, pPageHeight, pPaperWidth, pPaperHeight);
				adjustedPosition = GetAdjustedPositionPts(pConfig, pPageWidth, pPageHeight, pPaperWidth, pPaperHeight, adjustedScale);
			}

			return new PrintPageMetrics(
				adjustedRotation,
				adjustedScale,
				adjustedPosition.Item1,
				adjustedPosition.Item2);
		}

		private int GetAdjustedRotation(PrintRotationTypes pRotType, float pPageWidth, float pPageHeight, float pPaperWidth, float pPaperHeight)
		{
			// Exact float comparison: a square page or square paper turns automatic rotation off.
			var isPageOrthagonal = !Equals(pPageWidth, pPageHeight);
			var isPaperOrthagonal = !Equals(pPaperWidth, pPaperHeight);
			// The page flag is set when the page is taller than wide and the paper flag when the
			// paper is wider than tall, so equal flags mean the two orientations differ: page
			// 792×612 on paper 612×792 gives false and false, so auto rotation applies, while both
			// portrait gives true and false and none is applied.
			var isPageLandscape = isPageOrthagonal && pPageHeight / pPageWidth > 1f;
			var isPaperLandscape = isPaperOrthagonal && pPaperHeight / pPaperWidth < 1f;
			var isAutoOrientationStructurallyValid = isPageOrthagonal && isPaperOrthagonal && isPageLandscape == isPaperLandscape;

			// Fixed choices ignore the sizes; the automatic choices fall back to 0 when the shapes
			// do not call for a turn.
			switch (pRotType)
			{
				case PrintRotationTypes.None: return 0;
				case PrintRotationTypes.Cw90: return 90;
				case PrintRotationTypes.Cw180: return 180;
				case PrintRotationTypes.Cw270: return 270;
				case PrintRotationTypes.AutomaticCW: return (isAutoOrientationStructurallyValid) ? 90 : 0;
				case PrintRotationTypes.AutomaticCcw: return (isAutoOrientationStructurallyValid) ? 270 : 0;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Ratios tell how much the page must grow or shrink to match each paper side; a zero page
		/// dimension gives an infinite ratio rather than an exception. Example: page 1224×792 on
		/// paper 612×792 gives 0.5 and 1, so fit and shrink-only return 0.5 and fill returns 1.
		/// </summary>
		private float GetAdjustedScale(IPrintConfigurationViewModel pConfig, float pPageWidth, float pPageHeight, float pPaperWidth, float pPaperHeight)
		{
			var widthRatio = pPaperWidth / pPageWidth;
			var heightRatio = pPaperHeight / pPageHeight;

			switch (pConfig.PrintScaleType)
			{
				// Custom ignores the sizes entirely: a scale of 150 yields 1.5.
				case PrintScaleTypes.Custom: return pConfig.Scale.Value / 100.0f;
				case PrintScaleTypes.FillPage: return Math.Max(widthRatio, heightRatio);
				case PrintScaleTypes.ShrinkOnly:
					// Only when the page is smaller than the paper in both directions is it kept
					// at 1 instead of being enlarged.
					if (widthRatio > 1 && heightRatio > 1)
					{
						return 1;
					}

					return Math.Min(widthRatio, heightRatio);
				default: return Math.Min(widthRatio, heightRatio);
			}
		}
		/// <summary>
		/// Returns the page origin's offset on the paper in points; centered offsets go negative
		/// when the scaled page is larger than the paper, as fill scaling can produce.
		/// </summary>
		private Tuple<float,float> GetAdjustedPositionPts(IPrintConfigurationViewModel pConfig, float pPageWidth, float pPageHeight, float pPaperWidth, float pPaperHeight, float pScale)
		{
			if (pConfig.PrintAlignmentType == PrintAlignmentTypes.Custom)
			{
				return new Tuple<float, float>(
					_unitConverter.ConvertUnitsToPoints(pConfig.X.Value),
					_unitConverter.ConvertUnitsToPoints(pConfig.Y.Value));
			}

			var scaledPageSize = pPageWidth * pScale;
			var scaledPageHeight = pPageHeight * pScale;

			// Example: paper 612 wide and a 612 page at scale 0.5 gives (612 - 306) / 2 = 153.
			return new Tuple<float, float>((pPaperWidth - scaledPageSize) / 2, (pPaperHeight - scaledPageHeight) / 2);
		}
	}
}
