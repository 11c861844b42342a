/*
 * Implementers return a deep copy of themselves, typed as T.
 */
namespace Mirilix.Utilities
{
	public interface IDeepCopyable<T>
	{
		T DeepCopy();
	}
}
