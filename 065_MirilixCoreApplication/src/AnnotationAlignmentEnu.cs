// Written for the build: AnnotationAlignmentEnu stands nowhere in the tree (grepped, also the align commands of 100/136/191
// and the preferences; no number of it is stored anywhere). Its members are the ones AnnotationAlignerFactory,
// AnnotationAlignmentEnumConverter and AnnotationAlignmentApplier name (100's AnnotationPropertyManager.Align passes it on;
// 100's command keys "Align.<member>" use the same names), in the order the factory and the converter use them.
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
