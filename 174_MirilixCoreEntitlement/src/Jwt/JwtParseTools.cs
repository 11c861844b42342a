using System;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;

namespace Mirilix.Core.Entitlement.Jwt
{
	public class JwtParseTools
	{
		/// <summary>
		/// Splits the Jwt into its parts. <br />
		/// A Jwt, or Json Web Token is made up of 2 or 3 base64 encoded sections: <br />
		/// <code>'Header.Payload.Signature' or 'Header.Payload'</code>
		/// </summary>
		public static void SplitJwt(string jwt, out string header, out string body, out string signature)
		{
			// Null and empty input both throw ArgumentNullException.
			if (string.IsNullOrEmpty(jwt))
			{
				throw new ArgumentNullException(nameof(jwt));
			}

			string[] jwtParts = jwt.Split('.');

			// Empty segments still count. "a.b.c" and "a..c" pass, while "a.b.c.d" and "abc"
			// throw.
			if (jwtParts.Length != 3 && jwtParts.Length != 2)
			{
				throw new ArgumentException($"JWT must have 2 or 3 parts separated by '.', has {jwtParts.Length}");
			}

			//If length is only 2 then we don't have a signature.
			header = jwtParts[0];
			body = jwtParts[1];
			// An unsigned token yields an empty signature, never null.
			signature = jwtParts.Length == 3 ? jwtParts[2] : string.Empty;
		}

		/// <summary>
		/// Takes in a Base64 URL Encoded Json string
		/// Generic on class type, class needs to match the structure of the Json. 
		/// </summary>
		public static bool TryDeserializeJwtSection<T>(string payload, out T obj)
		{
			try
			{
				// Decoding or JSON failure returns false with obj set to default. A section that
				// decodes to JSON null returns true with a null obj.
				string plainText = Base64UrlEncoder.Decode(payload);

				obj = JsonConvert.DeserializeObject<T>(plainText);
				return true;
			}
			catch (Exception e)
			{
				obj = default(T);
				return false;
			}
		}
	}
}
