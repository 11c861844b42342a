/*
 * Holds an address purpose, a description and a user-defined purpose label as plain read/write
 * properties, with no parsing or reference resolution of its own.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data.Common
{
    public class IFCAddress : IFCBasicObject
    {
        protected IFCAddressTypeEnum m_ePurpose;
        public IFCAddressTypeEnum Purpose
        {
            get { return m_ePurpose; }
            set { m_ePurpose = value; }
        }

        protected IFCText m_oDescription;
        public IFCText Description
        {
            get { return m_oDescription; }
            set { m_oDescription = value; }
        }

        protected IFCLabel m_oUserDefinedPurpose;
        public IFCLabel UserDefinedPurpose
        {
            get { return m_oUserDefinedPurpose; }
            set { m_oUserDefinedPurpose = value; }
        }

        /// <summary>
        /// Sets no fields. The purpose keeps its enum default and both text fields stay null until
        /// they are assigned.
        /// </summary>
        public IFCAddress(int index = -1) : base(index)
        {
        }

        public IFCAddress(IFCObjectReference objectReference) : base(objectReference)
        {
        }
    }
}
