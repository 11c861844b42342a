namespace Mirilix.Core.Utilities
{
	/// <summary>
	/// 5, 6 and 8 to 10 are not defined; the gaps follow RegistryValueKind.
	/// </summary>
	public enum BBRegistryValueKind
	{
		// These values must match those from Microsoft.Win32.RegistryValueKind
		None = -1,
		Unknown = 0,
		String = 1,
		ExpandString = 2,
		Binary = 3,
		DWord = 4,
		MultiString = 7,
		QWord = 11,
	}
}
