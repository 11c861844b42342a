/*
 * Orders strings naturally by splitting each into alternating runs of digits and non-digits, then
 * comparing the runs pairwise, so "file9" sorts before "file10". Null and empty strings are equal
 * to each other and sort first.
 */
using System.Collections;
using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Text
{
	/// <summary>
	/// Compare 2 strings and sort them alphanumerically, accounting for any numeric information in the string.
	/// </summary>
	/// <remarks>
	/// http://www.dotnetspeedtracker.com/admin/ArticleDetail.aspx?id=12
	/// http://www.dotnetspeedtracker.com/articles/AlphanumericComparer.zip
	/// </remarks>
	public class AlphanumericComparerPlus : IComparer
	{
		/// <summary>
		/// Compare 2 strings and sort them alphanumerically, accounting for any numeric information in the string.
		/// </summary>
		public int Compare(object x, object y)
		{
			string s1 = x as string;
			string s2 = y as string;

			if (string.IsNullOrEmpty(s1))
			{
				if (!string.IsNullOrEmpty(s2))
				{
					return -1;
				}
				else
				{
					return 0;
				}
			}
			else if (string.IsNullOrEmpty(s2))
			{
				return 1;
			}

			var pieces1 = Tokenize(s1);
			var pieces2 = Tokenize(s2);

			int index = 0;
			while (index < pieces1.Count && index < pieces2.Count)
			{
				string item1 = pieces1[index];
				string item2 = pieces2[index];
				index++;

				// Two numeric runs compare by integer value, and equal values compare by length,
				// so "7" sorts before "007". A digit run too long for int fails TryParse and is
				// compared as text.
				if (int.TryParse(item1, out var number1))
				{
					if (int.TryParse(item2, out var number2))
					{
						int value = number1 - number2;
						if (value == 0)
						{
							if (item1.Length != item2.Length)
							{
								return item1.Length - item2.Length;
							}
						}
						else
						{
							return value;
						}
					}
					else
					{
						// A numeric run sorts before a non-numeric one at the same position.
						return -1;
					}
				}
				else
				{
					if (int.TryParse(item2, out var number2))
					{
						return 1;
					}
					else
					{
						// Text runs use the culture-sensitive default string comparison.
						var comp = string.Compare(item1, item2);
						if (comp != 0)
						{
							return comp;
						}
					}
				}
			}

			// When all shared runs are equal, the string with fewer runs comes first, so "a1"
			// precedes "a1b".
			if (pieces1.Count != pieces2.Count)
			{
				return pieces1.Count - pieces2.Count;
			}

			return 0;
		}

		private List<string> Tokenize(string s)
		{
			var list = new List<string>();

			// Needs a non-empty string, which Compare guarantees. For example, "ab12c" yields
			// "ab", "12" and "c".
			bool isNumeric = char.IsDigit(s[0]);
			string running = s[0].ToString();
			for (int i = 1; i < s.Length; i++)
			{
				var temp = char.IsDigit(s[i]);
				if (temp == isNumeric)
				{
					running += s[i];
				}
				else
				{
					isNumeric = temp;
					list.Add(running);
					running = s[i].ToString();
				}
			}
			list.Add(running);
			return list;
		}
	}
}
