/*
 * Converts header and footer settings to and from an XML document whose root is
 * HeaderFooterSettings. GetDocSettingsXML writes font, color, margins, page range, default page
 * and date nodes, then the left, center and right sections of the header and footer, and returns
 * the XML as a string. A section template's <<...>> tokens become Page or Date child elements, and
 * the raw template is kept in a Template attribute with << and >> swapped for (( and )). The
 * string constructor parses existing XML, which the public Get methods then read. Writing relies
 * on _dateNodeNames, which only the parameterless constructor fills.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Graphics;
using DradeZa.Fonts.Cache.FontItem;
using Mirilix.Types.Core.Enums;

namespace DradeZa.HeaderFooter
{
	public class HeaderFooterXml
	{
		private const string HEADERFOOTERSETTINGS_VERSION_VALUE = "8.0";

		/// <summary>
		/// Static and shared by every instance: token names listed here are dropped from section
		/// output by WriteHeaderFooterToken.
		/// </summary>
		private static List<string> _fileDataKeys = new List<string>();

		private Dictionary<char, string> _dateNodeNames;

		private XDocument _xdocument;

		public static List<string> FileDataKeys
		{
			set
			{
				// Only the first assignment made while the list is empty takes effect; any later
				// assignment is ignored. There is no getter.
				if (_fileDataKeys.Count == 0)
				{
					_fileDataKeys = value;
				}
			}
		}

		public HeaderFooterXml()
		{
			_dateNodeNames = new Dictionary<char, string>();
			_xdocument = null;
			InitDateNodeNames();
		}

		/// <summary>
		/// A null or empty string leaves _xdocument null, so every Get method then fails. Malformed
		/// XML makes XDocument.Parse throw.
		/// </summary>
		public HeaderFooterXml(string pHeaderFooterXml)
		{
			if (!string.IsNullOrEmpty(pHeaderFooterXml))
			{
				_xdocument = XDocument.Parse(pHeaderFooterXml);
			}
		}

		/// <summary>
		/// The format attribute is the digit count: characters before the separator, or the whole
		/// remaining text if the separator is absent. A component missing from the template gets 0.
		/// Example: "MM/dd/yyyy" with '/' gives 2.
		/// </summary>
		private static void WriteNumDigits(XmlWriter pXmlWriter, string pTemplate, char pSeparator, bool pMissingComponent)
		{
			int digitCount = 0;
			int separatorIndex = pTemplate.IndexOf(pSeparator);
			if (!pMissingComponent)
			{
				digitCount = ((separatorIndex > -1) ? separatorIndex : pTemplate.Length);
			}
			pXmlWriter.WriteAttributeString("format", digitCount.ToString());
		}

		/// <summary>
		/// The first character of the remaining template picks the component, and an empty template
		/// gives '*'. If that character is the separator, it is written as text. Otherwise the
		/// letter is crossed off componentsToProcess and written as an element with its digit
		/// count.
		/// </summary>
		private void WriteDateComponent(XmlWriter pXmlWriter, string pTemplate, char pSeparator, bool pMissingComponent, ref string componentsToProcess)
		{
			char c = (!string.IsNullOrEmpty(pTemplate)) ? pTemplate[0] : '*';
			if (c == pSeparator)
			{
				string value = Convert.ToString(c);
				pXmlWriter.WriteString(value);
				return;
			}
			int letterIndex = componentsToProcess.IndexOf(c);
			if (letterIndex > -1)
			{
				componentsToProcess = componentsToProcess.Remove(letterIndex, 1);
			}
			string localName = _dateNodeNames.ContainsKey(c) ? _dateNodeNames[c] : string.Empty;
			pXmlWriter.WriteStartElement(localName);
			WriteNumDigits(pXmlWriter, pTemplate, pSeparator, pMissingComponent);
			pXmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Walks the template one component or separator at a time. Trace for "MM/dd": Month format
		/// 2, text "/", Day format 2 (no separator left, so the length counts). Then remaining
		/// becomes the unprocessed "y", which is written as Year format 0. The loop ends once both
		/// strings are empty.
		/// </summary>
		private void WriteDateNode(XmlWriter pXmlWriter, string pTemplate)
		{
			string separators = "/ ,:";
			string remaining = pTemplate.Replace("<<", "");
			remaining = remaining.Replace(">>", "");
			pXmlWriter.WriteStartElement("Date");
			string componentsToProcess = "Mdy";
			int charIndex = 0;
			bool pMissingComponent = false;
			do
			{
				int separatorIndex = remaining.IndexOfAny(separators.ToCharArray());
				char c = (separatorIndex > -1) ? remaining[separatorIndex] : '*';
				WriteDateComponent(pXmlWriter, remaining, c, pMissingComponent, ref componentsToProcess);
				charIndex = remaining.IndexOf(c);
				// No separator remains, so the rest of the template was one component. The letters
				// still unseen in "Mdy" are queued and marked missing, so each of Month, Day and
				// Year is written.
				if (charIndex == -1)
				{
					remaining = componentsToProcess;
					pMissingComponent = true;
				}
				else if (charIndex == 0)
				{
					remaining = remaining.Remove(0, 1);
				}
				else if (charIndex > 0)
				{
					remaining = remaining.Substring(charIndex);
				}
			}
			while (componentsToProcess.Length > 0 || remaining.Length > 0);
			pXmlWriter.WriteEndElement();
		}

		private void WriteHeaderFooterToken(XmlWriter pXmlWriter, string pToken, string pPosition)
		{
			string tokenName = pToken.Replace("<<", "");
			tokenName = tokenName.Replace(">>", "");
			// Bates Number tokens and file-data keys produce no output at all, not even their
			// literal text.
			if (tokenName.Contains("Bates Number") || _fileDataKeys.Contains(tokenName))
			{
				return;
			}
			// The order of the tests matters. A token without << is literal text, and one
			// containing '1' is a page token even if it also contains 'M'. A << token with neither
			// character is dropped.
			if (!pToken.Contains("<<"))
			{
				pXmlWriter.WriteString(pToken);
			}
			else if (pToken.Contains("1"))
			{
				WritePageNode(pXmlWriter, pToken);
			}
			else if (pToken.Contains("M"))
			{
				WriteDateNode(pXmlWriter, pToken);
			}
		}

		private void WriteHeaderFooterText(XmlWriter pXmlWriter, PageHeaderFooter pPageHeaderFooter, string pPosition)
		{
			if (pPageHeaderFooter == null)
			{
				pXmlWriter.WriteElementString(pPosition, string.Empty);
				return;
			}
			// Escaped with (( )) so the Template attribute can be unescaped by
			// GetHeaderFooterTemplates.
			string escapedTemplate = pPageHeaderFooter.Template.Replace("<<", "((");
			escapedTemplate = escapedTemplate.Replace(">>", "))");
			if (!pPageHeaderFooter.Template.Contains("<<"))
			{
				pXmlWriter.WriteElementString(pPosition, pPageHeaderFooter.Template);
				return;
			}
			List<string> list = new List<string>();
			if (pPageHeaderFooter.Template.Contains("<<"))
			{
				char oldChar = '|';
				char newChar = '\u0001';
				// Literal '|' is first swapped for U+0001 so it survives the split, and is
				// restored for each piece below. Then '|' marks token boundaries. Example: "Date:
				// <<MM/dd/yyyy>>" splits into "Date: " and "<<MM/dd/yyyy>>".
				list = new List<string>(pPageHeaderFooter.Template.Replace(oldChar, newChar).Replace("<<", "|<<").Replace(">>", ">>|").Split(new char[1]
				{
					oldChar
				}, StringSplitOptions.RemoveEmptyEntries));
			}
			pXmlWriter.WriteStartElement(pPosition);
			pXmlWriter.WriteAttributeString("Template", escapedTemplate);
			foreach (string item in list)
			{
				WriteHeaderFooterToken(pXmlWriter, item.Replace('\u0001', '|'), pPosition);
			}
			pXmlWriter.WriteEndElement();
		}

		private void WriteFont(XmlWriter pXmlWriter, AFontItem pFontItem, float pFontSize, bool pUnderline)
		{
			pXmlWriter.WriteStartElement("Font");
			string value = string.Empty;
			// The type is "TrueType" when the runtime type name of the font object contains
			// "truetype" in any case, and empty otherwise.
			if (pFontItem.Font.GetType().ToString().ToLower()
				.Contains("truetype"))
			{
				value = "TrueType";
			}
			pXmlWriter.WriteAttributeString("type", value);
			pXmlWriter.WriteAttributeString("size", pFontSize.ToString("0.0"));
			string fontName = pFontItem.FamilyName;
			// Style is appended after a comma, e.g. "Arial,BoldItalic"; a plain font keeps the
			// bare family name.
			if (pFontItem.Bold || pFontItem.Italic)
			{
				fontName += ",";
			}
			if (pFontItem.Bold)
			{
				fontName += "Bold";
			}
			if (pFontItem.Italic)
			{
				fontName += "Italic";
			}
			pXmlWriter.WriteAttributeString("name", fontName);
			// The attribute is omitted when false; GetFontInfo reads a missing attribute as false.
			if (pUnderline)
			{
				pXmlWriter.WriteAttributeString("underline", "true");
			}
			pXmlWriter.WriteEndElement();
		}

		private void WriteColor(XmlWriter pXmlWriter, BBColor pFontColor)
		{
			pXmlWriter.WriteStartElement("Color");
			// Channels are stored as 0–1 fractions with one decimal, so precision is lost. R=128
			// is written as "0.5", and GetFontColor reads it back as 127.
			float red = (float)(int)pFontColor.R / 255f;
			string value = red.ToString("0.0");
			pXmlWriter.WriteAttributeString("r", value);
			float blue = (float)(int)pFontColor.B / 255f;
			value = blue.ToString("0.0");
			pXmlWriter.WriteAttributeString("b", value);
			value = ((float)(int)pFontColor.G / 255f).ToString("0.0");
			pXmlWriter.WriteAttributeString("g", value);
			pXmlWriter.WriteEndElement();
		}

		private void WriteMargins(XmlWriter pXmlWriter, Margins pMargins)
		{
			pXmlWriter.WriteStartElement("Margin");
			pXmlWriter.WriteAttributeString("top", pMargins.Top.ToString("0.0"));
			pXmlWriter.WriteAttributeString("left", pMargins.Left.ToString("0.0"));
			pXmlWriter.WriteAttributeString("right", pMargins.Right.ToString("0.0"));
			pXmlWriter.WriteAttributeString("bottom", pMargins.Bottom.ToString("0.0"));
			pXmlWriter.WriteEndElement();
		}

		private void GetPageRange(List<int> pPages, int pTotalPagesInDoc, PageRangeData pPageRange, out string start, out string end)
		{
			start = "-1";
			end = "-1";
			// From WritePageRange this runs only when the flags are not exactly All, so step is 2
			// there. Pages 2,4,6 give start 2 and end 6, while 2,3,4 give -1 and -1.
			int step = (pPageRange.PageRangeInfo == PageRangeFlags.All) ? 1 : 2;
			// Fewer than two pages, or a list covering the whole document, leaves both values at
			// -1.
			if (pPages.Count >= 2 && pPages.Count != pTotalPagesInDoc)
			{
				bool isRange = true;
				for (int i = 1; i < pPages.Count; i++)
				{
					if (pPages[i] != pPages[i - 1] + step)
					{
						isRange = false;
						break;
					}
				}
				if (isRange)
				{
					start = pPages[0].ToString();
					end = pPages[pPages.Count - 1].ToString();
				}
			}
		}

		private void WritePageRange(XmlWriter pXmlWriter, PageRangeData pPageRange, List<int> pPages, int pTotalPagesInDoc)
		{
			pXmlWriter.WriteStartElement("PageRange");
			string start = "-1";
			string end = "-1";
			if (pPageRange.PageRangeInfo != PageRangeFlags.All)
			{
				GetPageRange(pPages, pTotalPagesInDoc, pPageRange, out start, out end);
			}
			pXmlWriter.WriteAttributeString("start", start);
			pXmlWriter.WriteAttributeString("end", end);
			// Inverted encoding: "0" means the flag is set. GetPageRangeInfo decodes even=1 with
			// odd=0 as Odd.
			string value = pPageRange.PageRangeInfo.HasFlag(PageRangeFlags.Even) ? "0" : "1";
			pXmlWriter.WriteAttributeString("even", value);
			string value2 = pPageRange.PageRangeInfo.HasFlag(PageRangeFlags.Odd) ? "0" : "1";
			pXmlWriter.WriteAttributeString("odd", value2);
			int legacyPageRangeFilterSize = GetLegacyPageRangeFilterSize(pPageRange.PageRangeInfo);
			pXmlWriter.WriteAttributeString("size", legacyPageRangeFilterSize.ToString());
			int legacyPageRangeType = GetLegacyPageRangeType(pPageRange.PageRangeInfo);
			pXmlWriter.WriteAttributeString("type", legacyPageRangeType.ToString());
			pXmlWriter.WriteAttributeString("selectedPages", pPageRange.SelectedPages);
			pXmlWriter.WriteEndElement();
		}

		private int GetLegacyPageRangeFilterSize(PageRangeFlags pFlags)
		{
			// Portrait wins if both orientation flags are set; neither gives 0.
			if (pFlags.HasFlag(PageRangeFlags.Portrait))
			{
				return 1;
			}
			if (pFlags.HasFlag(PageRangeFlags.Landscape))
			{
				return 2;
			}
			return 0;
		}

		private int GetLegacyPageRangeType(PageRangeFlags pFlags)
		{
			// The first matching flag in this order wins, and no match also gives 1.
			// GetPageRangeInfo casts this number straight back to PageRangeFlags.
			if (pFlags.HasFlag(PageRangeFlags.All))
			{
				return 1;
			}
			if (pFlags.HasFlag(PageRangeFlags.VisibleMarkups))
			{
				return 2;
			}
			if (pFlags.HasFlag(PageRangeFlags.AllMarkups))
			{
				return 4;
			}
			if (pFlags.HasFlag(PageRangeFlags.Custom))
			{
				return 8;
			}
			if (pFlags.HasFlag(PageRangeFlags.SummarizedWithMarkups))
			{
				return 16;
			}
			return 1;
		}

		private void WriteHeaders(XmlWriter pXmlWriter, List<PageHeaderFooter> pPageHeadFoot)
		{
			// pPageHeadFoot needs at least six entries: 0–2 for the header and 3–5 for the footer,
			// each possibly null.
			pXmlWriter.WriteStartElement("Header");
			WriteHeaderFooterText(pXmlWriter, pPageHeadFoot[0], "Left");
			WriteHeaderFooterText(pXmlWriter, pPageHeadFoot[1], "Center");
			WriteHeaderFooterText(pXmlWriter, pPageHeadFoot[2], "Right");
			pXmlWriter.WriteEndElement();
		}

		private void WriteFooters(XmlWriter pXmlWriter, List<PageHeaderFooter> pPageHeadFoot)
		{
			pXmlWriter.WriteStartElement("Footer");
			WriteHeaderFooterText(pXmlWriter, pPageHeadFoot[3], "Left");
			WriteHeaderFooterText(pXmlWriter, pPageHeadFoot[4], "Center");
			WriteHeaderFooterText(pXmlWriter, pPageHeadFoot[5], "Right");
			pXmlWriter.WriteEndElement();
		}

		public string GetDocSettingsXML(AFontItem pFontItem, float pFontSize, Margins pMargins, BBColor pFontColor, bool pUnderline, PageRangeData pPageRange, List<PageHeaderFooter> pPageHeadFoot, HeaderFooterDefaults pHeaderFooterDefaults, List<int> pPages, int pTotalPagesInDoc)
		{
			using (Stream stream = new MemoryStream())
			{
				XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
				xmlWriterSettings.Encoding = System.Text.Encoding.UTF8;
				// Keeps the memory stream open after the writer is disposed, so it can be rewound
				// and read below.
				xmlWriterSettings.CloseOutput = false;
				using (XmlWriter xmlWriter = XmlWriter.Create(stream, xmlWriterSettings))
				{
					xmlWriter.WriteStartDocument();
					xmlWriter.WriteStartElement("HeaderFooterSettings");
					xmlWriter.WriteAttributeString("version", "8.0");
					WriteFont(xmlWriter, pFontItem, pFontSize, pUnderline);
					WriteColor(xmlWriter, pFontColor);
					WriteMargins(xmlWriter, pMargins);
					WritePageRange(xmlWriter, pPageRange, pPages, pTotalPagesInDoc);
					// The default formats are written as top-level Page and Date nodes, apart from
					// any inside sections.
					WritePageNode(xmlWriter, pHeaderFooterDefaults.PageNumFormat);
					WriteDateNode(xmlWriter, pHeaderFooterDefaults.DateFormat);
					WriteHeaders(xmlWriter, pPageHeadFoot);
					WriteFooters(xmlWriter, pPageHeadFoot);
					xmlWriter.WriteEndElement();
					xmlWriter.WriteEndDocument();
					xmlWriter.Flush();
				}
				// The writer leaves the position at the end; without rewinding, ReadToEnd would
				// return an empty string.
				stream.Position = 0L;
				using (StreamReader streamReader = new StreamReader(stream))
				{
					return streamReader.ReadToEnd();
				}
			}
		}

		private void WritePageOffset(XmlWriter pXmlWriter, string pTemplate)
		{
			string value = "0";
			// The offset is the text between '#' and the next '>', minus one. "<<1/n#3>>" gives
			// offset 2. Non-numeric text there makes Convert.ToInt32 throw. ProcessNode adds the
			// one back when reading.
			if (pTemplate.Contains("1#") || pTemplate.Contains("1 of n") || pTemplate.Contains("1/n") || pTemplate.Contains("Page"))
			{
				int offsetStart = pTemplate.IndexOf('#') + 1;
				if (offsetStart > 0)
				{
					int offsetEnd = pTemplate.IndexOf('>', offsetStart);
					if (offsetEnd > -1)
					{
						value = pTemplate.Substring(offsetStart, offsetEnd - offsetStart);
						value = (Convert.ToInt32(value) - 1).ToString();
					}
				}
			}
			pXmlWriter.WriteAttributeString("offset", value);
		}

		private void WritePageNode(XmlWriter pXmlWriter, string pTemplate)
		{
			pXmlWriter.WriteStartElement("Page");
			WritePageOffset(pXmlWriter, pTemplate);
			// Text and elements are written in display order: optional "Page", the page index,
			// then "of" or "/", and then the total.
			if (pTemplate.Contains("Page"))
			{
				pXmlWriter.WriteString("Page");
			}
			pXmlWriter.WriteStartElement("PageIndex", "0");
			pXmlWriter.WriteAttributeString("format", "1");
			pXmlWriter.WriteEndElement();
			if (pTemplate.Contains("1 of n"))
			{
				pXmlWriter.WriteString("of");
			}
			if (pTemplate.Contains("1/n"))
			{
				pXmlWriter.WriteString("/");
			}
			if (pTemplate.Contains("1 of n") || pTemplate.Contains("1/n"))
			{
				pXmlWriter.WriteStartElement("PageTotalNum");
				pXmlWriter.WriteAttributeString("format", "n");
				pXmlWriter.WriteEndElement();
			}
			pXmlWriter.WriteEndElement();
		}

		private void InitDateNodeNames()
		{
			// Lowercase 'h' and uppercase 'H' map to different element names. On the read side,
			// ProcessDateElement handles only Month, Day and Year.
			_dateNodeNames.Add('M', "Month");
			_dateNodeNames.Add('d', "Day");
			_dateNodeNames.Add('y', "Year");
			_dateNodeNames.Add('h', "Hour");
			_dateNodeNames.Add('H', "HOUR");
			_dateNodeNames.Add('m', "Minute");
			_dateNodeNames.Add('t', "AMPM");
		}

		public void GetFontInfo(out string pFontName, out float pFontSize, out bool pUnderline)
		{
			XElement arg = _xdocument.Root.Element("Font");
			pFontName = arg.Attribute("name").Value;
			// 8 is used only when the size attribute is present but empty.
			pFontSize = 8f;
			string value = arg.Attribute("size").Value;
			if (!string.IsNullOrEmpty(value))
			{
				pFontSize = (float)Convert.ToDouble(value);
			}
			string underline = "false";
			XAttribute xAttribute = arg.Attribute("underline");
			if (xAttribute != null)
			{
				underline = xAttribute.Value;
			}
			pUnderline = (underline == "true");
		}

		public BBColor GetFontColor()
		{
			XElement arg = _xdocument.Root.Element("Color");
			// Fractions are scaled by 255 and truncated, not rounded.
			int r = (int)(255.0 * Convert.ToDouble(arg.Attribute("r").Value));
			int g = (int)(255.0 * Convert.ToDouble(arg.Attribute("g").Value));
			int b = (int)(255.0 * Convert.ToDouble(arg.Attribute("b").Value));
			return BBColor.FromArgb(r, g, b);
		}

		public void GetMargins(out double pLeft, out double pTop, out double pRight, out double pBottom)
		{
			XElement xElement = _xdocument.Root.Element("Margin");
			pLeft = Convert.ToDouble(xElement.Attribute("left").Value);
			pTop = Convert.ToDouble(xElement.Attribute("top").Value);
			pRight = Convert.ToDouble(xElement.Attribute("right").Value);
			pBottom = Convert.ToDouble(xElement.Attribute("bottom").Value);
		}

		private void UpdateSelectedPagesFromAdobe(XElement xpageRangeNode, ref PageRangeFlags pPageRangeType, ref string pSelectedPagesText)
		{
			string value = xpageRangeNode.Attribute("start").Value;
			string value2 = xpageRangeNode.Attribute("end").Value;
			// Used only when selectedPages is absent. Start and end are taken as zero-based, so
			// start 0 and end 4 become "1-5" and add the Custom flag.
			if (value != "-1" && value2 != "-1")
			{
				int startPage = Convert.ToInt32(value) + 1;
				int endPage = Convert.ToInt32(value2) + 1;
				pSelectedPagesText = startPage + "-" + endPage;
				pPageRangeType |= PageRangeFlags.Custom;
			}
		}

		public void GetPageRangeInfo(out PageRangeFlags pPageRangeType, out string pSelectedPagesText)
		{
			XElement xElement = _xdocument.Root.Element("PageRange");
			pPageRangeType = 0;
			// Both values equal, or any other combination, leaves neither Odd nor Even set.
			if (xElement.Attribute("even").Value == "1" && xElement.Attribute("odd").Value == "0")
			{
				pPageRangeType |= PageRangeFlags.Odd;
			}
			else if (xElement.Attribute("odd").Value == "1" && xElement.Attribute("even").Value == "0")
			{
				pPageRangeType |= PageRangeFlags.Even;
			}
			XAttribute xAttribute = xElement.Attribute("size");
			if (xAttribute != null)
			{
				SetFlagsFromLegacyFilterSize(Convert.ToInt32(xAttribute.Value), ref pPageRangeType);
			}
			xAttribute = xElement.Attribute("type");
			// The legacy type number is applied only when no odd, even or orientation flag was set
			// above.
			if (xAttribute != null && pPageRangeType == 0)
			{
				pPageRangeType |= (PageRangeFlags)Convert.ToInt32(xAttribute.Value);
			}
			pSelectedPagesText = string.Empty;
			xAttribute = xElement.Attribute("selectedPages");
			if (xAttribute != null)
			{
				pSelectedPagesText = xAttribute.Value;
			}
			else
			{
				UpdateSelectedPagesFromAdobe(xElement, ref pPageRangeType, ref pSelectedPagesText);
			}
		}

		private void SetFlagsFromLegacyFilterSize(int pFilterSize, ref PageRangeFlags pRangeType)
		{
			if (pFilterSize == 1)
			{
				pRangeType |= PageRangeFlags.Portrait;
			}
			else if (pFilterSize == 2)
			{
				pRangeType |= PageRangeFlags.Landscape;
			}
		}

		public List<string> GetHeaderFooterTemplates()
		{
			List<XElement> list = new List<XElement>();
			// Templates come out in the order header Left, Center, Right, then footer Left,
			// Center, Right.
			list.AddRange(_xdocument.Root.Element("Header").Elements());
			list.AddRange(_xdocument.Root.Element("Footer").Elements());
			List<string> list2 = new List<string>();
			foreach (XElement item in list)
			{
				if (item.HasAttributes)
				{
					// For sections written by this class, Template is the only attribute, so
					// FirstAttribute is the escaped template.
					string value = item.FirstAttribute.Value;
					value = value.Replace("((", "<<");
					value = value.Replace("))", ">>");
					list2.Add(value);
					continue;
				}
				if (!string.IsNullOrEmpty(item.Value))
				{
					list2.Add(item.Value);
					continue;
				}
				// A section with no attribute and no text is rebuilt from its child elements. An
				// empty element, as written for a null section, gives an empty string.
				string pOffset = string.Empty;
				string pTemplate = string.Empty;
				BuildTemplate(item.Elements().ToList(), ref pOffset, ref pTemplate);
				list2.Add(pTemplate);
			}
			return list2;
		}

		private bool AppendDateElement(char pChar, string pCount, ref string pTemplate)
		{
			int repeatCount = 0;
			// The format value is the repeat count: "4" with 'y' gives "yyyy", and "0" appends
			// nothing. Non-numeric text throws.
			repeatCount = Convert.ToInt32(pCount);
			pTemplate = pTemplate + new string(pChar, repeatCount);
			return true;
		}

		/// <summary>
		/// Returns false for any element other than Month, Day or Year. The caller then appends " "
		/// plus the format, e.g. PageIndex format "1" becomes " 1".
		/// </summary>
		private bool ProcessDateElement(XElement pElement, string pCount, ref string pTemplate)
		{
			bool result = false;
			if (pElement.Name == "Month")
			{
				result = AppendDateElement('M', pCount, ref pTemplate);
			}
			else if (pElement.Name == "Day")
			{
				result = AppendDateElement('d', pCount, ref pTemplate);
			}
			else if (pElement.Name == "Year")
			{
				result = AppendDateElement('y', pCount, ref pTemplate);
			}
			return result;
		}

		private void AppendValueToTemplate(XElement pElement, XAttribute pFormatAttribute, int pChildIndex, ref string pTemplate)
		{
			if (pFormatAttribute != null)
			{
				// Only the first formatted child of a parent opens the token.
				if (pChildIndex == 0)
				{
					pTemplate = pTemplate + "<<";
				}
				if (!ProcessDateElement(pElement, pFormatAttribute.Value, ref pTemplate))
				{
					pTemplate = pTemplate + " " + pFormatAttribute.Value;
				}
			}
			else if (pElement.Value != null)
			{
				string prefix = (pElement.Value == "Page") ? "<<" : string.Empty;
				pTemplate = pTemplate + prefix + pElement.Value;
			}
		}

		private void ProcessNode(XElement pElement, int pNumChildNodes, ref int pChildIndex, ref string pOffset, ref string pTemplate)
		{
			XAttribute xAttribute = pElement.Attribute("format");
			XAttribute xAttribute2 = pElement.Attribute("offset");
			if (xAttribute2 != null)
			{
				int offsetNumber = Convert.ToInt32(xAttribute2.Value) + 1;
				// An offset of 1 is the default and is not recorded in the template.
				if (offsetNumber != 1)
				{
					pOffset = "#" + offsetNumber;
				}
			}
			AppendValueToTemplate(pElement, xAttribute, pChildIndex, ref pTemplate);
			if (pElement.Elements().Count() != 0)
			{
				// pOffset is shared by ref through the recursion, so an offset found on a parent
				// is emitted when its last formatted child closes the token.
				BuildTemplate(pElement.Elements().ToList(), ref pOffset, ref pTemplate);
			}
			// The last formatted child closes the token. Example: Month 2, Day 2 and Year 4
			// children give "<<MMddyyyy>>".
			if (xAttribute != null && pChildIndex == pNumChildNodes - 1)
			{
				pTemplate = pTemplate + pOffset + ">>";
				pOffset = string.Empty;
			}
			pChildIndex++;
		}

		private void BuildTemplate(List<XElement> pElements, ref string pOffset, ref string pTemplate)
		{
			int pChildIndex = 0;
			foreach (XElement pElement in pElements)
			{
				ProcessNode(pElement, pElements.Count, ref pChildIndex, ref pOffset, ref pTemplate);
			}
			// Removes the spaces AppendValueToTemplate put before format values and after "/", and
			// restores the space in "1 of".
			pTemplate = pTemplate.Replace("<< ", "<<");
			pTemplate = pTemplate.Replace("/ ", "/");
			pTemplate = pTemplate.Replace("1of", "1 of");
		}
	}
}
