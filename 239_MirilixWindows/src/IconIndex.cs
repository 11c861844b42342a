namespace Mirilix.Windows
{
	#region Struct IconIndex
	/// <summary>
	/// Icon positions in the tree's image lists. An unset field defaults to 0, which is the first
	/// image.
	/// </summary>
	public struct IconIndex
	{
		/// <summary>
		/// The index of the icon in the small imagelist.
		/// </summary>
		public int SmallIcon;
		/// <summary>
		/// The index of the selected icon in the small imagelist.
		/// </summary>
		public int OpenSmallIcon;
		/// <summary>
		/// The index of the icon in the large imagelist.
		/// </summary>
		public int LargeIcon;
	}
	#endregion
}
