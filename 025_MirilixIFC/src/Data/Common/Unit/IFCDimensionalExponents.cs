/*
 * Holds no data of its own and only forwards an index or an object reference to its base object.
 */
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data.Common.Unit
{
    public class IFCDimensionalExponents : IFCBasicObject
    {

        #region Constructors

        public IFCDimensionalExponents(int index = (-1))
            : base(index)
        {
        }

        public IFCDimensionalExponents(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion
    }
}
