/*
 * 2D axis placement that adds a RefDirection to the inherited placement data; in this class
 * RefDirection is only read and written through its property, never parsed or resolved.
 */
using Mirilix.IFC.Parser;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data
{
    public class IFCAxis2Placement2D : IFCAxis2Placement
    {
        protected IFCDirection m_oRefDirection;
        public IFCDirection RefDirection
        {
            get { return m_oRefDirection; }
            set { m_oRefDirection = value; }
        }
        #region Constructors and Destructors

        public IFCAxis2Placement2D(int index = -1) : base(index)
        {
        }

        public IFCAxis2Placement2D(IFCObjectReference objectReference) : base(objectReference)
        { }
        
        #endregion
    }
}
