/*
 * Parses a mapped item, which points to a representation map and a transformation operator, and
 * later turns reference placeholders for both into the real objects. The static generator consumes
 * an optional type token and then a bracketed list, whose children GenerateMembersFromEntityTokens
 * reads in order: base class members first, then MappingSource, then MappingTarget. A bare
 * reference token instead produces an index-only object. ResolveReferences resolves inherited
 * members through the base class and then each of the two members against a dictionary of all
 * parsed objects keyed by index.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{

	public class IfcMappedItem : IfcRepresentationItem {
		/// <summary>
		/// Holds either a fully parsed map or, until ResolveReferences runs, a placeholder carrying
		/// only a reference index.
		/// </summary>
		public IfcRepresentationMap MappingSource { get; set; }
		/// <summary>
		/// Like MappingSource, this may be an index-only placeholder until references are resolved.
		/// </summary>
		public IfcCartesianTransformationOperator MappingTarget { get; set; }

		public IfcMappedItem(int index = -1) : base( index ) { }

		public IfcMappedItem(IFCObjectReference objectReference) : base(objectReference) { }

		protected override
		void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) // fills members from entityTokens
		{
			if (entityTokens == null) return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// The order of these two reads follows the token order, and each call moves position
			// past what it consumed, so swapping them would read each member from the other's
			// token.
			this.MappingSource = (IfcRepresentationMap)IfcRepresentationMap.GenerateIfcRepresentationMapFromEntityTokenList(entityTokens, ref position, -1);
			this.MappingTarget = (IfcCartesianTransformationOperator)IfcCartesianTransformationOperator.GenerateIfcCartesianTransformationOperatorFromEntityTokenList(entityTokens, ref position, -1);

		}

		public static IFCBasicObject GenerateIfcMappedItemFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) // checks for IfcMappedItem at current position and returns corresponding object if exist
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

            // Any other type string is tried as a reference. If that fails, parsing continues at
            // the same position in case a list without a type token is there.
            if ( type == "IFCMAPPEDITEM" ){
                position++; // type
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityType);
                if( referenceIndex >= 0 )
                {
                    position++; // reference
                    // Returned without reading further, so only the reference token is consumed.
                    return new IfcMappedItem(new IFCObjectReference(referenceIndex));
                }

            }

            // Null when no list is present; if a type token was matched it has already been
            // consumed.
            if (!(entityTokens[position] is IFCEntityTokenList tokenList)) return null;
			IfcMappedItem m = new IfcMappedItem(index);
			position++; // data open
            
            int positionMember = 0; // member position
            // Member positions start at 0 inside the list, independent of the outer position.
            m.GenerateMembersFromEntityTokens(tokenList.Children, ref positionMember);

			return m;
        }

        /// <summary>
        /// Must be called after all objects are parsed, because lookups rely on the dictionary
        /// being complete; indexes not found set the member to null.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            base.ResolveReferences(objectDictionary);

            int newIndex = 0;

            // A member parsed inline is not a reference and is left untouched.
            if (this.MappingSource != null && this.MappingSource.IsReference())
            {
                newIndex = this.MappingSource.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(newIndex))
                {
                    if (!this.MappingSource.IsSelectType()) //this member is no select type - we can take it directly
                        this.MappingSource = objectDictionary[newIndex] as IfcRepresentationMap;
                    else
                    {
                        // A select-typed member is rebuilt as a new object with the referenced
                        // index and resolved recursively, rather than the dictionary entry being
                        // cast.
                        this.MappingSource = new IfcRepresentationMap(newIndex);
                        this.MappingSource.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.MappingSource = null; // reference the iuo this is not present in the file
            }

            // Resolved independently of MappingSource, so one member can end up null while the
            // other is resolved.
            if (this.MappingTarget != null && this.MappingTarget.IsReference())
            {
                newIndex = this.MappingTarget.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(newIndex))
                {
                    if (!this.MappingTarget.IsSelectType()) //this member is no select type - we can take it directly
                        this.MappingTarget = objectDictionary[newIndex] as IfcCartesianTransformationOperator;
                    else
                    {
                        this.MappingTarget = new IfcCartesianTransformationOperator(newIndex);
                        this.MappingTarget.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.MappingTarget = null; // reference the iuo this is not present in the file
            }
        }
    }
}
