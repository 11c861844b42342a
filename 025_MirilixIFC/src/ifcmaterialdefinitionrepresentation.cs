/*
 * Parses a material definition representation, which adds a RepresentedMaterial to the members
 * that IfcProductRepresentation already reads and resolves. The generator accepts an optional type
 * token, a bare reference, or a bracketed list. The list's children go to
 * GenerateMembersFromEntityTokens, where the base class consumes its share before the material is
 * read from the next position. ResolveReferences lets the base class resolve its members first,
 * then replaces a material placeholder with the dictionary entry of the same index, or with null
 * if none exists.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{

	public class IfcMaterialDefinitionRepresentation : IfcProductRepresentation {
		public IfcMaterial RepresentedMaterial { get; set; }

		public IfcMaterialDefinitionRepresentation(int index = -1) : base( index ) { }

		public IfcMaterialDefinitionRepresentation(IFCObjectReference objectReference) : base(objectReference) { }

		protected override
		void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) // fills members from entityTokens
		{
			if (entityTokens == null) return;
			// The base class must read first, since its members come before the material in the
			// token list and it moves position past them.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			
			// An optional token here gives a null material, and a reference token gives an
			// index-only IfcMaterial that is resolved later.
			this.RepresentedMaterial = (IfcMaterial)IfcMaterial.GenerateIfcMaterialFromEntityTokenList(entityTokens, ref position, -1);

		}

		public static IFCBasicObject GenerateIfcMaterialDefinitionRepresentationFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) // checks for IfcMaterialDefinitionRepresentation at current position and returns corresponding object if exist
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

            // On a match only the type token is consumed; the data list that follows is parsed by
            // the shared code below.
            if ( type == "IFCMATERIALDEFINITIONREPRESENTATION" ){
                position++; // type
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityType);
                if( referenceIndex >= 0 )
                {
                    position++; // reference
                    // Only the reference token is consumed; the returned object is filled in later
                    // by the owner's ResolveReferences.
                    return new IfcMaterialDefinitionRepresentation(new IFCObjectReference(referenceIndex));
                }

            }

            // Returns null when no list is present; a type token matched before it is not given
            // back.
            if (!(entityTokens[position] is IFCEntityTokenList tokenList)) return null;
			IfcMaterialDefinitionRepresentation m = new IfcMaterialDefinitionRepresentation(index);
			position++; // data open
            
            int positionMember = 0; // member position
            // The child list is read from its own index 0, so the outer position has moved by just
            // the list token.
            m.GenerateMembersFromEntityTokens(tokenList.Children, ref positionMember);

			return m;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            // Inherited reference members are resolved before this type's own member.
            base.ResolveReferences(objectDictionary);

            int newIndex = 0;

            // A material parsed inline is not a reference and is kept unchanged.
            if (this.RepresentedMaterial != null && this.RepresentedMaterial.IsReference())
            {
                newIndex = this.RepresentedMaterial.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(newIndex))
                {
                    if (!this.RepresentedMaterial.IsSelectType()) //this member is no select type - we can take it directly
                        this.RepresentedMaterial = objectDictionary[newIndex] as IfcMaterial;
                    else
                    {
                        // For a select-typed member, a new IfcMaterial with the referenced index
                        // is created and resolved against the same dictionary in place of the
                        // entry being cast.
                        this.RepresentedMaterial = new IfcMaterial(newIndex);
                        this.RepresentedMaterial.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.RepresentedMaterial = null; // reference the iuo this is not present in the file
            }
        }
    }
}
