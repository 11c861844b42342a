namespace SelviDex.Batch
{
	/// <summary>
	/// The values are explicit, from 0 to 4. Keep them unchanged when adding members.
	/// </summary>
	public enum BatchBookmarksTypeEnu
	{
		/// <summary>
		/// DrawingAndLayout
		/// </summary>
		DrawingAndLayout       = 0,

		/// <summary>
		/// Drawing
		/// </summary>
		Drawing                = 1,

		/// <summary>
		/// Layout
		/// </summary>
		Layout                 = 2,

        /// <summary>
        /// DrawingDashLayout
        /// </summary>
        DrawingDashLayout = 3,

        /// <summary>
        /// Dynamic
        /// </summary>
        Dynamic = 4
    }
}
