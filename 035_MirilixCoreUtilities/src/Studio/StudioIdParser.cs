/*
 * Normalizes a nine-digit public ID to the form ddd-ddd-ddd. When no form fits, it returns false
 * and the out value keeps the input unchanged.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Mirilix.Core.Utilities.Extensions;

namespace Mirilix.Core.Utilities.Studio
{
	public static class StudioIdParser
	{
		private static readonly Regex _publicIdRegex =
			new Regex(@"
					        ^
						        ([0-9]{3})
						        [-. ]?
						        ([0-9]{3})
						        [-. ]?
						        ([0-9]{3})
					        $
				        ", RegexOptions.IgnorePatternWhitespace);

		public static bool CleansePublicId(string pPublicId, out string pCleanseId)
		{
			pCleanseId = pPublicId;

			if (pPublicId.IsNullOrEmpty())
				return false;

			if (_publicIdRegex.IsMatch(pPublicId))
			{
				pCleanseId = _publicIdRegex.Replace(pPublicId, m => m.Groups[1].Value + "-" + m.Groups[2].Value + "-" + m.Groups[3].Value);
				return true;
			}

			// Fallback for other separators: "(123) 456/789" keeps only its digits, "123456789",
			// which then matches and becomes "123-456-789". Ten digits never match.
			var digits = new string(pPublicId.Where(Char.IsDigit).ToArray());

			if (_publicIdRegex.IsMatch(digits))
			{
				pCleanseId = _publicIdRegex.Replace(digits, m => m.Groups[1].Value + "-" + m.Groups[2].Value + "-" + m.Groups[3].Value);
				return true;
			}

			return false;
		}
	}
}
