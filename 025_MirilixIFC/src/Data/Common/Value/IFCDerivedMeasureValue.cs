/*
 * Adds nothing to IFCValue; both constructors only forward an index or a reference placeholder to
 * the base class.
 */
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data.Common.Value
{
    public class IFCDerivedMeasureValue : IFCValue
    {
        #region Constructors

        public IFCDerivedMeasureValue(int index = (-1))
            : base(index)
        {
        }

        public IFCDerivedMeasureValue(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion
    }
}
