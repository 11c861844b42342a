/*
 * Header-side object with no data of its own, always created with index -1.
 */
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Header
{
    public class IFCTimeStampText : IFCBasicObject
    {
        public IFCTimeStampText():base(-1)
        {
        }
    }
}
