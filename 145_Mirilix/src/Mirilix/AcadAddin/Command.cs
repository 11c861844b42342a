namespace Mirilix.AcadAddin
{
	/// <summary>
	/// Numbering starts at 1, so a default Command matches no member.
	/// </summary>
	public enum Command
	{
		/// <summary>
		/// Generate a Pdf3D
		/// </summary>
		Pdf3D = 1,
		/// <summary>
		/// Generate a U3d
		/// </summary>
		U3D = 2,
		/// <summary>
		/// Copy to the clipboard
		/// </summary>
		Clipboard = 3,
		/// <summary>
		/// Generate a Pdf
		/// </summary>
		Pdf = 4
	}
}
