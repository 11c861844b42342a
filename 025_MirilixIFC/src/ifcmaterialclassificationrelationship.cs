/*
 * Parses a relationship that links a list of classification notation selects to one material, and
 * resolves references in both. GenerateMembersFromEntityTokens reads the base class tokens, then a
 * nested token list for the classifications, then the material from the following token. The
 * static generator wraps this in the usual handling of a type token, reference or bracketed list.
 * ResolveReferences walks the classification list in place and then resolves the single material
 * member against the dictionary of parsed objects.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;
using System.Linq;

namespace Mirilix.IFC
{

	public class IfcMaterialClassificationRelationship : IFCBasicObject {
		/// <summary>
		/// Always a new, possibly empty list after parsing; entries may be null where a child token
		/// was optional or a reference could not be found.
		/// </summary>
		public List<IfcClassificationNotationSelect> MaterialClassifications { get; set; }
		public IfcMaterial ClassifiedMaterial { get; set; }

		public IfcMaterialClassificationRelationship(int index = -1) : base( index ) { }

		public IfcMaterialClassificationRelationship(IFCObjectReference objectReference) : base(objectReference) { }

		protected override
		void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) // fills members from entityTokens
		{
			if (entityTokens == null) return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// loopLimit caps the loop at one pass per child, so it ends even if a child parse does
			// not move positionOffset.
			int loopLimit = 0;
			int countMember = 0;
			int positionOffset = 0;
			IFCEntityTokenList listToken = null;

			this.MaterialClassifications = new List<IfcClassificationNotationSelect>(); //list type 
			// The token at position is consumed whether or not it is a list; a non-list token
			// leaves the classifications empty and parsing goes on with the next token.
			if( (listToken = entityTokens[position++] as IFCEntityTokenList) != null && listToken.Children != null){
			positionOffset = 0;
			loopLimit = 0;
			countMember = listToken.Children.Count();
			// For example, with 3 children the loop runs at most 3 times and stops sooner once
			// positionOffset reaches 3.
			while( loopLimit++ < countMember && positionOffset < countMember)
			{
				// Each call reads from the nested list with its own offset, so the outer position
				// is untouched while the list is walked.
				IfcClassificationNotationSelect entity = (IfcClassificationNotationSelect)IfcClassificationNotationSelect.GenerateIfcClassificationNotationSelectFromEntityTokenList(listToken.Children, ref positionOffset, -1);
				// Null results are added too, so list positions match the child tokens.
				this.MaterialClassifications.Add(entity);
			}
			}
			// Read after the list token, so it always comes from the token following the
			// classifications.
			this.ClassifiedMaterial = (IfcMaterial)IfcMaterial.GenerateIfcMaterialFromEntityTokenList(entityTokens, ref position, -1);

		}

		public static IFCBasicObject GenerateIfcMaterialClassificationRelationshipFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) // checks for IfcMaterialClassificationRelationship at current position and returns corresponding object if exist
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

            // Matching only consumes the type token; the data list is read below along the same
            // path as the untyped form.
            if ( type == "IFCMATERIALCLASSIFICATIONRELATIONSHIP" ){
                position++; // type
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityType);
                if( referenceIndex >= 0 )
                {
                    position++; // reference
                    return new IfcMaterialClassificationRelationship(new IFCObjectReference(referenceIndex));
                }

            }

            // No list at this position gives null; a matched type token stays consumed.
            if (!(entityTokens[position] is IFCEntityTokenList tokenList)) return null;
			IfcMaterialClassificationRelationship m = new IfcMaterialClassificationRelationship(index);
			position++; // data open
            
            int positionMember = 0; // member position
            m.GenerateMembersFromEntityTokens(tokenList.Children, ref positionMember);

			return m;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            base.ResolveReferences(objectDictionary);


            int newIndex = 0;


            if (this.MaterialClassifications != null)
            {
                // The count is taken once, which is enough because each replacement below keeps
                // the list length unchanged.
                for (int i = this.MaterialClassifications.Count, position = 0; position < i; position++)
                {
                    if (this.MaterialClassifications[position] != null && this.MaterialClassifications[position].IsReference())
                    {
                        newIndex = this.MaterialClassifications[position].ObjectReference.ReferenceIndex;
                        // Stays null when the index is missing from the dictionary, so an
                        // unresolved entry becomes null but keeps its slot.
                        IfcClassificationNotationSelect resolvedEntity = null; 
                        if (objectDictionary.ContainsKey(newIndex))
                        {
                            if (!this.MaterialClassifications[position].IsSelectType()) //this member is no select type - we can take it directly
                                resolvedEntity = objectDictionary[newIndex] as IfcClassificationNotationSelect;
                            else
                            {
                                // A select-typed entry is rebuilt as a new object with the
                                // referenced index and resolved recursively, instead of the
                                // dictionary entry being cast.
                                resolvedEntity = new IfcClassificationNotationSelect(newIndex);
                                resolvedEntity.ResolveReferences(objectDictionary);
                            }
                        }
                        // Removing and then inserting at the same index swaps the entry in place,
                        // so later entries keep their positions.
                        this.MaterialClassifications.RemoveAt(position);
                        this.MaterialClassifications.Insert(position, resolvedEntity);
                    }
                }
            }

            // Handled after the list, independently; a missing index sets only this member to
            // null.
            if (this.ClassifiedMaterial != null && this.ClassifiedMaterial.IsReference())
            {
                newIndex = this.ClassifiedMaterial.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(newIndex))
                {
                    if (!this.ClassifiedMaterial.IsSelectType()) //this member is no select type - we can take it directly
                        this.ClassifiedMaterial = objectDictionary[newIndex] as IfcMaterial;
                    else
                    {
                        this.ClassifiedMaterial = new IfcMaterial(newIndex);
                        this.ClassifiedMaterial.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.ClassifiedMaterial = null; // reference the iuo this is not present in the file
            }
        }
    }
}
