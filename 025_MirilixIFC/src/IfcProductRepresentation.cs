/*
 * Holds a product representation: an optional name, an optional description and a list of
 * representations, read in that order from an entity's attribute tokens. Building the object and
 * linking it happen in two phases. The generator and GenerateMembersFromEntityTokens build the
 * object and leave any attribute given as a reference as a placeholder holding only an index.
 * ResolveReferences later swaps each placeholder for the object stored under that index in the
 * dictionary. IfcProductDefinitionShape relies on this class for all three attributes.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
namespace Mirilix.IFC
{
    public class IfcProductRepresentation : Mirilix.IFC.Base.IFCBasicObject
    {
        public IfcLabel Name { get; set; }
        public IfcText Description { get; set; }
        public List<IfcRepresentation> Representations { get; set; }
        public IfcProductRepresentation(int index = -1) : base(index)
        {
        }
        public IfcProductRepresentation(IFCObjectReference objectReference) : base(objectReference)
        {
        }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Name and Description each consume one token, or one optional marker when omitted.
            // Representations therefore reads the third token after the base members.
            this.Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position, -1);
            this.Description = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position, -1);
            int i = 0;
            int childCount = 0;
            int passCount = 0;
            IFCEntityTokenList iFCEntityTokenList = null;
            // The list is created before the token is checked, so Representations is empty rather
            // than null when the attribute is not a token list.
            this.Representations = new List<IfcRepresentation>();
            // The attribute token is consumed whether or not it is a list; a value that is not a
            // list adds nothing.
            iFCEntityTokenList = (entityTokens[position++] as IFCEntityTokenList);
            if (iFCEntityTokenList != null && iFCEntityTokenList.Children != null)
            {
                i = 0;
                passCount = 0;
                // Each child is parsed with i as its own cursor, and the generator advances i by
                // the tokens it consumes.
                childCount = iFCEntityTokenList.Children.Count<IFCEntityToken>();
                // Two bounds stop the loop: i stops it once the children are used up, and passCount
                // caps it at one pass per child in case a reader does not advance.
                while (passCount++ < childCount && i < childCount)
                {
                    // A child that yields null, such as an optional marker, is still added, as a
                    // null entry.
                    IfcRepresentation item = (IfcRepresentation)IfcRepresentation.GenerateIfcRepresentationFromEntityTokenList(iFCEntityTokenList.Children, ref i, -1);
                    this.Representations.Add(item);
                }
            }
        }
        public static IFCBasicObject GenerateIfcProductRepresentationFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            if (type == "IFCPRODUCTREPRESENTATION")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcProductRepresentation(new IFCObjectReference(referenceIndex));
                }
            }
            IFCEntityTokenList iFCEntityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (iFCEntityTokenList == null)
            {
                return null;
            }
            IfcProductRepresentation ifcProductRepresentation = new IfcProductRepresentation(index);
            position++;
            int childPosition = 0;
            ifcProductRepresentation.GenerateMembersFromEntityTokens(iFCEntityTokenList.Children, ref childPosition);
            return ifcProductRepresentation;
        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;
            // Only placeholders are looked up; values that were parsed in full are kept as they
            // are.
            if (this.Name != null && this.Name.IsReference())
            {
                referenceIndex = this.Name.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.Name.IsSelectType())
                    {
                        // The as-cast gives null when the stored object is not an IfcLabel, so an
                        // entry of the wrong type clears the name.
                        this.Name = (objectDictionary[referenceIndex] as IfcLabel);
                    }
                    else
                    {
                        // For a select type, a new object is built from the index and resolves
                        // itself against the same dictionary, instead of taking the dictionary
                        // entry directly.
                        this.Name = new IfcLabel(referenceIndex);
                        this.Name.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A reference whose index is not in the dictionary is dropped, which leaves
                    // Name null.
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
                        this.Description = (objectDictionary[referenceIndex] as IfcText);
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
            if (this.Representations != null)
            {
                // count is read once; each replacement keeps the list length, so the bound stays
                // valid.
                int count = this.Representations.Count;
                for (int i = 0; i < count; i++)
                {
                    if (this.Representations[i] != null && this.Representations[i].IsReference())
                    {
                        referenceIndex = this.Representations[i].ObjectReference.ReferenceIndex;
                        IfcRepresentation ifcRepresentation = null;
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (!this.Representations[i].IsSelectType())
                            {
                                ifcRepresentation = (objectDictionary[referenceIndex] as IfcRepresentation);
                            }
                            else
                            {
                                ifcRepresentation = new IfcRepresentation(referenceIndex);
                                ifcRepresentation.ResolveReferences(objectDictionary);
                            }
                        }
                        // Replacing in place keeps the order of the representations. An index
                        // missing from the dictionary leaves a null at that position: placeholders
                        // for 5 and 9 with only 5 known become [object for 5, null].
                        this.Representations.RemoveAt(i);
                        this.Representations.Insert(i, ifcRepresentation);
                    }
                }
            }
        }
    }
}
