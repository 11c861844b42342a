using System;
using System.Collections.Generic;
using System.Text;
using Mirilix.Core.Graphics;
using DradeZa.Fonts.RichText.Elements;

namespace DradeZa.Fonts.RTF
{
	/// <summary>
	/// Utility to build RTF documents
	/// </summary>
	public class RTFWriter
	{
		#region Private Fields

		private StringBuilder m_oRTFBuilder;
		private Dictionary<string, int> m_oFontTable;
		private Dictionary<string, int> m_oColorTable;
		private bool m_bNeedSpace;
		private int m_iLastFont;
		private int m_iLastFontSize;
		private int m_iLastColor;
		private bool m_bLastBold;
		private bool m_bLastItalic;
		private bool m_bLastUnderline;
		private bool m_bLastStrikeThrough;
		private string m_sLastTextAlign;
		private string m_sLastVerticalAlign;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public RTFWriter()
		{
			m_oRTFBuilder = new StringBuilder();
			m_oFontTable = new Dictionary<string, int>();
			m_oColorTable = new Dictionary<string, int>();
			m_bNeedSpace = false;
			Reset();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Resets state
		/// </summary>
		public void Reset()
		{
			m_iLastFont = 0;               // F0
			// Font size is in half-points, so 24 means 12 pt; SetFontSize expects the same unit.
			m_iLastFontSize = 24;          // 12 pt.
			// A value no colour index can equal, so the first SetColor after a reset always writes
			// \cf.
			m_iLastColor = -1;             // Just set this to some invalid value so the color will always be written
			m_bLastBold = false;           // No bold
			m_bLastItalic = false;         // No italic
			m_bLastUnderline = false;      // No underline
			m_bLastStrikeThrough = false;  // No strike through
			m_sLastTextAlign = "ql";       // left
			m_sLastVerticalAlign = "nosupersub";    // normal
		}

		/// <summary>
		/// Start an RTF document
		/// </summary>
		public void Begin()
		{
			BeginGroup();

			AppendControlWord("rtf", 1);    // Version 1
			AppendControlWord("ansi");      // Default charset CP1252
			AppendControlWord("deff", 0);   // Use F0 as default font
			AppendControlWord("uc", 1);     // One fallback character follows each \u
		}

		/// <summary>
		/// Add fonts to the font table
		/// </summary>
		/// <param name="pFonts">List of fonts to add</param>
		public void AddFonts(HashSet<string> pFonts)
		{
			BeginGroup();

			// Add the font table
			AppendControlWord("fonttbl");

			// Font indices follow the set's enumeration order, starting at 0, so the first font
			// enumerated becomes F0, the \deff default.
			uint iIndex = 0;
			foreach (var font in pFonts)
			{
				BeginGroup();

				AppendControlWord("f", (int)iIndex);
				Append(font + ";");

				EndGroup();

				// A duplicate name cannot occur in a HashSet, so each font keeps the index written
				// into the table.
				m_oFontTable[font] = (int)iIndex;
				++iIndex;
			}

			EndGroup();
		}

		/// <summary>
		/// Add colors to the color table
		/// </summary>
		/// <param name="pColors">List of colors to add</param>
		public void AddColors(HashSet<string> pColors)
		{
			BeginGroup();

			// Add the color table
			AppendControlWord("colortbl");

			// Colour indices likewise start at 0 in enumeration order; SetColor falls back to
			// index 0 for an unknown colour.
			uint iIndex = 0;
			foreach (var color in pColors)
			{
				var parsedColor = AElement.ParseColor(color);

				AppendControlWord("red", parsedColor.R);
				AppendControlWord("green", parsedColor.G);
				AppendControlWord("blue", parsedColor.B);
				Append(";");

				m_oColorTable[color] = (int)iIndex;
				++iIndex;
			}

			EndGroup();
		}

		/// <summary>
		/// Set the active font
		/// </summary>
		/// <param name="pFont">Font to set</param>
		public void SetFont(string pFont)
		{
			int iFontIndex;

			// An unknown font name falls back to F0 rather than failing.
			if (!m_oFontTable.TryGetValue(pFont, out iFontIndex))
				iFontIndex = 0;

			// Writing only on change keeps the output short; this relies on the Last fields
			// matching what the document currently has in effect.
			if (m_iLastFont != iFontIndex)
			{
				AppendControlWord("f", iFontIndex);
				m_iLastFont = iFontIndex;
			}
		}

		/// <summary>
		/// Set the active font size
		/// </summary>
		/// <param name="pFontSize">Font size to set</param>
		public void SetFontSize(int pFontSize)
		{
			if (m_iLastFontSize != pFontSize)
			{
				AppendControlWord("fs", pFontSize);
				m_iLastFontSize = pFontSize;
			}
		}

		/// <summary>
		/// Set the active color
		/// </summary>
		/// <param name="pColor">Color to set</param>
		public void SetColor(string pColor)
		{
			int iColorIndex;

			if (!m_oColorTable.TryGetValue(pColor, out iColorIndex))
				iColorIndex = 0;

			if (m_iLastColor != iColorIndex)
			{
				AppendControlWord("cf", iColorIndex);
				m_iLastColor = iColorIndex;
			}
		}

		/// <summary>
		/// Sets the active font as bold
		/// </summary>
		/// <param name="pVal">Whether to make the active font bold</param>
		public void SetBold(bool pVal)
		{
			if (m_bLastBold != pVal)
			{
				if (pVal)
					AppendControlWord("b", null);
				else
					AppendControlWord("b", 0);   // Write \b0 to turn bold off

				m_bLastBold = pVal;
			}
		}

		/// <summary>
		/// Sets the active font as italic
		/// </summary>
		/// <param name="pVal">Whether to make the active font italic</param>
		public void SetItalic(bool pVal)
		{
			if (m_bLastItalic != pVal)
			{
				if (pVal)
					AppendControlWord("i", null);
				else
					AppendControlWord("i", 0);   // Write \i0 to turn italic off

				m_bLastItalic = pVal;
			}
		}

		/// <summary>
		/// Sets the active font as underline
		/// </summary>
		/// <param name="pVal">Whether to make the active font underline</param>
		public void SetUnderline(bool pVal)
		{
			if (m_bLastUnderline != pVal)
			{
				if (pVal)
					AppendControlWord("ul", null);
				else
					AppendControlWord("ulnone", null);   // Use ulnone to turn underline off

				m_bLastUnderline = pVal;
			}
		}

		/// <summary>
		/// Sets the active font as strike through
		/// </summary>
		/// <param name="pVal">Whether to make the active font strike through</param>
		public void SetStrikeThrough(bool pVal)
		{
			if (m_bLastStrikeThrough != pVal)
			{
				if (pVal)
					AppendControlWord("strike", null);
				else
					AppendControlWord("strike", 0);   // Write \strike0 to turn strike through off

				m_bLastStrikeThrough = pVal;
			}
		}

		/// <summary>
		/// Sets the active text alignment
		/// </summary>
		/// <param name="pVal">Alignment to set (left, center or right)</param>
		public void SetTextAlignment(string pVal)
		{
			string sTextAlign;

			if (pVal == "left")
				sTextAlign = "ql";
			else if (pVal == "center")
				sTextAlign = "qc";
			else if (pVal == "right")
				sTextAlign = "qr";
			else
				sTextAlign = "ql";

			if (m_sLastTextAlign != sTextAlign)
			{
				AppendControlWord(sTextAlign);
				m_sLastTextAlign = sTextAlign;
			}
		}

		/// <summary>
		/// Sets the active vertical alignment (superscript / subscript)
		/// </summary>
		/// <param name="pVal">Vertical alignment to set</param>
		public void SetVerticalAlignment(string pVal)
		{
			string sVerticalAlign;

			// Only these exact strings are recognised; anything else resets to normal baseline.
			if (pVal == "0pt")
				sVerticalAlign = "nosupersub";
			else if (pVal == "+0.0pt")
				sVerticalAlign = "super";
			else if (pVal == "-0.0pt")
				sVerticalAlign = "sub";
			else
				sVerticalAlign = "nosupersub";

			if (m_sLastVerticalAlign != sVerticalAlign)
			{
				AppendControlWord(sVerticalAlign);
				m_sLastVerticalAlign = sVerticalAlign;
			}
		}

		/// <summary>
		/// Appends text at the current position
		/// </summary>
		/// <param name="pText">Text to append</param>
		public void Append(string pText)
		{
			foreach (char c in pText)
			{
				// First check these characters which are significant in escape sequences
				switch (c)
				{
					case '\r':   // Line return
						// A carriage return becomes a paragraph break; any '\n' that follows falls
						// into the control-character branch and is hex-escaped.
						AppendControlWord("par");
						continue;

					case '\\':
					case '{':
					case '}':
						// Backslash and braces are syntax in RTF, so they are written as hex
						// escapes rather than literally.
						AppendHex(c);
						continue;
				}

				int iChar = (int)c;

				// Control characters are escaped
				if (iChar < 32)
				{
					AppendHex(c);
				}
				else if (iChar < 128)
				{
					// Printable characters that can appear in the RTF directly
					if (m_bNeedSpace)
					{
						// Append the space directly: a control word just written would otherwise
						// swallow or merge with the next letter, e.g. "\b" followed by "old" must
						// become "\b old".
						m_oRTFBuilder.Append(' ');  // Directly append, don't want to use overload that might not append the space
						m_bNeedSpace = false;
					}

					m_oRTFBuilder.Append(c);
				}
				else if (iChar < 255)
				{
					AppendHex(c);
				}
				else
				{
					// Escaped values
					AppendControlWord("u", iChar > 32767 ? iChar - 65536 : iChar);
					m_oRTFBuilder.Append('?');
					// The '?' already ends the control word, so no separating space is needed
					// before the next printable character.
					m_bNeedSpace = false;
				}
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Escapes and appends a character value
		/// </summary>
		/// <param name="c">Character to escape and append</param>
		private void AppendHex(char c)
		{
			string hex = Convert.ToString((byte)c, 16);

			// RTF's \' escape always takes exactly two hex digits, e.g. tab (9) becomes \'09.
			if (hex.Length == 1)
				hex = "0" + hex;

			m_oRTFBuilder.Append(@"\'");
			m_oRTFBuilder.Append(hex[0]);
			m_oRTFBuilder.Append(hex[1]);
			m_bNeedSpace = false;
		}

		/// <summary>
		/// Appends a control word at the current position
		/// </summary>
		/// <param name="pControlWord">Text to append</param>
		/// <param name="pParameter">Optional parameter to follow</param>
		private void AppendControlWord(string pControlWord, int? pParameter = null)
		{
			m_oRTFBuilder.Append('\\');
			m_oRTFBuilder.Append(pControlWord);

			if (pParameter != null)
				m_oRTFBuilder.Append(pParameter.Value.ToString());

			// Any letter or digit written straight after a control word would be read as part of
			// its name or parameter, so the next plain character must be preceded by a space.
			m_bNeedSpace = true;  // Mark to append a space if a 'user' character is written
		}

		/// <summary>
		/// Opens a group at the current position
		/// </summary>
		private void BeginGroup()
		{
			m_oRTFBuilder.Append('{');
			// A brace already delimits the previous control word, so a pending space is dropped.
			m_bNeedSpace = false;
		}

		/// <summary>
		/// Closes a group at the current position
		/// </summary>
		private void EndGroup()
		{
			m_oRTFBuilder.Append('}');
			m_bNeedSpace = false;
		}

		#endregion

		/// <summary>
		/// End an RTF document and return it.
		/// </summary>
		/// <returns>RTF document</returns>
		public string End()
		{
			// Closes the outer group opened by Begin, then clears the buffer, both tables and the
			// tracked state so the writer can build a fresh document.
			EndGroup();
			var result = m_oRTFBuilder.ToString();
			m_oRTFBuilder.Length = 0;
			m_oFontTable.Clear();
			m_oColorTable.Clear();
			Reset();
			return result;
		}
	}
}
