using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data.Common.Value
{
    /// <summary>
    /// Adds no members to IFCValue and is the base for the identifier, label, text, integer and
    /// real values.
    /// </summary>
    public class IFCSimpleValue : IFCValue
    {
        #region Constructors

        public IFCSimpleValue(int index = (-1))
            : base(index)
        {
        }

        public IFCSimpleValue(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }


        #endregion
    }
}
