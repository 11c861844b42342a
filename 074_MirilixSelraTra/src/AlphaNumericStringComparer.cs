using System.Collections.Generic;
using Mirilix.Core.Utilities.Text;

namespace Mirilix.SelraTra
{
	/// <summary>
	/// Orders filter values with the numbers inside them by value ("Level 2" before "Level 10"). Leading and trailing
	/// spaces are ignored.
	/// </summary>
	internal class AlphaNumericStringComparer : IComparer<string>
	{
		private readonly AlphanumericComparer _alphaNumericComparer = new AlphanumericComparer();

		public int Compare(string x, string y)
		{
			return _alphaNumericComparer.Compare(x?.Trim(), y?.Trim());
		}
	}
}
