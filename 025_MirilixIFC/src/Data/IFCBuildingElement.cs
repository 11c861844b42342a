/*
 * Adds no members; the constructors only pass the index or object reference to the element base.
 */
namespace Mirilix.IFC.Data
{
    public class IFCBuildingElement : IFCElement
    {
        public IFCBuildingElement(int index = -1) : base(index) { }
        public IFCBuildingElement(IFCObjectReference objectReference) : base(objectReference) { }
    }
}
