/*
 * Declares whether any entries exist and whether one instance matches another.
 */
namespace Mirilix.Core.Interface
{
	public interface IActiveAnnotations
	{
		bool HasAny { get; }

		bool Matches(IActiveAnnotations other);
	}
}
