/*
 * Implements a date column whose settings live in the column dictionary: an optional default style
 * name and a display format string. The XML constructor, SetData and the property setters all
 * store None by removing the entry rather than writing it. They all fall back to the MM/dd/yy
 * format when none is given. Static helpers convert between DateTime and the PDF date string form.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.Columns
{
	public class BSIColumnItemDate : BSIColumnItem
	{
		public enum BSIColumnItemDateDefaultStyle
		{
			None,
			Current,
			Custom
		};

		#region Constants

		public const string KEY_DEFAULT_STYLE = "DefaultStyle";
		public const string KEY_FORMAT = "Format";
		public const string DEFAULT_FORMAT = "MM/dd/yy";

		#endregion Constants

		#region EnD

		internal BSIColumnItemDate(BSIColumns pColumns, PDFDictionary pDict, int pRealIndex)
			: base(pColumns, pDict, pRealIndex)
		{
		}
		internal BSIColumnItemDate(BSIColumns pColumns, XElement pXel)
			: base(pColumns, pXel)
		{
			// A missing or unrecognised style becomes None, and the entry is removed, so the
			// stored dictionary never holds None.
			BSIColumnItemDateDefaultStyle defaultStyle = BSIColumnItemDateDefaultStyle.None;
			XElement oDataXel = pXel.Element(KEY_DEFAULT_STYLE);
			if (oDataXel != null)
			{
				defaultStyle = ParseDefaultStyle(oDataXel.Value);
			}
			if (defaultStyle != BSIColumnItemDateDefaultStyle.None)
			{
				m_oDict[KEY_DEFAULT_STYLE] = new PDFName(defaultStyle.ToString(), false);
			}
			else
			{
				m_oDict.Remove(KEY_DEFAULT_STYLE);
			}

			oDataXel = pXel.Element(KEY_FORMAT);
			if (oDataXel != null)
			{
				m_oDict[KEY_FORMAT] = new PDFString(oDataXel.Value, PDFStringEncodeEnum.PDFDocEncoding);
			}
			else
			{
				// After XML loading Format is always present, falling back to the default format.
				m_oDict[KEY_FORMAT] = new PDFString(DEFAULT_FORMAT, PDFStringEncodeEnum.PDFDocEncoding);
			}
		}
		internal override void SaveToXml(XmlWriter pXmlTextWriter)
		{
			base.SaveToXml(pXmlTextWriter);

			pXmlTextWriter.WriteElementString(KEY_DEFAULT_STYLE, DefaultStyle.ToString());
			pXmlTextWriter.WriteElementString(KEY_FORMAT, Format);
		}
		protected override void GetData(Dictionary<string, string> pData)
		{
			base.GetData(pData);

			pData.Add(KEY_DEFAULT_STYLE, DefaultStyle.ToString());
			pData.Add(KEY_FORMAT, Format);
		}
		/// <summary>
		/// SetData follows the same rules as the XML constructor: an unknown style is removed and a
		/// missing format gets the default.
		/// </summary>
		protected internal override void SetData(Dictionary<string, string> pData)
		{
			base.SetData(pData);

			BSIColumnItemDateDefaultStyle defaultStyle = BSIColumnItemDateDefaultStyle.None;
			string strDefaultStyle;
			if (pData.TryGetValue(KEY_DEFAULT_STYLE, out strDefaultStyle))
			{
				defaultStyle = ParseDefaultStyle(strDefaultStyle);
			}
			if (defaultStyle != BSIColumnItemDateDefaultStyle.None)
			{
				m_oDict[KEY_DEFAULT_STYLE] = new PDFName(defaultStyle.ToString(), false);
			}
			else
			{
				m_oDict.Remove(KEY_DEFAULT_STYLE);
			}

			string strFormat;
			if (pData.TryGetValue(KEY_FORMAT, out strFormat))
			{
				m_oDict[KEY_FORMAT] = new PDFString(strFormat, PDFStringEncodeEnum.PDFDocEncoding);
			}
			else
			{
				m_oDict[KEY_FORMAT] = new PDFString(DEFAULT_FORMAT, PDFStringEncodeEnum.PDFDocEncoding);
			}
		}

		#endregion EnD

		#region Public Properties

		internal override string Subtype
		{
			get { return KEY_DATE; }
		}
		public override BSIColumnItemType Type
		{
			get { return BSIColumnItemType.Date; }
		}
		public BSIColumnItemDateDefaultStyle DefaultStyle
		{
			get
			{
				PDFName oName = m_oDict[KEY_DEFAULT_STYLE] as PDFName;
				if (oName != null)
				{
					return ParseDefaultStyle(oName.Value);
				}

				return BSIColumnItemDateDefaultStyle.None;
			}
			set
			{
				m_oColumns.Edit();

				if (value != BSIColumnItemDateDefaultStyle.None)
				{
					m_oDict[KEY_DEFAULT_STYLE] = new PDFName(value.ToString(), false);
				}
				else
				{
					m_oDict.Remove(KEY_DEFAULT_STYLE);
				}
			}
		}
		/// <summary>
		/// Only a default style counts as a default value here; the base class's default is not
		/// consulted.
		/// </summary>
		public override bool HasDefaultValue
		{
			get
			{
				return DefaultStyle != BSIColumnItemDateDefaultStyle.None;
			}
		}
		/// <summary>
		/// Matches exact, case-sensitive enum names only. Any other text, including a style written
		/// in different case, maps to None instead of throwing.
		/// </summary>
		public static BSIColumnItemDateDefaultStyle ParseDefaultStyle(string pDefaultStyle)
		{
			Type dateType = typeof(BSIColumnItemDateDefaultStyle);
			if (Enum.IsDefined(dateType, pDefaultStyle))
			{
				return (BSIColumnItemDateDefaultStyle)Enum.Parse(dateType, pDefaultStyle);
			}

			return BSIColumnItemDateDefaultStyle.None;
		}
		public static string EncodeDate(DateTime pDate)
		{
			return new PDFDate(pDate).DateString.Value;
		}
		/// <summary>
		/// A null or empty string gives DateTime.MinValue; any other string is parsed by PDFDate.
		/// </summary>
		public static DateTime DecodeDate(string pDate)
		{
			if (string.IsNullOrEmpty(pDate))
			{
				return DateTime.MinValue;
			}

			PDFDate oDate = new PDFDate(pDate);
			return oDate.DateTime;
		}
		/// <summary>
		/// When the entry is missing or not a string, the getter returns the default format.
		/// </summary>
		public string Format
		{
			get
			{
				PDFString oString = m_oDict[KEY_FORMAT] as PDFString;
				if (oString != null)
				{
					return oString.Value;
				}

				return DEFAULT_FORMAT;
			}
			set
			{
				m_oColumns.Edit();

				m_oDict[KEY_FORMAT] = new PDFString(value, PDFStringEncodeEnum.PDFDocEncoding);
			}
		}

		#endregion Public Properties
	}
}
