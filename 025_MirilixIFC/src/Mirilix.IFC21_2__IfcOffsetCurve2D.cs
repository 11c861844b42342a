/*
 * Reads a 2D offset curve entity: the IfcCurve attributes, then a basis curve, an offset distance
 * and a self-intersection flag, in that order. The static generator accepts the type-name token
 * plus an attribute list, a bare list, or a reference that yields a placeholder curve.
 * ResolveReferences runs after parsing and replaces placeholder BasisCurve and Distance values
 * with objects from the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcOffsetCurve2D : IfcCurve
    {
        public IfcOffsetCurve2D(int index = -1)
            : base(index)
        {
        }

        public IfcOffsetCurve2D(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public IfcCurve BasisCurve { get; set; }
        public IfcLengthMeasure Distance { get; set; }
        public bool SelfIntersect { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // All three reads share position, so their order must match the attribute order in the
            // token list. BasisCurve and Distance can come back as placeholders; SelfIntersect is
            // converted directly and has no placeholder form.
            this.BasisCurve = IfcCurve.GenerateIfcCurveFromEntityTokenList(entityTokens, ref position) as IfcCurve;
            this.Distance = IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcLengthMeasure;
            this.SelfIntersect = IFCDataTransformation.Convert2Bool(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcOffsetCurve2DFromEntityTokenList(List<IFCEntityToken> entityTokens,
                                                                                 ref int position,
                                                                                 int index = -1)

        {
            if ((null == entityTokens) || (position >= entityTokens.Count))
            {
                return null;
            }

            //resolve optional entity token
            if (entityTokens[position].IsOptional() == true)
            {
                ++position;
                return null;
            }

            var valString = entityTokens[position].EntityTokenBuffer;
            var entityType = IFCDataTransformation.GetType(valString);
            // If the token is neither this type name nor a reference, position does not move, and
            // the current token must itself be the attribute list.
            if (entityType == "IFCOFFSETCURVE2D")
            {
                ++position;
            }
            else
            {
                //try to pass reference first
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(valString);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcOffsetCurve2D(new IFCObjectReference(referenceIndex));
                }
            }

            var childToken = entityTokens[position] as IFCEntityTokenList;
            if (null == childToken)
            {
                // The token is not a list: null is returned, and position stays on that token.
                return null;
            }
            var theIfcOffsetCurve2D = new IfcOffsetCurve2D(index);
            // Position steps past the list before its children are parsed with a separate local
            // index, so the caller resumes after the whole entity.
            ++position;
            var tempPosition = 0;
            theIfcOffsetCurve2D.GenerateMembersFromEntityTokens(childToken.Children, ref tempPosition);

            return theIfcOffsetCurve2D;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            var referenceIndex = 0;

            // A placeholder is swapped only when its index is a key. A plain type takes the stored
            // object, which the as cast nulls if it is not an IfcCurve. A select type is rebuilt
            // from the index and resolves itself against the same dictionary.
            if ((null != this.BasisCurve) &&
                (true == this.BasisCurve.IsReference()))
            {
                referenceIndex = this.BasisCurve.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if(!this.BasisCurve.IsSelectType())
                    {
                        this.BasisCurve = objectDictionary[referenceIndex] as IfcCurve;
                    }
                    else
                    {
                        this.BasisCurve = new IfcCurve(referenceIndex);
                        this.BasisCurve.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // Missing key: the placeholder is dropped rather than kept, so no unresolved
                    // BasisCurve survives resolution.
                    this.BasisCurve = null;
                }
            }

            if ((null != this.Distance) &&
                (true == this.Distance.IsReference()))
            {
                // referenceIndex is reassigned here before its lookup, so the value left over from
                // BasisCurve does not carry into the Distance lookup.
                referenceIndex = this.Distance.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.Distance.IsSelectType())
                    {
                        this.Distance = objectDictionary[referenceIndex] as IfcLengthMeasure;
                    }
                    else
                    {
                        this.Distance = new IfcLengthMeasure(referenceIndex);
                        this.Distance.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // As with BasisCurve, a Distance whose index is not a key is set to null.
                    this.Distance = null;
                }
            }
        }
    }
}
