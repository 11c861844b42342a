/*
 * Parses a plane bounded by curves. After the bounded-surface base attributes it reads a basis
 * plane, one outer boundary and a list of inner boundaries, in that order. Parsing can leave any
 * of these as reference placeholders. ResolveReferences swaps each placeholder for the object with
 * that index in the dictionary, or for null when the index is missing or the entry has another
 * type. The inner boundary list keeps its length and order through resolution, so a boundary that
 * cannot be resolved stays as a null entry in its slot.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;

namespace Mirilix.IFC
{
    public class IfcCurveBoundedPlane : IfcBoundedSurface
    {
        public IfcCurveBoundedPlane(int index = -1)
            : base(index)
        {
        }

        public IfcCurveBoundedPlane(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public IfcPlane BasisSurface
        {
            get;
            set;
        }

        public IfcCurve OuterBoundary
        {
            get;
            set;
        }

        /// <summary>
        /// Assigned a new list during parsing even when the aggregate token is not a list, so after
        /// parsing it is an empty list rather than null.
        /// </summary>
        public List<IfcCurve> InnerBoundaries
        {
            get;
            set;
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The order of these reads has to match the attribute order in the token list, since
            // each one starts where the previous left position.
            BasisSurface = (IfcPlane)IfcPlane.GenerateIfcPlaneFromEntityTokenList(entityTokens, ref position);
            OuterBoundary = (IfcCurve)IfcCurve.GenerateIfcCurveFromEntityTokenList(entityTokens, ref position);
            int pos = 0;
            int nMaxLen = 0;
            int tokensCount = 0;

            IFCEntityTokenList tokenList = null;
            InnerBoundaries = new List<IfcCurve>();
            // The inner boundaries form one aggregate token; position moves past it whether or not
            // it turns out to be a list.
            tokenList = entityTokens[position++] as IFCEntityTokenList;
            if (tokenList != null && tokenList.Children != null)
            {
                pos = 0;
                nMaxLen = 0;
                tokensCount = tokenList.Children.Count();
                // nMaxLen caps the loop at one pass per child, so it ends even if a child is
                // parsed without moving pos; pos < tokensCount stops it once the children run out.
                // With three children each consumed in one step, three curves are added.
                while (nMaxLen++ < tokensCount && pos < tokensCount)
                {
                    // An optional child gives a null curve, which is still added, so the list can
                    // hold nulls where entries were omitted.
                    IfcCurve curve = (IfcCurve)IfcCurve.GenerateIfcCurveFromEntityTokenList(tokenList.Children, ref pos);
                    InnerBoundaries.Add(curve);
                }
            }
        }

        public static IFCBasicObject GenerateIfcCurveBoundedPlaneFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            string strTokenBuffer = entityTokens[position].EntityTokenBuffer;

            string strType = IFCDataTransformation.GetType(strTokenBuffer);

            if (strType == "IFCCURVEBOUNDEDPLANE")
            {
                position++;
            }
            else
            {
                int iReferenceIndex = IFCDataTransformation.GetReferenceIndex(strTokenBuffer);
                if (iReferenceIndex >= 0)
                {
                    position++;
                    return new IfcCurveBoundedPlane(new IFCObjectReference(iReferenceIndex));
                }
            }

            // An untyped, non-reference token must itself be the attribute list, otherwise null is
            // returned.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null;
            }

            IfcCurveBoundedPlane curveBoundedPlane = new IfcCurveBoundedPlane(index);
            position++;

            int pos = 0;

            curveBoundedPlane.GenerateMembersFromEntityTokens(tokenList.Children, ref pos);

            return curveBoundedPlane;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;
            if (BasisSurface != null && BasisSurface.IsReference())
            {
                referenceIndex = BasisSurface.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (BasisSurface.IsSelectType())
                    {
                        // A select-typed basis becomes a new plane whose own index is the
                        // reference index, and it resolves its members from the same dictionary.
                        BasisSurface = new IfcPlane(referenceIndex);
                        BasisSurface.ResolveReferences(objectDictionary);
                    }
                    else
                    {
                        // The as cast gives null when the entry is not a plane.
                        BasisSurface = objectDictionary[referenceIndex] as IfcPlane;
                    }
                }
                else
                {
                    BasisSurface = null;
                }
            }
            if (OuterBoundary != null && OuterBoundary.IsReference())
            {
                referenceIndex = OuterBoundary.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (OuterBoundary.IsSelectType())
                    {
                        OuterBoundary = new IfcCurve(referenceIndex);
                        OuterBoundary.ResolveReferences(objectDictionary);
                    }
                    else
                    {
                        OuterBoundary = objectDictionary[referenceIndex] as IfcCurve;
                    }
                }
                else
                {
                    // An outer boundary index missing from the dictionary clears the member rather
                    // than keeping the placeholder.
                    OuterBoundary = null;
                }
            }
            if (InnerBoundaries != null)
            {
                int count = InnerBoundaries.Count;
                // count is read once; each replacement removes and reinserts at the same index, so
                // the length never changes and the bound stays valid.
                for (int index = 0; index < count; ++index)
                {
                    if (InnerBoundaries[index] != null && InnerBoundaries[index].IsReference())
                    {
                        referenceIndex = InnerBoundaries[index].ObjectReference.ReferenceIndex;
                        // Stays null when the index is missing, so an unresolved inner boundary
                        // becomes a null entry in its slot.
                        IfcCurve temp = null;
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (InnerBoundaries[index].IsSelectType())
                            {
                                temp = new IfcCurve(referenceIndex);
                                temp.ResolveReferences(objectDictionary);
                            }
                            else
                            {
                                temp = objectDictionary[referenceIndex] as IfcCurve;
                            }
                        }
                        InnerBoundaries.RemoveAt(index);
                        InnerBoundaries.Insert(index, temp);
                    }
                }
            }
        }
    }
}
