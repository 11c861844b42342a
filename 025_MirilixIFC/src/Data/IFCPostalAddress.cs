/*
 * Data holder for the parts of a postal address. Each part is a label except the address lines,
 * which form a list. No parsing or resolving is done in this class, so the members change only
 * through the properties or subclasses.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data
{
    public class IFCPostalAddress : IFCAddress
    {
        #region Members

        /// <summary>
        /// Null until it is set; like the other labels, nothing in this class gives it a default.
        /// </summary>
        protected IFCLabel m_oInternalLocation;

        /// <summary>
        /// Starts as an empty list, but the setter accepts any list including null, so readers
        /// should not assume it is non-null.
        /// </summary>
        protected List<IFCLabel> m_oAddressLines = new List<IFCLabel>();

        protected IFCLabel m_oPostalBox;

        protected IFCLabel m_oTown;

        protected IFCLabel m_oRegion;

        protected IFCLabel m_oPostalCode;

        protected IFCLabel m_oCountry;
        #endregion

        #region Properties

        public IFCLabel InternalLocation
        {
            get { return m_oInternalLocation; }
            set { m_oInternalLocation = value; }
        }

        public List<IFCLabel> AddressLines
        {
            get { return m_oAddressLines; }
            set { m_oAddressLines = value; }
        }

        public IFCLabel PostalBox
        {
            get { return m_oPostalBox; }
            set { m_oPostalBox = value; }
        }

        public IFCLabel Town
        {
            get { return m_oTown; }
            set { m_oTown = value; }
        }

        public IFCLabel Region
        {
            get { return m_oRegion; }
            set { m_oRegion = value; }
        }

        public IFCLabel PostalCode
        {
            get { return m_oPostalCode; }
            set { m_oPostalCode = value; }
        }

        public IFCLabel Country
        {
            get { return m_oCountry; }
            set { m_oCountry = value; }
        }
        #endregion

        #region Interface

        public IFCPostalAddress(int index = -1)
            : base(index)
        {
        }

        public IFCPostalAddress(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        #endregion
    }
}
