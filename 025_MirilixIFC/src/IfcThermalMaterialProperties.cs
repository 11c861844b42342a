/*
 * Builds a thermal material property set from a parsed token stream, then swaps its placeholder
 * references for the objects they point to. The static generator accepts three token shapes: the
 * entity name followed by an attribute list, a bare reference, or an attribute list on its own.
 * For a list, the base class consumes the inherited attributes first, and the four thermal
 * measures are read after it in a fixed order. Call ResolveReferences only once the dictionary
 * holds all parsed objects, because a reference whose index is missing from it is replaced by
 * null.
 */
using Mirilix.IFC.Base;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcThermalMaterialProperties : IfcMaterialProperties
    {
        /// <summary>
        /// The default index of -1 is what this class passes when it generates its own nested
        /// members; a top-level object gets whatever index its caller supplies.
        /// </summary>
        public IfcThermalMaterialProperties(int index = -1)
            : base(index)
        {
        }

        public IfcThermalMaterialProperties(Mirilix.IFC.Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        /// <summary>
        /// The four measures are filled in this declaration order. Any of them is null when its
        /// token was optional, or after resolution when its reference could not be found.
        /// </summary>
        public IfcSpecificHeatCapacityMeasure SpecificHeatCapacity { get; set; }
        public IfcThermodynamicTemperatureMeasure BoilingPoint { get; set; }
        public IfcThermodynamicTemperatureMeasure FreezingPoint { get; set; }
        public IfcThermalConductivityMeasure ThermalConductivity { get; set; }

        /// <summary>
        /// Reads attributes through a shared cursor. The base call takes the inherited attributes,
        /// and then each measure generator advances position past its own token, so the assignment
        /// order must match the attribute order in the list.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null list leaves every member unset and position unchanged.
            if (null == entityTokens)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Each generator returns the base type, which is why each result is cast. An optional
            // token yields null but still moves position by one, so the attributes that follow
            // stay aligned.
            this.SpecificHeatCapacity = (IfcSpecificHeatCapacityMeasure) IfcSpecificHeatCapacityMeasure.GenerateIfcSpecificHeatCapacityMeasureFromEntityTokenList(entityTokens, ref position, -1);
            this.BoilingPoint = (IfcThermodynamicTemperatureMeasure) IfcThermodynamicTemperatureMeasure.GenerateIfcThermodynamicTemperatureMeasureFromEntityTokenList(entityTokens, ref position, -1);
            this.FreezingPoint = (IfcThermodynamicTemperatureMeasure) IfcThermodynamicTemperatureMeasure.GenerateIfcThermodynamicTemperatureMeasureFromEntityTokenList(entityTokens, ref position, -1);
            this.ThermalConductivity = (IfcThermalConductivityMeasure) IfcThermalConductivityMeasure.GenerateIfcThermalConductivityMeasureFromEntityTokenList(entityTokens, ref position, -1);
            return;
        }
        /// <summary>
        /// Returns null when the list is null or already exhausted, and returns null after stepping
        /// over an optional token. Otherwise the result is either a placeholder holding a reference
        /// index or a fully parsed object.
        /// </summary>
        public static IFCBasicObject GenerateIfcThermalMaterialPropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if ((null == entityTokens) || (position >= entityTokens.Count))
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            IFCEntityToken token = entityTokens[position];
            string line = token.EntityTokenBuffer;

            string entityName = IFCDataTransformation.GetType(line);
            // When the entity name is present, position steps past it so that it points at the
            // attribute list that follows.
            if ("IFCTHERMALMATERIALPROPERTIES" == entityName)
            {
                position++;
            }
            else
            {
                // Without the name, a token carrying a reference index becomes a placeholder. A
                // negative index means there is no reference, and the current token itself is then
                // treated as the attribute list.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(line);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcThermalMaterialProperties(new Mirilix.IFC.Data.IFCObjectReference(referenceIndex));
                }
            }
            // Anything other than a token list at this point yields null, with position left on
            // that token.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (null == entityTokenList)
            {
                return null;
            }
            // The list is consumed as a single token. Position moves past it before its children
            // are parsed with a separate cursor starting at zero. Example: for tokens [name, list,
            // next] starting at position 0, position ends at 2, and the members are read from
            // index 0 of the list's children.
            IfcThermalMaterialProperties tempObj = new IfcThermalMaterialProperties(index);
            position++;
            int tempPosition = 0;
            tempObj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref tempPosition);
            return tempObj;
        }

        /// <summary>
        /// Replaces each member that is a reference placeholder with the object it points to.
        /// Members that are null or already concrete are left as they are.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // A null dictionary returns at once, and inherited members stay unresolved.
            if (null == objectDictionary)
            {
                return;
            }

            // Inherited references are resolved first, then the four members, each following the
            // same pattern.
            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;
            if ((null != this.SpecificHeatCapacity) && (this.SpecificHeatCapacity.IsReference()))
            {
                referenceIndex = this.SpecificHeatCapacity.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // For a non-select member, the dictionary entry is used directly. The as cast
                    // gives null when that entry is of a different type.
                    if (!this.SpecificHeatCapacity.IsSelectType())
                    {
                        this.SpecificHeatCapacity = objectDictionary[referenceIndex] as IfcSpecificHeatCapacityMeasure;
                    }
                    else
                    {
                        // For a select member, a new instance is created with the reference index
                        // as its own index, and it then resolves itself against the same
                        // dictionary.
                        this.SpecificHeatCapacity = new IfcSpecificHeatCapacityMeasure(referenceIndex);
                        this.SpecificHeatCapacity.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A reference with no entry in the dictionary becomes null rather than staying
                    // a placeholder.
                    this.SpecificHeatCapacity = null;
                }
            }
            if ((null != this.BoilingPoint) && (this.BoilingPoint.IsReference()))
            {
                referenceIndex = this.BoilingPoint.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.BoilingPoint.IsSelectType())
                    {
                        this.BoilingPoint = objectDictionary[referenceIndex] as IfcThermodynamicTemperatureMeasure;
                    }
                    else
                    {
                        this.BoilingPoint = new IfcThermodynamicTemperatureMeasure(referenceIndex);
                        this.BoilingPoint.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.BoilingPoint = null;
                }
            }
            if ((null != this.FreezingPoint) && (this.FreezingPoint.IsReference()))
            {
                referenceIndex = this.FreezingPoint.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.FreezingPoint.IsSelectType())
                    {
                        this.FreezingPoint = objectDictionary[referenceIndex] as IfcThermodynamicTemperatureMeasure;
                    }
                    else
                    {
                        this.FreezingPoint = new IfcThermodynamicTemperatureMeasure(referenceIndex);
                        this.FreezingPoint.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.FreezingPoint = null;
                }
            }
            if ((null != this.ThermalConductivity) && (this.ThermalConductivity.IsReference()))
            {
                referenceIndex = this.ThermalConductivity.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.ThermalConductivity.IsSelectType())
                    {
                        this.ThermalConductivity = objectDictionary[referenceIndex] as IfcThermalConductivityMeasure;
                    }
                    else
                    {
                        this.ThermalConductivity = new IfcThermalConductivityMeasure(referenceIndex);
                        this.ThermalConductivity.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.ThermalConductivity = null;
                }
            }
        }
    } // end class IfcThermalMaterialProperties
} // end namespace Mirilix.IFC
