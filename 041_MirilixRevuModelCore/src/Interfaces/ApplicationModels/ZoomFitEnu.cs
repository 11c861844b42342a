/*
 * Lists zoom fit modes, from fitting a page to Custom and Auto.
 */
namespace Mirilix.Revu.Model.Core.Interfaces.ApplicationModels
{
	public enum ZoomFitEnu
	{
		Page,
		Width,
		Height,
		Actual,
		Custom,
		Auto
	}
}
