namespace DradeZa.OptionalContent
{
	/// <summary>
	/// Represents a single Layer in a document.
	/// In a perspective picture, this would be a full paper cut out, not individual items from different papers.
	/// Layers are FULL PAPERS though multiple parts of the same cut-out may be contained on separate pages.
	/// </summary>
	public interface IOCGroup
	{
		/// <summary>
		/// Whether the layer is currently visible.
		/// </summary>
		bool On { get; }
	}
}
