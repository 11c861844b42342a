/*
 * Base of the measurement chain: a settable length unit and read-only length.
 */
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Units
{
	public interface ILengthMeasurable
	{
		MeasureUnit LengthUnit { get; set; }
		float Length { get; }
	}
}
