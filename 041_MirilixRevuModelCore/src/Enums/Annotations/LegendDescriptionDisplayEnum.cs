/*
 * Names the fields a legend can show to describe each entry, ending with Custom.
 */
using Mirilix.Revu.Model.Core;

namespace Mirilix.Revu.Model.Core.Enums.Annotations
{
    public enum LegendDescriptionDisplayEnum
	{
		Subject,
		Page,
		PageIndex,
		Lock,
		Status,
		Checkmark,
		Author,
		Date,
		CreationDate,
		Color,
		Comments,
		Label,
		Sequence,
		View3D,
		Layer,
		Space,
		Depth,
		Capture,
		Custom
	}
}
