/*
 * Parses and links an organization entity with three single-valued text attributes and two lists,
 * roles and addresses. The generator hands the entity's child tokens to the member parser, which
 * reads the identifier, name and description, then expects each list as one nested token list and
 * parses its elements with a cursor local to that list. ResolveReferences later replaces reference
 * placeholders in the three attributes and, element by element, in both lists, keeping each list's
 * length and order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcOrganization : IFCBasicObject
	{
		public IfcOrganization(int index = -1) : base(index)
		{
		}

		public IfcOrganization(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		public IfcIdentifier Id { get; set; }
		public IfcLabel Name { get; set; }
		public IfcText Description { get; set; }
		public List<IfcActorRole> Roles { get; set; }
		public List<IfcAddress> Addresses { get; set; }

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			this.Id = (IfcIdentifier)IfcIdentifier.GenerateIfcIdentifierFromEntityTokenList(entityTokens, ref position);
			this.Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
			this.Description = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position);
            // i is the cursor inside a nested list, j only counts loop passes, and count is the
            // number of child tokens in that list.
            int i = 0, j = 0, count = 0;
            IFCEntityTokenList tokens = null;
            // Roles is always a new list, so it stays empty rather than null when the token is not
            // a list, and position moves past that token either way.
            this.Roles = new List<IfcActorRole>();
            tokens = entityTokens[position++] as IFCEntityTokenList;
            if (tokens != null && tokens.Children != null)
            {
                i = 0;
                j = 0;
                count = tokens.Children.Count();
                // The loop stops once i reaches the end or after count passes, whichever comes
                // first. The pass limit ends the loop even if a generator call leaves i unmoved;
                // for three child tokens, at most three elements are read.
                while (j++ < count && i < count)
                {
                    IfcActorRole obj = (IfcActorRole)IfcActorRole.GenerateIfcActorRoleFromEntityTokenList(tokens.Children, ref i);
                    // Whatever the generator returns is added, null included, so a null entry
                    // marks an element that produced no object.
                    this.Roles.Add(obj);
                }
            }
            // Addresses are the next positional token after roles and are parsed the same way,
            // with a cursor that starts again at zero.
            this.Addresses = new List<IfcAddress>();
            tokens = entityTokens[position++] as IFCEntityTokenList;
            if (tokens != null && tokens.Children != null)
            {
                i = 0;
                j = 0;
                count = tokens.Children.Count();
                while (j++ < count && i < count)
                {
                    IfcAddress obj = (IfcAddress)IfcAddress.GenerateIfcAddressFromEntityTokenList(tokens.Children, ref i);
                    this.Addresses.Add(obj);
                }
            }

		}

        /// <summary>
        /// Here the index argument becomes the organization's own index; the nested roles and
        /// addresses are parsed by the member parser, not by this method.
        /// </summary>
        public static IFCBasicObject GenerateIfcOrganizationFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return (IFCBasicObject)null;
            if (entityTokens[position].IsOptional()) { position++; return null; }
            string tokenValue = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(tokenValue);
            IFCEntityTokenList tokenList;
            IfcOrganization result;
            int newPosition;
            if (type == "IFCORGANIZATION")
            {
                position++;
            }
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenValue);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcOrganization(new IFCObjectReference(referenceIndex));
                }
            }
            tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null) return (IFCBasicObject)null;
            result = new IfcOrganization(index);
            position++;
            newPosition = 0;
            result.GenerateMembersFromEntityTokens(tokenList.Children, ref newPosition);
            return result;

        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            base.ResolveReferences(objectDictionary);
            var referenceIndex = 0;
			if (this.Id != null && this.Id.IsReference())
			{
				referenceIndex = this.Id.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.Id.IsSelectType())
					{
						this.Id = objectDictionary[referenceIndex] as IfcIdentifier;
					}
					else
					{
						this.Id = new IfcIdentifier(referenceIndex);
						this.Id.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.Id = null;
				}
			}
			if (this.Name != null && this.Name.IsReference())
			{
				referenceIndex = this.Name.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.Name.IsSelectType())
					{
						this.Name = objectDictionary[referenceIndex] as IfcLabel;
					}
					else
					{
						this.Name = new IfcLabel(referenceIndex);
						this.Name.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.Name = null;
				}
			}
			if (this.Description != null && this.Description.IsReference())
			{
				referenceIndex = this.Description.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.Description.IsSelectType())
					{
						this.Description = objectDictionary[referenceIndex] as IfcText;
					}
					else
					{
						this.Description = new IfcText(referenceIndex);
						this.Description.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.Description = null;
				}
			}
			// The length is read once before the loop. Replacing an entry with RemoveAt followed
			// by Insert at the same index keeps the length and positions unchanged, so the loop
			// bound stays valid.
			if (this.Roles != null)
			{
				var count = this.Roles.Count;
				for (var i = 0; i < count; i++)
				{
					// Null entries and entries that already hold parsed objects are skipped.
					if (this.Roles[i] == null || !this.Roles[i].IsReference()) continue;
					referenceIndex = this.Roles[i].ObjectReference.ReferenceIndex;
					// toInsert stays null when the number is missing from the dictionary, so an
					// unresolved role is replaced by null in its slot rather than removed.
					IfcActorRole toInsert = null;
					if (objectDictionary.ContainsKey(referenceIndex))
					{
						if (!this.Roles[i].IsSelectType())
						{
							toInsert = objectDictionary[referenceIndex] as IfcActorRole;
						}
						else
						{
							toInsert = new IfcActorRole(referenceIndex);
							toInsert.ResolveReferences(objectDictionary);
						}
					}
					this.Roles.RemoveAt(i);
					this.Roles.Insert(i, toInsert);
				}
			}
			// Addresses get the same in-place replacement as roles, so an unresolved address also
			// leaves a null in its slot.
			if (this.Addresses != null)
			{
				var count = this.Addresses.Count;
				for (var i = 0; i < count; i++)
				{
					if (this.Addresses[i] == null || !this.Addresses[i].IsReference()) continue;
					referenceIndex = this.Addresses[i].ObjectReference.ReferenceIndex;
					IfcAddress toInsert = null;
					if (objectDictionary.ContainsKey(referenceIndex))
					{
						if (!this.Addresses[i].IsSelectType())
						{
							toInsert = objectDictionary[referenceIndex] as IfcAddress;
						}
						else
						{
							toInsert = new IfcAddress(referenceIndex);
							toInsert.ResolveReferences(objectDictionary);
						}
					}
					this.Addresses.RemoveAt(i);
					this.Addresses.Insert(i, toInsert);
				}
			}

		}
	}
}
