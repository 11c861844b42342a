/*
 * A char counts as visible unless its Unicode category is Control or Format, so spaces are
 * visible.
 */
namespace Mirilix.Core.Utilities.Extensions
{
	public static class CharExtensions
	{
		public static bool IsVisible(this char value)
		{
			var category = char.GetUnicodeCategory(value);

			return !(category == System.Globalization.UnicodeCategory.Control 
				   || category == System.Globalization.UnicodeCategory.Format);
		}
	}
}
