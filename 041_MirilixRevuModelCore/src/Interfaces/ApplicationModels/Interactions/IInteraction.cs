/*
 * Describes a keyed interaction that can be reset and may support temporary annotations.
 */
namespace Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions
{
	public interface IInteraction
	{
		string Key { get; }
		void Reset();
		bool SupportsTempAnnotations { get; }
	}
}
