/*
 * Parses one grid axis made of a label, a curve and a boolean, and later replaces any of them that
 * are still references. The generator returns an unresolved wrapper for a reference token.
 * Otherwise it reads an attribute list, optionally preceded by its type name, with its own cursor,
 * and hands each attribute to its type's generator in a fixed order. ResolveReferences applies the
 * same lookup rule to each of the three attributes on its own.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcGridAxis : IFCBasicObject
    {
        public IfcGridAxis(int index = -1) : base(index) { }
        public IfcGridAxis(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcLabel AxisTag { get; set; }
        public IfcCurve AxisCurve { get; set; }
        public IfcBoolean SameSense { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // The order tag, curve, sense must match the token order. Each generator moves
            // position on, including past optional markers that yield null, so later attributes
            // stay aligned.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            AxisTag = IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position) as IfcLabel;
            AxisCurve = IfcCurve.GenerateIfcCurveFromEntityTokenList(entityTokens, ref position) as IfcCurve;
            SameSense = IfcBoolean.GenerateIfcBooleanFromEntityTokenList(entityTokens, ref position) as IfcBoolean;
        }

        public static IFCBasicObject GenerateIfcGridAxisFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }
            

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            // In typed form the name token is consumed, and the attribute list must follow.
            if (type == "IFCGRIDAXIS") // type
            {
                ++position;
                
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)  // continue reference
                {
                    ++position;
                    return new IfcGridAxis(new IFCObjectReference(referenceIndex));
                }
                
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // Without a type name or reference, a token that is not a list returns null and leaves
            // position unchanged, which is the case IfcGrid's bounded loop guards against.
            if (entityTokenList == null)
                return null;

            IfcGridAxis ifcGridAxis = new IfcGridAxis(index);
            // The outer position skips the whole list; the members are read with the nested cursor
            // pos.
            ++position;

            int pos = 0;
            ifcGridAxis.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);
            return ifcGridAxis;
        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            // referenced AxisTag
            if (AxisTag != null && AxisTag.IsReference())
            {
                referenceIndex = AxisTag.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // A select type is rebuilt from the reference index and resolved recursively;
                    // otherwise the dictionary entry is cast, and the cast gives null if the type
                    // does not match.
                    if (!AxisTag.IsSelectType())
                        AxisTag = objectDictionary[referenceIndex] as IfcLabel;
                    else
                    {
                        AxisTag = new IfcLabel(referenceIndex);
                        AxisTag.ResolveReferences(objectDictionary);
                    }
                }
                else
                    AxisTag = null;
            }
            
            // referenced AxisCurve
            if (AxisCurve != null && AxisCurve.IsReference())
            {
                referenceIndex = AxisCurve.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!AxisCurve.IsSelectType())
                        AxisCurve = objectDictionary[referenceIndex] as IfcCurve;
                    else
                    {
                        // The same rule applies to the curve: a select-type reference gives a new
                        // curve that resolves itself.
                        AxisCurve = new IfcCurve(referenceIndex);
                        AxisCurve.ResolveReferences(objectDictionary);
                    }
                }
                else
                    AxisCurve = null;
            }
            
            // referenced SameSense
            if (SameSense != null && SameSense.IsReference())
            {
                referenceIndex = SameSense.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!SameSense.IsSelectType())
                        SameSense = objectDictionary[referenceIndex] as IfcBoolean;
                    else
                    {
                        // The same rule applies to the boolean; a missing key sets SameSense to
                        // null.
                        SameSense = new IfcBoolean(referenceIndex);
                        SameSense.ResolveReferences(objectDictionary);
                    }
                }
                else
                    SameSense = null;
            }
        }
    }
}
