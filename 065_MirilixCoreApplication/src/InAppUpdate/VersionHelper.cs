using System;
using System.Linq;
using Mirilix.Core.Utilities.Brand;
using Mirilix.Core.Utilities;

namespace Mirilix.Core.Application.InAppUpdate {
	public class VersionHelper {
		private readonly IBrandManager _brand;

		public string BrandVerision { get; }

		public VersionHelper(IBrandManager brand) {
			_brand = brand ?? throw new ArgumentNullException(nameof(brand));

			BrandVerision = GetVersion(_brand);
		}

		/// <summary>
		/// Returns true if the provided version is newer than the current version
		/// </summary>
		/// <param name="version">The version to check against the current version</param>
		/// <param name="ignoreSkippedVersion">If true the skipped version is ignored</param>
		/// <returns>True if the provided <paramref name="version"/> is new</returns>
		public bool IsNewVersion(string version, bool ignoreSkippedVersion = false) {
			if (string.IsNullOrEmpty(version)) {
				return false;
			}
			var skippedVersionToCheck = ignoreSkippedVersion ? string.Empty : GenericRegistryValues.InAppUpdateVersionToSkip;
			if (!string.IsNullOrEmpty(skippedVersionToCheck)) {
				//if the update is on the skipped version then it is not new
				if (version == skippedVersionToCheck) {
					return false;
				}
				//If it isn't on the skipped version verify that the skipped version is less than the new version
				if (!IsNewVersion(skippedVersionToCheck, version)) {
					return false;
				}
			}

			return IsNewVersion(GetCurrentVersion(), version);
		}

		/// <summary>
		/// Checks the provided version is newer than <paramref name="oldVersion"/>
		/// </summary>
		/// <param name="oldVersion"></param>
		/// <param name="newVersion"></param>
		/// <returns>True if <paramref name="newVersion"/> is newer than <paramref name="oldVersion"/></returns>
		public static bool IsNewVersion(string oldVersion, string newVersion) {
			return IsNewVersion(oldVersion.Split('.').Select(int.Parse).ToArray(), newVersion.Split('.').Select(int.Parse).ToArray());
		}

		private static bool IsNewVersion(int[] oldVersion, int[] newVersion) {
			if (newVersion[0] > oldVersion[0]) {
				return true;
			}
			if (oldVersion[0] > newVersion[0]) {
				return false;
			}
			if (newVersion[1] > oldVersion[1]) {
				return true;
			}
			if (oldVersion[1] > newVersion[1]) {
				return false;
			}
			if (newVersion[2] > oldVersion[2]) {
				return true;
			}
			return false;
		}

		public string GetCurrentVersion() {
			//Intended to be used for developers when they want to test doing a version change that shifts from LTS to continuous or vice-verse
			var overrideVersionCheck = GenericRegistryValues.InAppUpdateOverride;
			
			return !string.IsNullOrEmpty(overrideVersionCheck) ? overrideVersionCheck : BrandVerision;
		}

		public static string GetVersion(IBrandManager brand) {
			return $"{brand.MajorVersion}.{brand.MinorVersion}.{brand.PatchNumber}";
		}
	}
}
