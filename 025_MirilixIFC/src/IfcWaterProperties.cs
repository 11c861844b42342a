/*
 * Represents a set of water material properties read from tokenised IFC text. It adds a potability
 * flag and six measurement objects after the attributes of the base material-properties class. The
 * static factory either skips an optional marker, returns a placeholder for a reference, or fills
 * a new instance from the following attribute list. Member parsing reads the seven attributes in a
 * fixed order from one shared position. ResolveReferences then swaps each measurement that is
 * still only a reference for the dictionary object with that index, or clears it when the index is
 * missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcWaterProperties : IfcMaterialProperties
    {
        #region Constructors and Destructors
        public IfcWaterProperties(int index = IFCBasicObject.InvalidIndex)
            : base(index)
        { }

        public IfcWaterProperties(IFCObjectReference objectReference)
            : base(objectReference)
        { }
        #endregion


        #region Instance Fields, Properties, and Methods


        #region Fields and Properties
        /// <summary>
        /// Cardinality: 1
        /// </summary>
        public bool IsPotable { get; set; }

        /// <summary>
        /// Cardinality: 1
        /// </summary>
        public IfcIonConcentrationMeasure Hardness { get; set; }

        /// <summary>
        /// Cardinality: 1
        /// </summary>
        public IfcIonConcentrationMeasure AlkalinityConcentration { get; set; }

        /// <summary>
        /// Cardinality: 1
        /// </summary>
        public IfcIonConcentrationMeasure AcidityConcentration { get; set; }

        /// <summary>
        /// Cardinality: 1
        /// </summary>
        public IfcNormalisedRatioMeasure ImpuritiesContent { get; set; }

        /// <summary>
        /// Cardinality: 1
        /// </summary>
        public IfcPHMeasure PHLevel { get; set; }

        /// <summary>
        /// Cardinality: 1
        /// </summary>
        public IfcNormalisedRatioMeasure DissolvedSolidsContent { get; set; }
        #endregion


        #region Member Methods
        /// <summary>
        /// The order of the reads below is the order of the attributes in the token list. Every
        /// call shares position, so reordering or removing one would shift every later attribute
        /// onto the wrong token.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Read directly as a bool rather than through a factory, so this attribute cannot be
            // null and Convert2Bool decides how position moves.
            IsPotable = IFCDataTransformation.Convert2Bool(entityTokens, ref position);
            // Each measure factory returns null for an optional marker but still uses that token,
            // so an omitted measure keeps the later attributes aligned. The cast gives null if the
            // factory returns another type.
            Hardness = IfcIonConcentrationMeasure.GenerateIfcIonConcentrationMeasureFromEntityTokenList(entityTokens, ref position) as IfcIonConcentrationMeasure;
            AlkalinityConcentration = IfcIonConcentrationMeasure.GenerateIfcIonConcentrationMeasureFromEntityTokenList(entityTokens, ref position) as IfcIonConcentrationMeasure;
            AcidityConcentration = IfcIonConcentrationMeasure.GenerateIfcIonConcentrationMeasureFromEntityTokenList(entityTokens, ref position) as IfcIonConcentrationMeasure;
            ImpuritiesContent = IfcNormalisedRatioMeasure.GenerateIfcNormalisedRatioMeasureFromEntityTokenList(entityTokens, ref position) as IfcNormalisedRatioMeasure;
            PHLevel = IfcPHMeasure.GenerateIfcPHMeasureFromEntityTokenList(entityTokens, ref position) as IfcPHMeasure;
            DissolvedSolidsContent = IfcNormalisedRatioMeasure.GenerateIfcNormalisedRatioMeasureFromEntityTokenList(entityTokens, ref position) as IfcNormalisedRatioMeasure;
        }
        #endregion

        /// <summary>
        /// Moves position by one for an optional marker or a reference and by two for a type-name
        /// token plus its list. The attributes inside the list are read with a separate counter
        /// from 0.
        /// </summary>
        public static IFCBasicObject GenerateIfcWaterPropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = IFCBasicObject.InvalidIndex)
        {
            if (null == entityTokens || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string entType = entityTokens[position].EntityTokenBuffer;

            string typeName = IFCDataTransformation.GetType(entType);
            if ("IFCWATERPROPERTIES" == typeName)
            {
                ++position;
            }
            else
            {
                // Reached only when the type name differs; a non-negative index yields a
                // placeholder holding just that index, with no attributes read.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entType);
                if (0 <= referenceIndex)
                {
                    ++position;
                    return new IfcWaterProperties(new IFCObjectReference(referenceIndex));
                }
            }

            // With no matching type name and no reference, the current token has to be the
            // attribute list itself; any other token returns null.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (null == entityTokenList)
                return null;

            // Populate the instance members
            IfcWaterProperties newObj = new IfcWaterProperties(index);
            ++position;
            int pos = 0;
            newObj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);

            return newObj;
        }

        /// <summary>
        /// Resolves the six measurement properties one after another with the same pattern, reusing
        /// referenceIndex. Each property is handled on its own, so a missing index clears only that
        /// one property.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
                return;

            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;

            // Only a placeholder built from a reference is resolved. For example, Hardness with
            // reference index 8 becomes dictionary entry 8 cast to IfcIonConcentrationMeasure,
            // which is null if entry 8 has another type.
            if (null != Hardness && Hardness.IsReference())
            {
                referenceIndex = Hardness.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (false == Hardness.IsSelectType())
                    {
                        Hardness = objectDictionary[referenceIndex] as IfcIonConcentrationMeasure;
                    }
                    else
                    {
                        // For a select type, a new measure whose own index is the reference index
                        // replaces the placeholder and resolves itself against the same
                        // dictionary.
                        Hardness = new IfcIonConcentrationMeasure(referenceIndex);
                        Hardness.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An index not found in the dictionary leaves no usable target, so the
                    // property is cleared rather than kept as a placeholder.
                    Hardness = null;
                }
            }

            // Same pattern as Hardness, with the dictionary entry cast to
            // IfcIonConcentrationMeasure.
            if (null != AlkalinityConcentration && AlkalinityConcentration.IsReference())
            {
                referenceIndex = AlkalinityConcentration.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (false == AlkalinityConcentration.IsSelectType())
                    {
                        AlkalinityConcentration = objectDictionary[referenceIndex] as IfcIonConcentrationMeasure;
                    }
                    else
                    {
                        AlkalinityConcentration = new IfcIonConcentrationMeasure(referenceIndex);
                        AlkalinityConcentration.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    AlkalinityConcentration = null;
                }
            }

            // Same pattern again; a non-reference value read inline is left untouched.
            if (null != AcidityConcentration && AcidityConcentration.IsReference())
            {
                referenceIndex = AcidityConcentration.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (false == AcidityConcentration.IsSelectType())
                    {
                        AcidityConcentration = objectDictionary[referenceIndex] as IfcIonConcentrationMeasure;
                    }
                    else
                    {
                        AcidityConcentration = new IfcIonConcentrationMeasure(referenceIndex);
                        AcidityConcentration.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    AcidityConcentration = null;
                }
            }

            // Ratio measures use the same pattern, but the dictionary entry is cast to
            // IfcNormalisedRatioMeasure, so an entry of any other type gives null.
            if (null != ImpuritiesContent && ImpuritiesContent.IsReference())
            {
                referenceIndex = ImpuritiesContent.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (false == ImpuritiesContent.IsSelectType())
                    {
                        ImpuritiesContent = objectDictionary[referenceIndex] as IfcNormalisedRatioMeasure;
                    }
                    else
                    {
                        ImpuritiesContent = new IfcNormalisedRatioMeasure(referenceIndex);
                        ImpuritiesContent.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ImpuritiesContent = null;
                }
            }

            // The pH level is cast to IfcPHMeasure; for a select type a new IfcPHMeasure carrying
            // the reference index is resolved in its place.
            if (null != PHLevel && PHLevel.IsReference())
            {
                referenceIndex = PHLevel.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (false == PHLevel.IsSelectType())
                    {
                        PHLevel = objectDictionary[referenceIndex] as IfcPHMeasure;
                    }
                    else
                    {
                        PHLevel = new IfcPHMeasure(referenceIndex);
                        PHLevel.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    PHLevel = null;
                }
            }

            // Resolved last, in the same way as ImpuritiesContent. For example, reference index 21
            // missing from the dictionary sets DissolvedSolidsContent to null.
            if (null != DissolvedSolidsContent && DissolvedSolidsContent.IsReference())
            {
                referenceIndex = DissolvedSolidsContent.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (false == DissolvedSolidsContent.IsSelectType())
                    {
                        DissolvedSolidsContent = objectDictionary[referenceIndex] as IfcNormalisedRatioMeasure;
                    }
                    else
                    {
                        DissolvedSolidsContent = new IfcNormalisedRatioMeasure(referenceIndex);
                        DissolvedSolidsContent.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    DissolvedSolidsContent = null;
                }
            }
        }
        #endregion
    }
}
