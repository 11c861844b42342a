/*
 * Collects outline geometry for a glyph: a fill mode, a six-value transform, lines, four-point
 * Bézier curves, closed figures and whole glyphs. Build turns this into an IGlyph, and one
 * overload takes an italic angle. Empty and EmptyGlyph cover the case where there is no outline.
 */
namespace Mirilix.Fonts
{
    public enum GlyphFillMode
    {
        Alternate = 0,
        Winding = 1,
    }

    public interface IGlyphBuilder
    {
        bool Validate(IGlyph pGlyph);

        void SetFillMode(GlyphFillMode pMode);
        void Transform(float pM1, float pM2, float pM3, float pM4, float pM5, float pM6);
        void AddLine(float pX1, float pY1, float pX2, float pY2);
        void AddBezier(float pX1, float pY1, float pX2, float pY2, float pX3, float pY3, float pX4, float pY4);
        void CloseFigure();
        void Initialize();

        IGlyph Build();
        IGlyph Build(float pItalicAngle);

        void Add(IGlyph pGlyph);
        IGlyphBuilder NewBuilder();

        bool Empty { get; }

        IGlyph EmptyGlyph { get; }
    }
}
