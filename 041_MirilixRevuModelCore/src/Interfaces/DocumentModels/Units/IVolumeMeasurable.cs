/*
 * Extends area measurement with a settable volume unit and a read-only volume.
 */
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Units
{
	public interface IVolumeMeasurable : IAreaMeasurable
	{
		MeasureUnit VolumeUnit { get; set; }
		float Volume { get; }
	}
}
