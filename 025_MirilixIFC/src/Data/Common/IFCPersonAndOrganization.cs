/*
 * Parses a person-and-organization entity into an object holding a person and an organization.
 * Both start as reference placeholders built from the first two attribute tokens and are later
 * replaced with the parsed objects. GeneratePersonAndOrganizationFromEntity requires at least
 * three children but never reads the third, the roles, so Roles stays null. ResolveReferences must
 * be called afterwards with the dictionary of parsed objects to turn the placeholders into
 * IFCPerson and IFCOrganization instances.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data.Common
{
    public class IFCPersonAndOrganization : IFCBasicObject
    {
        #region Type Attributes

        protected IFCPerson m_oPerson;

        protected IFCOrganization m_oOrganization;

        protected List<IFCActorRole> m_oRoles;

        #endregion

        #region Getter / Setter
   
        public IFCPerson Person
        {
            get { return m_oPerson; }
            set { m_oPerson = value; }
        }

        public IFCOrganization Organization
        {
            get { return m_oOrganization; }
            set { m_oOrganization = value; }
        }

        public List<IFCActorRole> Roles
        {
            get { return m_oRoles; }
            set { m_oRoles = value; }
        }

        #endregion

        #region Constructors

        public IFCPersonAndOrganization(IFCPerson person, IFCOrganization organization, int index = (-1))
            : base(index)
        {
            m_oPerson = person;
            m_oOrganization = organization;
        }

        public IFCPersonAndOrganization(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion

        /// <summary>
        /// objectDictionary is not used here; cross references are only recorded and are resolved
        /// later.
        /// </summary>
        public static IFCBasicObject GeneratePersonAndOrganizationFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = (-1))
        {
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count < (1 + 1))
            {
                return new IFCUnknownObject(index);
            }
            IFCEntityTokenList oEntityTokens = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            // Three children are required even though only children 0 and 1 are read, so an entity
            // such as (#88,#90) with no roles slot comes back as IFCUnknownObject.
            if (oEntityTokens == null || oEntityTokens.Children == null || oEntityTokens.Children.Count < (2 + 1))
            {
                return new IFCUnknownObject(index);
            }

            // Built with the entity's index.
            IFCPersonAndOrganization oIFCPersonAndOrganization = new IFCPersonAndOrganization(null, null, index);

            //	IfcPersonAndOrganization will now look like the following:
            //				
            //		#91=IFCPERSONANDORGANIZATION(#88,#90,$);
            //		#92=IFCPERSONANDORGANIZATION(#89,#90,$);
            //		#100=IFCPERSONANDORGANIZATION(#87,#1398,(#80,#81,#82,#83,#84,#85,#86));
            //		... or ...
            //		#91=IFCPERSONANDORGANIZATION(#88,#90,(IFCACTORROLE('ARCHITECT')));
            //		#92=IFCPERSONANDORGANIZATION(#89,#90,(IFCACTORROLE('ENGINEER')));

            //  Person
            int iCounter = 0;
            IFCEntityToken oEntityToken = oEntityTokens.Children[iCounter];
            string sBuffer = oEntityToken.EntityTokenBuffer;

            // When the first token yields no reference index (-1), Person stays null; the
            // organization token below follows the same rule.
            int iReferenceIndex = IFCUtil.GetReferenceIndex(sBuffer);
            if (iReferenceIndex != -1)
            {
                oIFCPersonAndOrganization.Person = new IFCPerson(new IFCObjectReference(iReferenceIndex));
            }

            //  Organization
            iCounter = 1;
            oEntityToken = oEntityTokens.Children[iCounter];
            sBuffer = oEntityToken.EntityTokenBuffer;

            iReferenceIndex = IFCUtil.GetReferenceIndex(sBuffer);
            if (iReferenceIndex != -1)
            {
                oIFCPersonAndOrganization.Organization = new IFCOrganization(new IFCObjectReference(iReferenceIndex));
            }

            //  Do not try to process Roles, because these data is not needed for the planned use of the data model

            return oIFCPersonAndOrganization;
      
        }


        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            int iIndex = 0;
            if (Person != null && Person.IsReference())
            {
                iIndex = Person.ObjectReference.ReferenceIndex;
                // An unknown person index leaves the person as a reference; the organization is
                // still looked at.
                if (objectDictionary.ContainsKey(iIndex))
                {
                    // A dictionary entry that is not an IFCPerson makes the as cast yield null,
                    // which replaces the placeholder with null.
                    Person = objectDictionary[iIndex] as IFCPerson;
                }
            }
            if (Organization != null && Organization.IsReference())
            {
                iIndex = Organization.ObjectReference.ReferenceIndex;
                // A missing organization index ends the method with the organization still a
                // placeholder.
                if (!objectDictionary.ContainsKey(iIndex))
                {
                    return;
                }
                Organization = objectDictionary[iIndex] as IFCOrganization;
            }
        }

    }
}
