/*
 * Builds an objective entity from entity tokens in two stages. Parsing first reads the base
 * attributes, then four more attributes in fixed order, each through its type's generator, which
 * may leave a reference placeholder, or null for an optional token. ResolveReferences is run later
 * with a dictionary of parsed objects keyed by index. It replaces each placeholder with the
 * matching object, or sets it to null when the index is absent, so it must follow the parsing of
 * all referenced objects.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    //Entity has attributes as abstract list
    public class IfcObjective : IfcConstraint
    {
        public IfcObjective(int index = -1) : base(index)
        {

        }

        public IfcObjective(
            IFCObjectReference objectReference
            ) : base(objectReference)
        {

        }

        //Data members
        public IfcMetric BenchmarkValues { get; set; } //OPTIONAL
        public IfcMetric ResultValues { get; set; } //OPTIONAL
        /// <summary>
        /// Unlike the other three added attributes this one is not marked optional, yet its
        /// generator still returns null for an optional token.
        /// </summary>
        public IfcObjectiveEnum ObjectiveQualifier { get; set; }
        public IfcLabel UserDefinedQualifier { get; set; } //OPTIONAL

        //Member functions
        protected override void GenerateMembersFromEntityTokens(
            List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Each call advances the shared position past what it consumed, so these four lines
            // must stay in the entity's attribute order after the base attributes.
            BenchmarkValues = IfcMetric.GenerateIfcMetricFromEntityTokenList(entityTokens, ref position) as IfcMetric;
            ResultValues = IfcMetric.GenerateIfcMetricFromEntityTokenList(entityTokens, ref position) as IfcMetric;
            ObjectiveQualifier = IfcObjectiveEnum.GenerateIfcObjectiveEnumFromEntityTokenList(entityTokens, ref position) as IfcObjectiveEnum;
            UserDefinedQualifier = IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position) as IfcLabel;
        }

        public static IFCBasicObject GenerateIfcObjectiveFromEntityTokenList(
            List<IFCEntityToken> entityTokens,
            ref int position,
            int index = -1
            )
        {
            if (null == entityTokens || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string entityToken = entityTokens[position].EntityTokenBuffer;
            string parseResult = IFCDataTransformation.GetType(entityToken);
            // A name match only skips the name token; a token that neither matches nor is a
            // reference leaves position unchanged and is read as the attribute list itself.
            if (parseResult == "IFCOBJECTIVE")
            {
                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityToken);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcObjective(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (null == tokenList)
                return null;

            IfcObjective ifcObjective = new IfcObjective(index);
            ++position;
            int positionSub = 0;
            // Attributes are read from the list's children with their own counter, after the outer
            // position has already been moved past the list.
            ifcObjective.GenerateMembersFromEntityTokens(tokenList.Children, ref positionSub);

            return ifcObjective;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
                return;

            base.ResolveReferences(objectDictionary);

            //BenchmarkValues (optional)
            int refIndex = 0;
            // Only members still holding a reference are looked up; values parsed in place are
            // kept as they are.
            if (null != BenchmarkValues && BenchmarkValues.IsReference())
            {
                refIndex = BenchmarkValues.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    // A non-select reference takes the dictionary entry directly; if that entry is
                    // not an IfcMetric, the cast leaves null.
                    if (!BenchmarkValues.IsSelectType())
                        BenchmarkValues = objectDictionary[refIndex] as IfcMetric;
                    else
                    {
                        // For a select type, a new IfcMetric is built with refIndex passed as its
                        // index and is then resolved against the same dictionary.
                        BenchmarkValues = new IfcMetric(refIndex);
                        BenchmarkValues.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An index missing from the dictionary drops the attribute to null rather than
                    // keeping the unresolved placeholder.
                    BenchmarkValues = null;
                }
            }

            //ResultValues (optional)
            if (null != ResultValues && ResultValues.IsReference())
            {
                refIndex = ResultValues.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!ResultValues.IsSelectType())
                        ResultValues = objectDictionary[refIndex] as IfcMetric;
                    else
                    {
                        ResultValues = new IfcMetric(refIndex);
                        ResultValues.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ResultValues = null;
                }
            }

            //ObjectiveQualifier
            if (null != ObjectiveQualifier && ObjectiveQualifier.IsReference())
            {
                refIndex = ObjectiveQualifier.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!ObjectiveQualifier.IsSelectType())
                        ObjectiveQualifier = objectDictionary[refIndex] as IfcObjectiveEnum;
                    else
                    {
                        ObjectiveQualifier = new IfcObjectiveEnum(refIndex);
                        ObjectiveQualifier.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // The required ObjectiveQualifier is also set to null when its index is
                    // absent, the same as the optional attributes.
                    ObjectiveQualifier = null;
                }
            }

            //UserDefinedQualifier (optional)
            if (null != UserDefinedQualifier && UserDefinedQualifier.IsReference())
            {
                refIndex = UserDefinedQualifier.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!UserDefinedQualifier.IsSelectType())
                        UserDefinedQualifier = objectDictionary[refIndex] as IfcLabel;
                    else
                    {
                        UserDefinedQualifier = new IfcLabel(refIndex);
                        UserDefinedQualifier.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    UserDefinedQualifier = null;
                }
            }
        }
    }
}
