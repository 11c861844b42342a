/*
 * Base type for loops that adds nothing to IFCBasicObject beyond constructors taking either an
 * entity index, which defaults to -1, or an object reference.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data
{
    /// <summary>
    /// An IFCLoop
    /// </summary>
    public class IFCLoop : IFCBasicObject
    {
        #region Interface

        public IFCLoop(int index = -1)
            : base(index)
        {
        }

        public IFCLoop(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        #endregion
    }
}
