/*
 * Wraps one PageScalingEnum value so it can be shown as text. ToString looks the current value up
 * in the Resources strings, so anything that displays the object through ToString shows that
 * label, and setting PageScale changes it on the next call.
 */
using DradeZa.Properties;

namespace Mirilix.Core.Application.Rendering.PDFPrinting
{
    public class PageScalingContainer
    {
        /// <summary>
        /// This is the only state. The constructor and PageScale both write it directly, without
        /// validation.
        /// </summary>
        private PageScalingEnum self;

        public PageScalingContainer(PageScalingEnum p)
        {
            self = p;
        }

        public PageScalingEnum PageScale
        {
            get => self;
            set => self = value;
        }

        /// <summary>
        /// The label is read from Resources on every call and is not cached.
        /// </summary>
        public override string ToString()
        {
            switch (self)
            {
                case PageScalingEnum.FitToPaper:
                    return Resources.PDFPrintSetupTypeFitToPaper;
                case PageScalingEnum.None:
                    return Resources.PDFPrintSetupTypeNone;
                case PageScalingEnum.ShrinkLargeImages:
                    return Resources.PDFPrintSetupTypeShrinkLargeImages;
                case PageScalingEnum.TileAllPages:
                    return Resources.PDFPrintSetupTypeTileAllPages;
                case PageScalingEnum.TileLargePages:
                    return Resources.PDFPrintSetupTypeTileLargePages;
                case PageScalingEnum.CustomScalePages:
                    return Resources.PDFPrintSetupTypeCustomScale;
                case PageScalingEnum.FitToMargins:
                    return Resources.PDFPrintSetupTypeFitToMargins;
                case PageScalingEnum.ShrinkLargeImagesToMargins:
                    return Resources.PDFPrintSetupTypeShrinkLargeImagesMargins;
                case PageScalingEnum.MultiplePagesPerSheet:
                    return Resources.PDFPrintSetupTypeMultiplePagesPerSheet;
                case PageScalingEnum.CropOrLeaveCenter:
                    return Resources.PDFPrintSetupTypeCropOrLeaveCenter;
                case PageScalingEnum.CropOrCenter:
                    return Resources.PDFPrintSetupTypeCropOrCenter;
                // Any value outside the listed members, such as an integer cast to the enum, gets
                // the same text as None.
                default:
                    return Resources.PDFPrintSetupTypeNone;
            }
        }
    }
}
