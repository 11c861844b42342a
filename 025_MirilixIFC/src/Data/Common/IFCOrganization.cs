/*
 * Builds an organization object from a parsed entity whose second token is a list of attribute
 * tokens, reading them by position: child 0 is the identifier, 1 the name, 2 the description, 3
 * the roles and 4 the addresses. Parsing stops as soon as the list runs out, and roles and
 * addresses are only ever left null. Malformed input yields an IFCUnknownObject with the same
 * index instead of an organization. ResolveReferences does nothing for this type.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data.Common
{
    public class IFCOrganization : IFCBasicObject
    {
        #region Type Attributes

        protected IFCIdentifier m_oIdentifier;

        protected IFCLabel m_oName;

        protected IFCText m_oText;

        protected List<IFCActorRole> m_oRoles;

        protected List<IFCAddress> m_oAddresses;

        #endregion

        #region Getter / Setter

        public IFCIdentifier Identifier
        {
            get { return m_oIdentifier; }
            set { m_oIdentifier = value; }
        }

        public IFCLabel Name
        {
            get { return m_oName; }
            set { m_oName = value; }
        }

        public IFCText Text
        {
            get { return m_oText; }
            set { m_oText = value; }
        }

        public List<IFCActorRole> Roles
        {
            get { return m_oRoles; }
            set { m_oRoles = value; }
        }

        public List<IFCAddress> Addresses
        {
            get { return m_oAddresses; }
            set { m_oAddresses = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Only the name is set here; identifier, text, roles and addresses start null until they
        /// are assigned through the properties.
        /// </summary>
        public IFCOrganization(IFCLabel name, int index = (-1))
            : base(index)
        {
            m_oName = name;
        }

        /// <summary>
        /// Creates a placeholder that stands for another entity by its reference index, so a holder
        /// such as IFCPersonAndOrganization can swap it for the parsed object during its
        /// ResolveReferences.
        /// </summary>
        public IFCOrganization(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion

        public static IFCBasicObject GenerateOrganizationFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = (-1))
        {
            // The attribute list is taken from the second entity token, so fewer than two tokens
            // leaves nothing to read.
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count < (1 + 1))
            {
                return new IFCUnknownObject(index);
            }

            IFCEntityTokenList oEntityTokens = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            // Identifier and name are read without further checks, so at least two children must
            // exist before children 0 and 1 are indexed.
            if (oEntityTokens == null || oEntityTokens.Children == null || oEntityTokens.Children.Count < (1 + 1))
            {
                return new IFCUnknownObject(index);
            }

            IFCOrganization oIFCOrganization = new IFCOrganization(null, index);

            //  IfcOrganization
            //		Identifier
            //		Name
            //		Description
            //		Roles
            //		Addresses	

            //  Identifier
            int iCounter = 0;
            IFCEntityToken oEntityToken = oEntityTokens.Children[iCounter];
            string sBuffer = oEntityToken.EntityTokenBuffer;
            if (IFCUtil.IsMissingIdentifier(sBuffer))
            {
                oIFCOrganization.Identifier = null;
            }
            else
            {
                // Only the identifier is trimmed; the name and the description keep their buffers
                // exactly as read.
                oIFCOrganization.Identifier = new IFCIdentifier(sBuffer.Trim());
            }

            //  Name
            iCounter = 1;
            oEntityToken = oEntityTokens.Children[iCounter];
            sBuffer = oEntityToken.EntityTokenBuffer;
            // The name is stored even when its buffer is a missing-value marker, unlike the
            // identifier and the description, which become null in that case.
            oIFCOrganization.Name = new IFCLabel(sBuffer);

            //  When there are no more we can stop looking
            int iEntityTokenListSize = oEntityTokens.Children.Count;
            // A list of exactly two children ends here, with Text, Roles and Addresses still null.
            if (iEntityTokenListSize < (2 + 1))
            {
                return oIFCOrganization;
            }

            //  Description
            iCounter = 2;
            oEntityToken = oEntityTokens.Children[iCounter];
            sBuffer = oEntityToken.EntityTokenBuffer;
            if (IFCUtil.IsMissingIdentifier(sBuffer))
            {
                oIFCOrganization.Text = null;
            }
            else
            {
                oIFCOrganization.Text = new IFCText(sBuffer);
            }

            //  Roles
            if (iEntityTokenListSize < (3 + 1))
            {
                return oIFCOrganization;
            }
            iCounter = 3;
            oEntityToken = oEntityTokens.Children[iCounter];
            sBuffer = oEntityToken.EntityTokenBuffer;
            // Roles are never built: a missing marker sets null, and any other buffer goes unused,
            // so Roles stays null either way.
            if (IFCUtil.IsMissingIdentifier(sBuffer))
            {
                oIFCOrganization.Roles = null;
            }

            //  Addresses
            if (iEntityTokenListSize < (4 + 1))
            {
                return oIFCOrganization;
            }
            // Addresses follow the same rule as roles and remain null whatever the fifth child
            // holds.
            iCounter = 4;
            oEntityToken = oEntityTokens.Children[iCounter];
            sBuffer = oEntityToken.EntityTokenBuffer;
            if (IFCUtil.IsMissingIdentifier(sBuffer))
            {
                oIFCOrganization.Addresses = null;
            }

            //  Do not try to process Roles or Addresses, because these data is not needed for the planned use of the C datamodel

            //	IfcOrganization will now look like the following:
            //				
            //		#671=IFCORGANIZATION($,'IAI','Building Smart',$,$);

            return oIFCOrganization;
        }


        /// <summary>
        /// Empty because parsing creates no member of this type as a reference placeholder.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
          
        }

    }
}
