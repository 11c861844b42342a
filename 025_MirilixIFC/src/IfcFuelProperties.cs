/*
 * Models fuel material properties: a combustion temperature, a carbon content and lower and higher
 * heating values, each held as its own measure object, on top of the members inherited from
 * IfcMaterialProperties. The static factory accepts a type-name token followed by an argument
 * list, a bare argument list, a reference placeholder or an optional marker, and it parses the
 * list children with a fresh cursor. GenerateMembersFromEntityTokens reads the inherited
 * attributes first and then the four measures in their declared order from the shared position.
 * Once all objects exist, ResolveReferences replaces reference placeholders with the objects they
 * point to in the supplied dictionary.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    // ============================
    // ENTITY IfcFuelProperties
    // ============================

    // ATTRIBUTES
    // - [1] NAME:CombustionTemperature; TYPE:IfcThermodynamicTemperatureMeasure
    // - [2] NAME:CarbonContent; TYPE:IfcPositiveRatioMeasure
    // - [3] NAME:LowerHeatingValue; TYPE:IfcHeatingValueMeasure
    // - [4] NAME:HigherHeatingValue; TYPE:IfcHeatingValueMeasure

    // INHERITS:
    // - "IfcMaterialProperties"
    // ============================
    public class IfcFuelProperties : IfcMaterialProperties
    {
        // CONSTRUCTOR

        public IfcFuelProperties(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Creates a placeholder for an instance that is not yet resolved; its four measures stay
        /// null because nothing is parsed into it.
        /// </summary>
        public IfcFuelProperties(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        // ATTRIBUTES
        public IfcThermodynamicTemperatureMeasure CombustionTemperature { get; set; }
        public IfcPositiveRatioMeasure CarbonContent { get; set; }
        public IfcHeatingValueMeasure LowerHeatingValue { get; set; }
        public IfcHeatingValueMeasure HigherHeatingValue { get; set; }

        // ============================

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            // The base call must come first because it consumes the inherited attributes, which
            // leaves position on CombustionTemperature when the reads below run.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            

            // Each factory call moves position past one attribute, or past an optional marker
            // while returning null, so these reads must keep their order; swapping two lines would
            // hand tokens to the wrong measures.
            this.CombustionTemperature = (IfcThermodynamicTemperatureMeasure)IfcThermodynamicTemperatureMeasure.GenerateIfcThermodynamicTemperatureMeasureFromEntityTokenList(entityTokens, ref position);
            this.CarbonContent = (IfcPositiveRatioMeasure)IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position);
            this.LowerHeatingValue = (IfcHeatingValueMeasure)IfcHeatingValueMeasure.GenerateIfcHeatingValueMeasureFromEntityTokenList(entityTokens, ref position);
            // Lower and higher heating values share one type, so a mix-up in order would not
            // surface as a cast failure; only their position in the list tells them apart.
            this.HigherHeatingValue = (IfcHeatingValueMeasure)IfcHeatingValueMeasure.GenerateIfcHeatingValueMeasureFromEntityTokenList(entityTokens, ref position);

        }

        // ============================

        public static IFCBasicObject GenerateIfcFuelPropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)   return null;
            if (entityTokens[position].IsOptional())
            {
                // Advance the position
                position++;
                return null;
            }

            string entityToken = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityToken);
            // When the type name matches, position moves onto the argument list; otherwise, unless
            // the token is a reference, the current token itself is expected to be the argument
            // list.
            if (type == "IFCFUELPROPERTIES")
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
                    return new IfcFuelProperties(new IFCObjectReference(referenceIndex));
                }
            }

            // Copy over values
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // A token that is not a list ends parsing with null, and no object is created.
            if (entityTokenList == null)
                return null;
            IfcFuelProperties result = new IfcFuelProperties(index);

            // Position steps past the list token so that the caller's next read starts after this
            // entity, while the children are read with their own cursor from 0; with the name at 3
            // and the list at 4, position ends at 5.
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

            // One scratch variable is reused by each attribute block below.
            int referencedIndex = 0;

            // A placeholder whose index is in the dictionary is replaced by that entry, and a
            // missing index sets the attribute to null; the as-cast also yields null when the
            // entry has a different type.
            if (this.CombustionTemperature != null && this.CombustionTemperature.IsReference())
            {
                referencedIndex = this.CombustionTemperature.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referencedIndex))
                {
                    // For a select type the entry is not used directly; a new instance is built
                    // with the referenced index and resolved against the same dictionary.
                    if (!this.CombustionTemperature.IsSelectType())
                        this.CombustionTemperature = objectDictionary[referencedIndex] as IfcThermodynamicTemperatureMeasure;
                    else
                    {
                        this.CombustionTemperature = new IfcThermodynamicTemperatureMeasure(referencedIndex);
                        this.CombustionTemperature.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.CombustionTemperature = null;
            }

            // The same resolution pattern is repeated independently for each measure, so a failure
            // on one attribute leaves the others untouched.
            if (this.CarbonContent != null && this.CarbonContent.IsReference())
            {
                referencedIndex = this.CarbonContent.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referencedIndex))
                {
                    if (!this.CarbonContent.IsSelectType())
                        this.CarbonContent = objectDictionary[referencedIndex] as IfcPositiveRatioMeasure;
                    else
                    {
                        this.CarbonContent = new IfcPositiveRatioMeasure(referencedIndex);
                        this.CarbonContent.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.CarbonContent = null;
            }

            if (this.LowerHeatingValue != null && this.LowerHeatingValue.IsReference())
            {
                referencedIndex = this.LowerHeatingValue.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referencedIndex))
                {
                    if (!this.LowerHeatingValue.IsSelectType())
                        this.LowerHeatingValue = objectDictionary[referencedIndex] as IfcHeatingValueMeasure;
                    else
                    {
                        this.LowerHeatingValue = new IfcHeatingValueMeasure(referencedIndex);
                        this.LowerHeatingValue.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.LowerHeatingValue = null;
            }

            // The order of these blocks does not matter, since each reads and writes only its own
            // attribute.
            if (this.HigherHeatingValue != null && this.HigherHeatingValue.IsReference())
            {
                referencedIndex = this.HigherHeatingValue.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referencedIndex))
                {
                    if (!this.HigherHeatingValue.IsSelectType())
                        this.HigherHeatingValue = objectDictionary[referencedIndex] as IfcHeatingValueMeasure;
                    else
                    {
                        this.HigherHeatingValue = new IfcHeatingValueMeasure(referencedIndex);
                        this.HigherHeatingValue.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.HigherHeatingValue = null;
            }

        }


    }
}
