/*
 * Puts Windows registry access behind an interface. Hive roots come back as IBBRegistryKey
 * wrappers, and GetValue/SetValue take a full key name and value name, like
 * Microsoft.Win32.Registry's static methods.
 */
using Microsoft.Win32;

#pragma warning disable CS1591
namespace SelviDex
{
	public interface IBBRegistry
	{
		IBBRegistryKey ClassesRoot { get; }

		IBBRegistryKey CurrentConfig { get; }

		IBBRegistryKey CurrentUser { get; }

		IBBRegistryKey LocalMachine { get; }

		IBBRegistryKey PerformanceData { get; }

		IBBRegistryKey Users { get; }

		object GetValue(string keyName, string valueName, object defaultValue);

		void SetValue(string keyName, string valueName, object value);

		void SetValue(string keyName, string valueName, object value, RegistryValueKind valueKind);
	}
#pragma warning restore CS1591
}
