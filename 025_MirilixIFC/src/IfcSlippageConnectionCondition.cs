/*
 * Parses a slippage connection condition, whose own data is three length measures, SlippageX,
 * SlippageY and SlippageZ, stored after the inherited attributes. The static factory decides
 * whether the current token is a typed entity, a reference, or an untyped attribute list. It then
 * passes the list's children to GenerateMembersFromEntityTokens, which reads the inherited
 * attributes first and the three measures after them. ResolveReferences later swaps any measure
 * that is only a reference for the matching object from the index dictionary, or clears it.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSlippageConnectionCondition : IfcStructuralConnectionCondition
    {
        public IfcSlippageConnectionCondition(int index = -1) : base(index)
        {
        }

        public IfcSlippageConnectionCondition(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        // objects attributes
        public IfcLengthMeasure SlippageX { get; set; }
        public IfcLengthMeasure SlippageY { get; set; }
        public IfcLengthMeasure SlippageZ { get; set; }

        /// <summary>
        /// The parent attributes are read first, so the three measures start at whatever position
        /// the base leaves behind.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // X, Y and Z are read in that fixed order. An optional token yields a null measure but
            // still advances position, which keeps Y and Z aligned. For example, a list ending in
            // "$, 0.5, 0.0" gives SlippageX null, SlippageY 0.5 and SlippageZ 0.0, assuming the
            // measure parser reads a bare number.
            this.SlippageX = IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcLengthMeasure;
            this.SlippageY = IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcLengthMeasure;
            this.SlippageZ = IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcLengthMeasure;
        }

        /// <summary>
        /// Returns null without moving position for a null or exhausted list. An optional token
        /// returns null and moves position by one.
        /// </summary>
        public static IFCBasicObject GenerateIfcSlippageConnectionConditionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            //if token is optional, return null and position + 1
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            //get and check the token type
            string tokenBuffer = entityTokens[position].EntityTokenBuffer;
            string tokenType = IFCDataTransformation.GetType(tokenBuffer);

            // Only the exact upper-case type name "IFCSLIPPAGECONNECTIONCONDITION" selects the
            // typed form. Anything else is tried as a reference first.
            if (tokenType == "IFCSLIPPAGECONNECTIONCONDITION")
            {
                //if token type is IFCSLIPPAGECONNECTIONCONDITION, then create a new IfcSlippageConnectionCondition object
                position++;
            }
            else
            {
                //if token type is reference type, then create object reference, and return it with position + 1
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcSlippageConnectionCondition(new IFCObjectReference(referenceIndex));
                }
            }

            // The attribute list must be an IFCEntityTokenList. If it is not, the result is null
            // and position stays on that token.
            IFCEntityTokenList rootToken = entityTokens[position] as IFCEntityTokenList;
            if (rootToken == null)
                return null;

            IfcSlippageConnectionCondition objectInstance = new IfcSlippageConnectionCondition(index);

            //other properties
            position++;
            int elementPosition = 0;
            objectInstance.GenerateMembersFromEntityTokens(rootToken.Children, ref elementPosition);
            return objectInstance;
        }

        /// <summary>
        /// Each of the three measures is resolved on its own, and the base-class references are
        /// handled first. A null dictionary leaves everything unchanged.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            //process parent
            base.ResolveReferences(objectDictionary);

            // The same variable is reused for every attribute. Its starting value is overwritten
            // before it is read.
            int referenceIndex = 0;

            //reference object
            if (this.SlippageX != null && this.SlippageX.IsReference())
            {
                referenceIndex = this.SlippageX.ObjectReference.ReferenceIndex;
                // A measure whose reference is missing from the dictionary becomes null rather
                // than remaining a placeholder.
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // For non-select measures the dictionary object replaces the placeholder, and
                    // an object of another type becomes null through the as cast.
                    if (!this.SlippageX.IsSelectType())
                    {
                        this.SlippageX = objectDictionary[referenceIndex] as IfcLengthMeasure;
                    }
                    else
                    {
                        // A select-type measure is rebuilt from the index through the int
                        // constructor, then resolves its own references against the same
                        // dictionary.
                        this.SlippageX = new IfcLengthMeasure(referenceIndex);
                        this.SlippageX.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.SlippageX = null;
            }

            //reference object
            if (this.SlippageY != null && this.SlippageY.IsReference())
            {
                // Follows the same lookup as SlippageX. Its result does not depend on whether
                // SlippageX resolved.
                referenceIndex = this.SlippageY.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.SlippageY.IsSelectType())
                    {
                        this.SlippageY = objectDictionary[referenceIndex] as IfcLengthMeasure;
                    }
                    else
                    {
                        this.SlippageY = new IfcLengthMeasure(referenceIndex);
                        this.SlippageY.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.SlippageY = null;
            }

            //reference object
            if (this.SlippageZ != null && this.SlippageZ.IsReference())
            {
                // Follows the same lookup for the last measure. A missing key clears SlippageZ.
                referenceIndex = this.SlippageZ.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.SlippageZ.IsSelectType())
                    {
                        this.SlippageZ = objectDictionary[referenceIndex] as IfcLengthMeasure;
                    }
                    else
                    {
                        this.SlippageZ = new IfcLengthMeasure(referenceIndex);
                        this.SlippageZ.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.SlippageZ = null;
            }
        }
    }
}
