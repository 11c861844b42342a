/*
 * Holds an applied value relationship: a total, a list of component values, an arithmetic
 * operator, a name and a description. GenerateMembersFromEntityTokens reads the total, then steps
 * into a nested token list to collect the components, then reads the remaining attributes, all
 * through one position counter. Until resolution the components may be placeholders.
 * ResolveReferences replaces each one in place, and the scalar properties the same way, once every
 * object has been parsed into the dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    /// <summary>
    /// IfcAppliedValueRelationship
    /// </summary>
    public class IfcAppliedValueRelationship:IFCBasicObject
    {
        #region Properties

        /// <summary>
        /// componentoftotal
        /// </summary>
        public IfcAppliedValue ComponentOfTotal { get; set; }	

        /// <summary>
        /// components
        /// </summary>
        public List<IfcAppliedValue> Components { get; set; }	

        /// <summary>
        /// arithmeticoperator
        /// </summary>
        public IfcArithmeticOperatorEnum ArithmeticOperator { get; set; }	

        /// <summary>
        /// name
        /// </summary>
        public IfcLabel Name { get; set; }	

        /// <summary>
        /// description
        /// </summary>
        public IfcText Description { get; set; }	

        #endregion		

        #region Constructors

        /// <summary>
        /// Constructors
        /// </summary>
        /// <param name="index"></param>
        public IfcAppliedValueRelationship(int index = -1) : base(index)
        {
		
        }

        /// <summary>
        ///  Constructors with IFCObjectReference
        /// </summary>
        /// <param name="objectReference"></param>
        public IfcAppliedValueRelationship(IFCObjectReference objectReference) : base(objectReference)
        {
		
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Reads the base attributes and then ComponentOfTotal. The component list takes exactly
        /// one token of the outer list, and the operator, name and description follow it, so the
        /// order of these reads must match the record.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            ComponentOfTotal = (IfcAppliedValue)IfcAppliedValue.GenerateIfcAppliedValueFromEntityTokenList(entityTokens, ref position);

            // childPosition walks the nested component list, and listCount caps the number of loop
            // passes.
            var childPosition = 0;
            var totalCount = 0;
            var listCount = 0;
            IFCEntityTokenList tokenList = null;

            // Components is always a new, empty list before filling. If the token is not a list,
            // it stays empty.
            Components = new List<IfcAppliedValue>();
            // Position moves past this token before the cast is checked, so a token that is not a
            // list is still consumed and the operator is read from the right place.
            tokenList = entityTokens[position++] as IFCEntityTokenList;
            if(tokenList != null && tokenList.Children != null)
            {
                childPosition = 0;
                listCount = 0;
                // totalCount is the number of children in the nested list. It bounds both the loop
                // passes and the child position.
                totalCount = tokenList.Children.Count();

                // Because listCount rises on every pass, the loop ends after at most totalCount
                // passes even if one pass consumes no token. Example: with three reference
                // children, each call moves childPosition by one, so the loop stops at 3 with
                // three placeholders.
                while(listCount++ < totalCount && childPosition < totalCount)
                {
                    // An optional child yields null, and that null is still added, so Components
                    // keeps one entry per optional or reference child.
                    var ifcItem = (IfcAppliedValue)IfcAppliedValue.GenerateIfcAppliedValueFromEntityTokenList(tokenList.Children, ref childPosition);
                    Components.Add(ifcItem);
                }
            }

            // Reading continues on the outer list at the token after the component list.
            ArithmeticOperator = (IfcArithmeticOperatorEnum)IfcArithmeticOperatorEnum.GenerateIfcArithmeticOperatorEnumFromEntityTokenList(entityTokens, ref position);
            Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
            Description = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position);
        }

        #endregion

        #region Static

        /// <summary>
        /// A null list, or a position at or past the count, returns null and does not move
        /// position. An optional token is consumed and yields null. A reference token yields a
        /// placeholder and moves position by one. Otherwise a nested list is parsed into a new
        /// instance.
        /// </summary>
        public static IFCBasicObject GenerateIfcAppliedValueRelationshipFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            var item = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(item);
            // After a matching type name, position moves on so that the following token is read as
            // the attribute list.
            if (type == "IFCAPPLIEDVALUERELATIONSHIP")
            {
                position++;
            }
            else
            {
                var reference = IFCDataTransformation.GetReferenceIndex(item);
                if (reference >= 0)
                {
                    position++;
                    return new IfcAppliedValueRelationship(new IFCObjectReference(reference));
                }
            }

            // A token that is neither a reference nor a nested list gives null without moving
            // position.
            var tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null;
            }
            var ifcObj = new IfcAppliedValueRelationship(index);
            position++;
            // The attributes are read from index 0 of the nested list; the outer position has
            // already moved past the whole list.
            var newPosistion = 0;
            ifcObj.GenerateMembersFromEntityTokens(tokenList.Children, ref newPosistion);
            return ifcObj;
        }

        #endregion

        #region Referencing
        /// <summary>
        /// Resolves the base references first, then ComponentOfTotal, then each placeholder in
        /// Components in place, then the operator, name and description.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);

            int refIndex = 0;

            if(ComponentOfTotal != null && ComponentOfTotal.IsReference())
            {
                refIndex = ComponentOfTotal.ObjectReference.ReferenceIndex;
                // An index that is not in the dictionary sets ComponentOfTotal to null. A plain
                // type takes the stored object, or null through the as cast, and a select type
                // gets a new resolving wrapper.
                if(objectDictionary.ContainsKey(refIndex))
                {
                    if(ComponentOfTotal.IsSelectType() == false)
                    {
                        ComponentOfTotal = objectDictionary[refIndex] as IfcAppliedValue;
                    }
                    else
                    {
                        ComponentOfTotal = new IfcAppliedValue(refIndex);
                        ComponentOfTotal.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ComponentOfTotal = null;
                }
            }

            // Entries are replaced in place, so the list keeps its length and order. Index i still
            // points to the same slot after each replacement.
            if(Components != null)
            {
                // The count is read once. That is enough, because removing and inserting at the
                // same index leaves the length unchanged.
                int listCount = Components.Count;
                for(int i = 0; i < listCount; i++)
                {
                    // Entries that are null, or that are already real objects, are skipped and
                    // left as they are.
                    if(Components[i] != null && Components[i].IsReference())
                    {
                        refIndex = Components[i].ObjectReference.ReferenceIndex;
                        // newObj stays null when the index is not in the dictionary, so a
                        // reference that cannot be resolved becomes a null entry.
                        IfcAppliedValue newObj = null;
                        if(objectDictionary.ContainsKey(refIndex))
                        {
                            if(Components[i].IsSelectType() == false)
                            {
                                newObj = objectDictionary[refIndex] as IfcAppliedValue;
                            }
                            else
                            {
                                newObj = new IfcAppliedValue(refIndex);
                                newObj.ResolveReferences(objectDictionary);
                            }
                        }

                        // Removing at i and then inserting at i swaps the placeholder for the
                        // resolved object or for null, without shifting any other entry.
                        Components.RemoveAt(i);
                        Components.Insert(i, newObj);
                    }
                }
            }

            // The operator, name and description each resolve to the stored object, to a new
            // select wrapper, or to null when the index is missing.
            if(ArithmeticOperator != null && ArithmeticOperator.IsReference())
            {
                refIndex = ArithmeticOperator.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(refIndex))
                {
                    if(ArithmeticOperator.IsSelectType() == false)
                    {
                        ArithmeticOperator = objectDictionary[refIndex] as IfcArithmeticOperatorEnum;
                    }
                    else
                    {
                        ArithmeticOperator = new IfcArithmeticOperatorEnum(refIndex);
                        ArithmeticOperator.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ArithmeticOperator = null;
                }
            }

            if(Name != null && Name.IsReference())
            {
                refIndex = Name.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(refIndex))
                {
                    if(Name.IsSelectType() == false)
                    {
                        Name = objectDictionary[refIndex] as IfcLabel;
                    }
                    else
                    {
                        Name = new IfcLabel(refIndex);
                        Name.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Name = null;
                }
            }

            if(Description != null && Description.IsReference())
            {
                refIndex = Description.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(refIndex))
                {
                    if(Description.IsSelectType() == false)
                    {
                        Description = objectDictionary[refIndex] as IfcText;
                    }
                    else
                    {
                        Description = new IfcText(refIndex);
                        Description.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Description = null;
                }
            }
        }
        #endregion
    }
}
