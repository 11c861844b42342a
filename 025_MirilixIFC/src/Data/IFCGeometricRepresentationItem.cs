/*
 * Intermediate geometric type that adds no members of its own. Its two constructors pass either an
 * entity index, which defaults to -1, or an object reference straight to IFCRepresentationItem.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data
{
    /// <summary>
    /// An IFCGeometricRepresentationItem
    /// </summary>
    public class IFCGeometricRepresentationItem : IFCRepresentationItem
    {
        #region Interface

        public IFCGeometricRepresentationItem(int index = -1)
            : base(index)
        {
        }

        public IFCGeometricRepresentationItem(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        #endregion
    }
}
