/*
 * Holds the measurement display settings gathered for format painting: caption, all-measurements
 * and centroid visibility, count style and count scale. Each setting is a nullable value next to a
 * boolean flag of matching name.
 */
using DradeZa.Legend;
using DradeZa.Annotations;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Graphics;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using MeasureCountStyleEnum = DradeZa.Annotations.MeasureCountStyleEnum;

namespace Mirilix.Windows.View.Input.Edit.FormatPainter
{
    internal class MeasurementProperties
    {
		public bool? showCaption;
		public bool? showAllMeasurements;
		public bool? showCentroid;
		public MeasureCountStyleEnum? countStyle;
		public float? countScale;

		public bool showCaptionMismatch;
		public bool showAllMeasurementsMismatch;
		public bool showCentroidMismatch;
		public bool countStyleMismatch;
		public bool countScaleMismath;
    }
}
