/*
 * Holds the element names used in the locale set XML as constants, so code refers to each tag
 * without spelling the string again. Most names come as singular and plural pairs, such as
 * datePattern and datePatterns or monthNames and month, with locale and localeSet as the outer
 * pair. The class is static and internal, so only this assembly uses the keys, and being const
 * their text is compiled into each use.
 */
namespace Mirilix.Core.XFA.DOMLocaleSet
{
	static class LocaleSetKeys
	{
		public const string KEY_CALENDARSYMBOLS 	= "calendarSymbols";
		public const string KEY_CURRENCYSYMBOL 		= "currencySymbol";
        public const string KEY_CURRENCYSYMBOLS 	= "currencySymbols";
        public const string KEY_DATEPATTERN			= "datePattern";
        public const string KEY_DATEPATTERNS		= "datePatterns";
        public const string KEY_DATETIMESYMBOLS		= "dateTimeSymbols";
		public const string KEY_DAY					= "day";
		public const string KEY_DAYNAMES			= "dayNames";
		public const string KEY_ERA					= "era";
		public const string KEY_ERANAMES			= "eraNames";
		public const string KEY_LOCALE 				= "locale";
		public const string KEY_LOCALESET  			= "localeSet";
		public const string KEY_MERIDIEM			= "meridiem";
		public const string KEY_MERIDIEMNAMES		= "meridiemNames";
		public const string KEY_MONTH				= "month";
		public const string KEY_MONTHNAMES			= "monthNames";
        public const string KEY_NUMBERPATTERN   	= "numberPattern";
        public const string KEY_NUMBERPATTERNS  	= "numberPatterns";
 		public const string KEY_NUMBERSYMBOL		= "numberSymbol";
		public const string KEY_NUMBERSYMBOLS		= "numberSymbols";
		public const string KEY_TIMEPATTERN			= "timePattern";
		public const string KEY_TIMEPATTERNS		= "timePatterns";
		public const string KEY_TYPEFACE			= "typeface";
		public const string KEY_TYPEFACES			= "typefaces";	        
    }
}
