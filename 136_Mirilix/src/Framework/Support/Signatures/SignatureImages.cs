using Mirilix.Framework;
using Mirilix.Properties;
using DradeZa.Forms.Signature;
using System.Collections.Generic;
using System.Drawing;

namespace Mirilix.Framework.Support.Signatures
{
	/// <summary>
	/// Maps a signature validation state to a status icon, in a 32x32 set and a small set. Each
	/// result is cached per state after its first lookup.
	/// </summary>
	public static class SignatureImages
	{
		private static Dictionary<DigitalSignature.ValidationEnum, Bitmap> largeImages;

		private static Dictionary<DigitalSignature.ValidationEnum, Bitmap> smallImages;

		static SignatureImages()
		{
			SignatureImages.largeImages = new Dictionary<DigitalSignature.ValidationEnum, Bitmap>();
			SignatureImages.smallImages = new Dictionary<DigitalSignature.ValidationEnum, Bitmap>();
		}

		public static Bitmap GetValidationImage(DigitalSignature.ValidationEnum pValidation)
		{
			Bitmap result = null;
			// A cached null counts as a hit, so a state with no icon returns null from the cache
			// on every later call.
			if (SignatureImages.largeImages.TryGetValue(pValidation, out result))
			{
				return result;
			}
			DigitalSignature.ValidationEnum validationEnum = pValidation;
			switch (validationEnum)
			{
			case DigitalSignature.ValidationEnum.SignatureValid:
				result = Resources.digsig_valid_32x32;
				break;
			case DigitalSignature.ValidationEnum.SignatureCertifiedValid:
				result = Resources.digsig_certified_valid_32x32;
				break;
			case DigitalSignature.ValidationEnum.SignatureValidChangedView:
				result = Resources.digsig_valid_changedview_32x32;
				break;
			case DigitalSignature.ValidationEnum.SignatureUnknownIdentity:
				result = Resources.digsig_unknown3_32x32;
				break;
			case DigitalSignature.ValidationEnum.SignatureUnknownRevocation:
				result = Resources.digsig_unknown2_32x32;
				break;
			case DigitalSignature.ValidationEnum.SignatureUnknown:
				result = Resources.digsig_unknown1_32x32;
				break;
			// All invalid states share one icon. SignatureInvalidSigner uses the same icon as
			// SignatureUnknownIdentity.
			case DigitalSignature.ValidationEnum.SignatureInvalidDocumentEdited:
				result = Resources.digsig_invalid_32x32;
				break;
			case DigitalSignature.ValidationEnum.SignatureInvalidInvalid:
				result = Resources.digsig_invalid_32x32;
				break;
			case DigitalSignature.ValidationEnum.SignatureInvalidContentsSiganture:
				result = Resources.digsig_invalid_32x32;
				break;
			case DigitalSignature.ValidationEnum.SignatureInvalidContentsPollution:
				result = Resources.digsig_invalid_32x32;
				break;
			case DigitalSignature.ValidationEnum.SignatureInvalidSigner:
				result = Resources.digsig_unknown3_32x32;
				break;
			}
			SignatureImages.largeImages[pValidation] = result;
			return result;
		}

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
			case DigitalSignature.ValidationEnum.SignatureValid:
				result = Resources.digsig_valid;
				break;
			case DigitalSignature.ValidationEnum.SignatureCertifiedValid:
				result = Resources.digsig_certified_valid;
				break;
			case DigitalSignature.ValidationEnum.SignatureValidChangedView:
				result = Resources.digsig_valid_changedview;
				break;
			case DigitalSignature.ValidationEnum.SignatureUnknownIdentity:
				result = Resources.digsig_unknown_3;
				break;
			case DigitalSignature.ValidationEnum.SignatureUnknownRevocation:
				result = Resources.digsig_unknown_2;
				break;
			case DigitalSignature.ValidationEnum.SignatureUnknown:
				result = Resources.digsig_unknown_1;
				break;
			case DigitalSignature.ValidationEnum.SignatureInvalidDocumentEdited:
				result = Resources.digsig_invalid;
				break;
			case DigitalSignature.ValidationEnum.SignatureInvalidInvalid:
				result = Resources.digsig_invalid;
				break;
			case DigitalSignature.ValidationEnum.SignatureInvalidContentsSiganture:
				result = Resources.digsig_invalid;
				break;
			case DigitalSignature.ValidationEnum.SignatureInvalidContentsPollution:
				result = Resources.digsig_invalid;
				break;
			case DigitalSignature.ValidationEnum.SignatureInvalidSigner:
				result = Resources.digsig_unknown_3;
				break;
			}
			// Same caching rule as the large set. The two sets keep separate caches.
			SignatureImages.smallImages[pValidation] = result;
			return result;
		}
	}
}
