using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using WPFColor = System.Windows.Media.Color;

namespace Mirilix.Windows.Entitlement
{
	/// <summary>
	/// The colour palettes that markup line, fill and text colours are held to. A null palette is
	/// the default one: the colour pickers show their own palette and every colour is allowed.
	/// </summary>
	public static class ColorSources
	{
		public static IEnumerable<WPFColor> Line { get; set; }

		public static IEnumerable<WPFColor> Fill { get; set; }

		public static IEnumerable<WPFColor> Text { get; set; }

		public static IEnumerable<BBColor> BBLine => ToBBColors(Line);

		public static IEnumerable<BBColor> BBFill => ToBBColors(Fill);

		public static IEnumerable<BBColor> BBText => ToBBColors(Text);

		private static IEnumerable<BBColor> ToBBColors(IEnumerable<WPFColor> pPalette)
		{
			return pPalette?.Select(c => BBColor.FromArgb(c.A, c.R, c.G, c.B)).ToList();
		}
	}
}
