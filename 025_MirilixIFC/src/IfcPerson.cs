/*
 * Builds a person record from a parsed token sequence and later swaps its reference placeholders
 * for the objects they point to. GenerateIfcPersonFromEntityTokenList looks at the token at
 * position. It returns null for an optional token and a bare placeholder for a reference token.
 * Otherwise it hands the children of the following token list to GenerateMembersFromEntityTokens,
 * which reads three single attributes and then five list attributes in a fixed order.
 * ResolveReferences must run after parsing, once a dictionary from reference number to object
 * exists. It replaces each placeholder field or list slot with the mapped object, or with null
 * when no entry is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
namespace Mirilix.IFC
{
    public class IfcPerson : IFCBasicObject
    {
        #region constructors
        public IfcPerson(int index = -1)
            : base(index)
        {

        }
        public IfcPerson(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }
        #endregion


        #region members
		/// <summary>
		/// Null when its token was optional or unreadable, or when ResolveReferences finds no
		/// dictionary entry for its reference number.
		/// </summary>
		public IfcIdentifier Id { get; set; }
		public IfcLabel FamilyName { get; set; }
		public IfcLabel GivenName { get; set; }
		/// <summary>
		/// Entries line up one to one with the calls made to the child generator, so an entry can
		/// be null when its child token was optional or unreadable.
		/// </summary>
		public List<IfcLabel> MiddleNames { get; set; }
		public List<IfcLabel> PrefixTitles { get; set; }
		public List<IfcLabel> SuffixTitles { get; set; }
		public List<IfcActorRole> Roles { get; set; }
		public List<IfcAddress> Addresses { get; set; }
        #endregion


        #region Methods
        /// <summary>
        /// generate the member variables from the EntityTokens list
        /// </summary>
        /// <param name="entityTokens">entity token list that are used to generate the member variables</param>
        /// <param name="position">the start token position and return the position where to stop</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // With no tokens, position and every member stay untouched, so the five lists remain
            // null rather than empty.
            if (entityTokens == null)
            {
                return;
            }
            // The base attributes are read first, and the fields here continue from wherever the
            // base left position; reordering these reads would assign tokens to the wrong
            // attributes.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
				// Each generator moves position past the tokens it consumed; an optional token
				// costs one step and leaves the field null.
				Id = (IfcIdentifier)IfcIdentifier.GenerateIfcIdentifierFromEntityTokenList(entityTokens, ref position);
				FamilyName = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
				GivenName = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
                {
                int childPosition = 0;
                int count = 0;
                int i = 0;
                IFCEntityTokenList entityTokenList = null;
				// The list is created before the token is inspected, so after parsing it is empty
				// rather than null when the token is not a list.
				MiddleNames = new List<IfcLabel>();
				
				// Exactly one outer token is consumed here whatever it holds, so GivenName's
				// successor always starts at the next token even when this one is not a list.
				entityTokenList = entityTokens[position++] as IFCEntityTokenList;
				if (entityTokenList != null && entityTokenList.Children != null)
				{
					childPosition = 0;
					i = 0;
					count = entityTokenList.Children.Count();
					// i caps the loop at one pass per child, so a parser that does not advance childPosition
					// cannot loop forever. childPosition < count stops early once the children are used up.
					while (i++ < count && childPosition < count)
					{
						// childPosition indexes into the child list, not the outer token list, so the outer
						// position is not affected.
						IfcLabel member = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokenList.Children, ref childPosition);
						// Null results are added too, so the list length equals the number of
						// passes the loop made.
						MiddleNames.Add(member);
					}
				}
                }
                {
                int childPosition = 0;
                int count = 0;
                int i = 0;
                IFCEntityTokenList entityTokenList = null;
				PrefixTitles = new List<IfcLabel>();
				
				// Same one-token, one-list pattern as MiddleNames; the next attribute starts one
				// token further on.
				entityTokenList = entityTokens[position++] as IFCEntityTokenList;
				if (entityTokenList != null && entityTokenList.Children != null)
				{
					childPosition = 0;
					i = 0;
					count = entityTokenList.Children.Count();
					while (i++ < count && childPosition < count)
					{
						IfcLabel member = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokenList.Children, ref childPosition);
						PrefixTitles.Add(member);
					}
				}
                }
                {
                int childPosition = 0;
                int count = 0;
                int i = 0;
                IFCEntityTokenList entityTokenList = null;
				SuffixTitles = new List<IfcLabel>();
				
				// Same pattern again; this token follows the prefix-title token.
				entityTokenList = entityTokens[position++] as IFCEntityTokenList;
				if (entityTokenList != null && entityTokenList.Children != null)
				{
					childPosition = 0;
					i = 0;
					count = entityTokenList.Children.Count();
					while (i++ < count && childPosition < count)
					{
						IfcLabel member = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokenList.Children, ref childPosition);
						SuffixTitles.Add(member);
					}
				}
                }
                {
                int childPosition = 0;
                int count = 0;
                int i = 0;
                IFCEntityTokenList entityTokenList = null;
				Roles = new List<IfcActorRole>();
				
				// Entries may be reference placeholders from the role generator, which
				// ResolveReferences later replaces slot by slot.
				entityTokenList = entityTokens[position++] as IFCEntityTokenList;
				if (entityTokenList != null && entityTokenList.Children != null)
				{
					childPosition = 0;
					i = 0;
					count = entityTokenList.Children.Count();
					while (i++ < count && childPosition < count)
					{
						IfcActorRole member = (IfcActorRole)IfcActorRole.GenerateIfcActorRoleFromEntityTokenList(entityTokenList.Children, ref childPosition);
						Roles.Add(member);
					}
				}
                }
                {
                int childPosition = 0;
                int count = 0;
                int i = 0;
                IFCEntityTokenList entityTokenList = null;
				Addresses = new List<IfcAddress>();
				
				// Last attribute: after this read, position sits one past the address token.
				entityTokenList = entityTokens[position++] as IFCEntityTokenList;
				if (entityTokenList != null && entityTokenList.Children != null)
				{
					childPosition = 0;
					i = 0;
					count = entityTokenList.Children.Count();
					while (i++ < count && childPosition < count)
					{
						IfcAddress member = (IfcAddress)IfcAddress.GenerateIfcAddressFromEntityTokenList(entityTokenList.Children, ref childPosition);
						Addresses.Add(member);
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
        public static IFCBasicObject GenerateIfcPersonFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Returns null without moving position, so the caller stays at the same token.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            // An optional token stands for an omitted value and is consumed as a single step.
            if (entityTokens[position].IsOptional())
            {
                position++;//skip the optional entity 
                return null;
            }

            string entityTokenString = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityTokenString);
            // A matching keyword means the attribute list is the next token.
            if (type == "IFCPERSON")
            {
                position++;//skip the type keyword 
            }
            else
            {
                // A non-negative index marks a reference: the placeholder returned holds only that
                // number and has no members until its owner resolves it.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenString);
                if (referenceIndex >= 0)
                {
                    position++;//skip the reference token
                    return new IfcPerson(new IFCObjectReference(referenceIndex));
                }
            }


            // Also reached when the token is neither the keyword nor a reference, in which case
            // the current token itself is taken as the attribute list.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
            {
                // Position has moved past a matched keyword but not past this non-list token.
                return null;
            }

            // Only fully parsed objects receive the caller's index; reference placeholders are
            // built without one.
            IfcPerson targetObject = new IfcPerson(index);
            position++;//skip the entity token list
            // The children are read with their own counter starting at 0, while the outer position
            // moved by one token for the whole list.
            int i = 0;
            targetObject.GenerateMembersFromEntityTokens(entityTokenList.Children, ref i);

            return targetObject;
        }

        /// <summary>
        /// resolve the object references
        /// </summary>
        /// <param name="objectDictionary">reference mapping</param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {

            // With no dictionary, nothing is resolved, not even the base attributes.
            if (objectDictionary == null)
            {
                return;
            }
                base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;

			// Only reference placeholders are replaced; objects parsed inline are kept as they
			// are.
			if (Id != null && Id.IsReference())
			{
            	referenceIndex = Id.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
					if (!Id.IsSelectType())
					{
						// The cast yields null when the dictionary holds an object of another type
						// under that number.
						Id = objectDictionary[referenceIndex] as IfcIdentifier;
					}
					else
					{
						// For a select type, a new object is built whose index is the reference
						// number, and its own references are then resolved against the same
						// dictionary.
						Id = new IfcIdentifier(referenceIndex);
						Id.ResolveReferences(objectDictionary);
					}
                }
                else
                {
                    // An unknown reference number drops the attribute rather than leaving a
                    // dangling placeholder.
                    Id = null;
                }
            }
			if (FamilyName != null && FamilyName.IsReference())
			{
            	referenceIndex = FamilyName.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
					if (!FamilyName.IsSelectType())
					{
						FamilyName = objectDictionary[referenceIndex] as IfcLabel;
					}
					else
					{
						FamilyName = new IfcLabel(referenceIndex);
						FamilyName.ResolveReferences(objectDictionary);
					}
                }
                else
                {
                    FamilyName = null;
                }
            }
			if (GivenName != null && GivenName.IsReference())
			{
            	referenceIndex = GivenName.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
					if (!GivenName.IsSelectType())
					{
						GivenName = objectDictionary[referenceIndex] as IfcLabel;
					}
					else
					{
						GivenName = new IfcLabel(referenceIndex);
						GivenName.ResolveReferences(objectDictionary);
					}
                }
                else
                {
                    GivenName = null;
                }
            }
            if (MiddleNames != null)
            {
                // Count is captured once, which holds because RemoveAt followed by Insert leaves
                // the length unchanged.
                for (int i = 0, count = MiddleNames.Count; i < count; i++)
                {
					if (MiddleNames[i] != null && MiddleNames[i].IsReference())
					{
                    	referenceIndex = MiddleNames[i].ObjectReference.ReferenceIndex;
                        IfcLabel refObj = null;
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
							if (!MiddleNames[i].IsSelectType())
							{
								refObj = objectDictionary[referenceIndex] as IfcLabel;
							}
							else
							{
								refObj = new IfcLabel(referenceIndex);
								refObj.ResolveReferences(objectDictionary);
							}
                        }
                        // This replaces in place, keeping order. For example, [ref 12, inline
                        // label, ref 99] with only 12 in the dictionary becomes [object 12, inline
                        // label, null].
                        MiddleNames.RemoveAt(i);
                        MiddleNames.Insert(i, refObj);
                    }
                }
            }
            // Same slot-by-slot replacement as MiddleNames.
            if (PrefixTitles != null)
            {
                for (int i = 0, count = PrefixTitles.Count; i < count; i++)
                {
					if (PrefixTitles[i] != null && PrefixTitles[i].IsReference())
					{
                    	referenceIndex = PrefixTitles[i].ObjectReference.ReferenceIndex;
                        IfcLabel refObj = null;
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
							if (!PrefixTitles[i].IsSelectType())
							{
								refObj = objectDictionary[referenceIndex] as IfcLabel;
							}
							else
							{
								refObj = new IfcLabel(referenceIndex);
								refObj.ResolveReferences(objectDictionary);
							}
                        }
                        PrefixTitles.RemoveAt(i);
                        PrefixTitles.Insert(i, refObj);
                    }
                }
            }
            // Same slot-by-slot replacement; an unmatched reference leaves a null slot.
            if (SuffixTitles != null)
            {
                for (int i = 0, count = SuffixTitles.Count; i < count; i++)
                {
					if (SuffixTitles[i] != null && SuffixTitles[i].IsReference())
					{
                    	referenceIndex = SuffixTitles[i].ObjectReference.ReferenceIndex;
                        IfcLabel refObj = null;
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
							if (!SuffixTitles[i].IsSelectType())
							{
								refObj = objectDictionary[referenceIndex] as IfcLabel;
							}
							else
							{
								refObj = new IfcLabel(referenceIndex);
								refObj.ResolveReferences(objectDictionary);
							}
                        }
                        SuffixTitles.RemoveAt(i);
                        SuffixTitles.Insert(i, refObj);
                    }
                }
            }
            // Roles are resolved like the label lists but cast to the role type.
            if (Roles != null)
            {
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
                        Roles.RemoveAt(i);
                        Roles.Insert(i, refObj);
                    }
                }
            }
            // Addresses follow the same rule; a wrong-typed dictionary entry also leaves null.
            if (Addresses != null)
            {
                for (int i = 0, count = Addresses.Count; i < count; i++)
                {
					if (Addresses[i] != null && Addresses[i].IsReference())
					{
                    	referenceIndex = Addresses[i].ObjectReference.ReferenceIndex;
                        IfcAddress refObj = null;
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
							if (!Addresses[i].IsSelectType())
							{
								refObj = objectDictionary[referenceIndex] as IfcAddress;
							}
							else
							{
								refObj = new IfcAddress(referenceIndex);
								refObj.ResolveReferences(objectDictionary);
							}
                        }
                        Addresses.RemoveAt(i);
                        Addresses.Insert(i, refObj);
                    }
                }
            }
        }
        #endregion
    }
}
