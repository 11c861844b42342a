/*
 * Lists the kinds of annotation as plain ordinal values, counting up from 0 for Angle in
 * declaration order.
 */
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using System.Runtime.CompilerServices;

namespace Mirilix.Revu.Model.Core.Enums.Annotations
{
	public enum AnnotationTypeEnum
	{
		Angle,

		Arc,

		Area,

		Arrow,

		Attachment,

		Callout,

		Caret,

		Circle,

		Cloud,

		CloudPlusCallout,

		CloudPlusCloud,

		Count,

		Diameter,

		Dimension,

		Flag,

		Group,

		Hyperlink,

		Image,

		Ink,

		Legend,

		Length,

		Line,

		Model3D,

		Movie,

		Note,

		Perimeter,

		Polygon,

		Polylength,

		Polyline,

		Popup,

		Radius,

		Rectangle,

		Redaction,

		SketchToScaleEllipse,

		SketchToScalePolygon,

		SketchToScalePolyline,

		SketchToScaleRectangle,

		Snapshot,

		Sound,

		Stamp,

		StrikeOut,

		TextBox,

		TextHighlight,

		Typewriter,

		Underline,

		Volume,

		Widget,

		/// <summary>
		/// AnnotationUnknown is declared last, so inserting a member anywhere above it shifts its
		/// numeric value and that of every member after the insertion point.
		/// </summary>
		AnnotationUnknown
	}
}
