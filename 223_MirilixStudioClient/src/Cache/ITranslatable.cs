namespace Mirilix.Studio.Client.Cache
{
	/// <summary>
	/// Represents an element to convert from one representation to a new type.
	/// </summary>
	public interface ITranslatable<T>
	{
		/// <summary>
		/// Returns the element converted to T.
		/// </summary>
		T Translate();
	}
}
