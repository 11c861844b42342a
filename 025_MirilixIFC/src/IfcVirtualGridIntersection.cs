/*
 * Parses an intersection defined by grid axes and offset distances from the IFC token stream, and
 * later replaces placeholder references in both lists. The static generator decides between an
 * optional marker, a reference placeholder and an inline attribute list. The inline path reads the
 * base attributes, then a list of axes, then a list of length measures. ResolveReferences runs
 * after all entities are in the dictionary and rewrites each placeholder slot in place, so list
 * order and length are preserved.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    ///ENTITY IfcVirtualGridIntersection 
    ///SUBTYPE OF(IfcGeometricRepresentationItem);
    ///    IntersectingAxes: LIST[2:2]OF IfcGridAxis;
    ///    OffsetDistances: LIST[2:2]OF IfcLengthMeasure;
    ///END_ENTITY;
    /// </summary>
    public class IfcVirtualGridIntersection : IFCBasicObject
    {
        public IfcVirtualGridIntersection(int index = -1)
            : base(index)
        {

        }

        public IfcVirtualGridIntersection(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }


        #region Properties
        /// <summary>
        /// The two grid axis, for a linear construction element, the second grid axis is usually assumed to be perpendicular to the geometric reference axis at the axis intersection point.
        /// </summary>
        public List<IfcGridAxis> IntersectingAxes { get; set; }
        /// <summary>
        /// Distance offsets along the directions curve tangent and normal respectively (as defined by the grid Axis.AxisCurve), the second offset distance is using a right hand coordinate system defined by the tangent and normal direction, and the resulting binormal direction.
        /// </summary>
        public List<IfcLengthMeasure> OffsetDistances { get; set; }
        #endregion

        #region IfcBasicImplement Members


        /// <summary>
        /// After the base attributes, two list tokens are read in order. When tokens are present,
        /// each property gets a fresh list even if its token is not a list, so it ends up empty
        /// rather than null.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            IFCEntityTokenList entityTokenList = null;
            int count = 0, i = 0, j = 0;

            this.IntersectingAxes = new List<IfcGridAxis>();
            // The postfix increment moves past this token in every case, so the offsets always
            // come from the next slot.
            entityTokenList = entityTokens[position++] as IFCEntityTokenList;
            if (entityTokenList != null && entityTokenList.Children != null)
            {
                count = 0; j = 0;
                // count is advanced by the axis generator, and j limits the passes to the child
                // count in case a generator does not advance count. With two children that each
                // take one token, count moves 0, 1, 2 and the loop stops when it reaches 2.
                for (i = entityTokenList.Children.Count(); j++ < i && (count < i); )
                {
                    // Whatever the axis generator returns, null included, is added, so entries
                    // stay aligned with their children.
                    IfcGridAxis obj = (IfcGridAxis)IfcGridAxis.GenerateIfcGridAxisFromEntityTokenList(entityTokenList.Children, ref count);
                    this.IntersectingAxes.Add(obj);
                }
            }
            this.OffsetDistances = new List<IfcLengthMeasure>();
            // Same pattern as the axes: the position always advances, and a non-list token leaves
            // OffsetDistances empty.
            entityTokenList = entityTokens[position++] as IFCEntityTokenList;
            if (entityTokenList != null && entityTokenList.Children != null)
            {
                count = 0; j = 0;
                // Offsets are parsed with their own counter starting at zero, independent of the
                // axes list.
                for (i = entityTokenList.Children.Count(); j++ < i && (count < i); )
                {
                    IfcLengthMeasure obj = (IfcLengthMeasure)IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokenList.Children, ref count);
                    this.OffsetDistances.Add(obj);
                }
            }
        }

        /// <summary>
        /// To create the IfcVirtualGridIntersection object from ifc entity token list.
        /// </summary>
        public static IFCBasicObject GenerateIfcVirtualGridIntersectionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Returns null without moving position when there is no token left.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            // An optional-value token is consumed and yields null.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(entityTokenBuffer);
            // A matching type name marks an inline definition whose attributes are in the next
            // token.
            if (typeString == "IFCVIRTUALGRIDINTERSECTION")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    // The placeholder carries only the reference index, and both lists stay null
                    // on it.
                    return new IfcVirtualGridIntersection(new IFCObjectReference(referenceIndex));
                }
            }

            // For a token that is neither typed nor a reference, the token itself is read as the
            // attribute list; a non-list gives null.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (null == entityTokenList)
                return null;
            IfcVirtualGridIntersection obj = new IfcVirtualGridIntersection(index);
            position++;
            int count = 0;

            // Children are indexed from zero inside the list, and the outer position has moved one
            // step past the whole list.
            obj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref count);
            return obj;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            // Base references are resolved first; then each list is walked and only placeholder
            // entries are looked up.
            if (IntersectingAxes != null)
            {
                for (int i = IntersectingAxes.Count, j = 0; j < i; j++)
                {
                    if (IntersectingAxes[j] != null && IntersectingAxes[j].IsReference())
                    {
                        referenceIndex = IntersectingAxes[j].ObjectReference.ReferenceIndex;
                        IfcGridAxis gridaxis = null;
                        // An index missing from the dictionary leaves gridaxis null, so the slot
                        // becomes null rather than staying a placeholder.
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (!IntersectingAxes[j].IsSelectType())
                            {
                                gridaxis = objectDictionary[referenceIndex] as IfcGridAxis;
                            }
                            else
                            {
                                // For a select-type placeholder, a new IfcGridAxis indexed by the
                                // reference is resolved against the dictionary instead of taking
                                // the stored object.
                                gridaxis = new IfcGridAxis(referenceIndex);
                                gridaxis.ResolveReferences(objectDictionary);

                            }

                        }
                        // Removing and reinserting at j replaces the entry without changing count
                        // or order, so i remains a valid bound.
                        IntersectingAxes.RemoveAt(j);
                        IntersectingAxes.Insert(j, gridaxis);
                    }
                }
            }
            if (OffsetDistances != null)
            {
                for (int i = OffsetDistances.Count, j = 0; j < i; j++)
                {
                    if (OffsetDistances[j] != null && OffsetDistances[j].IsReference())
                    {
                        referenceIndex = OffsetDistances[j].ObjectReference.ReferenceIndex;
                        IfcLengthMeasure lengthmeasure = null;
                        // Offsets follow the same rule: found entries are swapped in and unknown
                        // indexes become null.
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (!OffsetDistances[j].IsSelectType())
                            {
                                lengthmeasure = objectDictionary[referenceIndex] as IfcLengthMeasure;
                            }
                            else
                            {
                                // A select-type offset placeholder is rebuilt from its reference
                                // index and resolved, as for the axes.
                                lengthmeasure = new IfcLengthMeasure(referenceIndex);
                                lengthmeasure.ResolveReferences(objectDictionary);

                            }

                        }
                        OffsetDistances.RemoveAt(j);
                        OffsetDistances.Insert(j, lengthmeasure);
                    }
                }
            }
        }
        #endregion
    }
}
