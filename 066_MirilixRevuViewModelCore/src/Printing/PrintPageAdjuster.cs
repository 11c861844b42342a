/*
 * Turns the print settings and the sizes of a source page and the target paper into a
 * PrintPageMetrics made of a rotation in degrees, a scale factor and an offset in points. Rotation
 * is decided first; for 90 or 270 degrees the page width and height are swapped before scale and
 * position are computed, so both work on the rotated page's footprint. The position depends on the
 * scale, so the scale must be computed first. The centered offset comes straight from the sizes,
 * while the positioned offset is converted to points, so the sizes are expected in points.
 */
using System;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mirilix.Revu.Model.Core;

namespace Mirilix.Revu.ViewModel.Core.Printing
{
    public class PrintPageAdjuster : IPrintPageAdjuster
    {
        private readonly IAppUnitConverter _unitConverter;

        public PrintPageAdjuster(IAppUnitConverter pUnitConverter)
        {
            _unitConverter = pUnitConverter;
        }

        public PrintPageMetrics GetAdjustedPrintPageMetrics(IPrintConfigurationViewModel pConfig, float pPageWidth,
            float pPageHeight, float pPaperWidth, float pPaperHeight)
        {
            var rotation = GetAdjustedRotation(pConfig.SelectedPrintRotation.Value, pPageWidth, pPageHeight, pPaperWidth,
                pPaperHeight);

            var scale = 0f; var position = new Tuple<float, float>(0f, 0f);

            // Example: a 612 x 792 page rotated 90 degrees is measured as 792 wide and 612 tall
            // against the paper.
            if (rotation == 90 || rotation == 270)
            {
                //width and height flipped
                scale = GetAdjustedScale(pConfig, pPageHeight, pPageWidth, pPaperWidth, pPaperHeight);
                position = GetAdjustedPositionPts(pConfig, pPageHeight, pPageWidth, pPaperWidth, pPaperHeight, scale);
            }
            else //no rotation, 180
            {
                scale = GetAdjustedScale(pConfig, pPageWidth, pPageHeight, pPaperWidth, pPaperHeight);
                position = GetAdjustedPositionPts(pConfig, pPageWidth, pPageHeight, pPaperWidth, pPaperHeight, scale);
            }

            return new PrintPageMetrics(rotation, scale, position.Item1, position.Item2);
        }

        private int GetAdjustedRotation(PrintRotationTypes pRotType, float pPageWidth, float pPageHeight, float pPaperWidth, float pPaperHeight)
        {
            // Exact float equality through object.Equals; a size that differs by any fraction
            // counts as not square.
            var pageSquare = Equals(pPageWidth, pPageHeight);
            var paperSquare = Equals(pPaperWidth, pPaperHeight);
            // pageLandscape is true when the page is taller than wide, while paperLandscape is
            // true when the paper is wider than tall, so equal flags mean the two orientations
            // differ. A square page or paper never counts as differing. Example: page 612 x 792
            // and paper 792 x 612 give true and true, so Auto90 returns 90.
            var pageLandscape = !pageSquare && (pPageHeight / pPageWidth) > 1;
            var paperLandscape = !paperSquare && (pPaperHeight / pPaperWidth) < 1;
            var pageAndPaperOpposite = !pageSquare && !paperSquare && pageLandscape == paperLandscape;

            switch (pRotType)
            {
                case PrintRotationTypes._0:
                    return 0;
                case PrintRotationTypes._90:
                    return 90;
                case PrintRotationTypes._180:
                    return 180;
                case PrintRotationTypes._270:
                    return 270;
                case PrintRotationTypes.Auto90:
                    return pageAndPaperOpposite ? 90 : 0;
                case PrintRotationTypes.Auto270:
                    return pageAndPaperOpposite ? 270 : 0;
                // Any other rotation value prints unrotated.
                default:
                    return 0;
            }
        }

        private float GetAdjustedScale(IPrintConfigurationViewModel pConfig, float pPageWidth, float pPageHeight, float pPaperWidth, float pPaperHeight)
        {
            // Per-axis ratio of paper to page; example: a 300 x 400 page on 612 x 792 paper gives
            // 2.04 and 1.98.
            var scaleX = pPaperWidth / pPageWidth;
            var scaleY = pPaperHeight / pPageHeight;

            switch (pConfig.PrintScaleType)
            {
                case PrintScaleTypes.Custom:
                    return pConfig.Scale.Value / 100f;
                case PrintScaleTypes.FillPaper:
                    return Math.Max(scaleX, scaleY);
                // Shrinks but never enlarges: with the example ratios both exceed 1, so the scale
                // stays 1.0; if either axis is at or below 1, the smaller ratio is used so the
                // whole page fits.
                case PrintScaleTypes.ReduceToPaper:
                    if (scaleX > 1 && scaleY > 1)
                    {
                        return 1.0f;
                    }
                    else
                    {
                        return Math.Min(scaleX, scaleY);
                    }
                // Fit-to-paper and any other mode take the smaller ratio, so the page fits on both
                // axes; with the example ratios that is 1.98.
                default:
                    return Math.Min(scaleX, scaleY);
            }
        }

        private Tuple<float, float> GetAdjustedPositionPts(IPrintConfigurationViewModel pConfig, float pPageWidth,
            float pPageHeight, float pPaperWidth, float pPaperHeight, float pScale)
        {
            // Positioned output uses the user's offsets as given, regardless of the scale.
            if (pConfig.PrintAlignmentType == PrintAlignmentTypes.Positioned)
            {
                return new Tuple<float, float>(_unitConverter.ConvertUnitsToPoints(pConfig.X.Value),
                    _unitConverter.ConvertUnitsToPoints(pConfig.Y.Value));
            }
            else
            {
                // Centers the scaled page; example: paper width 612 and page width 300 at scale 1
                // give (612 - 300) / 2 = 156. The offset goes negative when the scaled page is
                // larger than the paper, as with fill-paper.
                return new Tuple<float, float>((pPaperWidth - (pPageWidth * pScale)) / 2.0f,
                    (pPaperHeight - (pPageHeight * pScale)) / 2.0f);
            }
        }
    }
}
