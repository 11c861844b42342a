/*
 * Exposes the offline machine license for one hardware id through a MachineLicenseCache it
 * creates, plus preferences, feature checks and time remaining; the license is re-read from disk
 * on each query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Windows.Dialogs.MachineLicense;

namespace Mirilix.Core.Entitlement.MachineLicense
{
	public class MachineLicenseEntitlements : IMachineLicenseEntitlements
	{
		// Enabled is the default and does not need a value.  Only track features that are disabled.
		private static readonly IReadOnlyCollection<string> DisabledFeatures = new List<string>();

		private readonly MachineLicenseCache _machineLicenseCache;
		public MachineLicenseCache MachineLicenseCache => _machineLicenseCache;

		public string HardwareId { get; private set; }
		public MachineLicensePreferences Preferences { get; private set; }


		public MachineLicenseEntitlements(
			string hardwareId,
			MachineLicensePreferences machineLicensePreferences)
		{
			HardwareId = hardwareId;
			Preferences = machineLicensePreferences;

			_machineLicenseCache = new MachineLicenseCache(hardwareId);
		}
		/// <summary>
		/// HasLicense short-circuits the missing-file case before LicenseIsValid reads and verifies
		/// the file.
		/// </summary>
		public bool HasValidLicense => _machineLicenseCache.HasLicense() && _machineLicenseCache.LicenseIsValid();

		public MachineLicense MachineLicense
		{
			get
			{
				return _machineLicenseCache.TryGetLicense(out var license) ? license : null;
			}
		}

		/// <summary>
		/// DisabledFeatures is empty, so every key, null included, is reported enabled.
		/// </summary>
		public bool IsFeatureEnabled(string key)
		{
			return !DisabledFeatures.Contains(key);
		}

		/// <summary>
		/// Negative once the license has ended; an end time one hour ahead gives about one hour.
		/// The license must not be null.
		/// </summary>
		public TimeSpan TimeRemaining(MachineLicense license)
		{
			var now = DateTimeOffset.UtcNow;

			var endDate = DateTimeOffset.FromUnixTimeSeconds(license.LicenseEndTime);

			return endDate - now;
		}
	}
}
