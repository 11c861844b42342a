/*
 * Stores license data in the Windows registry under LocalMachine through the injected registry
 * wrapper. The serial number and edition go in as strings under a Licenses key named by product
 * year, the license blob as binary under a key built from major version and short name, and
 * computer-id values under a fixed key. A separate flag marks prior authorization by the mere
 * existence of a subkey in HKEY_CLASSES_ROOT, which is reached directly through Microsoft.Win32
 * rather than through the wrapper.
 */
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities;
using IBBRegistry = Mirilix.Core.Utilities.IBBRegistry;
using Microsoft.Win32;


namespace Mirilix.Core.Registration.Dependencies
{
  internal class WinDataLicenseSerializer : IDataLicenseSerializer
  {
    internal readonly string KEY_SERIALNUM = "Registered";
    internal const string KEY_EDITION = "Edition";
    private readonly string REG_KEY_PREVIOUSLY_AUTHORIZED = "{0F1E53DF-B800-42F7-A11F-6E1FBF8D2E41}";

    private const string _pathPrefixSOLDARIX = @"Software\SOLDARIX";
    private readonly string _pathRegistryLicenses = @"Software\Mirilix Software\{0}\Licenses";
    private string _productYear;
    private readonly IBBRegistry _registry;

    private void WriteRegistryDataBytes(string regPath, string valueName, byte[] data)
    {
      _registry.SetValue64(BBRegistryHive.LocalMachine, regPath, valueName, data, BBRegistryValueKind.Binary);
    }

    private T ReadRegistryData<T>(string regPath, string valueName)
    {
      // The default passed is null, so the cast yields null when nothing is returned; a stored
      // value of another type makes the cast throw InvalidCastException.
      return (T)_registry.GetValue64(BBRegistryHive.LocalMachine, regPath, valueName, null);
    }

    private void WriteRegistryDataString(string regPath, string valueName, string data)
    {
      _registry.SetValue64(BBRegistryHive.LocalMachine, regPath, valueName, data, BBRegistryValueKind.String);
    }

    private string regValueName = "Register.Key";


    /// <summary>
    /// Example: a major version of 3 and the short name "Abc" give SOFTWARE\SOLDARIX\V3\AbcKey.
    /// </summary>
    private string _licenseRegistryPathFmt = @"SOFTWARE\SOLDARIX\V{0}\{1}Key";
    private string _licenseRegistryPath = "";

    public WinDataLicenseSerializer(string productShortName, string productYear, int majorVersion, IBBRegistry registry)
    {
      _productYear = productYear;
      _licenseRegistryPath = string.Format(_licenseRegistryPathFmt, majorVersion, productShortName);
      _registry = registry;
    }

    public void SaveSerialNumber(string pSN, string productEdition)
    {
      // The product year given to the constructor fills the placeholder in the Licenses path.
      string regPath = string.Format(_pathRegistryLicenses, _productYear);
      WriteRegistryDataString(regPath, KEY_SERIALNUM, pSN);
      WriteRegistryDataString(regPath, KEY_EDITION, productEdition);
    }

    public void SaveToRegistry(byte[] bytes, out  bool pCreateNewValue)
    {
      // The read happens before the write, so the result reflects the state before this call.
      byte[] oldValue = ReadRegistryData<byte[]>(_licenseRegistryPath, regValueName);

      WriteRegistryDataBytes(_licenseRegistryPath, regValueName, bytes);

      // True when no license blob existed before, which tells the caller that this save created
      // the value.
      pCreateNewValue = oldValue == null;
    }

    /// <returns>The bytes read from the registry</returns>
    public byte[] ReadFromRegistry()
    {
      return ReadRegistryData<byte[]>(_licenseRegistryPath, regValueName);
    }

    public byte[] GetComputerId(string pKey)
    {
      return ReadRegistryData<byte[]>(_pathPrefixSOLDARIX, pKey);
    }

    public void SetComputerId(string pKey, byte[] bytes)
    {
      WriteRegistryDataBytes(_pathPrefixSOLDARIX, pKey, bytes);
    }

    public bool ReadPreviouslyAuthorized()
    {
      using (RegistryKey rootKey = Registry.ClassesRoot)
      {
        using (RegistryKey key = rootKey.OpenSubKey(REG_KEY_PREVIOUSLY_AUTHORIZED, false))
        {
          // Only the key's presence counts; no values under it are read.
          return key != null;
        }
      }
    }

    public void SavePreviouslyAuthorized()
    {
      using (RegistryKey rootKey = Registry.ClassesRoot)
      {
        // Creating the key is the whole effect; the empty block only closes it.
        using (RegistryKey key = rootKey.CreateSubKey(REG_KEY_PREVIOUSLY_AUTHORIZED))
        {
        }
      }
    }
  }
}
