/*
 * Thin layer over IFCRoot that adds no members, only constructors that forward either an entity
 * index, which defaults to -1, or an object reference.
 */
using Mirilix.IFC.Data.Common;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data
{
    /// <summary>
    /// An IFCObjectDefinition
    /// </summary>
    public class IFCObjectDefinition : IFCRoot
    {
        #region Interface

        public IFCObjectDefinition(int index = -1)
            : base(index)
        {
        }

        public IFCObjectDefinition(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        #endregion
    }
}
