/*
 * Identifies a presentation context by an integer ContextId and redeclares ToString.
 */
namespace Mirilix.Revu.Model.Core.Interfaces.ApplicationModels
{
	public interface IPresentationContextModel
	{
		int ContextId { get; }
		string ToString();
	}
}
