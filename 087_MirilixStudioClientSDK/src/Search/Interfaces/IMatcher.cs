/*
 * A predicate over items, contravariant in T, so a matcher for a base type also serves derived
 * types.
 */
namespace Mirilix.Studio.Client.SDK.Search.Interfaces
{
	public interface IMatcher<in T>
	{
		bool IsMatch(T item);
	}
}
