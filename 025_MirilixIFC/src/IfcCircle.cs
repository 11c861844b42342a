/*
 * Parses a circle entity from a token list and later swaps any reference placeholder for the real
 * object. The static generator returns either a placeholder that carries only a reference index,
 * or a new instance. A new instance has its members filled from the children of the entity's
 * attribute list: the inherited attributes first, then Radius. ResolveReferences runs once every
 * parsed object is in a dictionary keyed by index, and replaces a placeholder Radius with its
 * entry there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    /// <summary>
    /// Circle IFC Object. An ASCII encoding for IFC entity 'IifcCircle'.
    /// </summary>
    public class IfcCircle : IfcConic
    {
        public IfcCircle(int index = -1) : base(index) { }
        public IfcCircle(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcPositiveLengthMeasure Radius { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // Base attributes must be read first because every reader shares position and the
            // attribute list is positional; reading Radius first would take the first inherited
            // attribute's token instead.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            this.Radius = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcCircleFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // An optional token yields null but still consumes one token, so the next attribute
            // stays aligned with its slot.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string tokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(tokenBuffer);
            if (type == "IFCCIRCLE")
            {
                position++; // step over the type token
            }
            else
            {
                int refId = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (refId >= 0)
                {
                    position++; // step over the ref id token
                    return new IfcCircle(new IFCObjectReference(refId));
                }
            }

            var entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            var retObj = new IfcCircle(index);
            position++;
            // Members are read with a fresh counter over the list's children, so the outer
            // position moves by exactly one for the whole attribute list.
            int localPosition = 0;
            retObj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref localPosition);

            return retObj;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);
            int indx = 0;

            // Example: a Radius parsed from a reference with index 12 becomes
            // objectDictionary[12], or null if 12 is missing or that entry is not an
            // IfcPositiveLengthMeasure.
            if (this.Radius != null && this.Radius.IsReference())
            {
                indx = this.Radius.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(indx))
                {
                    if (!this.Radius.IsSelectType())
                        this.Radius = objectDictionary[indx] as IfcPositiveLengthMeasure;
                    else
                    {
                        this.Radius = new IfcPositiveLengthMeasure(indx);
                        this.Radius.ResolveReferences(objectDictionary);
                    }
                }
                else this.Radius = null;
            }
        }
    }
}
