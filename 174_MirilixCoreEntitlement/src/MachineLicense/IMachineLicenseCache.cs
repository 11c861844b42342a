/*
 * Contract for saving, clearing, checking and reading a cached machine license, each reporting
 * success as a bool.
 */
namespace Mirilix.Core.Entitlement.MachineLicense
{
	public interface IMachineLicenseCache
	{
		bool TrySaveLicense(string filePath);
		bool TryClearLicense();
		bool TryGetLicense(out MachineLicense machineLicense);
		bool HasLicense();
	}
}
