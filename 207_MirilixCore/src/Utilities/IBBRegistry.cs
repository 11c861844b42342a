/*
 * Reads and writes registry values, with a default value returned by the read methods.
 */
namespace Mirilix.Core.Utilities
{
	public interface IBBRegistry
	{
		object GetValue(string keyName, string valueName, object defaultValue);
		/// <summary>
		/// The 64 variants take a BBRegistryHive and a subkey name instead of a full key name.
		/// </summary>
		object GetValue64(BBRegistryHive hive, string subKeyName, string valueName, object defaultValue);
		void SetValue(string keyName, string valueName, object value);
		/// <summary>
		/// This overload adds an explicit BBRegistryValueKind.
		/// </summary>
		void SetValue(string keyName, string valueName, object value, BBRegistryValueKind valueKind);
		void SetValue64(BBRegistryHive hive, string subKeyName, string valueName, object value, BBRegistryValueKind valueKind);
	}
}
