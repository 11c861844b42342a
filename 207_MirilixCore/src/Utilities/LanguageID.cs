/*
 * Maps languages to Windows locale IDs held as ushort; members are listed alphabetically, not by
 * value.
 */
namespace Mirilix.Core.Utilities
{
	/// <summary>
	/// Not a complete enumeration.  See https://msdn.microsoft.com/en-us/library/cc233982.aspx
	/// </summary>
	public enum LanguageID : ushort
	{
		Arabic = 1025,
		Basque = 1069,
		Catalan = 1027,
		ChineseSimplified = 2052,
		ChineseTraditional = 1028,
		Czech = 1029,
		Danish = 1030,
		Dutch = 1043,
		English = 1033,
		/// <summary>
		/// English 1033 (0x409) and EnglishGB 2057 (0x809) share the low primary-language bits 0x09
		/// and differ only in the sublanguage bits.
		/// </summary>
		EnglishGB = 2057,
		Finnish = 1035,
		French = 1036,
		German = 1031,
		Greek = 1032,
		Hebrew = 1037,
		Hungarian = 1038,
		Italian = 1040,
		Japanese = 1041,
		Korean = 1042,
		Norwegian = 1044,
		Polish = 1045,
		/// <summary>
		/// Portuguese 2070 (0x816) and PortugueseBrazil 1046 (0x416) likewise share primary
		/// language 0x16.
		/// </summary>
		Portuguese = 2070,
		PortugueseBrazil = 1046,
		Russian = 1049,
		Slovakian = 1051,
		Slovenian = 1060,
		Spanish = 3082,
		Swedish = 1053,
		Turkish = 1055
	}
}
