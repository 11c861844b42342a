/*
 * Reads a cost value entity from the token stream and later replaces its referenced attributes
 * with the objects they point to. The static Generate method returns a reference-only object or
 * builds a full one. A full object's GenerateMembersFromEntityTokens lets the inherited
 * applied-value members read first, then reads the cost type label and the condition text, in that
 * order. ResolveReferences needs a dictionary of the already parsed objects, keyed by reference
 * number.
 */
using System;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcCostValue : IfcAppliedValue
    {
        public IfcCostValue(int index = -1)
            : base(index)
        {
        }

        public IfcCostValue(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public IfcLabel CostType { get; set; }
        public IfcText Condition { get; set; }
        protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            CostType = IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position) as IfcLabel;
            Condition = IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position) as IfcText;
        }

        public static IFCBasicObject GenerateIfcCostValueFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An optional token is consumed and gives null; a null or exhausted list gives null
            // without touching position.
            if( entityTokens[ position ].IsOptional() )
            {
                position++;
                return null;
            }

            string firstToken = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(firstToken);
            // The typed form and a token that is neither typed nor a reference both lead on to the
            // attribute list below; only a non-negative reference index returns early, and that
            // object does not receive the index argument.
            if (type == "IFCCOSTVALUE")
            {
                position++;
            }
            else {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(firstToken);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcCostValue(new IFCObjectReference(referenceIndex));
                }
            }

            // At this point an entity needs a nested attribute list, and any other token gives
            // null. Its children are parsed with a counter starting at 0, and the outer position
            // skips the list as one token.
            IFCEntityTokenList ifcEntityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (ifcEntityTokenList == null) {
                return null;
            }
            IfcCostValue ifcCostValue = new IfcCostValue(index);
            position++;
            int localPosition = 0;
            ifcCostValue.GenerateMembersFromEntityTokens(ifcEntityTokenList.Children, ref localPosition);

            return ifcCostValue;
        }
        public override void ResolveReferences(System.Collections.Generic.Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            // Both attributes follow one rule. If the reference is in the dictionary, it is
            // replaced by the stored object, or, for a select type, by a new object whose index is
            // the reference number and which resolves itself. If the reference is missing, the
            // attribute is cleared to null.
            int referenceIndex = 0;

            if (CostType != null && CostType.IsReference())
            {
                referenceIndex = CostType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // The as cast yields null when the stored object is not a label, which also
                    // leaves CostType null.
                    if( !CostType.IsSelectType() )
						CostType = objectDictionary[referenceIndex] as IfcLabel;
					else
					{
						CostType = new IfcLabel(referenceIndex);
						CostType.ResolveReferences(objectDictionary);
					}
				}
                else
                {
                    CostType = null;
                }
            }
            if (Condition != null && Condition.IsReference())
            {
                referenceIndex = Condition.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if( !Condition.IsSelectType() )
						Condition = objectDictionary[referenceIndex] as IfcText;
					else
					{
						Condition = new IfcText(referenceIndex);
						Condition.ResolveReferences(objectDictionary);
					}
				}
                else
                {
                    Condition = null;
                }
            }
        }
    }
}
