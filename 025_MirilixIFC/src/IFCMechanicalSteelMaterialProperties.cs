/*
 * Parses steel-specific mechanical material properties on top of the general mechanical ones: six
 * scalar measures followed by a list of relaxations. The static factory turns one token entry into
 * null, a reference placeholder, or a new object filled from its attribute list. Member parsing
 * lets the base consume its inherited attributes, reads the six measures in order, and then treats
 * the next token as the nested relaxation list. ResolveReferences runs after every entity is in
 * the index-keyed dictionary. It resolves base attributes first, then the scalar measures, then
 * each relaxation in place, keeping the list's length and order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    /// <summary>
    /// Define a IfcMechanicalSteelMaterialProperties
    /// </summary>
    public class IfcMechanicalSteelMaterialProperties : IfcMechanicalMaterialProperties
    {
        /// <summary>
        /// The index defaults to -1, and the reference constructor makes a placeholder whose
        /// attributes stay unset until resolved.
        /// </summary>
        public IfcMechanicalSteelMaterialProperties(int index = -1)
            : base(index)
        {
        }

        public IfcMechanicalSteelMaterialProperties(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public IfcPressureMeasure YieldStress { get; set; }
        public IfcPressureMeasure UltimateStress { get; set; }
        public IfcPositiveRatioMeasure UltimateStrain { get; set; }
        public IfcModulusOfElasticityMeasure HardeningModule { get; set; }
        public IfcPressureMeasure ProportionalStress { get; set; }
        public IfcPositiveRatioMeasure PlasticStrain { get; set; }
        /// <summary>
        /// Relaxations is replaced by a new list on every parse, so it is non-null afterwards even
        /// when no relaxation list token exists.
        /// </summary>
        public List<IfcRelaxation> Relaxations { get; set; }

        /// <summary>
        /// Order is fixed by position: the base attributes come first, then the six measures in
        /// declared order, then the relaxation list as the next single token.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            YieldStress = (IfcPressureMeasure)IfcPressureMeasure.GenerateIfcPressureMeasureFromEntityTokenList(entityTokens, ref position);
            UltimateStress = (IfcPressureMeasure)IfcPressureMeasure.GenerateIfcPressureMeasureFromEntityTokenList(entityTokens, ref position);
            UltimateStrain = (IfcPositiveRatioMeasure)IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position);
            HardeningModule = (IfcModulusOfElasticityMeasure)IfcModulusOfElasticityMeasure.GenerateIfcModulusOfElasticityMeasureFromEntityTokenList(entityTokens, ref position);
            ProportionalStress = (IfcPressureMeasure)IfcPressureMeasure.GenerateIfcPressureMeasureFromEntityTokenList(entityTokens, ref position);
            PlasticStrain = (IfcPositiveRatioMeasure)IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position);
            // tempPosition indexes the relaxation children separately, and i bounds the loop to at
            // most count passes.
            int tempPosition = 0;
            int count = 0;
            int i = 0;
            IFCEntityTokenList entityList = null;
            Relaxations = new List<IfcRelaxation>();
            // The token is consumed even when it is not a list, for example an optional marker, so
            // the relaxation list stays empty.
            entityList = entityTokens[position++] as IFCEntityTokenList;
            if (entityList != null && entityList.Children != null)
            {
                tempPosition = 0;
                i = 0;
                // Example: with three child tokens, count is 3 and at most three relaxations are
                // read. The loop stops earlier if tempPosition reaches 3 first.
                count = entityList.Children.Count();
                // Both bounds matter. The counter stops the loop if a child parse fails to advance
                // tempPosition, and the position check stops it once every child is consumed.
                while (i++ < count && tempPosition < count)
                {
                    var olsRelxationValue = IfcRelaxation.GenerateIfcRelaxationFromEntityTokenList(entityList.Children, ref tempPosition);
                    // The result is added even when null, so an optional child or a failed parse
                    // leaves a null slot in the list.
                    Relaxations.Add(olsRelxationValue as IfcRelaxation);
                }
            }
        }

        /// <summary>
        /// Example: a reference entry at position 10 returns a placeholder and moves position to
        /// 11; an inline entry at 10 ends with position at 12.
        /// </summary>
        public static IFCBasicObject GenerateIfcMechanicalSteelMaterialPropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            // A different type name is only accepted as a reference index; without one, the same
            // token is retried as an attribute list.
            if (type != "IFCMECHANICALSTEELMATERIALPROPERTIES")
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcMechanicalSteelMaterialProperties(new IFCObjectReference(referenceIndex));
                }
            }
            else
            {
                position++;
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null) return null;
            IfcMechanicalSteelMaterialProperties ifcMechanicalSteelMaterialProperties = new IfcMechanicalSteelMaterialProperties(index);
            position++;
            int subPos = 0;
            // Children are parsed with a counter starting at 0, so the outer position only steps
            // past the list as a whole.
            ifcMechanicalSteelMaterialProperties.GenerateMembersFromEntityTokens(entityTokenList.Children, ref subPos);
            return ifcMechanicalSteelMaterialProperties;
        }

        /// <summary>
        /// Base resolution runs first, so the inherited mechanical measures are settled before the
        /// steel ones.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            base.ResolveReferences(objectDictionary);

            // objectReference is reused for every attribute and list item, and each use assigns it
            // first.
            int objectReference = 0;
            if (YieldStress != null && YieldStress.IsReference())
            {
                objectReference = YieldStress.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectReference))
                {
                    if (!YieldStress.IsSelectType())
                    {
                        // The `as` cast yields null when the entry is not a pressure measure.
                        YieldStress = objectDictionary[objectReference] as IfcPressureMeasure;
                    }
                    else
                    {
                        // A select value is rebuilt from its reference number and resolved
                        // recursively.
                        YieldStress = new IfcPressureMeasure(objectReference);
                        YieldStress.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A missing entry clears the attribute to null.
                    YieldStress = null;
                }
            }
            if (UltimateStress != null && UltimateStress.IsReference())
            {
                objectReference = UltimateStress.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectReference))
                {
                    if (!UltimateStress.IsSelectType())
                    {
                        UltimateStress = objectDictionary[objectReference] as IfcPressureMeasure;
                    }
                    else
                    {
                        UltimateStress = new IfcPressureMeasure(objectReference);
                        UltimateStress.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    UltimateStress = null;
                }
            }
            if (UltimateStrain != null && UltimateStrain.IsReference())
            {
                objectReference = UltimateStrain.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectReference))
                {
                    if (!UltimateStrain.IsSelectType())
                    {
                        UltimateStrain = objectDictionary[objectReference] as IfcPositiveRatioMeasure;
                    }
                    else
                    {
                        UltimateStrain = new IfcPositiveRatioMeasure(objectReference);
                        UltimateStrain.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    UltimateStrain = null;
                }
            }
            // HardeningModule uses the same modulus type as the base moduli and resolves by the
            // same rules.
            if (HardeningModule != null && HardeningModule.IsReference())
            {
                objectReference = HardeningModule.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectReference))
                {
                    if (!HardeningModule.IsSelectType())
                    {
                        HardeningModule = objectDictionary[objectReference] as IfcModulusOfElasticityMeasure;
                    }
                    else
                    {
                        HardeningModule = new IfcModulusOfElasticityMeasure(objectReference);
                        HardeningModule.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    HardeningModule = null;
                }
            }
            if (ProportionalStress != null && ProportionalStress.IsReference())
            {
                objectReference = ProportionalStress.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectReference))
                {
                    if (!ProportionalStress.IsSelectType())
                    {
                        ProportionalStress = objectDictionary[objectReference] as IfcPressureMeasure;
                    }
                    else
                    {
                        ProportionalStress = new IfcPressureMeasure(objectReference);
                        ProportionalStress.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ProportionalStress = null;
                }
            }
            if (PlasticStrain != null && PlasticStrain.IsReference())
            {
                objectReference = PlasticStrain.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectReference))
                {
                    if (!PlasticStrain.IsSelectType())
                    {
                        PlasticStrain = objectDictionary[objectReference] as IfcPositiveRatioMeasure;
                    }
                    else
                    {
                        PlasticStrain = new IfcPositiveRatioMeasure(objectReference);
                        PlasticStrain.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    PlasticStrain = null;
                }
            }
            // Relaxations is null only if parsing never ran, since parsing always assigns a list.
            if (Relaxations != null)
            {
                // count is read once; it stays valid because each slot is replaced in place rather
                // than removed.
                int count = Relaxations.Count;
                for (int j = 0; j < count; j++)
                {
                    // Null slots and relaxations parsed inline are left as they are.
                    if (Relaxations[j] != null && Relaxations[j].IsReference())
                    {
                        objectReference = Relaxations[j].ObjectReference.ReferenceIndex;
                        // item starts as null, so a reference with no dictionary entry turns its
                        // slot into null.
                        IfcRelaxation item = null;
                        if (objectDictionary.ContainsKey(objectReference))
                        {
                            if (!Relaxations[j].IsSelectType())
                            {
                                // The `as` cast gives null when the dictionary entry is not a
                                // relaxation.
                                item = objectDictionary[objectReference] as IfcRelaxation;
                            }
                            else
                            {
                                // A select relaxation is rebuilt from its reference number and
                                // resolved on its own.
                                item = new IfcRelaxation(objectReference);
                                item.ResolveReferences(objectDictionary);
                            }
                        }
                        // Removing and inserting at the same index swaps the slot's value without
                        // changing list length or the order of other items.
                        Relaxations.RemoveAt(j);
                        Relaxations.Insert(j, item);
                    }
                }
            }
        }

    }
}
