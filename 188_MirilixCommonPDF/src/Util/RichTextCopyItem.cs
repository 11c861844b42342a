/*
 * Holds copied rich text as an ordered list of runs, each a string with a dictionary of CSS-like
 * style properties such as "font-size" or "text-decoration". Runs come from groups of RTChar, from
 * RTF parsed by RTFReader through the nested RTFPasteHandler, or from AddGroup. GetRTF writes them
 * back out through RTFWriter. The typed properties on each run parse and rewrite the same
 * dictionary entries and fall back to defaults when a key is missing. A running character total is
 * kept beside the list and updated as runs and paragraph breaks are added.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.Fonts.RTF;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Elements;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Util;

namespace Mirilix.Common.PDF.Util
{
	[Serializable]
	public partial class RichTextCopyItem : IRichTextCopyItem
	{
		public const String NAME = "DradeZa.Fonts.RichText.RichTextCopyItem";

		[Serializable]
		public partial class RichTextCopyItemItem : IRichTextCopyItemItem
		{
			/// <summary>
			/// Keys are CSS-like property names; the values are the raw strings that the typed
			/// properties below parse, such as "12pt" or "#FF0080".
			/// </summary>
			private Dictionary<String, String> m_oStyles;
			private String m_sText;

			/// <summary>
			/// Styles are read only from the first character's TextElement parent, so the group
			/// must be non-empty and is treated as one style run. The text is each character's
			/// CharRaw, in order.
			/// </summary>
			public RichTextCopyItemItem(List<RTChar> pCharGroup)
			{
				TextElement pTextElement = pCharGroup[0].Parent;
				m_oStyles = pTextElement.Parent.GetStylesForCopy();

				StringBuilder oText = new StringBuilder();

				foreach (RTChar oChar in pCharGroup)
				{
					oText.Append(oChar.CharRaw);
				}

				m_sText = oText.ToString();
			}

			/// <summary>
			/// Keeps the given dictionary itself, not a copy. RTFPasteHandler hands over its live
			/// state this way and then continues with a copy.
			/// </summary>
			public RichTextCopyItemItem(Dictionary<String, String> pStyles, String pText)
			{
				m_oStyles = pStyles;
				m_sText = pText;
			}

			public RichTextCopyItemItem(String pText)
			{
				m_oStyles = new Dictionary<String, String>();
				m_sText = pText;
			}

			public Dictionary<String, String> Styles
			{
				get
				{
					return m_oStyles;
				}
				set
				{
					m_oStyles = value;
				}
			}

			public String Text
			{
				get
				{
					return m_sText;
				}
				set
				{
					m_sText = value;
				}
			}

			public Annotation.JustificationEnu Alignment
			{
				get
				{
					String strValue;
					// Without a "text-align" entry the run counts as left-aligned; a stored value
					// goes through TryParseAlignment.
					if (m_oStyles.TryGetValue("text-align", out strValue))
					{
						Annotation.JustificationEnu value;
						TryParseAlignment(strValue, out value);
						return value;
					}

					return Annotation.JustificationEnu.Left;
				}
				set
				{
					m_oStyles["text-align"] = AlignmentToString(value);
				}
			}

			public String FontFamily
			{
				get
				{
					String strValue;
					if (m_oStyles.TryGetValue("font-family", out strValue))
					{
						return strValue;
					}

					// This default applies only when no family is stored; runs built by
					// RTFPasteHandler always carry "Helvetica" or a later font.
					return "sans-serif";
				}
				set
				{
					m_oStyles["font-family"] = value;
				}
			}

			public String FontStretch
			{
				get
				{
					String strValue;
					if (m_oStyles.TryGetValue("font-stretch", out strValue))
					{
						return strValue;
					}
					else
					{
						return "normal";
					}
				}
				set
				{
					m_oStyles["font-stretch"] = value;
				}
			}

			public Standard14.FontStyleEnu FontStyle
			{
				get
				{
					// Combines two keys into flags by exact match: "italic" adds Italic and "bold"
					// adds Bold, so values such as "700" or "oblique" count as neither.
					String strItalic;
					if (!m_oStyles.TryGetValue("font-style", out strItalic))
					{
						strItalic = "normal";
					}

					String strBold;
					if (!m_oStyles.TryGetValue("font-weight", out strBold))
					{
						strBold = "normal";
					}

					Standard14.FontStyleEnu style = 0;
					if (strItalic == "italic")
					{
						style |= Standard14.FontStyleEnu.Italic;
					}
					if (strBold == "bold")
					{
						style |= Standard14.FontStyleEnu.Bold;
					}

					return style;
				}
				// Always writes both keys, so a later read returns exactly the value's Italic and
				// Bold bits.
				set
				{
					// Italic
					if ((value & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic)
					{
						m_oStyles["font-style"] = "italic";
					}
					else
					{
						m_oStyles["font-style"] = "normal";
					}

					// Bold
					if ((value & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold)
					{
						m_oStyles["font-weight"] = "bold";
					}
					else
					{
						m_oStyles["font-weight"] = "normal";
					}
				}
			}

			public Boolean Strikethrough
			{
				get
				{
					return TextDecorationContains("line-through");
				}
				// Rebuilds "text-decoration" from this flag and the current Underline, in the
				// order "line-through underline". Any other tokens are dropped, and with both
				// flags off the key is removed.
				set
				{
					String strValue = String.Empty;
					if (value)
					{
						strValue = "line-through";
					}

					if (Underline)
					{
						if (value)
						{
							strValue += " ";
						}

						strValue += "underline";
					}

					if (!String.IsNullOrEmpty(strValue))
					{
						m_oStyles["text-decoration"] = strValue;
					}
					else
					{
						m_oStyles.Remove("text-decoration");
					}
				}
			}

			public Boolean Subscript
			{
				get
				{
					String strValue;
					if (m_oStyles.TryGetValue("vertical-align", out strValue))
					{
						// The signed-zero strings are checked first because "-0.0" and "+0.0" both
						// parse to zero, which the sign test below cannot tell apart. They mark
						// sub- or superscript with no offset.
						switch (strValue)
						{
							case "+0.0pt":
								return false;
							case "-0.0pt":
								return true;
						}

						// Drops a two-character unit and tests the sign: "-3pt" gives -3, so the
						// run is subscript.
						String strSignedValue = strValue.Substring(0, strValue.Length - 2);
						Single fValue = float.Parse(strSignedValue, PDFUtil.NFI);
						return fValue < 0;
					}

					return false;
				}
				// Subscript and Superscript share "vertical-align", so setting one true clears the
				// other; writing false stores "0pt", which both getters read as false.
				set
				{
					if (value)
					{
						m_oStyles["vertical-align"] = "-0.0pt";
					}
					else
					{
						m_oStyles["vertical-align"] = "0pt";
					}
				}
			}

			public Boolean Superscript
			{
				get
				{
					String strValue;
					if (m_oStyles.TryGetValue("vertical-align", out strValue))
					{
						switch (strValue)
						{
							case "+0.0pt":
								return true;
							case "-0.0pt":
								return false;
						}

						String strSignedValue = strValue.Substring(0, strValue.Length - 2);
						Single fValue = float.Parse(strSignedValue, PDFUtil.NFI);
						return fValue > 0;
					}

					return false;
				}
				set
				{
					if (value)
					{
						m_oStyles["vertical-align"] = "+0.0pt";
					}
					else
					{
						m_oStyles["vertical-align"] = "0pt";
					}
				}
			}

			public BBColor TextColor
			{
				get
				{
					String strValue;
					if (m_oStyles.TryGetValue("color", out strValue))
					{
						// A stored value is parsed by AElement.ParseColor; with no entry the color
						// is black.
						return AElement.ParseColor(strValue);
					}

					return BBColor.Black;
				}
				set
				{
					// Writes RGB as hex and drops alpha: R 255, G 0, B 128 gives "FF-00-80", which
					// becomes "#FF0080".
					String strColor = "#" + BitConverter.ToString(new Byte[] { value.R, value.G, value.B }).Replace("-", String.Empty);
					m_oStyles["color"] = strColor;
				}
			}

			public Single TextSize
			{
				get
				{
					String strValue;
					if (m_oStyles.TryGetValue("font-size", out strValue))
					{
						// Strips the last two characters as the unit, so "10.5pt" gives 10.5; with
						// no entry the size is 12.
						String strPointsValue = strValue.Substring(0, strValue.Length - 2);
						return float.Parse(strPointsValue, PDFUtil.NFI);
					}

					return 12f;
				}
				set
				{
					String strValue = value.ToString(PDFUtil.NFI) + "pt";
					m_oStyles["font-size"] = strValue;
				}
			}

			public Boolean Underline
			{
				get
				{
					return TextDecorationContains("underline");
				}
				// Reads Strikethrough first and builds the same ordered string as the
				// Strikethrough setter, so both setters store identical values for the same pair
				// of flags.
				set
				{
					String strValue = String.Empty;
					Boolean bStrikethrough = Strikethrough;
					if (bStrikethrough)
					{
						strValue = "line-through";
					}

					if (value)
					{
						if (bStrikethrough)
						{
							strValue += " ";
						}

						strValue += "underline";
					}

					if (!String.IsNullOrEmpty(strValue))
					{
						m_oStyles["text-decoration"] = strValue;
					}
					else
					{
						m_oStyles.Remove("text-decoration");
					}
				}
			}

			/// <summary>
			/// Splits on spaces and compares whole tokens, so "underline" is found both alone and
			/// in "line-through underline".
			/// </summary>
			private Boolean TextDecorationContains(String pKey)
			{
				String strValue;
				if (m_oStyles.TryGetValue("text-decoration", out strValue))
				{
					String[] strCodes = strValue.Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

					foreach (String strCode in strCodes)
					{
						if (strCode == pKey)
						{
							return true;
						}
					}
				}

				return false;
			}

			/// <summary>
			/// Center and Right map to their names; every other value, Left included, becomes
			/// "left".
			/// </summary>
			public String AlignmentToString(Annotation.JustificationEnu pAlignment)
			{
				switch (pAlignment)
				{
					case Annotation.JustificationEnu.Center:
						return "center";
					case Annotation.JustificationEnu.Right:
						return "right";
					default:
						return "left";
				}
			}
		}

		private List<IRichTextCopyItemItem> m_oCharGroups;
		/// <summary>
		/// Running character total over all runs, paragraph breaks included.
		/// </summary>
		private Int32 m_iTextLength;

		/// <summary>
		/// Only this constructor, AddGroup and NewParagraph update the length. Other edits made
		/// through Groups or Text afterwards leave TextLength stale.
		/// </summary>
		internal RichTextCopyItem(List<List<RTChar>> pCharGroups)
		{
			m_oCharGroups = new List<IRichTextCopyItemItem>();
			m_iTextLength = 0;

			foreach (List<RTChar> group in pCharGroups)
			{
				RichTextCopyItemItem item = new RichTextCopyItemItem(group);
				m_oCharGroups.Add(item);
				m_iTextLength += item.Text.Length;
			}
		}

		public RichTextCopyItem()
		{
			m_oCharGroups = new List<IRichTextCopyItemItem>();
		}

		public Int32 TextLength
		{
			get
			{
				return m_iTextLength;
			}
		}

		public List<IRichTextCopyItemItem> Groups
		{
			get
			{
				return m_oCharGroups;
			}
		}

		public String GetText()
		{
			StringBuilder strValue = new StringBuilder();

			foreach (IRichTextCopyItemItem item in m_oCharGroups)
			{
				strValue.Append(item.Text);
			}

			return strValue.ToString();
		}

		public void AddGroup(IRichTextCopyItemItem pCharGroup)
		{
			m_oCharGroups.Add(pCharGroup);
			m_iTextLength += pCharGroup.Text.Length;
		}

		/// <summary>
		/// True only when the whole copy is one character and that character is a space, read from
		/// the first run.
		/// </summary>
		public Boolean IsSpaceChar
		{
			get
			{
				return m_iTextLength == 1 && m_oCharGroups[0].Text[0] == ' ';
			}
		}

		/// <summary>
		/// Turns RTFReader callbacks into runs on the owning item. Set calls edit the current style
		/// dictionary, Push and Pop save and restore it around RTF groups, ProcessString emits a
		/// run, and NewParagraph adds '\r' breaks.
		/// </summary>
		private class RTFPasteHandler : IRTFHandler
		{
			private RichTextCopyItem m_oCopyItem;
			private Stack<Dictionary<String, String>> m_oStack;
			private Dictionary<String, String> m_oState;
			/// <summary>
			/// Counts breaks seen before any run exists; they are held until the first string
			/// arrives.
			/// </summary>
			private Int32 m_iParagraphCount;

			public RTFPasteHandler(RichTextCopyItem pCopyItem)
			{
				m_oCopyItem = pCopyItem;
				m_oStack = new Stack<Dictionary<String, String>>();
				m_oState = new Dictionary<String, String>();
				// The base dictionary is pushed before LoadDefault fills it, so the stack's bottom
				// entry is the same object and also holds the defaults.
				m_oStack.Push(m_oState);
				LoadDefault();
				m_iParagraphCount = 0;
			}

			/// <summary>
			/// Add throws on an existing key, so this runs only on the fresh base dictionary.
			/// "text-decoration" starts empty so that SetTextDecoration always finds the key.
			/// </summary>
			private void LoadDefault()
			{
				m_oState.Add("text-align", "left");
				m_oState.Add("line-height", "13.8pt");
				m_oState.Add("vertical-align", "0pt");
				m_oState.Add("color", "#000000");
				m_oState.Add("text-decoration", String.Empty);
				m_oState.Add("font-stretch", "normal");
				m_oState.Add("font-family", "Helvetica");
				m_oState.Add("font-size", "12pt");
				m_oState.Add("font-style", "normal");
				m_oState.Add("font-weight", "normal");
			}

			public void ProcessString(String pString)
			{
				// Clone the state dictionary
				Dictionary<String, String> oState = m_oState;
				// The old dictionary goes to the new run below, so the handler continues with a
				// copy and later Set calls cannot change runs already emitted.
				m_oState = new Dictionary<String, String>();
				foreach (String key in oState.Keys)
				{
					m_oState[key] = oState[key];
				}

				// Pending breaks are prefixed: two NewParagraph calls before any text, then "Hi",
				// produce the run "\r\rHi", and AddGroup counts all three characters.
				if (m_iParagraphCount > 0)
				{
					String paragraphText = new String('\r', m_iParagraphCount);
					pString = paragraphText + pString;
					m_iParagraphCount = 0;
				}

				RichTextCopyItemItem charGroup = new RichTextCopyItemItem(oState, pString);
				m_oCopyItem.AddGroup(charGroup);
			}

			public void NewParagraph()
			{
				IRichTextCopyItemItem lastItem = m_oCopyItem.Groups.LastOrDefault();
				if (lastItem != null)
				{
					// A break after existing text is appended to the last run. The owner's total
					// is bumped directly because AddGroup is not called here.
					lastItem.Text = lastItem.Text + '\r';
					m_oCopyItem.m_iTextLength++;
				}
				else
				{
					m_iParagraphCount++;
				}
			}

			public void Push()
			{
				// Saves the current object and continues on a copy, so Pop brings back the style
				// as it was before the group.
				m_oStack.Push(m_oState);

				// Clone the state dictionary
				Dictionary<String, String> oState = m_oState;
				m_oState = new Dictionary<String, String>();
				foreach (String key in oState.Keys)
				{
					m_oState[key] = oState[key];
				}
			}

			public void Pop()
			{
				m_oState = m_oStack.Pop();
			}

			public void SetFont(String pFont)
			{
				m_oState["font-family"] = pFont;
			}

			public void SetFontSize(Single pFontSize)
			{
				// Stores the size in points and a line height of 1.15 times the size, the same
				// ratio as LoadDefault's 12pt and 13.8pt.
				m_oState["font-size"] = pFontSize.ToString(PDFUtil.NFI) + "pt";
				m_oState["line-height"] = (pFontSize * 1.15f).ToString(PDFUtil.NFI) + "pt";
			}

			public void SetColor(String pColor)
			{
				m_oState["color"] = pColor;
			}

			public void SetBold(Boolean pVal)
			{
				m_oState["font-weight"] = pVal ? "bold" : "normal";
			}

			public void SetItalic(Boolean pVal)
			{
				m_oState["font-style"] = pVal ? "italic" : "normal";
			}

			public void SetUnderline(Boolean pVal)
			{
				SetTextDecoration(pVal, "underline");
			}

			public void SetStrikeThrough(Boolean pVal)
			{
				SetTextDecoration(pVal, "line-through");
			}

			/// <summary>
			/// Adds or removes pKey as a space-separated token. Removing "underline" from
			/// "line-through underline" leaves "line-through ", and Trim gives "line-through";
			/// adding to an empty value gives pKey alone.
			/// </summary>
			private void SetTextDecoration(Boolean pVal, String pKey)
			{
				String value = m_oState["text-decoration"];
				if (pVal && !value.Contains(pKey))
				{
					if (String.IsNullOrEmpty(value))
					{
						value = pKey;
					}
					else
					{
						value = value + " " + pKey;
					}
				}
				else if (!pVal && value.Contains(pKey))
				{
					value = value.Replace(pKey, String.Empty).Trim();
				}

				m_oState["text-decoration"] = value;
			}

			public void SetTextAlign(String pAlignment)
			{
				m_oState["text-align"] = pAlignment;
			}

			public void SetVerticalAlign(String pAlignment)
			{
				m_oState["vertical-align"] = pAlignment;
			}
		}

		public void AddRTF(String pRTF)
		{
			// Each char is written as its low byte, so the RTF is read as 8-bit text. The parsed
			// runs are appended after any existing runs.
			MemoryStream oReader = new MemoryStream(pRTF.Length);
			foreach (Char item in pRTF)
			{
				oReader.WriteByte((Byte)item);
			}

			oReader.Position = 0;

			RTFReader oRTF = new RTFReader();
			oRTF.Load(oReader, new RTFPasteHandler(this));
		}

		public String GetRTF()
		{
			RTFWriter oRTF = new RTFWriter();
			oRTF.Begin();

			// The first pass collects each distinct font and color, because the writer receives
			// its font and color tables through AddFonts and AddColors before any run is appended.
			HashSet<String> fonts = new HashSet<String>();
			HashSet<String> colors = new HashSet<String>();

			foreach (IRichTextCopyItemItem item in m_oCharGroups)
			{
				String fontFamily;
				if (item.Styles.TryGetValue("font-family", out fontFamily))
				{
					if (!fonts.Contains(fontFamily))
					{
						fonts.Add(fontFamily);
					}
				}

				String color;
				if (item.Styles.TryGetValue("color", out color))
				{
					if (!colors.Contains(color))
					{
						colors.Add(color);
					}
				}
			}

			oRTF.AddFonts(fonts);
			oRTF.AddColors(colors);

			// The second pass emits each run's stored styles and then its text; a missing key
			// makes no call for that setting.
			foreach (IRichTextCopyItemItem item in m_oCharGroups)
			{
				String fontFamily;
				if (item.Styles.TryGetValue("font-family", out fontFamily))
				{
					oRTF.SetFont(fontFamily);
				}

				String color;
				if (item.Styles.TryGetValue("color", out color))
				{
					oRTF.SetColor(color);
				}

				String fontSize;
				Single pointSize;
				Int32 halfPoints;
				// Sizes go to the writer in half-points, so "10.5pt" gives 21. Values without a
				// two-character unit, or that fail to parse, are skipped.
				if (item.Styles.TryGetValue("font-size", out fontSize) && fontSize.Length > 2 && float.TryParse(fontSize.Substring(0, fontSize.Length - 2), NumberStyles.Float, PDFUtil.NFI, out pointSize))
				{
					halfPoints = (Int32)Math.Round(pointSize * 2);
					oRTF.SetFontSize(halfPoints);
				}

				String fontWeight;
				if (item.Styles.TryGetValue("font-weight", out fontWeight))
				{
					oRTF.SetBold(fontWeight.ToLower() == "bold");
				}

				String fontStyle;
				if (item.Styles.TryGetValue("font-style", out fontStyle))
				{
					oRTF.SetItalic(fontStyle.ToLower() == "italic");
				}

				String textDecoration;
				if (item.Styles.TryGetValue("text-decoration", out textDecoration))
				{
					// Substring checks on the lowered value decide both flags, and each flag is
					// set explicitly so either can be switched off.
					textDecoration = textDecoration.ToLower();
					oRTF.SetUnderline(textDecoration.Contains("underline"));
					oRTF.SetStrikeThrough(textDecoration.Contains("line-through"));
				}

				String textAlign;
				if (item.Styles.TryGetValue("text-align", out textAlign))
				{
					oRTF.SetTextAlignment(textAlign);
				}

				String verticalAlign;
				if (item.Styles.TryGetValue("vertical-align", out verticalAlign))
				{
					oRTF.SetVerticalAlignment(verticalAlign);
				}

				oRTF.Append(item.Text);
			}

			return oRTF.End();
		}
	}
}
