/*
 * Extends the profile definition with one bounded curve, read from the token after the inherited
 * profile members. Optional tokens give null, and a reference token gives a placeholder. A list
 * gives a filled object whose curve is later swapped for the map entry it refers to.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcArbitraryOpenProfileDef : IfcProfileDef
    {
        public IfcArbitraryOpenProfileDef(int index = -1)
            : base(index)
        {

        }
        public IfcArbitraryOpenProfileDef(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }
        public IfcBoundedCurve Curve { get; set; }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // The inherited members come first, and the curve is the next attribute.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The bounded-curve parser reads the curve at position, whether it is inline or a
            // reference.
            Curve = (IfcBoundedCurve)IfcBoundedCurve.GenerateIfcBoundedCurveFromEntityTokenList(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcArbitraryOpenProfileDefFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null ||
                position >= entityTokens.Count)
            {
                return null;
            }

            // Skipping an optional profile leaves the caller one token further on.
            if (entityTokens[position].IsOptional())
            {
                position += 1;
                return null;
            }
            
            var sBuffer = entityTokens[position].EntityTokenBuffer;
            var type = IFCDataTransformation.GetType(sBuffer);
            if (type == "IFCARBITRARYOPENPROFILEDEF")
            {
                position += 1;
            }
            else
            {
                //check if its a reference
                int refIndex = IFCDataTransformation.GetReferenceIndex(sBuffer);
                if (refIndex >= 0)
                {
                    position += 1;
                    var objRef = new IFCObjectReference(refIndex);
                    return new IfcArbitraryOpenProfileDef(objRef);
                }
            }
            
            // Reached after the type name, or when the token was neither a type name nor a
            // reference. A token that is not a list gives null.
            var entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            var obj = new IfcArbitraryOpenProfileDef(index);

            position += 1;

            int nEntityPosition = 0;
            // Children are read from index zero, and the caller's position has already moved past
            // the list.
            obj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref nEntityPosition);

            return obj;
        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;
            base.ResolveReferences(objectDictionary);

            int refIndex = 0;

            // Only a curve that still holds a reference is resolved, and a null curve stays null.
            if (Curve != null && Curve.IsReference())
            {
                refIndex = Curve.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!Curve.IsSelectType())
                    {
                        Curve = objectDictionary[refIndex] as IfcBoundedCurve;
                    }
                    else
                    {
                        // A select-typed curve is rebuilt as a new instance numbered with the
                        // reference, which resolves itself from the map.
                        Curve = new IfcBoundedCurve(refIndex);
                        Curve.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A dangling curve reference ends as null.
                    Curve = null;
                }
            }
        }
    }
}
