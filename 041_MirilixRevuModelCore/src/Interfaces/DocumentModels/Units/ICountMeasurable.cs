/*
 * Joins volume measurement with width and height, adding a read-only integer count and redeclaring
 * width and height as settable.
 */
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Units
{
	public interface ICountMeasurable : IVolumeMeasurable, IContainsWidthAndHeight
	{
		int Count { get; }

		new float Width { get; set; }
		new float Height { get; set; }
	}
}
