/*
 * Builds a B-spline curve object from parsed IFC tokens, and later replaces its placeholder
 * references with the real objects. The static factory returns null, a reference-only placeholder,
 * or a new instance. For a new instance it passes the entity's nested attribute list to
 * GenerateMembersFromEntityTokens. That method reads the degree, control points, form and two
 * flags in token order, after the base class has read its own. Once every object is in the
 * index-to-object dictionary, ResolveReferences swaps placeholder control points and the form for
 * the stored objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcBSplineCurve : IfcBoundedCurve
    {
        public IfcBSplineCurve(Int32 index = -1) : base(index)
        {
        }

        public IfcBSplineCurve(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        public Int32 Degree { get; set; }
        public List<IfcCartesianPoint> ControlPointsList { get; set; }
        public IfcBSplineCurveForm CurveForm { get; set; }
        public bool ClosedCurve { get; set; }
        public bool SelfIntersect { get; set; }

        /// <summary>
        /// Generate members of IfcBSplineCurve class based on entity tokens that are parsed from an IFC file.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // input arguments check
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // All reads share one position and consume tokens strictly in sequence. The base call
            // must come first, and these reads must keep this order, or each value would be taken
            // from the wrong token.
            Degree = IFCDataTransformation.Convert2Int(entityTokens, ref position);
            var i = 0;
            Int32 j;
            Int32 k;
            IFCEntityTokenList structList;
            ControlPointsList = new List<IfcCartesianPoint>();
            // The control points come as one nested token list. Position moves past this token
            // even when it is not a list, and in that case ControlPointsList stays empty.
            structList = entityTokens[position++] as IFCEntityTokenList;
            if (structList?.Children != null)
            {
                i = 0;
                k = 0;
                
                j = structList.Children.Count();
                // i moves through the children as each point consumes its tokens. k caps the loop
                // at the child count even if the point generator fails to advance i. For three
                // child tokens, j is 3 and the loop runs at most three times. A null result from
                // the generator is still added, so the list can hold nulls.
                while (k++ < j && i < j)
                {
                    var ifcCartesianPoint = (IfcCartesianPoint) IfcCartesianPoint.GenerateIfcCartesianPointFromEntityTokenList(structList.Children, ref i);
                    ControlPointsList.Add(ifcCartesianPoint);
                }
            }

            // The form generator moves position past whatever it consumes. It returns null for an
            // omitted value, and a placeholder for a reference token.
            CurveForm = (IfcBSplineCurveForm) IfcBSplineCurveForm.GenerateIfcBSplineCurveFormFromEntityTokenList(entityTokens, ref position);
            ClosedCurve = IFCDataTransformation.Convert2Bool(entityTokens, ref position);
            SelfIntersect = IFCDataTransformation.Convert2Bool(entityTokens, ref position);
        }

        /// <summary>
        /// Generate IfcBSplineCurve object based on entity tokens that are parsed from an IFC file.
        /// </summary>
        public static IFCBasicObject GenerateIfcBSplineCurveFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1)
        {
            // input arguments check
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An omitted attribute consumes its single token and yields null.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            var buffer = entityTokens[position].EntityTokenBuffer;
            var className = IFCDataTransformation.GetType(buffer);

            // A matching type name means the next token holds the attribute list, so only the name
            // token is skipped here.
            if (className == "IFCBSPLINECURVE")
            {
                position++;
            }
            // for 'ifcObject = #20' situation
            else
            {
                // A token such as #20 gives a non-negative index and a placeholder that
                // ResolveReferences swaps out later. A negative index falls through, and the
                // current token itself is tried as the attribute list without advancing position.
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                // should always have a valid reference index
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcBSplineCurve(new IFCObjectReference(referenceIndex));
                }
            }

            var structList = entityTokens[position] as IFCEntityTokenList;
            if (structList == null)
            {
                return null;
            }

            // The nested list is parsed from its own index 0, while the outer position moves past
            // the whole list.
            var obj = new IfcBSplineCurve(index);
            position++;
            var start = 0;
            obj.GenerateMembersFromEntityTokens(structList.Children, ref start);
            return obj;
        }

        public override void ResolveReferences(Dictionary<Int32, IFCBasicObject> objectDictionary)
        {
            // input arguments check
            if (objectDictionary == null)
            {
                return;
            }

            // resolve base class first
            base.ResolveReferences(objectDictionary);
            var referenceIndex = 0;
            if (ControlPointsList != null)
            {
                // Entries that are null or are not references are left unchanged. RemoveAt
                // followed by Insert at the same slot keeps the count and order, so the bound
                // captured in i stays valid.
                for (int i = ControlPointsList.Count, j = 0; j < i; j++)
                {
                    if (ControlPointsList[j] != null && ControlPointsList[j].IsReference())
                    {
                        referenceIndex = ControlPointsList[j].ObjectReference.ReferenceIndex;
                        IfcCartesianPoint ifcCartesianPoint = null;

                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            // A plain reference takes the stored object, which becomes null if it
                            // is not an IfcCartesianPoint. A select type instead gets a new
                            // instance built from the index, which resolves its own references.
                            if (!ControlPointsList[j].IsSelectType())
                            {
                                ifcCartesianPoint = objectDictionary[referenceIndex] as IfcCartesianPoint;
                            }
                            else
                            {
                                ifcCartesianPoint = new IfcCartesianPoint(referenceIndex);
                                ifcCartesianPoint.ResolveReferences(objectDictionary);
                            }
                        }

                        // When the index is absent from the dictionary, ifcCartesianPoint is still
                        // null, so that slot is set to null.
                        ControlPointsList.RemoveAt(j);
                        ControlPointsList.Insert(j, ifcCartesianPoint);
                    }
                }
            }

            // CurveForm follows the same rules, and an index absent from the dictionary clears it.
            if (CurveForm != null && CurveForm.IsReference())
            {
                referenceIndex = CurveForm.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!CurveForm.IsSelectType())
                    {
                        CurveForm = objectDictionary[referenceIndex] as IfcBSplineCurveForm;
                    }
                    else
                    {
                        CurveForm = new IfcBSplineCurveForm(referenceIndex);
                        CurveForm.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    CurveForm = null;
                }
            }
        }
    }
}
