using System;

namespace Mirilix.Core.XFA.PictureClause
{
	// Written for this part: HelperOperations.2.cs and TimeHelper.cs call these two helpers,
	// which stand nowhere else in the tree.
	public static partial class HelperOperations
	{
		/// <summary>The characters of the string in reverse order.</summary>
		public static string reverseString(string input)
		{
			char[] chars = input.ToCharArray();
			Array.Reverse(chars);
			return new string(chars);
		}

		/// <summary>True for the ASCII digits 0-9 only.</summary>
		public static bool isDigitChar(char c)
		{
			return c >= '0' && c <= '9';
		}
	}
}
