/*
 * Placement base type with only constructors. IFCLocalPlacement and IFCProduct create
 * reference-only instances of it that ResolveReferences later replaces.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data
{
    public class IFCObjectPlacement : IFCBasicObject
    {
        #region Interface

        public IFCObjectPlacement(int index = -1)
            : base(index)
        {
        }

        public IFCObjectPlacement(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        #endregion
    }
}
