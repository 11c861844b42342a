using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Specifies the locale.<br/>
	///  Content: RFC3066 compliant. Computer-readable form is as per ISO 639 and form is language[_territory][.codeset][@modifier].<br/>
	///  E.g.: Japanese (Japan): ja_JA Japanese (Katakana, Japan): ja_JP.Shift_JIS Japanese (Hiragana, Japan): ja_JP.Shift_JIS@hiragana Korean (Korea): ko_KR.ANSI_X3.4-1968@UNICODE German(German): de_DE German(Austria-German):de_AT German(Swiss-German): de_CH English (United States):en_US English(British English): en_GB French (France): fr_FR French (Canada): fr_CA French (Swiss-French): fr_CH Italian (Italy): it_IT Italian (Swiss-Italian): it_CH<br/>
	/// </summary>
	internal class Locale : ConfigurationElement
	{
		public override string className => "locale";

		public Locale(XElement pElem) : base(pElem) { }

		/// <summary>
		///  RFC3066 compliant.<br/>
		///  Computer-readable form is as per ISO 639 and form is language[_territory][.codeset][@modifier].<br/>
		///  E.g.: Japanese (Japan): ja_JA Japanese (Katakana, Japan): ja_JP.Shift_JIS Japanese (Hiragana, Japan): ja_JP.Shift_JIS@hiragana Korean (Korea): ko_KR.ANSI_X3.4-1968@UNICODE German(German): de_DE German(Austria-German):de_AT German(Swiss-German): de_CH English (United States):en_US English(British English): en_GB French (France): fr_FR French(Canada): fr_CA French(Swiss-French): fr_CH. Italian (Italy): it_IT Italian (Swiss-Italian): it_CH. Default en_US<br/>
		/// </summary>
		public string Content
		{
			get
			{
				// Both null and empty content fall back to "en_US". Whitespace-only content is
				// returned unchanged.
				if (string.IsNullOrEmpty(_content))
				{
					return "en_US";
				}
				// The value is returned without checking it against the language[_territory] form.
				return _content;
			}
		}
	}
}
