using System;
using System.Collections.Generic;
using Mirilix.Core.Entitlement.Jwt;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;

namespace Mirilix.Core.Entitlement.MachineLicense
{
	/// <summary>
	/// Each failed read adds at most one of these.
	/// </summary>
	public enum MachineLicenseError
	{
		UnknownError,
		EmptyLicenseStringError,
		JwtParsingError,
		InvalidSignatureError,
		InvalidPayload
	}

	/// <summary>
	/// Turns a signed licence token into licences keyed by hardware id. JasonWebKey must hold a key
	/// set before reading, or the signature step throws and surfaces as UnknownError.
	/// </summary>
	public class MachineLicenseJwtReader
	{
		public string JasonWebKey { get; set; } = string.Empty;

		/// <summary>
		/// Outputs a list of Errors instead of throwing and exception if something went wrong.
		/// </summary>
		public bool TryReadingLicense(string hardwareId, string jwt, out MachineLicense machineLicense, out List<MachineLicenseError> errors)
		{
			machineLicense = null;

			if (!TryReadingLicenses(jwt, out var licenses, out errors))
				return false;
			
			// Returns false with no error added when the token is good but has no entry for this
			// id.
			if (!licenses.TryGetValue(hardwareId, out machineLicense))
				return false;

			return true;
		}

		/// <summary>
		/// Outputs a list of Errors instead of throwing and exception if something went wrong.
		/// </summary>
		public bool TryReadingLicenses(string jwt, out Dictionary<string, MachineLicense> machineLicenses, out List<MachineLicenseError> errors)
		{
			// Both outputs are always non-null, so callers can look up or count without a null
			// check.
			errors = new List<MachineLicenseError>();
			machineLicenses = new Dictionary<string, MachineLicense>();

			try
			{
				if (string.IsNullOrEmpty(jwt))
				{
					errors.Add(MachineLicenseError.EmptyLicenseStringError);
					return false;
				}

				// Parsing runs before the signature check, so a malformed token reports
				// JwtParsingError rather than InvalidSignatureError.
				if (!TryParsingJwt(jwt, out var header, out var payload))
				{
					errors.Add(MachineLicenseError.JwtParsingError);
					return false;
				}

				if (!ValidateSignature(jwt))
				{
					errors.Add(MachineLicenseError.InvalidSignatureError);
					return false;					
				}

				// The payload is only turned into licences after the signature check has passed.
				if (!TryParsePayload(payload, out machineLicenses))
				{
					errors.Add(MachineLicenseError.InvalidPayload);
					return false;
				}

				return true;
			}
			catch
			{
				// Any exception, including a missing key set, ends up as this single error.
				errors.Add(MachineLicenseError.UnknownError);
				return false;
			}
		}

		/// <summary>
		/// Parses the jwt into 2 parts header and payload, returns whether successful.
		/// </summary>
		private bool TryParsingJwt(string jwt, out string header, out string payload )
		{
			header = string.Empty;
			payload = string.Empty;

			try
			{
				// The cast throws if another token type comes back. The catch turns any failure
				// into false.
				var token = (JsonWebToken)new JsonWebTokenHandler().ReadToken(jwt);

				header = Base64UrlEncoder.Decode(token.EncodedHeader);

				payload = Base64UrlEncoder.Decode(token.EncodedPayload);

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Returns whether the jwt has a valid signature.
		/// </summary>
		private bool ValidateSignature(string jwt)
		{
			if (string.IsNullOrEmpty(JasonWebKey))
				throw new InvalidOperationException($"{nameof(JasonWebKey)} is Null or Empty.  Value must be set before calling {nameof(ValidateSignature)}");

			return JwtValidator.ValidateJwt(jwt, JasonWebKey);
		}

		/// <summary>
		/// Converts the payload section of the token into a Dictionary of License Objects.
		/// The Key is the HardwareID.
		/// </summary>
		private bool TryParsePayload(string payload, out Dictionary<string, MachineLicense> licenses)
		{
			licenses = new Dictionary<string, MachineLicense>();

			try
			{
				// JsonRequired makes a payload without "licenses" throw and fail, instead of
				// yielding zero licences.
				var machineLicenseModel = JsonConvert.DeserializeObject<MachineLicensesJsonModel>(payload);

				foreach (var licenseObject in machineLicenseModel.Licenses)
				{
					var machineLicense = new MachineLicense
					{
						PackageName = PackageNameFromFeatureString(licenseObject.Value.Feature),
						HardwareId = licenseObject.Key,
						IsValid = licenseObject.Value.IsValid,
						LicenseStartTime = Int64.Parse(licenseObject.Value.LicenseStartTime),
						LicenseEndTime = Int64.Parse(licenseObject.Value.LicenseEndTime),
						Feature = licenseObject.Value.Feature,
						IssuedAt = Int64.Parse(licenseObject.Value.IssuedAt)
					};

					// The hardware id comes from the outer dictionary key, not from the entry's hw
					// claim.
					licenses.Add(licenseObject.Key, machineLicense);
				}

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Maps the feature of a license to a display name for its package.
		/// </summary>
		private string PackageNameFromFeatureString(string feature)
		{
			// Any other feature, including null, displays as "Unknown".
			if (feature == "CompleteOffline")
				return "Complete Offline";

			return "Unknown";
		}
	}

	/// <summary>
	/// Payload shape: {"licenses": {hardwareId: token string, ...}}.
	/// </summary>
	public class MachineLicensesJsonModel
	{
		[JsonProperty("licenses")]
		[JsonRequired]
		public Dictionary<string, MachineLicenseJsonModel> Licenses { get; set; }
	}
}
