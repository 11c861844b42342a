/*
 * Contract for offline machine-license state: the current license and its cache, preferences, the
 * hardware id, validity, per-feature checks and the time left until a license ends.
 */
using System;
using Mirilix.Windows.Dialogs.MachineLicense;

namespace Mirilix.Core.Entitlement.MachineLicense
{
	public interface IMachineLicenseEntitlements
	{
		MachineLicense MachineLicense { get; }
		MachineLicenseCache MachineLicenseCache { get; }
		MachineLicensePreferences Preferences { get; }
		string HardwareId { get; }
		bool HasValidLicense { get; }
		bool IsFeatureEnabled(string key);
		TimeSpan TimeRemaining(MachineLicense license);
	}
}
