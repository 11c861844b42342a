/*
 * Parses and links a Boolean operation entity made of an operator and two operands. The generator
 * consumes either one link token, producing a placeholder, or a type token and its attribute list.
 * The children of that list are parsed from position zero: base attributes first, then Operator,
 * FirstOperand and SecondOperand in that order. ResolveReferences then replaces each attribute
 * that is still a link with the dictionary entry, or drops it when the number is unknown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcBooleanResult : IfcGeometricRepresentationItem
    {

        #region constructor & deconstructor

        public IfcBooleanResult(int index = -1) : base(index)
        {
        }

        public IfcBooleanResult(IFCObjectReference objectReference) : base(objectReference)
        {
        }
        #endregion

        #region Attributes declaration

        /// <summary>
        /// Each is null when its token was optional or, for an operand, named no known type, and
        /// holds a link placeholder until ResolveReferences runs.
        /// </summary>
        public IfcBooleanOperator Operator { get; set; }
        public IfcBooleanOperand FirstOperand { get; set; }
        public IfcBooleanOperand SecondOperand { get; set; }

        #endregion


        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The shared position carries from one call to the next, so this order must match the
            // order of the attribute tokens.
            this.Operator = (IfcBooleanOperator)IfcBooleanOperator.GenerateIfcBooleanOperatorFromEntityTokenList(entityTokens, ref position);
            this.FirstOperand = (IfcBooleanOperand)IfcBooleanOperand.GenerateIfcBooleanOperandFromEntityTokenList(entityTokens, ref position);
            this.SecondOperand = (IfcBooleanOperand)IfcBooleanOperand.GenerateIfcBooleanOperandFromEntityTokenList(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcBooleanResultFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if ((null == entityTokens) || (position >= entityTokens.Count)) return null;

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }
            string strToken = entityTokens[position].EntityTokenBuffer;
            string entityType = IFCDataTransformation.GetType(strToken);

            if (entityType == "IFCBOOLEANRESULT")
            {
                // Example: with the type token at position 3 and its list at 4, position ends at
                // 5, and the list's children are read with their own counter.
                ++position;
            }
            else
            {
                int refLink = IFCDataTransformation.GetReferenceIndex(strToken);
                if (refLink >= 0)
                {
                    ++position;
                    return new IfcBooleanResult(new IFCObjectReference(refLink));
                }
            }
            // A type token that is not followed by a list yields null, with position left on the
            // token after the type name.
            if (!(entityTokens[position] is IFCEntityTokenList tokenList)) return null;

            IfcBooleanResult oIfcBooleanResult = new IfcBooleanResult(index);

            //work on the attributes
            ++position;

            int _position = 0;

            oIfcBooleanResult.GenerateMembersFromEntityTokens(tokenList.Children, ref _position);

            return oIfcBooleanResult;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary) return;

            //resolve references declared in the base class
            base.ResolveReferences(objectDictionary);

            //assign the default link reference index if there is any.
            int iLinkReferenceIndex = 0;
            #region Operator
            if ((null != Operator) && (Operator.IsReference()))
            {
                // A link whose number is missing clears the attribute to null, unlike
                // IfcBooleanOperand, which keeps unresolved placeholders.
                iLinkReferenceIndex = Operator.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(iLinkReferenceIndex))
                {
                    if (!Operator.IsSelectType())
                    {
                        this.Operator = objectDictionary[iLinkReferenceIndex] as IfcBooleanOperator;
                    }
                    else
                    {
                        // For a select type, a new instance is built with the link number as its
                        // index argument and then resolves itself; for an operand,
                        // IfcBooleanOperand's ResolveReferences then looks up its empty slots
                        // under its own index.
                        this.Operator = new IfcBooleanOperator(iLinkReferenceIndex);
                        this.Operator.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.Operator = null;
            }
            #endregion
            #region FirstOperand
            if ((null != FirstOperand) && (FirstOperand.IsReference()))
            {
                iLinkReferenceIndex = FirstOperand.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(iLinkReferenceIndex))
                {
                    if (!FirstOperand.IsSelectType())
                    {
                        // A non-select operand is replaced by the entry itself, and the cast gives
                        // null if the entry is not an IfcBooleanOperand.
                        this.FirstOperand = objectDictionary[iLinkReferenceIndex] as IfcBooleanOperand;
                    }
                    else
                    {
                        this.FirstOperand = new IfcBooleanOperand(iLinkReferenceIndex);
                        this.FirstOperand.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.FirstOperand = null;
            }
            #endregion
            #region SecondOperand
            if ((null != SecondOperand) && (SecondOperand.IsReference()))
            {
                iLinkReferenceIndex = SecondOperand.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(iLinkReferenceIndex))
                {
                    if (!SecondOperand.IsSelectType())
                    {
                        // Same steps as the first operand, with the same null-on-missing rule.
                        this.SecondOperand = objectDictionary[iLinkReferenceIndex] as IfcBooleanOperand;
                    }
                    else
                    {
                        this.SecondOperand = new IfcBooleanOperand(iLinkReferenceIndex);
                        this.SecondOperand.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.SecondOperand = null;
            }
            #endregion



        }
    }
}
