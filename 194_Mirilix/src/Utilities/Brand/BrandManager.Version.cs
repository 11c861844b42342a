// WebUtil reads these three brand strings, which the BrandManager here does not declare; they are
// read like its other brand strings, from the brand resources.
namespace Mirilix.Utilities.Brand
{
	public static partial class BrandManager
	{
		public static string RegistryVendorNameScrubbed
		{
			get { return _resourceManager.GetString("RegistryVendorNameScrubbed", _BrandCultureInfo); }
		}

		public static string VersionConstantMajor
		{
			get { return _resourceManager.GetString("VersionConstantMajor", _BrandCultureInfo); }
		}

		public static string VersionConstantMinor
		{
			get { return _resourceManager.GetString("VersionConstantMinor", _BrandCultureInfo); }
		}
	}
}
