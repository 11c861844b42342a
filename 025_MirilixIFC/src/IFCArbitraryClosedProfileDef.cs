/*
 * Extends the profile definition with one outer curve, which is read after the inherited profile
 * members from the same token list. The static parser handles optional, typed, bare-list and
 * reference tokens. ResolveReferences resolves the inherited members before replacing a curve
 * reference with its map entry.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcArbitraryClosedProfileDef : IfcProfileDef
    {
        public IfcArbitraryClosedProfileDef(int index = -1)
            : base(index)
        {

        }
        public IfcArbitraryClosedProfileDef(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }
        public IfcCurve OuterCurve { get; set; }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // The inherited profile members must be read first so that position reaches the
            // curve's token.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The curve parser gets the same list and position, so the curve can be inline or a
            // reference number.
            OuterCurve = (IfcCurve)IfcCurve.GenerateIfcCurveFromEntityTokenList(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcArbitraryClosedProfileDefFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null ||
                position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                position += 1;
                return null;
            }
            
            var sBuffer = entityTokens[position].EntityTokenBuffer;
            var type = IFCDataTransformation.GetType(sBuffer);
            // The type name is consumed, leaving the attribute list at position.
            if (type == "IFCARBITRARYCLOSEDPROFILEDEF")
            {
                position += 1;
            }
            else
            {
                //check if its a reference
                int refIndex = IFCDataTransformation.GetReferenceIndex(sBuffer);
                // A reference token yields a profile that carries only the reference number and no
                // curve.
                if (refIndex >= 0)
                {
                    position += 1;
                    var objRef = new IFCObjectReference(refIndex);
                    return new IfcArbitraryClosedProfileDef(objRef);
                }
            }

            var entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            // The object is built only once a list is found, and it takes the caller's index.
            var obj = new IfcArbitraryClosedProfileDef(index);

            position += 1;

            int nEntityPosition = 0;
            obj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref nEntityPosition);

            return obj;
        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;
            // Inherited references are resolved before the curve.
            base.ResolveReferences(objectDictionary);

            int refIndex = 0;

            if (OuterCurve != null && OuterCurve.IsReference())
            {
                refIndex = OuterCurve.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!OuterCurve.IsSelectType())
                    {
                        // The as cast turns an entry of another type into a null curve.
                        OuterCurve = objectDictionary[refIndex] as IfcCurve;
                    }
                    else
                    {
                        OuterCurve = new IfcCurve(refIndex);
                        OuterCurve.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A curve reference that is missing from the map clears the curve.
                    OuterCurve = null;
                }
            }
        }
    }
}
