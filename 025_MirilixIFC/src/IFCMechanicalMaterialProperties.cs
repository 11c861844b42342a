/*
 * Parses mechanical material properties, an extension of material properties that holds five
 * measures, and resolves those measures once all entities are known. The static factory turns one
 * token entry into null, a reference placeholder, or a new object whose attributes are read from
 * the entry's child list. Member parsing runs the base first, then the five measures in declared
 * order from one shared position. Subtypes that extend this class therefore read their own
 * attributes after these five. ResolveReferences keeps the same order: the base first, then each
 * measure still in reference form is replaced from the index-keyed dictionary, rebuilt for select
 * types, or set to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    /// <summary>
    /// Define a IfcMechanicalMaterialProperties
    /// </summary>
    public class IfcMechanicalMaterialProperties : IfcMaterialProperties
    {
        /// <summary>
        /// The index defaults to -1 when the caller has no entity number, and it is forwarded
        /// unchanged to the base.
        /// </summary>
        public IfcMechanicalMaterialProperties(int index = -1)
            : base(index)
        {
        }

        public IfcMechanicalMaterialProperties(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        /// <summary>
        /// Each measure may be null after parsing, when its token was optional, or after resolving,
        /// when its reference was not found.
        /// </summary>
        public IfcDynamicViscosityMeasure DynamicViscosity { get; set; }
        public IfcModulusOfElasticityMeasure YoungModulus { get; set; }
        public IfcModulusOfElasticityMeasure ShearModulus { get; set; }
        public IfcPositiveRatioMeasure PoissonRatio { get; set; }
        public IfcThermalExpansionCoefficientMeasure ThermalExpansionCoefficient { get; set; }

        /// <summary>
        /// Example: if the base consumes children 0 to 3 and each measure takes one token,
        /// DynamicViscosity reads child 4 and ThermalExpansionCoefficient reads child 8. That
        /// leaves position at 9 for a subtype's first attribute.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null list leaves position untouched and all five measures unset.
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            DynamicViscosity = (IfcDynamicViscosityMeasure)IfcDynamicViscosityMeasure.GenerateIfcDynamicViscosityMeasureFromEntityTokenList(entityTokens, ref position);
            YoungModulus = (IfcModulusOfElasticityMeasure)IfcModulusOfElasticityMeasure.GenerateIfcModulusOfElasticityMeasureFromEntityTokenList(entityTokens, ref position);
            ShearModulus = (IfcModulusOfElasticityMeasure)IfcModulusOfElasticityMeasure.GenerateIfcModulusOfElasticityMeasureFromEntityTokenList(entityTokens, ref position);
            PoissonRatio = (IfcPositiveRatioMeasure)IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position);
            ThermalExpansionCoefficient = (IfcThermalExpansionCoefficientMeasure)IfcThermalExpansionCoefficientMeasure.GenerateIfcThermalExpansionCoefficientMeasureFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcMechanicalMaterialPropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Returns null without moving position when there is nothing left to read.
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            // An entry with another type name is taken as a reference only if a non-negative index
            // can be read from it.
            if (type != "IFCMECHANICALMATERIALPROPERTIES")
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcMechanicalMaterialProperties(new IFCObjectReference(referenceIndex));
                }
            }
            else
            {
                position++;
            }

            // The token after the type name must be the attribute list; any other token kind gives
            // null.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null) return null;
            IfcMechanicalMaterialProperties ifcMechanicalMaterialProperties = new IfcMechanicalMaterialProperties(index);
            position++;
            int subPos = 0;
            // subPos starts at 0 because the children form their own list, independent of the
            // outer position.
            ifcMechanicalMaterialProperties.GenerateMembersFromEntityTokens(entityTokenList.Children, ref subPos);
            return ifcMechanicalMaterialProperties;
        }

        /// <summary>
        /// The caller must pass a dictionary that already holds every parsed entity, keyed by
        /// index. A null dictionary returns before even the base is resolved.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            base.ResolveReferences(objectDictionary);

            // objectReference is reused for each measure in turn, and its starting 0 is
            // overwritten before every use.
            int objectReference = 0;
            if (DynamicViscosity != null && DynamicViscosity.IsReference())
            {
                objectReference = DynamicViscosity.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectReference))
                {
                    if (!DynamicViscosity.IsSelectType())
                    {
                        // The `as` cast gives null when the entry under that number is not a
                        // viscosity measure, so a mistyped reference ends up as null.
                        DynamicViscosity = objectDictionary[objectReference] as IfcDynamicViscosityMeasure;
                    }
                    else
                    {
                        // A select-type measure is rebuilt as a fresh object from the reference
                        // number, then resolved recursively against the same dictionary.
                        DynamicViscosity = new IfcDynamicViscosityMeasure(objectReference);
                        DynamicViscosity.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An unknown reference number clears the measure to null.
                    DynamicViscosity = null;
                }
            }
            // YoungModulus and ShearModulus resolve independently. If both point to the same
            // number and are not select types, they end up sharing one dictionary object.
            if (YoungModulus != null && YoungModulus.IsReference())
            {
                objectReference = YoungModulus.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectReference))
                {
                    if (!YoungModulus.IsSelectType())
                    {
                        YoungModulus = objectDictionary[objectReference] as IfcModulusOfElasticityMeasure;
                    }
                    else
                    {
                        YoungModulus = new IfcModulusOfElasticityMeasure(objectReference);
                        YoungModulus.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    YoungModulus = null;
                }
            }
            if (ShearModulus != null && ShearModulus.IsReference())
            {
                objectReference = ShearModulus.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectReference))
                {
                    if (!ShearModulus.IsSelectType())
                    {
                        ShearModulus = objectDictionary[objectReference] as IfcModulusOfElasticityMeasure;
                    }
                    else
                    {
                        ShearModulus = new IfcModulusOfElasticityMeasure(objectReference);
                        ShearModulus.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ShearModulus = null;
                }
            }
            // PoissonRatio follows the same three outcomes: the dictionary object, a rebuilt
            // select value, or null.
            if (PoissonRatio != null && PoissonRatio.IsReference())
            {
                objectReference = PoissonRatio.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectReference))
                {
                    if (!PoissonRatio.IsSelectType())
                    {
                        PoissonRatio = objectDictionary[objectReference] as IfcPositiveRatioMeasure;
                    }
                    else
                    {
                        PoissonRatio = new IfcPositiveRatioMeasure(objectReference);
                        PoissonRatio.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    PoissonRatio = null;
                }
            }
            // This is the last measure. Afterwards none of the five holds an unresolved reference;
            // each is an inline value, a resolved object, or null.
            if (ThermalExpansionCoefficient != null && ThermalExpansionCoefficient.IsReference())
            {
                objectReference = ThermalExpansionCoefficient.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectReference))
                {
                    if (!ThermalExpansionCoefficient.IsSelectType())
                    {
                        ThermalExpansionCoefficient = objectDictionary[objectReference] as IfcThermalExpansionCoefficientMeasure;
                    }
                    else
                    {
                        ThermalExpansionCoefficient = new IfcThermalExpansionCoefficientMeasure(objectReference);
                        ThermalExpansionCoefficient.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ThermalExpansionCoefficient = null;
                }
            }
        }

    }
}
