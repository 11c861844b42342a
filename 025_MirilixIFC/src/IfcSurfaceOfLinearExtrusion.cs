/*
 * Represents a surface made by extruding along a direction by a depth, built from parsed entity
 * tokens and then linked to other entities. The static generator turns the current token into null
 * for an optional marker, a placeholder for a reference, or a filled object when an argument list
 * is found. Filling lets the base class read its own arguments before ExtrudedDirection and Depth.
 * ResolveReferences later swaps placeholder members for objects from the model dictionary, so
 * every entity must be parsed first.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSurfaceOfLinearExtrusion : IfcSweptSurface
    {
        public IfcSurfaceOfLinearExtrusion(int index = -1) :
            base(index)
        {
        }

        public IfcSurfaceOfLinearExtrusion(IFCObjectReference objectReference) :
            base(objectReference)
        {
        }

        public IfcDirection ExtrudedDirection { get; set; }

        public IfcLengthMeasure Depth { get; set; }

        /// <summary>
        /// ExtrudedDirection and Depth are read in this order from the cursor left by the base
        /// class; swapping the two reads would assign each argument to the wrong member.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            //ExtrudedDirection
            ExtrudedDirection = (IfcDirection)IfcDirection.GenerateIfcDirectionFromEntityTokenList(entityTokens, ref position);

            //Depth
            Depth = (IfcLengthMeasure)IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Returns null, a reference-only placeholder, or a populated instance. On a name match,
        /// position skips both the name and the argument list that follows it, for example moving
        /// from 5 to 7. A reference token, or a list found directly at position, advances it by
        /// one.
        /// </summary>
        public static IFCBasicObject GenerateIfcSurfaceOfLinearExtrusionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string entityName = IFCDataTransformation.GetType(entityTokenBuffer);
            if (entityName == "IFCSURFACEOFLINEAREXTRUSION")
            {
                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    ++position;
                    IfcSurfaceOfLinearExtrusion obj = new IfcSurfaceOfLinearExtrusion(new IFCObjectReference(referenceIndex));
                    return obj;
                }
            }

            // A non-list token here returns null and leaves position on it.
            IFCEntityTokenList entityTokensData = entityTokens[position] as IFCEntityTokenList;
            if (entityTokensData == null)
            {
                return null;
            }

            IfcSurfaceOfLinearExtrusion ifcSurfaceOfLinearExtrusion = new IfcSurfaceOfLinearExtrusion(index);

            ++position;
            // Member parsing restarts at 0 because it walks the list's Children, not the outer
            // token list.
            int newPosition = 0;
            ifcSurfaceOfLinearExtrusion.GenerateMembersFromEntityTokens(entityTokensData.Children, ref newPosition);
            return ifcSurfaceOfLinearExtrusion;
        }

        /// <summary>
        /// Each placeholder member is replaced by the dictionary entry for its reference index. A
        /// select-type member is rebuilt and resolved instead, and a member whose index is absent
        /// is set to null. Members that are not placeholders are left as parsed.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;

            //Resolve ExtrudedDirection
            if (ExtrudedDirection != null && ExtrudedDirection.IsReference())
            {
                referenceIndex = ExtrudedDirection.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!ExtrudedDirection.IsSelectType())
                    {
                        ExtrudedDirection = objectDictionary[referenceIndex] as IfcDirection;
                    }
                    else
                    {
                        ExtrudedDirection = new IfcDirection(referenceIndex);
                        ExtrudedDirection.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ExtrudedDirection = null;
                }
            }


            //Resolve Depth
            if (Depth != null && Depth.IsReference())
            {
                referenceIndex = Depth.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!Depth.IsSelectType())
                    {
                        Depth = objectDictionary[referenceIndex] as IfcLengthMeasure;
                    }
                    else
                    {
                        Depth = new IfcLengthMeasure(referenceIndex);
                        Depth.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Depth = null;
                }
            }
        }
    }
}
