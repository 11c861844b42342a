using System;
using System.Globalization;

namespace Mirilix.Core.Graphics {
	/// <summary>
	/// An 8-bit ARGB colour, packed as System.Drawing.Color packs it (alpha in the top byte).
	/// As with Color, Empty (and default) is a colour of its own: it is not equal to
	/// FromArgb(0), and only it reports IsEmpty.
	/// </summary>
	public struct BBColor {
		
		private readonly uint m_iArgb;
		private readonly bool m_bSet;
		
		public static readonly BBColor Empty = new BBColor();
		
		// Named colours carry the ARGB values of System.Drawing's colours of the same name.
		public static readonly BBColor Transparent  = new BBColor(0x00FFFFFFu);
		public static readonly BBColor Black        = new BBColor(0xFF000000u);
		public static readonly BBColor White        = new BBColor(0xFFFFFFFFu);
		public static readonly BBColor Red          = new BBColor(0xFFFF0000u);
		public static readonly BBColor Green        = new BBColor(0xFF008000u);
		public static readonly BBColor Blue         = new BBColor(0xFF0000FFu);
		public static readonly BBColor Yellow       = new BBColor(0xFFFFFF00u);
		public static readonly BBColor Cyan         = new BBColor(0xFF00FFFFu);
		public static readonly BBColor Magenta      = new BBColor(0xFFFF00FFu);
		public static readonly BBColor Gray         = new BBColor(0xFF808080u);
		public static readonly BBColor DarkGray     = new BBColor(0xFFA9A9A9u);
		public static readonly BBColor LightGray    = new BBColor(0xFFD3D3D3u);
		public static readonly BBColor LightGreen   = new BBColor(0xFF90EE90u);
		public static readonly BBColor AliceBlue    = new BBColor(0xFFF0F8FFu);
		public static readonly BBColor LightBlue    = new BBColor(0xFFADD8E6u);
		public static readonly BBColor DarkBlue     = new BBColor(0xFF00008Bu);
		public static readonly BBColor OrangeRed    = new BBColor(0xFFFF4500u);
		public static readonly BBColor MidnightBlue = new BBColor(0xFF191970u);
		public static readonly BBColor HotPink      = new BBColor(0xFFFF69B4u);
		public static readonly BBColor ForestGreen  = new BBColor(0xFF228B22u);
		public static readonly BBColor WhiteSmoke   = new BBColor(0xFFF5F5F5u);
		public static readonly BBColor Purple       = new BBColor(0xFF800080u);
		public static readonly BBColor DarkRed      = new BBColor(0xFF8B0000u);
		public static readonly BBColor BurlyWood    = new BBColor(0xFFDEB887u);
		public static readonly BBColor Brown        = new BBColor(0xFFA52A2Au);
		
		// The upper-case names are the pure primaries (GREEN is full green, not the web Green).
		public static readonly BBColor BLACK   = new BBColor(0xFF000000u);
		public static readonly BBColor WHITE   = new BBColor(0xFFFFFFFFu);
		public static readonly BBColor RED     = new BBColor(0xFFFF0000u);
		public static readonly BBColor GREEN   = new BBColor(0xFF00FF00u);
		public static readonly BBColor BLUE    = new BBColor(0xFF0000FFu);
		public static readonly BBColor YELLOW  = new BBColor(0xFFFFFF00u);
		public static readonly BBColor CYAN    = new BBColor(0xFF00FFFFu);
		public static readonly BBColor MAGENTA = new BBColor(0xFFFF00FFu);
		public static readonly BBColor GRAY    = new BBColor(0xFF808080u);
		
		// The product's own colours, as ColorUtil (194) and the UI theme (057) define them.
		public static readonly BBColor BB_BLUE10      = new BBColor(0xFF0083DBu);
		public static readonly BBColor MirilixBlue    = new BBColor(0xFF0083DBu);
		public static readonly BBColor BB_LIGHTBLUE   = new BBColor(0xFF7288B7u);
		public static readonly BBColor BB_DARKBLUE    = new BBColor(0xFF002B74u);
		public static readonly BBColor BB_ORANGE      = new BBColor(0xFFFF9900u);
		/// <summary>Windows' default GrayText system colour.</summary>
		public static readonly BBColor SystemColorGrayText = new BBColor(0xFF6D6D6Du);
		
		public BBColor(uint argb) {
			m_iArgb = argb;
			m_bSet  = true;
		}
		
		public BBColor(System.Drawing.Color color) : this((uint)color.ToArgb()) {
		}
		
		public byte A { get { return (byte)(m_iArgb >> 24); } }
		public byte R { get { return (byte)(m_iArgb >> 16); } }
		public byte G { get { return (byte)(m_iArgb >> 8); } }
		public byte B { get { return (byte)m_iArgb; } }
		
		public bool IsEmpty { get { return !m_bSet; } }
		
		/// <summary>The ARGB value, as ToArgb.</summary>
		public int ColorInt { get { return ToArgb(); } }
		
		/// <summary>The same colour as a System.Drawing.Color (Empty gives Color.Empty).</summary>
		public System.Drawing.Color Color {
			get { return m_bSet ? System.Drawing.Color.FromArgb(ToArgb()) : System.Drawing.Color.Empty; }
		}
		
		/// <summary>Red, green and blue all 255, whatever the alpha.</summary>
		public bool IsWhite { get { return (m_iArgb & 0xFFFFFFu) == 0xFFFFFFu; } }
		
		/// <summary>Fully transparent: alpha 0.</summary>
		public bool IsTransparent() {
			return A == 0;
		}
		
		/// <summary>This colour's RGB with the given alpha, as an ARGB int.</summary>
		public int ToRGB(byte alpha) {
			return unchecked((int)(((uint)alpha << 24) | (m_iArgb & 0xFFFFFFu)));
		}
		
		// Hue, saturation and brightness (HSL lightness) as System.Drawing.Color computes them.
		
		public float GetBrightness() {
			float r = R / 255f, g = G / 255f, b = B / 255f;
			float max = Math.Max(r, Math.Max(g, b));
			float min = Math.Min(r, Math.Min(g, b));
			return (max + min) / 2f;
		}
		
		/// <summary>Hue in degrees 0..360; 0 for greys.</summary>
		public float GetHue() {
			if (R == G && G == B)
				return 0f;
			float r = R / 255f, g = G / 255f, b = B / 255f;
			float max = Math.Max(r, Math.Max(g, b));
			float min = Math.Min(r, Math.Min(g, b));
			float delta = max - min;
			float hue;
			if (r == max)
				hue = (g - b) / delta;
			else if (g == max)
				hue = 2f + (b - r) / delta;
			else
				hue = 4f + (r - g) / delta;
			hue *= 60f;
			if (hue < 0f)
				hue += 360f;
			return hue;
		}
		
		public float GetSaturation() {
			float r = R / 255f, g = G / 255f, b = B / 255f;
			float max = Math.Max(r, Math.Max(g, b));
			float min = Math.Min(r, Math.Min(g, b));
			if (max == min)
				return 0f;
			float l = (max + min) / 2f;
			return l <= 0.5f ? (max - min) / (max + min) : (max - min) / (2f - max - min);
		}
		
		public int ToArgb() {
			return unchecked((int)m_iArgb);
		}
		
		/// <summary>
		/// The same ARGB bit layout as ToArgb (alpha in the top byte), so opaque black is
		/// unchecked((int)0xff000000).
		/// </summary>
		public int RGBAToInt() {
			return ToArgb();
		}
		
		public static BBColor FromArgb(int argb) {
			return new BBColor(unchecked((uint)argb));
		}
		
		public static BBColor FromArgb(int red, int green, int blue) {
			return FromArgb(255, red, green, blue);
		}
		
		/// <summary>
		/// Each component must be 0..255, as Color.FromArgb requires; otherwise ArgumentException.
		/// </summary>
		public static BBColor FromArgb(int alpha, int red, int green, int blue) {
			CheckByte(alpha, "alpha");
			CheckByte(red, "red");
			CheckByte(green, "green");
			CheckByte(blue, "blue");
			return new BBColor(((uint)alpha << 24) | ((uint)red << 16) | ((uint)green << 8) | (uint)blue);
		}
		
		public static BBColor FromArgb(int alpha, BBColor baseColor) {
			return FromArgb(alpha, baseColor.R, baseColor.G, baseColor.B);
		}
		
		private static void CheckByte(int value, string name) {
			if (value < 0 || value > 255)
				throw new ArgumentException(string.Format("Value of '{0}' is not valid for '{1}'. '{1}' should be greater than or equal to 0 and less than or equal to 255.", value, name));
		}
		
		/// <summary>
		/// Perceived brightness (0.299 R + 0.587 G + 0.114 B) below half of full scale counts as
		/// dark; alpha is ignored.
		/// </summary>
		public static bool IsDark(BBColor color) {
			return (0.299 * color.R + 0.587 * color.G + 0.114 * color.B) < 127.5;
		}
		
		/// <summary>
		/// Moves each colour channel the given fraction of the way to black, keeping alpha:
		/// Dark(200,100,50 ; 0.1) gives 180,90,45.
		/// </summary>
		public static BBColor Dark(BBColor color, float amount) {
			float keep = 1f - Math.Max(0f, Math.Min(1f, amount));
			return FromArgb(color.A, (int)(color.R * keep), (int)(color.G * keep), (int)(color.B * keep));
		}
		
		/// <summary>
		/// "#RRGGBB" for an opaque colour, "#AARRGGBB" otherwise.
		/// </summary>
		public static string ToColorString(BBColor color) {
			if (color.A == 255)
				return "#" + (color.m_iArgb & 0xFFFFFFu).ToString("X6");
			return "#" + color.m_iArgb.ToString("X8");
		}
		
		/// <summary>
		/// Reads "#RRGGBB", "#AARRGGBB" (the leading '#' may be left out) or a System.Drawing
		/// colour name; anything else gives pDefault.
		/// </summary>
		public static BBColor FromColorString(string pValue, BBColor pDefault) {
			BBColor color;
			if (TryParseHex(pValue, out color))
				return color;
			if (!string.IsNullOrEmpty(pValue)) {
				System.Drawing.Color named = System.Drawing.Color.FromName(pValue.Trim());
				if (named.IsKnownColor)
					return new BBColor((uint)named.ToArgb());
			}
			return pDefault;
		}
		
		/// <summary>
		/// The inverse of ToString: "#AARRGGBB" gives that colour, "Empty" gives Empty.
		/// Anything else throws FormatException.
		/// </summary>
		public static BBColor FromBBColorString(string pValue) {
			if (pValue == "Empty")
				return Empty;
			BBColor color;
			if (TryParseHex(pValue, out color))
				return color;
			throw new FormatException("Not a colour: " + pValue);
		}
		
		private static bool TryParseHex(string pValue, out BBColor color) {
			color = Empty;
			if (string.IsNullOrEmpty(pValue))
				return false;
			string hex = pValue.Trim();
			if (hex.StartsWith("#"))
				hex = hex.Substring(1);
			if (hex.Length != 6 && hex.Length != 8)
				return false;
			uint value;
			if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
				return false;
			if (hex.Length == 6)
				value |= 0xFF000000u;
			color = new BBColor(value);
			return true;
		}
		
		public static bool operator ==(BBColor left, BBColor right) {
			return left.m_iArgb == right.m_iArgb && left.m_bSet == right.m_bSet;
		}
		
		public static bool operator !=(BBColor left, BBColor right) {
			return !(left == right);
		}
		
		public override bool Equals(Object obj) {
			return obj is BBColor && this == (BBColor)obj;
		}
		
		public override int GetHashCode() {
			return m_iArgb.GetHashCode() ^ m_bSet.GetHashCode();
		}
		
		/// <summary>
		/// "#AARRGGBB", or "Empty"; FromBBColorString reads it back.
		/// </summary>
		public override string ToString() {
			return m_bSet ? "#" + m_iArgb.ToString("X8") : "Empty";
		}
	}
}
