// Stand-in for AutoCAD's Autodesk.AutoCAD.Colors (acdbmgd.dll): AutoCAD is a host program and is not rebuilt.
// Only the members that the AutoCAD add-ins call.
namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod : byte { ByLayer = 192, ByBlock = 193, ByColor = 194, ByAci = 195, ByPen = 196, Foreground = 197, None = 200 }

    public sealed class Color
    {
        public Color() : this(ColorMethod.None, 0, System.Drawing.Color.Empty) { }
        private Color(ColorMethod m, short index, System.Drawing.Color rgb) { ColorMethod = m; ColorIndex = index; ColorValue = rgb; }
        public ColorMethod ColorMethod { get; }
        public short ColorIndex { get; }
        public System.Drawing.Color ColorValue { get; }
        public byte Red => ColorValue.R;
        public byte Green => ColorValue.G;
        public byte Blue => ColorValue.B;
        public bool IsByLayer => ColorMethod == ColorMethod.ByLayer;
        public bool IsByBlock => ColorMethod == ColorMethod.ByBlock;
        public static Color FromColorIndex(ColorMethod m, short index) => new Color(m, index, System.Drawing.Color.Empty);
        public static Color FromRgb(byte r, byte g, byte b) => new Color(ColorMethod.ByColor, 0, System.Drawing.Color.FromArgb(r, g, b));
        public string ColorNameForDisplay => ToString();
        public string Description => ToString();
        public override string ToString() => ColorMethod == ColorMethod.ByColor ? $"{Red},{Green},{Blue}" : ColorMethod == ColorMethod.ByLayer ? "BYLAYER" : ColorMethod == ColorMethod.ByBlock ? "BYBLOCK" : ColorIndex.ToString();
    }

    public struct EntityColor
    {
        public EntityColor(byte r, byte g, byte b) { Red = r; Green = g; Blue = b; ColorMethod = ColorMethod.ByColor; ColorIndex = 0; }
        public EntityColor(ColorMethod method, short index) { ColorMethod = method; ColorIndex = index; Red = Green = Blue = 0; }
        public ColorMethod ColorMethod { get; }
        public short ColorIndex { get; }
        public byte Red { get; }
        public byte Green { get; }
        public byte Blue { get; }
        public bool IsByAci => ColorMethod == ColorMethod.ByAci;
        /// <summary>The colour as one value: the index for an index colour, else 0x00RRGGBB.</summary>
        public int TrueColor => ColorMethod == ColorMethod.ByAci ? ColorIndex : (Red << 16) | (Green << 8) | Blue;
    }

    public struct Transparency
    {
        public Transparency(byte alpha) { Alpha = alpha; IsByAlpha = true; }
        public byte Alpha { get; }
        public bool IsByAlpha { get; }
    }
}
