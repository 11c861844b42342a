/*
 * Property subtype with no members of its own, built either from an index that defaults to -1 or
 * from an object reference.
 */
namespace Mirilix.IFC.Data
{
    public class IFCSimpleProperty : Mirilix.IFC.Data.IFCProperty
    {
        public IFCSimpleProperty(int index = -1)
            : base(index)
        {
        }
        public IFCSimpleProperty(Mirilix.IFC.Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
    }
}
