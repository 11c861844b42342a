using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data.Common
{
    /// <summary>
    /// Person record. Only the identifier, family name and given name are read; the list attributes
    /// stay unset.
    /// </summary>
    public class IFCPerson : IFCBasicObject
    {
        #region Type Attributes

        protected IFCIdentifier m_oID;

        protected IFCLabel m_oFamilyName;

        protected IFCLabel m_oGivenName;

        protected List<IFCLabel> m_oMiddleNames;

        protected List<IFCLabel> m_oPrefixTitles;

        protected List<IFCLabel> m_oSuffixTitles;

        protected List<IFCActorRole> m_oActorRoles;

        protected List<IFCAddress> m_oAddresses;
        #endregion

        #region Getter / Setter
        
        public IFCIdentifier ID
        {
            get { return m_oID; }
            set { m_oID = value; }
        }

        public IFCLabel FamilyName
        {
            get { return m_oFamilyName; }
            set { m_oFamilyName = value; }
        }

        public IFCLabel GivenName
        {
            get { return m_oGivenName; }
            set { m_oGivenName = value; }
        }

        public List<IFCLabel> MiddleNames
        {
            get { return m_oMiddleNames; }
            set { m_oMiddleNames = value; }
        }

        public List<IFCLabel> PrefixTitles
        {
            get { return m_oPrefixTitles; }
            set { m_oPrefixTitles = value; }
        }

        public List<IFCLabel> SuffixTitles
        {
            get { return m_oSuffixTitles; }
            set { m_oSuffixTitles = value; }
        }

        public List<IFCActorRole> ActorRoles
        {
            get { return m_oActorRoles; }
            set { m_oActorRoles = value; }
        }

        public List<IFCAddress> Addresses
        {
            get { return m_oAddresses; }
            set { m_oAddresses = value; }
        }
        #endregion

        #region Constructors

        public IFCPerson(int index = (-1))
            : base(index)
        {
        }

        public IFCPerson(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion

        /// <summary>
        /// Returns an unknown object only when the entity has no attribute list slot. A non-list
        /// slot, or an empty list, gives a Person with every field null.
        /// </summary>
        public static IFCBasicObject GeneratePersonFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = (-1))
        {
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count < (1 + 1))
            {
                return new IFCUnknownObject(index);
            }
            IFCPerson oIFCPerson = new IFCPerson(index);

            IFCEntityTokenList oEntityTokens = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            
            if (oEntityTokens == null || oEntityTokens.Children == null)
            {
                return oIFCPerson;
            }
            int iEntityTokenListSize = oEntityTokens.Children.Count;

            //  There must be at least one token to process
            if (iEntityTokenListSize == 0)
            {
                return oIFCPerson;
            }

            //	IfcPerson will now look like the following:
            //				
            //		#870=IFCPERSON($,$,$,$,$,$,(#1771),(#439,#440));	
            //
            //	IFCPERSON
            //		IfcIdentifier - This is the identifier that is unique within some particular context of use.
            //		IfcLabel - The family name, also called the surname, by which the person is identified.
            //		IfcLabel - The name preceding the family name, and possibly other middle names, by which the person is identified.
            //		IfcLabel - A list of names following the family name, and possibly other middle names.
            //		IfcLabel - A list of titles preceding the given name.
            //		IfcLabel - A list of titles succeeding the given name.
            //		IfcActorRole - A list of roles played by the person.
            //		IfcAddress - A list of addresses for the person.

            //	IfcIdentifier
            int iCounter = 0;
            IFCEntityToken oEntityToken = oEntityTokens.Children[iCounter];
            string sIdentifier = oEntityToken.EntityTokenBuffer;
            // The identifier is kept untrimmed, unlike the organization identifier.
            if (IFCUtil.IsMissingIdentifier(sIdentifier))
            {
                oIFCPerson.ID = null;
            }
            else
            {
                oIFCPerson.ID = new IFCIdentifier(sIdentifier);
            }

            //  When there are no more we can stop looking
            if (iEntityTokenListSize < (1 + 1))
            {
                return oIFCPerson;
            }

            //	IfcLabel - The family name
            iCounter = 1;
            oEntityToken = oEntityTokens.Children[iCounter];
            string sLabel = oEntityToken.EntityTokenBuffer;
            // A "$" token leaves the name null instead of wrapping the marker as text.
            if (IFCUtil.IsMissingIdentifier(sLabel))
            {
                oIFCPerson.FamilyName = null;
            }
            else
            {
                oIFCPerson.FamilyName = new IFCLabel(sLabel);
            }

            //  When there are no more we can stop looking
            if (iEntityTokenListSize < (2 + 1))
            {
                return oIFCPerson;
            }

            //	IfcLabel - The given name
            iCounter = 2;
            oEntityToken = oEntityTokens.Children[iCounter];
            sLabel = oEntityToken.EntityTokenBuffer;
            if (IFCUtil.IsMissingIdentifier(sLabel))
            {
                oIFCPerson.GivenName = null;
            }
            else
            {
                oIFCPerson.GivenName = new IFCLabel(sLabel);
            }

            

            //	Do not try to process Middle Names, Prefix/Suffix Titles, Roles, or Addresses, because these data is not needed for the planned use of the data model

            return oIFCPerson;
      
        }


        /// <summary>
        /// Nothing to resolve, because this reader sets no reference attributes.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {


        }

    }
}
