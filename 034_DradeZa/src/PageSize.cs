namespace DradeZa
{
	/// <summary>
	/// A page's orientation as the office documents' post-processing reads it (0 portrait).
	/// </summary>
	public enum PageSize
	{
		pvPORTRAIT = 0,
		pvLANDSCAPE = 1
	}
}
