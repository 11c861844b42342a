/*
 * Keeps one signed machine-license file per hardware id in the common application-data folder and
 * answers whether it exists and whether it is currently valid. Reads go through
 * MachineLicenseJwtReader, which checks the signature against the embedded key set and parses the
 * payload into licenses keyed by hardware id; the cache then picks its own id's entry. Saving and
 * clearing copy or delete the file and raise LicenseCacheChanged. Nothing is kept in memory, so
 * every query reads the file again.
 */
using System;
using System.IO;
using Mirilix.Core.Entitlement.MachineLicense;

namespace Mirilix.Core.Entitlement.MachineLicense
{
	public class MachineLicenseCache : IMachineLicenseCache
	{
		/// <summary>
		/// JWK set of RSA public keys handed to MachineLicenseJwtReader; a cached license is
		/// accepted only if its signature verifies against one of these keys.
		/// </summary>
		private const string MACHINE_LICENSE_PUBLIC_KEY_TOKEN = @"
                { 
                    ""keys"":[ 
                    {
                        ""kty"": ""RSA"",
                        ""e"": ""AQAB"",
                        ""kid"": ""DmfP7Si4yWNxE420MCjVwQ=="",
                        ""n"": ""ztO9n0YZCqZhR0-PUXskE_9zBUJSmtqO0m4fVC72pKhPYALZ2C9hiBuL-JvIoGV57c3FXMOLsG8COxpC-MOtU2wSYXMuvktb8DXjtoeyOlWbE1qrdkowmHAHDtw85XJTy4wJVkESz50J-Z2DzlSsyB9X0MP7Z7tU5DmAEdsFh3kGSi-cZStCuIYKc5z8ai5KttK8OO3yLOxZaUbMiFxXy26MzFgRxR1xZEV5hJPkPhCGeOD1pBZqarT_F0-lNWJAHgWkF4TSh3qkxuJqJkLZoQv5KC4VwtG009hG8i_dfDIwD2in881_KXCs8bcHLrIkeaIfxEs5F8nrXt0dL1mSuQ""
                    },
                    {
                        ""kty"": ""RSA"",
                        ""e"": ""AQAB"",
                        ""kid"": ""DmfP7Si4yWNxE420MCjVwQ=="",
                        ""n"": ""p8etuvC_aWzWJi2_CZXvMOrxfqCJNW8QgPjk5MsjxMHimXtvObo8VW5_SUAakCqmhxP8Fk9_eLvic6Cw9pxhS5Y-aQgOqTnnT6g6agly7UjR4RE_d8_4tgv4gdixtfAlMXtbHI0_QY5PktBrDowJYNNbsJgsKIKzPA1q_sJZc32sEOyKesqVupJ5BVk8662WKPnU2YDMo4sZZOdKuNKoOCbzMXJFvMWQmotwshPRRcmdPMU4msR2qYwVYf6OUzWZXheKxzFR2lyXh4xTxvLnrqkctygkyBT92iv1fNnLl909Gh7N24aqb_FCZbUDs5S-UP1HIKs4u6pXmOfRKad2SQ""
                    },
                    {
                        ""kty"": ""RSA"",
                        ""e"": ""AQAB"",
                        ""kid"": ""DmfP7Si4yWNxE420MCjVwQ=="",
                        ""n"": ""qR7S-BgiCVXyzO1CwyWtMQgnGQfi6oMQZXf5VC6Tp5TTE-vpo2Mp74yn5usjtUhOe5LRnopLCbldwswF9UYAzi3hZ4B-fRL95lvHlnlly0wnQEpQtNBGKGHn56ve3XeqmPVrcz6G_axSI1zmNIH4ZeNLLqqgntfoV3VkLODYb4mNONbueeAzmWo0kBk3YlUcbjZLVrX72bQz2l-4Xl8vc29mnNY6PLoh0InVnjLRZ7AdxS6ip6x6-MjH7kbMDeJNAsnyok56FSQBWb1WOeFzZhMATn-XSapzZEt9d_FGCNtB1zD5TDOnP0AGcKR4PgjXpsgNLeXVwS9CGIEKR_tMNQ""
                    },
                    {
                        ""kty"": ""RSA"",
                        ""e"": ""AQAB"",
                        ""kid"": ""DmfP7Si4yWNxE420MCjVwQ=="",
                        ""n"": ""u0Ctosrx5QPjgz1IMhnVR6UZUTyPhhbdF7tvLaKIUSzkuvjaqKf7dvWX1jmlHxszpt-luzY1dMDPmQJdRlq_fME3Fk6xYeD4DjYNSgOxVHPLteKIn-T9T9m08DQut5_dRrghCpCL3JCGAXI136k99bDW7EnphNzqah5i9KADrFl9UWUymVCs5zwaAxBMHOM0gXAqWqb0taj8YnvJK5uUMbm6pZH5Q1hW5T1hH4lWOjSQP2ZCfZ4bZT-pBR-wrCQy8lKhjOyZaINrpIgaKmJ2sy60y5dT4ewBUkTe5EGqdkA-PY5bDYbh25Dz0-hAPcQNhl9lnoFJEdmKp9dWYF8VeQ""
                    }]
                }";

		private readonly string _hardwareId;
		/// <summary>
		/// Recomputed on each access from the common application-data folder, a fixed subfolder and
		/// the hardware id plus .dat, using Windows backslash separators.
		/// </summary>
		private string CachedLicenseFilePath =>
			Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
			$"\\Mirilix Software\\Mirilix Revu\\{_hardwareId}.dat";

		public MachineLicenseCache(string hardwareId)
		{
			_hardwareId = hardwareId;
		}

		/// <summary>
		/// Raised synchronously after a delete or copy; a handler that throws is caught with the
		/// file operation and turns the result into false.
		/// </summary>
		public event EventHandler LicenseCacheChanged;


		#region IMachineLicenseCache

		public bool HasLicense()
		{
			return File.Exists(CachedLicenseFilePath);
		}

		/// <summary>
		/// Valid means the file yields a signature-checked license for this hardware id whose
		/// IsValid is exactly the case-sensitive string "true" and whose window contains the
		/// current time.
		/// </summary>
		public bool LicenseIsValid()
		{
			if (!TryGetLicense(out var license))
				return false;		

			if (license.IsValid != "true")
				return false;

			var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			// Inclusive window in Unix seconds: with start 1000 and end 2000, now 2000 passes and
			// 2001 fails.
			if (license.LicenseStartTime > now || license.LicenseEndTime < now)
				return false;

			if (license.HardwareId != _hardwareId)
				return false;

			return true;
		}

		public bool TryGetLicense(out MachineLicense license)
		{
			if (!HasLicense())
			{
				license = null;
				return false;
			}

			var jwt = File.ReadAllText(CachedLicenseFilePath);

			var reader = new MachineLicenseJwtReader
			{
				JasonWebKey = MACHINE_LICENSE_PUBLIC_KEY_TOKEN
			};

			reader.TryReadingLicenses(jwt, out var licenses, out var errors);

			// The reader's result and errors are not inspected; its dictionary starts empty, so an
			// empty file, an unparseable token or a bad signature leaves no entry and this returns
			// false.
			return licenses.TryGetValue(_hardwareId, out license);
		}

		public bool TryClearLicense()
		{
			try
			{
				// File.Delete does not throw for a missing file, so clearing an absent license
				// still returns true and raises the event.
				File.Delete(CachedLicenseFilePath);
				OnLicenseCacheChanged();

				return true;
			}
			catch
			{
				return false;
			}
		}

		public bool TrySaveLicense(string filePath)
		{
			try
			{
				// Overwrites any existing cache file without checking the source content; a
				// missing source or target folder makes this return false.
				File.Copy(filePath, CachedLicenseFilePath, true);
				OnLicenseCacheChanged();

				return true;
			}
			catch
			{
				return false;
			}
		}

		private void OnLicenseCacheChanged()
		{
			LicenseCacheChanged?.Invoke(this, EventArgs.Empty);
		}
		#endregion
	}
}
