/*
 * Adds a settable area unit and read-only area to length measurement.
 */
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Units
{
	public interface IAreaMeasurable : ILengthMeasurable
	{
		MeasureUnit AreaUnit { get; set; }
		float Area { get; }
	}
}
