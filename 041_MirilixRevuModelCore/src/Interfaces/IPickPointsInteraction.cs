/*
 * Configures a point-picking interaction and starts it as an awaitable task.
 */
using System.Threading.Tasks;

namespace Mirilix.Revu.Model.Core.Interfaces
{
	public interface IPickPointsInteraction
	{
		int PointCount { get; set; }
		bool IsDocumentSwitchingAllowed { get; set; }

		Task<PickPointsEventArgs> BeginInteraction();
	}
}
