/*
 * Parses concrete-specific mechanical material properties: two measures, three text values and a
 * ratio, read after the general mechanical ones. The static factory yields null, a reference
 * placeholder, or a new object filled from its attribute list's children. Member parsing runs the
 * base first and then these six attributes in declared order from one shared position.
 * ResolveReferences must follow parsing of all entities. It settles base attributes first, then
 * replaces each attribute still in reference form from the index-keyed dictionary, rebuilds select
 * types, or clears unknown references to null.
 */
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    /// <summary>
    /// Define a IfcMechanicalConcreteMaterialProperties
    /// </summary>
    public class IfcMechanicalConcreteMaterialProperties : IfcMechanicalMaterialProperties
    {
        /// <summary>
        /// The index defaults to -1 and is forwarded unchanged; the reference constructor makes a
        /// placeholder with no attributes set.
        /// </summary>
        public IfcMechanicalConcreteMaterialProperties(int index = -1)
            : base(index)
        {
        }

        public IfcMechanicalConcreteMaterialProperties(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public IfcPressureMeasure CompressiveStrength { get; set; }
        public IfcPositiveLengthMeasure MaxAggregateSize { get; set; }
        /// <summary>
        /// The three text attributes share one type, so resolving them differs only in which entry
        /// each reference points to.
        /// </summary>
        public IfcText AdmixturesDescription { get; set; }
        public IfcText Workability { get; set; }
        public IfcNormalisedRatioMeasure ProtectivePoreRatio { get; set; }
        public IfcText WaterImpermeability { get; set; }

        /// <summary>
        /// Attributes are positional, so reordering these reads would assign values to the wrong
        /// properties. Each read advances position, and an optional token yields null.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Example: if the base consumes children 0 to 8 and each attribute takes one token,
            // CompressiveStrength reads child 9 and WaterImpermeability child 14.
            CompressiveStrength = (IfcPressureMeasure)IfcPressureMeasure.GenerateIfcPressureMeasureFromEntityTokenList(entityTokens, ref position);
            MaxAggregateSize = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            AdmixturesDescription = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position);
            Workability = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position);
            ProtectivePoreRatio = (IfcNormalisedRatioMeasure)IfcNormalisedRatioMeasure.GenerateIfcNormalisedRatioMeasureFromEntityTokenList(entityTokens, ref position);
            WaterImpermeability = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcMechanicalConcreteMaterialPropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // An empty or exhausted token list returns null without moving position.
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            // A different type name is accepted only as a reference index and then returns an
            // empty placeholder.
            if (type != "IFCMECHANICALCONCRETEMATERIALPROPERTIES")
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcMechanicalConcreteMaterialProperties(new IFCObjectReference(referenceIndex));
                }
            }
            else
            {
                position++;
            }

            // After a matching type name, the next token must be the attribute list; otherwise
            // null is returned with only the type consumed.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null) return null;
            IfcMechanicalConcreteMaterialProperties ifcMechanicalConcreteMaterialProperties = new IfcMechanicalConcreteMaterialProperties(index);
            position++;
            int subPos = 0;
            // subPos starts at 0 because the children are their own list; the outer position has
            // already stepped past it.
            ifcMechanicalConcreteMaterialProperties.GenerateMembersFromEntityTokens(entityTokenList.Children, ref subPos);
            return ifcMechanicalConcreteMaterialProperties;
        }

        /// <summary>
        /// Base resolution runs first so the inherited mechanical measures are settled before the
        /// concrete ones.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            base.ResolveReferences(objectDictionary);

            // objectReference is reused for each attribute, and every branch assigns it before
            // reading.
            int objectReference = 0;
            if (CompressiveStrength != null && CompressiveStrength.IsReference())
            {
                objectReference = CompressiveStrength.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectReference))
                {
                    if (!CompressiveStrength.IsSelectType())
                    {
                        // The `as` cast yields null when the entry under that number is not a
                        // pressure measure.
                        CompressiveStrength = objectDictionary[objectReference] as IfcPressureMeasure;
                    }
                    else
                    {
                        // A select-type value is rebuilt from its reference number and resolved
                        // recursively against the same dictionary.
                        CompressiveStrength = new IfcPressureMeasure(objectReference);
                        CompressiveStrength.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An unknown reference number clears the attribute to null.
                    CompressiveStrength = null;
                }
            }
            if (MaxAggregateSize != null && MaxAggregateSize.IsReference())
            {
                objectReference = MaxAggregateSize.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectReference))
                {
                    if (!MaxAggregateSize.IsSelectType())
                    {
                        MaxAggregateSize = objectDictionary[objectReference] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        MaxAggregateSize = new IfcPositiveLengthMeasure(objectReference);
                        MaxAggregateSize.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    MaxAggregateSize = null;
                }
            }
            // Text attributes resolve by the same three outcomes: the dictionary object, a rebuilt
            // select value, or null.
            if (AdmixturesDescription != null && AdmixturesDescription.IsReference())
            {
                objectReference = AdmixturesDescription.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectReference))
                {
                    if (!AdmixturesDescription.IsSelectType())
                    {
                        AdmixturesDescription = objectDictionary[objectReference] as IfcText;
                    }
                    else
                    {
                        AdmixturesDescription = new IfcText(objectReference);
                        AdmixturesDescription.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    AdmixturesDescription = null;
                }
            }
            if (Workability != null && Workability.IsReference())
            {
                objectReference = Workability.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectReference))
                {
                    if (!Workability.IsSelectType())
                    {
                        Workability = objectDictionary[objectReference] as IfcText;
                    }
                    else
                    {
                        Workability = new IfcText(objectReference);
                        Workability.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Workability = null;
                }
            }
            // ProtectivePoreRatio uses a normalised ratio measure, and a dictionary entry of any
            // other type becomes null through the cast.
            if (ProtectivePoreRatio != null && ProtectivePoreRatio.IsReference())
            {
                objectReference = ProtectivePoreRatio.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectReference))
                {
                    if (!ProtectivePoreRatio.IsSelectType())
                    {
                        ProtectivePoreRatio = objectDictionary[objectReference] as IfcNormalisedRatioMeasure;
                    }
                    else
                    {
                        ProtectivePoreRatio = new IfcNormalisedRatioMeasure(objectReference);
                        ProtectivePoreRatio.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ProtectivePoreRatio = null;
                }
            }
            // This is the last attribute. Afterwards none of the six holds an unresolved
            // reference; each is inline, resolved, or null.
            if (WaterImpermeability != null && WaterImpermeability.IsReference())
            {
                objectReference = WaterImpermeability.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectReference))
                {
                    if (!WaterImpermeability.IsSelectType())
                    {
                        WaterImpermeability = objectDictionary[objectReference] as IfcText;
                    }
                    else
                    {
                        WaterImpermeability = new IfcText(objectReference);
                        WaterImpermeability.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    WaterImpermeability = null;
                }
            }
        }

    }
}
