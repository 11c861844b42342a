/*
 * Keeps font sizes within 1 to 144 points, rounded to two decimals, and builds the matching format
 * string: "0.##", or "0.00" with trailing zeros.
 */
using System;
using System.Text;

namespace Mirilix.Core.Utilities.Text
{
	public class RichTextHelper
	{
		public const float MAXIMUM_FONT_SIZE = 144f;
		public const float MINIMUM_FONT_SIZE = 1f;
		public const float DEFAULT_FONT_SIZE = 8f;
		public const int FONT_SIZE_PRECISION = 2;

		static public float GetValidFontSize(float pNewSize)
		{
			// Sizes below the minimum reset to the default, so 0.5 becomes 8, while 200 is clamped
			// to 144.
			if (pNewSize < MINIMUM_FONT_SIZE)
			{
				pNewSize = DEFAULT_FONT_SIZE;
			}
			if (pNewSize > MAXIMUM_FONT_SIZE)
			{
				pNewSize = MAXIMUM_FONT_SIZE;
			}
			pNewSize = (float)Math.Round(pNewSize, FONT_SIZE_PRECISION);
			return pNewSize;
		}

		static public string GetFontSizeFormatString(bool pTrailingZeros = false)
		{
			StringBuilder format = new StringBuilder("0.");
			for (int i = 0; i < FONT_SIZE_PRECISION; i++)
			{
				format.Append(pTrailingZeros ? '0' : '#');
			}
			return format.ToString();
		}
	}
}
