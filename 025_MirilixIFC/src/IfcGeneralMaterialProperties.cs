/*
 * Models general material properties: a molecular weight, a porosity and a mass density, each held
 * as its own measure object, on top of the members inherited from IfcMaterialProperties. The
 * static factory accepts an optional marker, a reference placeholder, or an argument list with or
 * without an IFCGENERALMATERIALPROPERTIES name token, and it parses the list children with a fresh
 * cursor. GenerateMembersFromEntityTokens reads the inherited attributes and then the three
 * measures in declared order from the shared position. ResolveReferences later replaces each
 * measure placeholder with its dictionary entry.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    // ============================
    // ENTITY IfcGeneralMaterialProperties
    // ============================

    // ATTRIBUTES
    // - [1] NAME:MolecularWeight; TYPE:IfcMolecularWeightMeasure
    // - [2] NAME:Porosity; TYPE:IfcNormalisedRatioMeasure
    // - [3] NAME:MassDensity; TYPE:IfcMassDensityMeasure

    // INHERITS:
    // - "IfcMaterialProperties"
    // ============================
    public class IfcGeneralMaterialProperties : IfcMaterialProperties
    {
        // CONSTRUCTOR

        public IfcGeneralMaterialProperties(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Reference-only instance; its three measures remain null because no tokens are parsed
        /// into it.
        /// </summary>
        public IfcGeneralMaterialProperties(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        // ATTRIBUTES
        public IfcMolecularWeightMeasure MolecularWeight { get; set; }
        public IfcNormalisedRatioMeasure Porosity { get; set; }
        public IfcMassDensityMeasure MassDensity { get; set; }

        // ============================

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            // Inherited attributes precede these three in the list, so the base must consume them
            // first to leave position on MolecularWeight.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            

            // Each measure factory advances position past its attribute, so these three reads
            // depend on their order; an optional marker gives null for that measure and the next
            // read continues on the following token.
            this.MolecularWeight = (IfcMolecularWeightMeasure)IfcMolecularWeightMeasure.GenerateIfcMolecularWeightMeasureFromEntityTokenList(entityTokens, ref position);
            this.Porosity = (IfcNormalisedRatioMeasure)IfcNormalisedRatioMeasure.GenerateIfcNormalisedRatioMeasureFromEntityTokenList(entityTokens, ref position);
            // A measure token naming another instance becomes a placeholder that ResolveReferences
            // replaces later.
            this.MassDensity = (IfcMassDensityMeasure)IfcMassDensityMeasure.GenerateIfcMassDensityMeasureFromEntityTokenList(entityTokens, ref position);

        }

        // ============================

        public static IFCBasicObject GenerateIfcGeneralMaterialPropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Null input or an exhausted cursor returns null and leaves position unchanged.
            if (entityTokens == null || position >= entityTokens.Count)   return null;
            if (entityTokens[position].IsOptional())
            {
                // Advance the position
                position++;
                return null;
            }

            string entityToken = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityToken);
            // A matching name moves position onto the argument list; otherwise the token is tried
            // as a reference and, failing that, treated as the list itself.
            if (type == "IFCGENERALMATERIALPROPERTIES")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityToken);
                if (referenceIndex >= 0)
                {
                    // Advance the position
                    position++;
                    return new IfcGeneralMaterialProperties(new IFCObjectReference(referenceIndex));
                }
            }

            // Copy over values
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // No object is created when the token at the cursor is not a list.
            if (entityTokenList == null)
                return null;
            IfcGeneralMaterialProperties result = new IfcGeneralMaterialProperties(index);

            // The outer cursor skips the list, for example from 2 to 3 after a name at 1, while
            // the children are read from 0.
            position++;
            int newPosition = 0;
            result.GenerateMembersFromEntityTokens(entityTokenList.Children, ref newPosition);

            return result;
        }

        // ============================
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;
            base.ResolveReferences(objectDictionary);

            // One scratch index is shared by the three resolution blocks.
            int referencedIndex = 0;

            // A found index replaces the placeholder with the dictionary entry, and a missing
            // index sets MolecularWeight to null; an entry of another type also yields null
            // through the as-cast.
            if (this.MolecularWeight != null && this.MolecularWeight.IsReference())
            {
                referencedIndex = this.MolecularWeight.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referencedIndex))
                {
                    // For a select type a fresh measure with the referenced index is built and
                    // resolved recursively instead of taking the entry directly.
                    if (!this.MolecularWeight.IsSelectType())
                        this.MolecularWeight = objectDictionary[referencedIndex] as IfcMolecularWeightMeasure;
                    else
                    {
                        this.MolecularWeight = new IfcMolecularWeightMeasure(referencedIndex);
                        this.MolecularWeight.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.MolecularWeight = null;
            }

            // Porosity is resolved the same way and independently of the other measures, so its
            // outcome does not affect them.
            if (this.Porosity != null && this.Porosity.IsReference())
            {
                referencedIndex = this.Porosity.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referencedIndex))
                {
                    if (!this.Porosity.IsSelectType())
                        this.Porosity = objectDictionary[referencedIndex] as IfcNormalisedRatioMeasure;
                    else
                    {
                        this.Porosity = new IfcNormalisedRatioMeasure(referencedIndex);
                        this.Porosity.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.Porosity = null;
            }

            // MassDensity follows the same rule: it is replaced, rebuilt for a select type, or
            // cleared when its index is missing.
            if (this.MassDensity != null && this.MassDensity.IsReference())
            {
                referencedIndex = this.MassDensity.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referencedIndex))
                {
                    if (!this.MassDensity.IsSelectType())
                        this.MassDensity = objectDictionary[referencedIndex] as IfcMassDensityMeasure;
                    else
                    {
                        this.MassDensity = new IfcMassDensityMeasure(referencedIndex);
                        this.MassDensity.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.MassDensity = null;
            }

        }


    }
}
