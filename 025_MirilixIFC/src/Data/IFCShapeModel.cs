/*
 * Representation subtype with no members of its own. Parsing and reference resolution of the
 * context, labels and items happen in IFCRepresentation.
 */
namespace Mirilix.IFC.Data
{
    public class IFCShapeModel : Mirilix.IFC.Data.IFCRepresentation
    {
        public IFCShapeModel(int index = -1)
            : base(index)
        {
        }
        public IFCShapeModel(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        public override void ResolveReferences(System.Collections.Generic.Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);
        }

    }
}
