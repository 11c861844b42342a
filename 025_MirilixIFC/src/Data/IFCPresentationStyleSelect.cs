/*
 * Style select type with only constructors. The assignment parser creates reference-only instances
 * of it, and it inherits name parsing from IFCPresentationStyle.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data
{
    public class IFCPresentationStyleSelect : IFCPresentationStyle
    {
        #region Interface

        public IFCPresentationStyleSelect(int index = -1)
            : base(index)
        {
        }

        public IFCPresentationStyleSelect(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        #endregion
    }
}
