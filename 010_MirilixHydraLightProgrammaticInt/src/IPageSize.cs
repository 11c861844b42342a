namespace Mirilix.Hydra.LightProgrammaticInterface
{
	/// <summary>
	/// IPageSize is the interface that describes common page size data
	/// </summary>
	public interface IPageSize
	{
		/// <summary>
		/// The width of this page size as a double.
		/// </summary>
		/// <value>
		/// The width of this page size as a double.
		/// 
		/// </value>
		double Width 
		{
			get; 
		}

		/// <summary>
		/// The height of this page size as a double.
		/// </summary>
		/// <value>
		/// The height of this page size as a double.
		/// 
		/// </value>
		double Height 
		{
			get; 
		}

		/// <summary>
		/// The name of this page size as a string.
		/// </summary>
		/// <value>
		/// The name of this page size as a string.
		/// 
		/// </value>
		string Name 
		{
			get; 
		}
	}
}
