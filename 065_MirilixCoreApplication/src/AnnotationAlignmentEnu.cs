// AnnotationAlignmentEnu's members are the ones AnnotationAlignerFactory, AnnotationAlignmentEnumConverter and
// AnnotationAlignmentApplier name (100's AnnotationPropertyManager.Align passes it on; 100's command keys
// "Align.<member>" use the same names), in the order the factory and the converter use them.
namespace Mirilix.Core.Application
{
    public enum AnnotationAlignmentEnu
    {
        Left,
        Top,
        Right,
        Bottom,
        Center,
        Middle,
        Width,
        Height,
        Size,
        SpacingHorizontal,
        SpacingVertical,
        CenterDocument
    }
}
