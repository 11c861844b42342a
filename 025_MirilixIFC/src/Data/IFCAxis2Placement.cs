/*
 * Intermediate placement type between IFCPlacement and the 2D and 3D axis placements; it only
 * forwards an index or object reference.
 */
using Mirilix.IFC.Parser;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data
{
    public class IFCAxis2Placement : IFCPlacement
    {
        #region Constructors and Destructors
        public IFCAxis2Placement(int index = -1) : base(index)
        {
        }
        public IFCAxis2Placement(IFCObjectReference objectReference) : base(objectReference)
        { }
        #endregion
    }
}
