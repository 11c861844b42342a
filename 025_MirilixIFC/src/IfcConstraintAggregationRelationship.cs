/*
 * Parses a relationship that ties one relating constraint to a list of related constraints plus a
 * logical aggregator, then resolves the references they hold. The static generator chooses between
 * a reference placeholder and a full object as the other constraint types do, handing the
 * attribute list's children to GenerateMembersFromEntityTokens. That method reads Name,
 * Description and RelatingConstraint through their own generators. It then reads the related
 * constraints from one nested list token with a separate counter, and reads the aggregator last.
 * ResolveReferences swaps placeholders in the single attributes and in each list slot, using a
 * dictionary of all parsed objects.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Mirilix.IFC
{
    public class IfcConstraintAggregationRelationship : IFCBasicObject
    {
        public IfcConstraintAggregationRelationship(int index = -1) : base(index)
        {
        }
        public IfcConstraintAggregationRelationship(IFCObjectReference objectReference) : base(objectReference)
        {
        }
        public IfcLabel Name { get; set; }
        public IfcText Description { get; set; }
        public IfcConstraint RelatingConstraint { get; set; }
        /// <summary>
        /// Rebuilt as a new list on each parse; slots can hold null when an element came back empty
        /// or its reference didn't resolve.
        /// </summary>
        public List<IfcConstraint> RelatedConstraints { get; set; }
        public IfcLogicalOperatorEnum LogicalAggregator { get; set; }
        /// <summary>
        /// One position counter is shared across all attributes, so the nested list has to consume
        /// exactly one outer token for LogicalAggregator to land on the right one.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
            Description = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position);
            RelatingConstraint = (IfcConstraint)IfcConstraint.GenerateIfcConstraintFromEntityTokenList(entityTokens, ref position);
            int tokenCount = 0;
            int count = 0;
            int position_2 = 0;
            IFCEntityTokenList tokenList = null;
            RelatedConstraints = new List<IfcConstraint>();
            // The whole related list is a single token; position moves past it whether or not it
            // really is a list, and a non-list token leaves RelatedConstraints empty but still
            // counts as consumed.
            tokenList = entityTokens[position++] as IFCEntityTokenList;
            if (tokenList != null && tokenList.Children != null)
            {
                position_2 = 0;
                count = 0;
                tokenCount = tokenList.Children.Count();
                // position_2 walks the children while count caps the number of rounds at the child
                // count, so a round that doesn't advance position_2 can't loop forever. Example:
                // three reference children give three placeholders, and position_2 ends at 3.
                while (count++ < tokenCount && position_2 < tokenCount)
                {
                    // Each element may come back as a placeholder or as null; both are added so
                    // the slots keep the same order as the tokens.
                    IfcConstraint member = (IfcConstraint)IfcConstraint.GenerateIfcConstraintFromEntityTokenList(tokenList.Children, ref position_2);
                    RelatedConstraints.Add(member);
                }
            }
            // Read from the outer position, which now sits just past the related list token.
            LogicalAggregator = (IfcLogicalOperatorEnum)IfcLogicalOperatorEnum.GenerateIfcLogicalOperatorEnumFromEntityTokenList(entityTokens, ref position);
        }
        /// <summary>
        /// An end of tokens gives null, and an optional token is skipped with null. A reference
        /// gives a placeholder, and a type name or a bare list leads to a full parse.
        /// </summary>
        public static IFCBasicObject GenerateIfcConstraintAggregationRelationshipFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }
            string entityTokenValue = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityTokenValue);
            if (type == "IFCCONSTRAINTAGGREGATIONRELATIONSHIP")
            {
                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenValue);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcConstraintAggregationRelationship(new IFCObjectReference(referenceIndex));
                }
            }
            // Position moves past the list token before its children are parsed with their own
            // counter from 0.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null;
            }
            IfcConstraintAggregationRelationship obj = new IfcConstraintAggregationRelationship(index);
            ++position;
            int pos = 0;
            obj.GenerateMembersFromEntityTokens(tokenList.Children, ref pos);
            return obj;
        }
        /// <summary>
        /// Requires the dictionary of all parsed objects. Single attributes follow the same rule
        /// each time: a missing key gives null, a select type is rebuilt from the index, and
        /// anything else takes the stored object cast with as.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            int referenceIndex;
            if ((Name != null) && Name.IsReference())
            {
                referenceIndex = Name.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (Name.IsSelectType())
                    {
                        Name = new IfcLabel(referenceIndex);
                        Name.ResolveReferences(objectDictionary);
                    }
                    else
                    {
                        Name = objectDictionary[referenceIndex] as IfcLabel;
                    }
                }
                else
                {
                    Name = null;
                }
            }
            if ((Description != null) && Description.IsReference())
            {
                referenceIndex = Description.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (Description.IsSelectType())
                    {
                        Description = new IfcText(referenceIndex);
                        Description.ResolveReferences(objectDictionary);
                    }
                    else
                    {
                        Description = objectDictionary[referenceIndex] as IfcText;
                    }
                }
                else
                {
                    Description = null;
                }
            }
            if ((RelatingConstraint != null) && RelatingConstraint.IsReference())
            {
                referenceIndex = RelatingConstraint.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (RelatingConstraint.IsSelectType())
                    {
                        RelatingConstraint = new IfcConstraint(referenceIndex);
                        RelatingConstraint.ResolveReferences(objectDictionary);
                    }
                    else
                    {
                        RelatingConstraint = objectDictionary[referenceIndex] as IfcConstraint;
                    }
                }
                else
                {
                    RelatingConstraint = null;
                }
            }
            // Slots are replaced in place by index, so the list keeps its length and order; an
            // unresolved reference leaves null in its slot.
            if (RelatedConstraints != null)
            {
                // count is fixed before the loop; RemoveAt followed by Insert at the same i leaves
                // the length unchanged, so the bound stays valid.
                int count = RelatedConstraints.Count;
                for (int i = 0; i < count; ++i)
                {
                    if ((RelatedConstraints[i] != null) && RelatedConstraints[i].IsReference())
                    {
                        referenceIndex = RelatedConstraints[i].ObjectReference.ReferenceIndex;
                        IfcConstraint member = null;
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (RelatedConstraints[i].IsSelectType())
                            {
                                member = new IfcConstraint(referenceIndex);
                                member.ResolveReferences(objectDictionary);
                            }
                            else
                            {
                                member = objectDictionary[referenceIndex] as IfcConstraint;
                            }
                        }
                        // The resolved member, possibly null, takes the placeholder's place at the
                        // same index.
                        RelatedConstraints.RemoveAt(i);
                        RelatedConstraints.Insert(i, member);
                    }
                }
            }
            // The aggregator is resolved last with the same rule as the other single attributes.
            if ((LogicalAggregator != null) && LogicalAggregator.IsReference())
            {
                referenceIndex = LogicalAggregator.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (LogicalAggregator.IsSelectType())
                    {
                        LogicalAggregator = new IfcLogicalOperatorEnum(referenceIndex);
                        LogicalAggregator.ResolveReferences(objectDictionary);
                    }
                    else
                    {
                        LogicalAggregator = objectDictionary[referenceIndex] as IfcLogicalOperatorEnum;
                    }
                }
                else
                {
                    LogicalAggregator = null;
                }
            }
        }
    }
}
