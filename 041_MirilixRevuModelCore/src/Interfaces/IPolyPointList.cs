/*
 * An indexed, writable list of poly point items with a count.
 */
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Revu.Model.Core.Interfaces
{
	public interface IPolyPointList
	{
		IPolyPointItem this[int index] { get; set; }

		int Count { get; }
	}
}
