/*
 * Three edit kinds, numbered 0 to 2 in declared order.
 */
namespace DradeZa.PDFGraphics3D.U3D
{
    public enum U3DEditType
    {
        PartColorEdit,
        PartMetadataEdit,
        PartNameEdit
    }
}
