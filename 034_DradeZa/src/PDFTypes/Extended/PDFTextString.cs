using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mirilix.Fonts;
using DradeZa.Util;

namespace DradeZa.PDFTypes.Extended
{
	internal class PDFTextString
	{
		/// <summary>
		/// The line return char.
		/// </summary>
		public const char LINE_RETURN_CHAR = '\n';

		/// <summary>
		/// The newline char.
		/// </summary>
		public const char NEWLINE_CHAR = '\r';

		/// <summary>
		/// The tab char.
		/// </summary>
		public const char TAB_CHAR = '\t';

		/// <summary>
		/// Indicates whether this string is unicode.
		/// </summary>
		private bool m_bUnicode;

		/// <summary>
		/// The value of this string.
		/// </summary>
		private String m_sValue;

		/// <summary>
		/// The language value if this is a 3.0+ unicode string.
		/// </summary>
		private String m_sLanguage;

		/// <summary>
		/// The country value if this is a 3.0+ unicode string.
		/// </summary>
		private String m_sCountry;

		/// <summary>
		/// Construct a new text string object.
		/// </summary>
		/// <param name="pValue">The string value.</param>
		/// <param name="pUnicode">Indicates that this is a unicode string (2.0) or not (1.0).</param>
		public PDFTextString(String pValue, bool pUnicode)
		{
			m_sValue = pValue;
			m_bUnicode = pUnicode;

			//  regardless of whether or not they set the unicode flag, if there are any characters above 255, make it unicode
			//  it's not required that C# give us, but it's instructed by the pdf specification, and it prevents headaches
			bool foundHighByte = false;
			// Any character above 255 cannot fit in a single byte, so the string is forced to
			// unicode even when the caller passed false.
			if (pValue != null)
				foreach (char byteChar in pValue)
					if (byteChar > 255)
					{
						foundHighByte = true;
						break;
					}

			if (foundHighByte)
				m_bUnicode = true;

			m_sLanguage = null;
			m_sCountry = null;
		}

		/// <summary>
		/// Construct a string from a pdfdoc codified string.
		/// </summary>
		/// <remarks>Hex equivalents have already been replaced</remarks>
		/// <param name="pValue">The pdfdoc codified string.</param>
		public PDFTextString(String pValue)
		{
			// Starts as non-unicode and becomes unicode at the first character the catalogue
			// cannot give a single-byte code for. An empty or null value stays non-unicode.
			m_bUnicode = false;
			if (pValue != null)
				foreach (char c in pValue)
				{
					// Lookup this char via to the CharCatalog table.
					string glyph;
					// A glyph whose code in the catalogue is 0 has no single-byte form, so one
					// such character makes the whole string unicode.
					if (CharCatalog.TryLookupGlyph(c, out glyph))
					{
						// is this a standard character, no collisions?
						if (CharCatalog.GetPdfCode(glyph) == 0)
							m_bUnicode = true;
					}
					else
					{
						// it's undefined, let's look for collisions
						var collisions = CharCatalog.LookupGlyphCollisions(c);
						// A character with neither a glyph nor a collision list has no catalogue
						// mapping at all.
						if (collisions == null)
							m_bUnicode = true;  // nope, it's not even a glyph... use unicode and hope for the best
						else
						{
							// This flag becomes true when at least one colliding glyph has a
							// positive code, meaning the character can still be written as a
							// single byte.
							bool noCollision = false;
							foreach (string collision in collisions)
							{
								if (CharCatalog.GetPdfCode(collision) > 0)
								{
									noCollision = true;
									break;
								}
							}
							if (!noCollision)
								m_bUnicode = true;
						}
					}

					// Once unicode is chosen it never reverts, so the remaining characters need no
					// lookup.
					if (m_bUnicode)
						break;
				}

			m_sValue = pValue;
			m_sLanguage = null;
			m_sCountry = null;
		}

		/// <summary>
		/// Construct a new text string from raw bytes (could be unicode or not).
		/// </summary>
		/// <param name="pBytes">Array of bytes from the document</param>
		public PDFTextString(byte[] pBytes)
		{
			m_bUnicode = false;
			m_sLanguage = null;
			m_sCountry = null;
			Parse(pBytes);
		}

		/// <summary>
		/// Construct a new text string from a PDFString.
		/// </summary>
		/// <param name="pPDFString">The pdf string which will seed this string.</param>
		public PDFTextString(PDFString pPDFString)
		{
			m_bUnicode = false;
			m_sLanguage = null;
			m_sCountry = null;
			// Converts the stored string into a byte array so that it is parsed by the same path
			// as the raw-byte constructor.
			byte[] b = PDFUtil.StrToByte(pPDFString.Value);
			Parse(b);
		}

		/// <summary>
		/// Is the given string encoded unicode.
		/// </summary>
		/// <param name="pStr">The string</param>
		/// <returns>True if this string is unicode encoded.</returns>
		public static bool IsEncodedUnicode(String pStr)
		{
			// Tests only the first two characters against the two byte-order marks. A string of
			// length 0 or 1 always returns false.
			return pStr.Length > 1 &&
				((pStr[0] == (char) 254 && pStr[1] == (char) 255) || (pStr[0] == (char) 255 && pStr[1] == (char) 254));
		}

		private void Parse(byte[] pBytes)
		{
			bool foundUnicode = false;
			// A leading 254,255 marks big-endian UTF-16 and 255,254 marks little-endian. The two
			// mark bytes are skipped when decoding below.
			foundUnicode = (pBytes.Length > 1 &&
				((pBytes[0] == 254 && pBytes[1] == 255) || (pBytes[0] == 255 && pBytes[1] == 254)));
			int pos;
			System.Text.Encoding e;

			if (foundUnicode)
			{
				m_bUnicode = true;
				if (pBytes[0] == 254)
				{
					e = System.Text.Encoding.BigEndianUnicode;
					m_sValue = e.GetString(pBytes, 2, pBytes.Length - 2);
				}
				else
				{
					e = System.Text.Encoding.Unicode;
					//Encoding little endian is what you get with trailing 255
					m_sValue = e.GetString(pBytes, 2, pBytes.Length - 2);
				}

				//  look for country/language tags, format is: ESC [langcode] [countrycode] ESC
				pos = m_sValue.IndexOf((char) 27);
				// The tag is ESC, two language characters, two country characters, then ESC. For
				// ESC,e,n,U,S,ESC this gives Language "en" and Country "US".
				if (pos > -1 && m_sValue.Length > pos + 5 && m_sValue[pos + 5] == (char) 27)
				{
					PDFUtil.Report.Msg("PDFTextString", "Unicode String with Country Specified");
					m_sLanguage = m_sValue.Substring(pos + 1, 2);
					m_sCountry = m_sValue.Substring(pos + 3, 2);
					m_sValue = m_sValue.Remove(pos, 6);
				}
			}
			else
			{
				m_bUnicode = false;
				StringBuilder sb = new StringBuilder();
				    foreach (byte B in pBytes)
				    {
				        char ch = (char) B;

				        // Tab, line feed and carriage return bypass the catalogue and are kept as
				        // their raw byte.
				        switch (ch)
				        {
				            case TAB_CHAR:
				            case LINE_RETURN_CHAR:
				            case NEWLINE_CHAR:
				                sb.Append(ch);
		                        break;
				            default:
				                // Lookup the actual glyph name from the given character code
				                var glyphName = CharCatalog.GetPdfCharName(B);

				                // Look for the actual byte char in the Cataloged collection of char codes
				                int code = CharCatalog.LookupGlyph(glyphName);
				                if (code > 0)
				                    sb.Append((char)code);

				                break;
				        }
				    }
				m_sValue = sb.ToString();
			}
		}

		/// <summary>
		/// Encode the current string (as either unicode or standard) into a PDFString.
		/// </summary>
		/// <returns>The new PDFString object with the encoded underlying string isEncodedUnicode.</returns>
		public PDFString Encode()
		{
			// With no argument, the result is tagged with the unicode format.
			return Encode(PDFStringEncodeEnum.unicode);
		}

		/// <summary>
		/// Encode the current string (as either unicode or standard) into a PDFString.
		/// </summary>
		/// <returns>The new PDFString object with the encoded underlying string isEncodedUnicode.</returns>
		public PDFString Encode(PDFStringEncodeEnum pUnicodeFormat)
		{
			if (m_bUnicode)
			{
				StringBuilder s = new StringBuilder();
				// The output always begins with the big-endian byte-order mark, whatever order was
				// parsed. Each encoded byte then becomes one char, so "A" encodes as 254,255,0,65.
				s.Append((char) 254);
				s.Append((char) 255);
                
				if (!String.IsNullOrEmpty(m_sValue))
				{
					var bytes = Encoding.Unicode.GetBytes(m_sValue);
					// Re-encodes from little-endian to big-endian so the bytes match the mark
					// written above.
					var encodedBytes = Encoding.Convert(Encoding.Unicode, Encoding.BigEndianUnicode, bytes);
					foreach (var B in encodedBytes)
						s.Append((char)B);
				}

				return new PDFString(s.ToString(), PDFStringEncodeEnum.unknown)
                {
                    EncodeEnum = pUnicodeFormat
                };
			}
			else
			{
				StringBuilder s = new StringBuilder();

				// The single-byte path mirrors the parse path: the same three control characters
				// pass through unchanged and every other character goes through the catalogue.
				foreach (char ch in m_sValue ?? string.Empty)
				{
					switch (ch)
					{
						case NEWLINE_CHAR:
						case TAB_CHAR:
						case LINE_RETURN_CHAR:
							s.Append(ch);
							break;
						default:
					        int c = ch;
							s.Append((char)(CharCatalog.GetPdfCode(c)));
							break;
					}
				}

				return new PDFString(s.ToString(), PDFStringEncodeEnum.unknown);
			}
		}

		/// <summary>
		/// Is this a unicode encoded string.
		/// </summary>
		public bool Unicode
		{
			get { return m_bUnicode; }
		}

		/// <summary>
		/// The current string value.
		/// </summary>
		public String Value
		{
			get { return m_sValue; }
		}

		/// <summary>
		/// The specified language for this string or null.
		/// </summary>
		public String Language
		{
			get { return m_sLanguage; }
		}

		/// <summary>
		/// The specified country for this string or null.
		/// </summary>
		public String Country
		{
			get { return m_sCountry; }
		}

		/// <summary>
		/// Returns the given string with all the control characters removed.
		/// </summary>
		/// <param name="pString">The string to filter control chars from.</param>
		/// <returns>The string with the control characters removed.</returns>
		public static string FilterCtrlChars(string pString)
		{
			// Removes every character from 0 to 31, including tab, line feed and carriage return.
			pString = Regex.Replace(pString, @"[\u0000-\u001F]", String.Empty);
			return pString;
		}
	}
}
