/*
 * Adds a property set list and an optional object type label to IFCObjectDefinition; neither of
 * them is parsed or resolved in this class.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data
{
    /// <summary>
    /// An IFCObject
    /// </summary>
    public class IFCObject : IFCObjectDefinition
    {
        #region Members

        protected List<IFCPropertySet> m_oPropertySets = new List<IFCPropertySet>();

        protected IFCLabel m_oObjectType;
        #endregion

        #region Properties

        /// <summary>
        /// Get-only, so the list created with the object is never replaced: callers add and remove
        /// property sets on this instance instead of assigning a new list.
        /// </summary>
        public List<IFCPropertySet> PropertySets
        {
            get { return m_oPropertySets; }
        }

        public IFCLabel ObjectType
        {
            get { return m_oObjectType; }
            set { m_oObjectType = value; }
        }
        #endregion

        #region Interface

        public IFCObject(int index = -1)
            : base(index)
        {
        }

        public IFCObject(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        #endregion
    }
}
