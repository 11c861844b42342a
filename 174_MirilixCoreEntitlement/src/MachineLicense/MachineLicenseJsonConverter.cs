/*
 * Each license entry in the payload is itself a JWT string, and the converter turns it into a
 * string-typed model by reading its claims; MachineLicenseJwtReader later parses the time fields
 * into numbers.
 */
using System;
using Microsoft.IdentityModel.JsonWebTokens;
using Newtonsoft.Json;

namespace Mirilix.Core.Entitlement.MachineLicense
{
	/// <summary>
	/// The attribute makes Newtonsoft use this converter wherever the model is deserialized, such
	/// as the dictionary values of MachineLicensesJsonModel.
	/// </summary>
	[JsonConverter(typeof(MachineLicenseJwtJsonConverter))]
	public class MachineLicenseJsonModel
	{
		public string HardwareId { get; set; }
		public string IsValid { get; set; }
		public string LicenseStartTime { get; set; }
		public string LicenseEndTime { get; set; }
		public string Feature { get; set; }
		public string IssuedAt { get; set; }
	}

	//Translating JWT token into model that can be used to create a License Domain Object
	public class MachineLicenseJwtJsonConverter : JsonConverter<MachineLicenseJsonModel>
	{
		public override MachineLicenseJsonModel ReadJson(JsonReader reader, Type objectType, MachineLicenseJsonModel existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			var jwtHandler = new JsonWebTokenHandler();
			var jwt = jwtHandler.ReadJsonWebToken(reader.Value.ToString());

			// Claims hw, valid, ibb, exp, feature and iat fill HardwareId, IsValid,
			// LicenseStartTime, LicenseEndTime, Feature and IssuedAt.
			var model = new MachineLicenseJsonModel
			{
				HardwareId = jwt.GetPayloadValue<string>("hw"),
				IsValid = jwt.GetPayloadValue<string>("valid"),
				LicenseStartTime = jwt.GetPayloadValue<string>("ibb"),
				LicenseEndTime = jwt.GetPayloadValue<string>("exp"),
				Feature = jwt.GetPayloadValue<string>("feature"),
				IssuedAt = jwt.GetPayloadValue<string>("iat")
			};

			return model;
		}

		public override void WriteJson(JsonWriter writer, MachineLicenseJsonModel value, JsonSerializer serializer)
		{
			// Read-only: serializing the model throws.
			throw new NotSupportedException();
		}
	}
}
