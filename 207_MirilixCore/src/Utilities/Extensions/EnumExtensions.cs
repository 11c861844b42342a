using System;
using System.Linq;
using Mirilix.Core.Utilities.Redline;

namespace Mirilix.Core.Utilities.Extensions
{
	/// <summary>
	/// Helpful extension methods for working with enums
	/// </summary>
	public static class EnumExtensions
	{
		/// <summary>
		/// Determines if an enum value passed is contained within some param array of input
		/// of enums.  Read as "if (this) is one of (the input params)
		/// </summary>
		public static bool IsOneOf<T>(this T thisValue, params T[] enumSet) where T : Enum
		{
			return enumSet.Contains(thisValue);
		}
	}
}
