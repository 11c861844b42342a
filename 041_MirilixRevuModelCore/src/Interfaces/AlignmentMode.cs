/*
 * Lists alignment modes, from automatic to manual points or a manual region.
 */
namespace Mirilix.Revu.Model.Core.Interfaces
{
	public enum AlignmentMode
	{
		Auto,
		Page,
		ManualPoints,
		ManualRegion
	}
}
