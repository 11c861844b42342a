/*
 * Parses a material entity whose only member is a Name label and resolves that label if it was
 * written as a reference. The generator accepts an optional type token, a bare reference, or a
 * bracketed list. The list's children go to GenerateMembersFromEntityTokens, where the base class
 * reads first and the label is read next. ResolveReferences swaps a reference placeholder for the
 * dictionary entry with the same index, or sets Name to null when that index is absent.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{

	public class IfcMaterial : IFCBasicObject {
		public IfcLabel Name { get; set; }

		public IfcMaterial(int index = -1) : base( index ) { }

		public IfcMaterial(IFCObjectReference objectReference) : base(objectReference) { }

		protected override
		void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) // fills members from entityTokens
		{
			if (entityTokens == null) return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// An optional token here leaves Name null, so a material may have no name.
			this.Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position, -1);

		}

		public static IFCBasicObject GenerateIfcMaterialFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) // checks for IfcMaterial at current position and returns corresponding object if exist
		{
			if (entityTokens == null || position >= entityTokens.Count) return null;
			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}
            
            // this could be a reference or a dataset
            string entityType = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityType);

            // A match only consumes the type token; the data list is handled below in common with
            // the untyped form.
            if ( type == "IFCMATERIAL" ){
                position++; // type
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityType);
                if( referenceIndex >= 0 )
                {
                    position++; // reference
                    // A reference result has no Name yet; the owning object's ResolveReferences
                    // later replaces it with the full material.
                    return new IfcMaterial(new IFCObjectReference(referenceIndex));
                }

            }

            // A token that is not a list gives null, so a typed material with no data is dropped.
            if (!(entityTokens[position] is IFCEntityTokenList tokenList)) return null;
			IfcMaterial m = new IfcMaterial(index);
			position++; // data open
            
            int positionMember = 0; // member position
            // Reads members from the list children starting at 0, which leaves the outer position
            // just after the list.
            m.GenerateMembersFromEntityTokens(tokenList.Children, ref positionMember);

			return m;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            base.ResolveReferences(objectDictionary);

            int newIndex = 0;

            // Only a label that came from a reference token is replaced; a label parsed inline is
            // kept.
            if (this.Name != null && this.Name.IsReference())
            {
                newIndex = this.Name.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(newIndex))
                {
                    if (!this.Name.IsSelectType()) //this member is no select type - we can take it directly
                        this.Name = objectDictionary[newIndex] as IfcLabel;
                    else
                    {
                        // For a select-typed label, a new IfcLabel with the referenced index is
                        // built and resolved in turn, instead of taking the dictionary entry
                        // directly.
                        this.Name = new IfcLabel(newIndex);
                        this.Name.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.Name = null; // reference the iuo this is not present in the file
            }
        }
    }
}
