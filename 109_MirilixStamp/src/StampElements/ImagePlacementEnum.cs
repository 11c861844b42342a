namespace Mirilix.Stamp.StampElements
{
	/// <summary>
	/// Represents how an image is placed on the stamp
	/// </summary>
	public enum ImagePlacementEnum
	{
		/// <summary>
		/// Explicit values 200 to 202, distinct from UnitsEnum's 100 to 102.
		/// </summary>
		Custom = 200,
		Image = 201,
		Stamp = 202
	}
}
