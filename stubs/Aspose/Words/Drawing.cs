// Replacement for Aspose.Words' shapes (only the members the callers use): a drawing or picture of a run, read
// from its w:drawing (inline or anchored) or w:pict; the plain layout leaves shapes out.
namespace Aspose.Words.Drawing
{
    public enum ShapeType
    {
        NonPrimitive,
        Rectangle,
        Image,
        TextBox
    }

    public enum WrapType
    {
        None,
        Inline,
        TopBottom,
        Square,
        Tight,
        Through
    }

    public enum RelativeVerticalPosition
    {
        Margin,
        Page,
        Paragraph,
        Line,
        TopMargin,
        BottomMargin,
        InsideMargin,
        OutsideMargin
    }

    /// <summary>A shape; a text box holds its paragraphs.</summary>
    public class Shape : CompositeNode
    {
        public override NodeType NodeType => NodeType.Shape;

        public ShapeType ShapeType { get; internal set; }

        public WrapType WrapType { get; set; } = WrapType.Inline;

        public RelativeVerticalPosition RelativeVerticalPosition { get; set; } = RelativeVerticalPosition.Paragraph;

        /// <summary>Position and size in points.</summary>
        public double Top { get; set; }

        public double Left { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public bool HasImage { get; internal set; }

        /// <summary>A shape's text is no part of its paragraph's text.</summary>
        public override string GetText()
        {
            return string.Empty;
        }

        protected override Node CloneNode()
        {
            return new Shape
            {
                ShapeType = ShapeType, WrapType = WrapType, RelativeVerticalPosition = RelativeVerticalPosition,
                Top = Top, Left = Left, Width = Width, Height = Height, HasImage = HasImage
            };
        }

        public override bool Accept(DocumentVisitor visitor)
        {
            return AcceptChildren(visitor);
        }
    }
}
