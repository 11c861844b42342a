namespace Mirilix.Core.Utilities
{
	/// <summary>
	/// The values are hexadecimal 0x80000000 through 0x80000006 read as signed int; ClassesRoot is
	/// int.MinValue.
	/// </summary>
	public enum BBRegistryHive
	{
		// These values must match those from Microsoft.Win32.RegistryHive
		ClassesRoot = -2147483648,
		CurrentUser = -2147483647,
		LocalMachine = -2147483646,
		Users = -2147483645,
		PerformanceData = -2147483644,
		CurrentConfig = -2147483643,
		DynData = -2147483642,
	}
}
