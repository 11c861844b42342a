/*
 * Maps each signature validation state to an icon bitmap from the application resources. There are
 * two sets, a 32x32 large set and a smaller set, and each has its own static dictionary cache.
 * Caches fill lazily on first lookup and are never cleared, so repeated calls for one state return
 * the same Bitmap instance. A state with no case in the switch yields null, and that null is
 * cached as well.
 */
using Mirilix.Framework;
using Mirilix.Properties;
using DradeZa.Forms.Signature;
using System.Collections.Generic;
using System.Drawing;

namespace Mirilix.Framework.Support.Signatures
{
	public static class SignatureImages
	{
		/// <summary>
		/// Holds the result for each state once it has been looked up, including null results.
		/// </summary>
		private static Dictionary<DigitalSignature.ValidationEnum, Bitmap> largeImages;

		private static Dictionary<DigitalSignature.ValidationEnum, Bitmap> smallImages;

		static SignatureImages()
		{
			SignatureImages.largeImages = new Dictionary<DigitalSignature.ValidationEnum, Bitmap>();
			SignatureImages.smallImages = new Dictionary<DigitalSignature.ValidationEnum, Bitmap>();
		}

		/// <summary>
		/// Returns the cached bitmap when present; otherwise it picks a resource by state, stores
		/// it, and returns it.
		/// </summary>
		public static Bitmap GetValidationImage(DigitalSignature.ValidationEnum pValidation)
		{
			// Stays null for any state that has no case below.
			Bitmap result = null;
			if (SignatureImages.largeImages.TryGetValue(pValidation, out result))
			{
				return result;
			}
			DigitalSignature.ValidationEnum validationEnum = pValidation;
			switch (validationEnum)
			{
			case DigitalSignature.ValidationEnum.ValidSignature:
				result = Resources.digsig_valid_32x32;
				break;
			case DigitalSignature.ValidationEnum.ValidCertification:
				result = Resources.digsig_certified_valid_32x32;
				break;
			case DigitalSignature.ValidationEnum.ValidWithChanges:
				result = Resources.digsig_valid_changedview_32x32;
				break;
			case DigitalSignature.ValidationEnum.IdentityUnknown:
				result = Resources.digsig_unknown3_32x32;
				break;
			case DigitalSignature.ValidationEnum.NotVerifiable:
				result = Resources.digsig_unknown2_32x32;
				break;
			case DigitalSignature.ValidationEnum.NotYetVerified:
				result = Resources.digsig_unknown1_32x32;
				break;
			// All invalid states share one icon. IdentiityUnknownWithChanges uses the same icon as
			// IdentityUnknown.
			case DigitalSignature.ValidationEnum.InvalidSignatureAltered:
				result = Resources.digsig_invalid_32x32;
				break;
			case DigitalSignature.ValidationEnum.InvalidSignature:
				result = Resources.digsig_invalid_32x32;
				break;
			case DigitalSignature.ValidationEnum.InvalidCertificationAltered:
				result = Resources.digsig_invalid_32x32;
				break;
			case DigitalSignature.ValidationEnum.InvalidSignatureRevoked:
				result = Resources.digsig_invalid_32x32;
				break;
			case DigitalSignature.ValidationEnum.IdentiityUnknownWithChanges:
				result = Resources.digsig_unknown3_32x32;
				break;
			}
			// Uses indexer assignment rather than Add, so storing a state that is already present
			// replaces it instead of throwing.
			SignatureImages.largeImages[pValidation] = result;
			return result;
		}

		/// <summary>
		/// Uses the same state-to-icon mapping as the large lookup, but reads the smaller resources
		/// and has its own cache, so the two sizes never share entries.
		/// </summary>
		public static Bitmap GetValidationImageSmall(DigitalSignature.ValidationEnum pValidation)
		{
			Bitmap result = null;
			if (SignatureImages.smallImages.TryGetValue(pValidation, out result))
			{
				return result;
			}
			DigitalSignature.ValidationEnum validationEnum = pValidation;
			switch (validationEnum)
			{
			case DigitalSignature.ValidationEnum.ValidSignature:
				result = Resources.digsig_valid;
				break;
			case DigitalSignature.ValidationEnum.ValidCertification:
				result = Resources.digsig_certified_valid;
				break;
			case DigitalSignature.ValidationEnum.ValidWithChanges:
				result = Resources.digsig_valid_changedview;
				break;
			case DigitalSignature.ValidationEnum.IdentityUnknown:
				result = Resources.digsig_unknown_3;
				break;
			case DigitalSignature.ValidationEnum.NotVerifiable:
				result = Resources.digsig_unknown_2;
				break;
			case DigitalSignature.ValidationEnum.NotYetVerified:
				result = Resources.digsig_unknown_1;
				break;
			case DigitalSignature.ValidationEnum.InvalidSignatureAltered:
				result = Resources.digsig_invalid;
				break;
			case DigitalSignature.ValidationEnum.InvalidSignature:
				result = Resources.digsig_invalid;
				break;
			case DigitalSignature.ValidationEnum.InvalidCertificationAltered:
				result = Resources.digsig_invalid;
				break;
			case DigitalSignature.ValidationEnum.InvalidSignatureRevoked:
				result = Resources.digsig_invalid;
				break;
			case DigitalSignature.ValidationEnum.IdentiityUnknownWithChanges:
				result = Resources.digsig_unknown_3;
				break;
			}
			// Caches the small result, including null, so a later miss for the same state skips
			// the switch.
			SignatureImages.smallImages[pValidation] = result;
			return result;
		}
	}
}
