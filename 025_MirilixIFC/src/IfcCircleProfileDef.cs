/*
 * Reads a circle profile entity from tokens: first the parameterized-profile base attributes, then
 * Radius. The static generator steps over a matching type token and turns a bare reference into a
 * placeholder holding only the index. Otherwise it builds a new object from the children of the
 * attribute list. ResolveReferences later replaces a placeholder Radius using the dictionary of
 * parsed objects keyed by index. IfcCircleHollowProfileDef builds on this class and adds one
 * attribute after Radius.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    /// <summary>
    /// CircleProfileDef IFC Object. An ASCII encoding for IFC entity 'IifcCircleProfileDef'.
    /// </summary>
    public class IfcCircleProfileDef : IfcParameterizedProfileDef
    {
        public IfcCircleProfileDef(int index = -1) : base(index) { }
        public IfcCircleProfileDef(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcPositiveLengthMeasure Radius { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            this.Radius = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcCircleProfileDefFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Null input or a position past the end returns null and leaves position unchanged.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string tokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(tokenBuffer);
            if (type == "IFCCIRCLEPROFILEDEF")
            {
                position++; // step over the type token
            }
            else
            {
                // Only a non-negative result is treated as a reference; anything else falls
                // through to the list check below.
                int refId = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (refId >= 0)
                {
                    position++; // step over the ref id token
                    return new IfcCircleProfileDef(new IFCObjectReference(refId));
                }
            }

            var entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            // The caller's index, -1 by default, is passed to the new object; placeholders get
            // none and carry only the reference index.
            var retObj = new IfcCircleProfileDef(index);
            position++;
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

            if (this.Radius != null && this.Radius.IsReference())
            {
                indx = this.Radius.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(indx))
                {
                    // For a select-type placeholder, a new object is built under the referenced
                    // index and resolves itself from the dictionary, instead of taking the entry
                    // directly.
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
