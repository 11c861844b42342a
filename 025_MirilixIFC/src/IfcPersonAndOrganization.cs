/*
 * Parses a pairing of a person, an organization and a list of roles, then resolves any of them
 * given as references. The static generator handles optional tokens, references and full entities,
 * and delegates attribute reading to GenerateMembersFromEntityTokens. That method reads the
 * person, then the organization, then one list token of roles. ResolveReferences runs afterwards
 * with a number-to-object dictionary. It replaces placeholder fields with mapped objects, or with
 * null when the number is missing, and does the same for each role slot in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
namespace Mirilix.IFC
{
    public class IfcPersonAndOrganization : IFCBasicObject
    {
        #region constructors
        public IfcPersonAndOrganization(int index = -1)
            : base(index)
        {

        }
        public IfcPersonAndOrganization(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }
        #endregion


        #region members
		/// <summary>
		/// May hold a reference placeholder after parsing; ResolveReferences replaces it.
		/// </summary>
		public IfcPerson ThePerson { get; set; }
		public IfcOrganization TheOrganization { get; set; }
		public List<IfcActorRole> Roles { get; set; }
        #endregion


        #region Methods
        /// <summary>
        /// generate the member variables from the EntityTokens list
        /// </summary>
        /// <param name="entityTokens">entity token list that are used to generate the member variables</param>
        /// <param name="position">the start token position and return the position where to stop</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            // The person and organization tokens are read after whatever the base consumes, in
            // that order.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
				// When the person token is a reference, this yields a placeholder with only the
				// reference number.
				ThePerson = (IfcPerson)IfcPerson.GenerateIfcPersonFromEntityTokenList(entityTokens, ref position);
				TheOrganization = (IfcOrganization)IfcOrganization.GenerateIfcOrganizationFromEntityTokenList(entityTokens, ref position);
                {
                int childPosition = 0;
                int count = 0;
                int i = 0;
                IFCEntityTokenList entityTokenList = null;
				// Created before the token check, so Roles is empty rather than null when the
				// token is not a list.
				Roles = new List<IfcActorRole>();
				
				// Consumes exactly one outer token, list or not.
				entityTokenList = entityTokens[position++] as IFCEntityTokenList;
				if (entityTokenList != null && entityTokenList.Children != null)
				{
					childPosition = 0;
					i = 0;
					count = entityTokenList.Children.Count();
					while (i++ < count && childPosition < count)
					{
						// Each pass reads one role from the children and moves childPosition by
						// the tokens it used; null results are still added.
						IfcActorRole member = (IfcActorRole)IfcActorRole.GenerateIfcActorRoleFromEntityTokenList(entityTokenList.Children, ref childPosition);
						Roles.Add(member);
					}
				}
                }
        }
        /// <summary>
        /// generate the IfcBasicObject from EntityTokens
        /// </summary>
        /// <param name="entityTokens">entity token list that are used to generate the target object</param>
        /// <param name="position">the start token position and return the position where to stop</param>
        /// <returns>the generated bascic object</returns>
        public static IFCBasicObject GenerateIfcPersonAndOrganizationFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Returns null without moving position when there is nothing to read.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;//skip the optional entity 
                return null;
            }

            string entityTokenString = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityTokenString);
            // The keyword is skipped so that the attribute list becomes the current token.
            if (type == "IFCPERSONANDORGANIZATION")
            {
                position++;//skip the type keyword 
            }
            else
            {
                // A reference gives a placeholder; any other token falls through and is itself
                // treated as the attribute list.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenString);
                if (referenceIndex >= 0)
                {
                    position++;//skip the reference token
                    return new IfcPersonAndOrganization(new IFCObjectReference(referenceIndex));
                }
            }


            // A non-list here returns null, leaving position on this token.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
            {
                return null;
            }

            IfcPersonAndOrganization targetObject = new IfcPersonAndOrganization(index);
            position++;//skip the entity token list
            int i = 0;
            // Children are parsed with a fresh counter; the outer position already moved past the
            // whole list.
            targetObject.GenerateMembersFromEntityTokens(entityTokenList.Children, ref i);

            return targetObject;
        }

        /// <summary>
        /// resolve the object references
        /// </summary>
        /// <param name="objectDictionary">reference mapping</param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {

            // A null dictionary leaves every placeholder, including base ones, unresolved.
            if (objectDictionary == null)
            {
                return;
            }
                base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;

			// Only placeholders change; an inline person stays.
			if (ThePerson != null && ThePerson.IsReference())
			{
            	referenceIndex = ThePerson.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
					if (!ThePerson.IsSelectType())
					{
						// Yields null if the entry under that number is not a person.
						ThePerson = objectDictionary[referenceIndex] as IfcPerson;
					}
					else
					{
						ThePerson = new IfcPerson(referenceIndex);
						ThePerson.ResolveReferences(objectDictionary);
					}
                }
                else
                {
                    // Missing numbers clear the field.
                    ThePerson = null;
                }
            }
			if (TheOrganization != null && TheOrganization.IsReference())
			{
            	referenceIndex = TheOrganization.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
					if (!TheOrganization.IsSelectType())
					{
						TheOrganization = objectDictionary[referenceIndex] as IfcOrganization;
					}
					else
					{
						TheOrganization = new IfcOrganization(referenceIndex);
						TheOrganization.ResolveReferences(objectDictionary);
					}
                }
                else
                {
                    TheOrganization = null;
                }
            }
            if (Roles != null)
            {
                // The length stays fixed through the loop, since each slot is replaced rather than
                // removed.
                for (int i = 0, count = Roles.Count; i < count; i++)
                {
					if (Roles[i] != null && Roles[i].IsReference())
					{
                    	referenceIndex = Roles[i].ObjectReference.ReferenceIndex;
                        IfcActorRole refObj = null;
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
							if (!Roles[i].IsSelectType())
							{
								refObj = objectDictionary[referenceIndex] as IfcActorRole;
							}
							else
							{
								refObj = new IfcActorRole(referenceIndex);
								refObj.ResolveReferences(objectDictionary);
							}
                        }
                        // The slot keeps its place; for example, a role referencing a missing
                        // number becomes null at the same index.
                        Roles.RemoveAt(i);
                        Roles.Insert(i, refObj);
                    }
                }
            }
        }
        #endregion
    }
}
