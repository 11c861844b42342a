/*
 * Parses one material layer made of a material, a positive thickness measure and a ventilation
 * logical, and resolves any of the three that were written as references. The generator consumes
 * an optional type token and a bracketed list, or returns an index-only object for a reference.
 * GenerateMembersFromEntityTokens reads the three members in token order after the base class.
 * ResolveReferences handles each member on its own, so each can end up resolved, left as parsed,
 * or null.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{

	public class IfcMaterialLayer : IFCBasicObject {
		/// <summary>
		/// Either a full material, an index-only placeholder before resolution, or null when the
		/// token was optional or the index was missing.
		/// </summary>
		public IfcMaterial Material { get; set; }
		/// <summary>
		/// Parsed through the measure generator, so it may be an inline value or a reference
		/// placeholder.
		/// </summary>
		public IfcPositiveLengthMeasure LayerThickness { get; set; }
		/// <summary>
		/// May likewise be inline, a reference placeholder, or null after resolution when its index
		/// is absent.
		/// </summary>
		public IfcLogical IsVentilated { get; set; }

		public IfcMaterialLayer(int index = -1) : base( index ) { }

		public IfcMaterialLayer(IFCObjectReference objectReference) : base(objectReference) { }

		protected override
		void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) // fills members from entityTokens
		{
			if (entityTokens == null) return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// The three reads share position and must stay in this order, since each one moves
			// position past its own token before the next starts.
			this.Material = (IfcMaterial)IfcMaterial.GenerateIfcMaterialFromEntityTokenList(entityTokens, ref position, -1);
			this.LayerThickness = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position, -1);
			this.IsVentilated = (IfcLogical)IfcLogical.GenerateIfcLogicalFromEntityTokenList(entityTokens, ref position, -1);

		}

		public static IFCBasicObject GenerateIfcMaterialLayerFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) // checks for IfcMaterialLayer at current position and returns corresponding object if exist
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

            // A match only consumes the type token; the data list is read by the shared code
            // below.
            if ( type == "IFCMATERIALLAYER" ){
                position++; // type
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityType);
                if( referenceIndex >= 0 )
                {
                    position++; // reference
                    // A reference consumes one token, and the layer's members stay unset until its
                    // owner resolves it.
                    return new IfcMaterialLayer(new IFCObjectReference(referenceIndex));
                }

            }

            // With no list at this position the result is null, and a type token matched before
            // stays consumed.
            if (!(entityTokens[position] is IFCEntityTokenList tokenList)) return null;
			IfcMaterialLayer m = new IfcMaterialLayer(index);
			position++; // data open
            
            int positionMember = 0; // member position
            // Members are read from the list children starting at 0; the outer position has moved
            // only past the list token.
            m.GenerateMembersFromEntityTokens(tokenList.Children, ref positionMember);

			return m;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            base.ResolveReferences(objectDictionary);

            int newIndex = 0;

            // Only reference placeholders are looked up; values parsed inline are kept.
            if (this.Material != null && this.Material.IsReference())
            {
                newIndex = this.Material.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(newIndex))
                {
                    if (!this.Material.IsSelectType()) //this member is no select type - we can take it directly
                        this.Material = objectDictionary[newIndex] as IfcMaterial;
                    else
                    {
                        // A select-typed material is rebuilt as a new IfcMaterial with the
                        // referenced index and resolved recursively.
                        this.Material = new IfcMaterial(newIndex);
                        this.Material.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.Material = null; // reference the iuo this is not present in the file
            }

            // Resolved independently of Material; a missing index sets only LayerThickness to
            // null.
            if (this.LayerThickness != null && this.LayerThickness.IsReference())
            {
                newIndex = this.LayerThickness.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(newIndex))
                {
                    if (!this.LayerThickness.IsSelectType()) //this member is no select type - we can take it directly
                        this.LayerThickness = objectDictionary[newIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        // For a select-typed thickness, a new measure object with the referenced
                        // index is built and resolved in place of the dictionary entry.
                        this.LayerThickness = new IfcPositiveLengthMeasure(newIndex);
                        this.LayerThickness.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.LayerThickness = null; // reference the iuo this is not present in the file
            }

            // Same lookup for the logical member; an absent index leaves IsVentilated null even
            // when the other two resolved.
            if (this.IsVentilated != null && this.IsVentilated.IsReference())
            {
                newIndex = this.IsVentilated.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(newIndex))
                {
                    if (!this.IsVentilated.IsSelectType()) //this member is no select type - we can take it directly
                        this.IsVentilated = objectDictionary[newIndex] as IfcLogical;
                    else
                    {
                        // For a select-typed logical, a new IfcLogical carrying the index is
                        // created and resolved against the same dictionary.
                        this.IsVentilated = new IfcLogical(newIndex);
                        this.IsVentilated.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.IsVentilated = null; // reference the iuo this is not present in the file
            }
        }
    }
}
