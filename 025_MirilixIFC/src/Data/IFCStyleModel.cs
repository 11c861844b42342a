/*
 * Adds no fields or behavior to the representation base. Its two constructors pass an index or an
 * object reference straight through.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common.Value;


namespace Mirilix.IFC.Data
{
    public class IFCStyleModel : IFCRepresentation
    {
        public IFCStyleModel(int index = -1) : base(index)
        {
        }

        public IFCStyleModel(IFCObjectReference objectReference) : base(objectReference)
        {
        }
    }
}
