/*
 * Parses a hollow circle profile entity from tokens and resolves its WallThickness reference
 * afterwards. It extends the circle profile, so GenerateMembersFromEntityTokens lets the base read
 * the inherited attributes, Radius included, before WallThickness takes the next token. The static
 * generator returns either a placeholder carrying only a reference index or a fully read object.
 * ResolveReferences must run once every entity is in the index dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    /// <summary>
    /// CircleHollowProfileDef IFC Object. An ASCII encoding for IFC entity 'IifcCircleHollowProfileDef'.
    /// </summary>
    public class IfcCircleHollowProfileDef : IfcCircleProfileDef
    {
        public IfcCircleHollowProfileDef(int index = -1) : base(index) { }
        public IfcCircleHollowProfileDef(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcPositiveLengthMeasure WallThickness { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // The base call goes through IfcCircleProfileDef, which reads its own base attributes
            // and then Radius, so WallThickness always follows Radius in token order.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            this.WallThickness = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcCircleHollowProfileDefFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // Optional attribute tokens are consumed and give null, keeping the later attributes
            // in step.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string tokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(tokenBuffer);
            if (type == "IFCCIRCLEHOLLOWPROFILEDEF")
            {
                position++; // step over the type token
            }
            else
            {
                // A token that is neither this type name nor a non-negative reference falls
                // through, and is then itself expected to be the attribute list.
                int refId = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (refId >= 0)
                {
                    position++; // step over the ref id token
                    return new IfcCircleHollowProfileDef(new IFCObjectReference(refId));
                }
            }

            var entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            var retObj = new IfcCircleHollowProfileDef(index);
            // Step over the attribute list before reading its children; the children are parsed
            // with their own counter starting at 0.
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

            if (this.WallThickness != null && this.WallThickness.IsReference())
            {
                indx = this.WallThickness.ObjectReference.ReferenceIndex;
                // A reference whose index is absent from the dictionary leaves WallThickness null
                // rather than a dangling placeholder.
                if (objectDictionary.ContainsKey(indx))
                {
                    if (!this.WallThickness.IsSelectType())
                        this.WallThickness = objectDictionary[indx] as IfcPositiveLengthMeasure;
                    else
                    {
                        this.WallThickness = new IfcPositiveLengthMeasure(indx);
                        this.WallThickness.ResolveReferences(objectDictionary);
                    }
                }
                else this.WallThickness = null;
            }
        }
    }
}
