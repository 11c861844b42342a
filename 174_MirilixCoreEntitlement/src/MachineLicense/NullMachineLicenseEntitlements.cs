/*
 * Implements IMachineLicenseEntitlements when no machine license applies: no license, cache or
 * preferences, an empty hardware id, no valid license and every feature reported disabled.
 */
using System;
using Mirilix.Windows.Dialogs.MachineLicense;

namespace Mirilix.Core.Entitlement.MachineLicense
{
	public class NullMachineLicenseEntitlements : IMachineLicenseEntitlements
	{

		public bool HasValidLicense => false;
		public MachineLicense MachineLicense => null;
		public MachineLicenseCache MachineLicenseCache => null;
		public string HardwareId => string.Empty;
		public MachineLicensePreferences Preferences => null;
		public bool IsFeatureEnabled(string key)
		{
			return false;
		}
		public TimeSpan TimeRemaining(MachineLicense license)
		{
			// Zero whatever the argument, so a null license is accepted here.
			return new TimeSpan();
		}

	}
}
