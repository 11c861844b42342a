/*
 * Parses the link between one constraint and a list of classification notations, then resolves
 * their references. The generator returns a placeholder for a reference token, or builds the
 * object by reading the attribute list's children through GenerateMembersFromEntityTokens. That
 * method reads ClassifiedConstraint through the constraint generator, then reads the
 * classifications from one nested list token with its own counter. ResolveReferences runs once
 * every object sits in the dictionary and swaps the constraint and each list slot for the objects
 * they point to.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Mirilix.IFC
{
    public class IfcConstraintClassificationRelationship : IFCBasicObject
    {
        public IfcConstraintClassificationRelationship(int index = -1) : base(index)
        {
        }
        public IfcConstraintClassificationRelationship(IFCObjectReference objectReference) : base(objectReference)
        {
        }
        public IfcConstraint ClassifiedConstraint { get; set; }
        /// <summary>
        /// Each slot may be null after parsing or resolving, and slot order matches the token
        /// order.
        /// </summary>
        public List<IfcClassificationNotationSelect> RelatedClassifications { get; set; }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            ClassifiedConstraint = (IfcConstraint)IfcConstraint.GenerateIfcConstraintFromEntityTokenList(entityTokens, ref position);
            int tokenCount = 0;
            int count = 0;
            int position_2 = 0;
            IFCEntityTokenList tokenList = null;
            RelatedClassifications = new List<IfcClassificationNotationSelect>();
            // Position moves past this token even when it isn't a list, in which case the list
            // stays empty.
            tokenList = entityTokens[position++] as IFCEntityTokenList;
            if (tokenList != null && tokenList.Children != null)
            {
                position_2 = 0;
                count = 0;
                tokenCount = tokenList.Children.Count();
                // Rounds are capped at the child count, so the loop ends even if a call returns
                // without advancing position_2. Example: two children give two entries, and
                // position_2 ends at 2.
                while (count++ < tokenCount && position_2 < tokenCount)
                {
                    IfcClassificationNotationSelect member = (IfcClassificationNotationSelect)IfcClassificationNotationSelect.GenerateIfcClassificationNotationSelectFromEntityTokenList(tokenList.Children, ref position_2);
                    RelatedClassifications.Add(member);
                }
            }
        }
        /// <summary>
        /// Gives null at the end of tokens, or after consuming an optional token. A reference gives
        /// a placeholder after one token, and a type name or a bare list leads to a full parse with
        /// position left past the list.
        /// </summary>
        public static IFCBasicObject GenerateIfcConstraintClassificationRelationshipFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            if (type == "IFCCONSTRAINTCLASSIFICATIONRELATIONSHIP")
            {
                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenValue);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcConstraintClassificationRelationship(new IFCObjectReference(referenceIndex));
                }
            }
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null;
            }
            IfcConstraintClassificationRelationship obj = new IfcConstraintClassificationRelationship(index);
            ++position;
            int pos = 0;
            obj.GenerateMembersFromEntityTokens(tokenList.Children, ref pos);
            return obj;
        }
        /// <summary>
        /// The constraint follows the usual rule: a missing index gives null, a select type is
        /// rebuilt from the index and resolved, and otherwise the stored object is cast with as.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            int referenceIndex;
            if ((ClassifiedConstraint != null) && ClassifiedConstraint.IsReference())
            {
                referenceIndex = ClassifiedConstraint.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (ClassifiedConstraint.IsSelectType())
                    {
                        ClassifiedConstraint = new IfcConstraint(referenceIndex);
                        ClassifiedConstraint.ResolveReferences(objectDictionary);
                    }
                    else
                    {
                        ClassifiedConstraint = objectDictionary[referenceIndex] as IfcConstraint;
                    }
                }
                else
                {
                    ClassifiedConstraint = null;
                }
            }
            // Elements are swapped in place with RemoveAt and Insert at the same index, so length
            // and order hold and the fixed count stays valid; a missing index leaves null in that
            // slot.
            if (RelatedClassifications != null)
            {
                int count = RelatedClassifications.Count;
                for (int i = 0; i < count; ++i)
                {
                    if ((RelatedClassifications[i] != null) && RelatedClassifications[i].IsReference())
                    {
                        referenceIndex = RelatedClassifications[i].ObjectReference.ReferenceIndex;
                        IfcClassificationNotationSelect member = null;
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (RelatedClassifications[i].IsSelectType())
                            {
                                // A select element is rebuilt from the index and resolved
                                // recursively rather than taken from the dictionary as it stands.
                                member = new IfcClassificationNotationSelect(referenceIndex);
                                member.ResolveReferences(objectDictionary);
                            }
                            else
                            {
                                member = objectDictionary[referenceIndex] as IfcClassificationNotationSelect;
                            }
                        }
                        RelatedClassifications.RemoveAt(i);
                        RelatedClassifications.Insert(i, member);
                    }
                }
            }
        }
    }
}
