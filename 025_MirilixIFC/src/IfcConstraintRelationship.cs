/*
 * Parses a relationship between one relating constraint and a list of related constraints, then
 * resolves the references they contain. The static generator returns a reference placeholder, or
 * builds a full object by passing the attribute list's children to
 * GenerateMembersFromEntityTokens. That method reads Name, Description and RelatingConstraint in
 * order with one shared position. It reads the related constraints from a single nested list token
 * with a separate counter. ResolveReferences runs once all objects are in the dictionary and
 * replaces each placeholder attribute and list slot with the referenced object, or with null when
 * it can't be found.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Mirilix.IFC
{
    public class IfcConstraintRelationship : IFCBasicObject
    {
        public IfcConstraintRelationship(int index = -1) : base(index)
        {
        }
        public IfcConstraintRelationship(IFCObjectReference objectReference) : base(objectReference)
        {
        }
        public IfcLabel Name { get; set; }
        public IfcText Description { get; set; }
        public IfcConstraint RelatingConstraint { get; set; }
        /// <summary>
        /// Slots may be null, and their order follows the tokens.
        /// </summary>
        public List<IfcConstraint> RelatedConstraints { get; set; }
        /// <summary>
        /// The order of reads fixes which token each attribute takes; the related list must be the
        /// token right after RelatingConstraint's.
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
            // Consumes exactly one outer token for the whole list, even when that token isn't a
            // list, which leaves the list empty.
            tokenList = entityTokens[position++] as IFCEntityTokenList;
            if (tokenList != null && tokenList.Children != null)
            {
                position_2 = 0;
                count = 0;
                tokenCount = tokenList.Children.Count();
                // count caps the rounds at the child count, so a call that returns without
                // advancing position_2 ends after at most tokenCount rounds. Example: two
                // reference children give two entries, and position_2 ends at 2.
                while (count++ < tokenCount && position_2 < tokenCount)
                {
                    IfcConstraint member = (IfcConstraint)IfcConstraint.GenerateIfcConstraintFromEntityTokenList(tokenList.Children, ref position_2);
                    RelatedConstraints.Add(member);
                }
            }
        }
        /// <summary>
        /// Returns null at the end of tokens without moving, or after consuming an optional token.
        /// A reference token yields a placeholder after one token.
        /// </summary>
        public static IFCBasicObject GenerateIfcConstraintRelationshipFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            if (type == "IFCCONSTRAINTRELATIONSHIP")
            {
                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenValue);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcConstraintRelationship(new IFCObjectReference(referenceIndex));
                }
            }
            // Reached after a matched type name, or when the token is not a reference. Anything
            // other than a list gives null, with position still on this token.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null;
            }
            IfcConstraintRelationship obj = new IfcConstraintRelationship(index);
            ++position;
            int pos = 0;
            obj.GenerateMembersFromEntityTokens(tokenList.Children, ref pos);
            return obj;
        }
        /// <summary>
        /// For single attributes, a missing index sets null and a select type is rebuilt from the
        /// index and resolved recursively. Others take the stored object cast with as, which gives
        /// null on a type mismatch.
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
            // Each placeholder slot is replaced in place. RemoveAt followed by Insert at i keeps
            // the length at count, so the loop bound stays right, and a missing index leaves null
            // in the slot.
            if (RelatedConstraints != null)
            {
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
                        RelatedConstraints.RemoveAt(i);
                        RelatedConstraints.Insert(i, member);
                    }
                }
            }
        }
    }
}
