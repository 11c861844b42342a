using System;
using System.Globalization;
using System.IO.Compression;
using System.Reflection;
using System.IO;

namespace Mirilix.Fonts
{
	/// <summary>
	/// Provides utility methods for handling fonts
	/// </summary>
	public static class FontUtil
	{
		/// <summary>
		/// Occurs when Font Util wants show font-related debug messages
		/// </summary>
		public static event Action<string, string> OnDebugMessage;

		/// <summary>
		/// Occurs when Font Util wants show verbose font-related debug messages
		/// </summary>
		public static event Action<string, string> OnDebugExtendedMessage;

		/// <summary>
		/// Occurs when Font Util handles an exception.
		/// </summary>
		public static event Action<Exception, string> OnDebugException;

		/// <summary>
		/// Loads a gzip-compressed resource embedded in this assembly
		/// </summary>
		/// <param name="pName">Name of the resource to load</param>
		/// <returns>A stream containing the requested resource</returns>
		public static Stream LoadEmbeddedZipResource(string pName)
		{
			// The result is null when no resource has this name, and the GZipStream constructor
			// then throws.
			Assembly ass = typeof(FontUtil).GetTypeInfo().Assembly;
			var resStream = ass.GetManifestResourceStream(pName);

			// The data is copied into memory so the caller gets a seekable stream that outlives
			// the disposed gzip stream.
			using (GZipStream s = new GZipStream(resStream, CompressionMode.Decompress))
			{
				var mem = new MemoryStream();
				s.CopyTo(mem);
				// Rewind so the caller reads from the start.
				mem.Position = 0;
				return mem;
			}
		}

		/// <summary>
		/// Multiples 2 matrices
		/// </summary>
		/// <param name="pMa">First matrix</param>
		/// <param name="pMb">Matrix to multiply by</param>
		/// <returns>A new matrix that is the product of the multiplication</returns>
		public static float[] MatrixMultiply(float[] pMa, float[] pMb)
		{
			// Matrices are affine, laid out as [a b c d e f]; pMa is applied after pMb, and only
			// pMa's translation is added unscaled.
			float[] f = new float[6];
			f[0] = pMa[0] * pMb[0] + pMa[2] * pMb[1];
			f[1] = pMa[1] * pMb[0] + pMa[3] * pMb[1];
			f[2] = pMa[0] * pMb[2] + pMa[2] * pMb[3];
			f[3] = pMa[1] * pMb[2] + pMa[3] * pMb[3];
			f[4] = pMa[0] * pMb[4] + pMa[2] * pMb[5] + pMa[4];
			f[5] = pMa[1] * pMb[4] + pMa[3] * pMb[5] + pMa[5];
			return f;
		}

		/// <summary>
		/// Convert a mono-char string into an array of bytes
		/// (necessary for fonts with single byte charcodes)
		/// </summary>
		public static byte[] StrToByte(string pData)
		{
			int iLen = pData.Length;
			byte[] bRes = new byte[iLen];
			for (int ix = 0; ix < iLen; ix++)
				bRes[ix] = (byte) pData[ix];
			return bRes;
		}

		internal static void DebugMessage(string pKey, string pMessage)
		{
			OnDebugMessage?.Invoke(pKey, pMessage);
		}

		internal static void DebugExtendedMessage(string pKey, string pMessage)
		{
			OnDebugExtendedMessage?.Invoke(pKey, pMessage);
		}

		internal static void DebugException(Exception pException, string pMessage)
		{
			// Reads the event once, then invokes it; a handler removed in between can still be
			// called.
			if (OnDebugException != null)
			{
				OnDebugException(pException, pMessage);
			}
		}

		public static FontLanguageEnu GetFontLanguageEnu(CultureInfo pCulture)
		{
			return GetFontLanguageEnu(pCulture.Name);
		}

		public static FontLanguageEnu GetFontLanguageEnu(string pCultureName)
		{
			//Android sometimes has cultures with casing different from protocol standard, so normalize to lower
			if (pCultureName == null)
			{
				return FontLanguageEnu.Unknown;
			}

			// ToLower uses the current culture.
			var normalizedCultureName = pCultureName.ToLower();

			// Any name starting with "en" matches, including bare "en" and every English region.
			if (normalizedCultureName.StartsWith("en"))
			{
				return FontLanguageEnu.English;
			}

			switch (normalizedCultureName)
			{
				// Simplified Chinese: Nomal (zh-hans/zh-cn), Singapore (zh-sg), generic (zh)
				case "zh-hans":
				case "zh-cn":
				case "zh-sg":
				case "zh":
					return FontLanguageEnu.ChineseSimplified;

				// Traditional Chinese: Nomal (zh-hant/zh-tw), Hong Kong (zh-hk), Macao (zh-mo)
				case "zh-hant":
				case "zh-hk":
				case "zh-mo":
				case "zh-tw":
					return FontLanguageEnu.ChineseTraditional;

				// Japanese (generic or with country code)
				case "ja-jp":
				case "ja":
					return FontLanguageEnu.Japanese;

				// Korean: South Korea (generic, locale Hanguk or with country code), North Korea (generic, locale Chasŏn or code)
				case "ko-kr":
				case "ko-kp":
				case "ko":
					return FontLanguageEnu.Korean;

				// Other languages, and Chinese, Japanese or Korean names with extra parts (such as
				// a script plus region), give Unknown.
				default:
					return FontLanguageEnu.Unknown;
			}
		}
	}
}
