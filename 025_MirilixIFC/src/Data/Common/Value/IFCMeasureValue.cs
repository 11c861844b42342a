using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data.Common.Value
{
    /// <summary>
    /// Forwards its index or reference placeholder to IFCValue and adds no members;
    /// IFCLengthMeasure builds on it.
    /// </summary>
    public class IFCMeasureValue : IFCValue
    {
        #region Constructors

        public IFCMeasureValue(int index = (-1))
            : base(index)
        {
        }

        public IFCMeasureValue(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion
    }
}
