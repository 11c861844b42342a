using System;

namespace Mirilix.Core.XFA.PictureClause
{
	// HelperOperations.Current.cs and TimeHelper.cs call the first two helpers; InputParser calls matchAnyCharacter
	// and matchAnyCharacterReversed for the "?" global token.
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

		/// <summary>The input after its first character; an empty input is a format error.</summary>
		public static string matchAnyCharacter(string input)
		{
			if (input.Length == 0)
				throw new FormatException();
			return input.Substring(1);
		}

		/// <summary>The input without its last character (numeric patterns read from the end); an empty input is a format error.</summary>
		public static string matchAnyCharacterReversed(string input)
		{
			if (input.Length == 0)
				throw new FormatException();
			return input.Substring(0, input.Length - 1);
		}
	}
}
