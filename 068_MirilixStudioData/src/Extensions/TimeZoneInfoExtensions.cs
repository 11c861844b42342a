using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Data.Extensions
{
	/// <summary>
	/// Maps a zone to an abbreviation by its whole-hour standard offset only.
	/// </summary>
	public static class TimeZoneInfoExtensions 
	{
		/// <summary>
		/// Keys run from -12 to 14. Each offset has a single label, so all zones that share an
		/// offset get the same abbreviation.
		/// </summary>
		private static Dictionary<int, string> _utcOffsetAbbreviations = new Dictionary<int, string> 
		{
			{ -12, "AoE" }, // Anywhere on Earth
			{ -11, "SST" }, // Samoa Standard Time
			{ -10, "HST" }, // Hawaii-Aleutian Standard Time
			{ -9, "AKST" }, // Alaska Standard Time
			{ -8, "PST" }, // Pacific Standard Time
			{ -7, "MST" }, // Mountain Standard Time
			{ -6, "CST" }, // Central Standard Time
			{ -5, "EST" }, // Eastern Standard Time
			{ -4, "AST" }, // Atlantic Standard Time
			{ -3, "SPST" }, // South Pole Standard Time
			{ -2, "BRST" }, // Brasilia Summer Time
			{ -1, "CVT" }, // Cape Verde Time
			{ 0, "GMT" }, // Greenwich Mean Time
			{ 1, "CET" }, // Central European Time
			{ 2, "EET" }, // Eastern European Time
			{ 3, "EEST" }, // Eastern European Summer Time
			{ 4, "GST" }, // Gulf Standard Time
			{ 5, "YEKT" }, // Yekaterinburg Time
			{ 6, "BST" }, // Bangladesh Standard Time
			{ 7, "ICT" }, // Indochina Time
			{ 8, "SGT" }, // Singapore Time
			{ 9, "JST" }, // Japan Standard Time
			{ 10, "ChST" }, // Chamorro Standard Time
			{ 11, "MAGT" }, // Magadan Time
			{ 12, "NZST" }, // New Zealand Standard Time
			{ 13, "PHOT" }, // Phoenix Island Time
			{ 14, "LINT" }, // Line Island Time
		};

		public static string Abbreviation(this TimeZoneInfo context) 
		{
			// BaseUtcOffset ignores daylight saving, and .Hours truncates toward zero. For
			// example, +05:30 gives 5, which maps to "YEKT", and -03:30 gives -3, which maps to
			// "SPST". An offset outside -12..14 throws KeyNotFoundException.
			return _utcOffsetAbbreviations[context.BaseUtcOffset.Hours];
		}
	}
}
