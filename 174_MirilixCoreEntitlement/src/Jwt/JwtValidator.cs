using System;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace Mirilix.Core.Entitlement.Jwt
{
	/// <summary>
	/// Checks the signature alone. Issuer, audience and lifetime are skipped, so date checks fall
	/// to the caller.
	/// </summary>
	internal class JwtValidator
	{
		public static bool ValidateJwt(string jwt, string publicKey)
		{
			if (string.IsNullOrEmpty(jwt))
			{
				// Empty inputs throw before the try, so they are not turned into false.
				throw new ArgumentOutOfRangeException("jwt is Null or Empty.");
			}

			if (string.IsNullOrEmpty(publicKey))
			{
				throw new ArgumentOutOfRangeException("publicKey is Null or Empty.");
			}

			try
			{
				// publicKey holds a whole JSON Web Key Set. A malformed set throws inside the try
				// and yields false.
				var jsonWebKey = new JsonWebKeySet(publicKey);

				var tokenValidationParameters = new TokenValidationParameters
				{
					TryAllIssuerSigningKeys = true, //Need this for signing key rotation - may need to remove.  
					IssuerSigningKeys = jsonWebKey.GetSigningKeys(), //Need this if signing key rotation is enabled when generating license jwt. May need to remove
					ValidateAudience = false,
					ValidateIssuer = false,
					RequireSignedTokens = true,
					ValidateLifetime = false
				};

				var jwtHandler = new JsonWebTokenHandler();

				var result = jwtHandler.ValidateTokenAsync(jwt, tokenValidationParameters);

				// Waits for the task. A bad signature shows up as IsValid false rather than as an
				// exception.
				return result.Result.IsValid;
			}
			catch
			{
				return false;
			}
		}
	}
}
