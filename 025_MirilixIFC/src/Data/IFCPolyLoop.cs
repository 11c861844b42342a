/*
 * Builds a polygon loop from an attribute list whose first child is a list of point references
 * such as #12. The factory stores a point directly when the object dictionary already holds it,
 * and otherwise stores a reference-only IFCCartesianPoint. ResolveReferences later replaces those
 * entries in place, so the polygon keeps its order and length.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data
{
    /// <summary>
    /// An IFCPolyLoop
    /// </summary>
    public class IFCPolyLoop : IFCLoop
    {
        #region Members

        /// <summary>
        /// Entries can be null after resolving, when an index was not found or mapped to an object
        /// that is not a point.
        /// </summary>
        protected List<IFCCartesianPoint> m_oPolygon = new List<IFCCartesianPoint>();
        #endregion

        #region Properties

        /// <summary>
        /// The polygon, represented as a list of cartesian points
        /// </summary>
        public List<IFCCartesianPoint> Polygon
        {
            get { return m_oPolygon; }
        }
        #endregion

        #region Interface

        public IFCPolyLoop(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Passes -1 to the base constructor and only then stores the reference in the inherited
        /// field.
        /// </summary>
        public IFCPolyLoop(IFCObjectReference objectReference)
            : base(-1)
        {
            m_oObjectReference = objectReference;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null || Polygon == null)
                return;

            int nPoints = m_oPolygon.Count;
            for (int i = 0; i < nPoints; ++i)
            {
                if (m_oPolygon[i].IsReference())
                {
                    int referenceIndex = m_oPolygon[i].ObjectReference.ReferenceIndex;
                    IFCCartesianPoint pointRepresentation = null;
                    if (objectDictionary.ContainsKey(referenceIndex))
                        pointRepresentation = objectDictionary[referenceIndex] as IFCCartesianPoint;

                    // RemoveAt followed by Insert at the same position replaces the entry. A
                    // missing or non-point entry becomes null, so later points keep their
                    // positions.
                    m_oPolygon.RemoveAt(i);
                    m_oPolygon.Insert(i, pointRepresentation);
                }
            }
        }

        public static IFCBasicObject GeneratePolyLoopFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
                return new IFCUnknownObject(index);

            IFCEntityTokenList entityTokenList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityTokenList == null)
                return new IFCUnknownObject(index);

            // The polygon is the first child of the attribute list. Without that child the entity
            // is unknown.
            if (entityTokenList.Children == null || entityTokenList.Children.Count == 0)
                return new IFCUnknownObject(index);
            entityTokenList = entityTokenList.Children[0] as IFCEntityTokenList;
            if (entityTokenList == null)
                return new IFCUnknownObject(index);

            IFCPolyLoop polyLoop = new IFCPolyLoop(index);
            // The polygon is represented as a list of point indices
            foreach (IFCEntityToken entityToken in entityTokenList.Children)
            {
                string polyLoopStr = entityToken.EntityTokenBuffer;

                // Matches a # that may be surrounded by spaces, carriage returns or line feeds,
                // followed by digits; for a buffer of "# 12" the index group is 12. Buffers
                // without a match are skipped.
                Regex r = new Regex(@"[ \r\n]*#[ \r\n]*(?<index>([0-9]+))");
                Match indexMatch = r.Match(polyLoopStr);
                if (indexMatch.Success)
                {
                    Group indexGroup = indexMatch.Groups["index"];
                    string strIndex = indexGroup.Value;
                    int pointIndex;
                    // A failed TryParse, such as a digit run too long for Int32, leaves pointIndex
                    // at 0, which is then looked up like any other index.
                    Int32.TryParse(strIndex, out pointIndex);

                    // Look the point up in the dictionary... if it's not there, add a reference
                    if (objectDictionary.ContainsKey(pointIndex))
                    {
                        IFCBasicObject mappedPoint = objectDictionary[pointIndex];
                        // An entry found in the dictionary that is not an IFCCartesianPoint is
                        // dropped, so the polygon can end up shorter than the token list.
                        if (mappedPoint is IFCCartesianPoint)
                        {
                            polyLoop.Polygon.Add((IFCCartesianPoint)mappedPoint);
                        }
                    }
                    else
                    {
                        IFCObjectReference objectReference = new IFCObjectReference(pointIndex);
                        polyLoop.Polygon.Add(new IFCCartesianPoint(objectReference));
                    }
                }
            }

            return polyLoop;
        }
        #endregion
    }
}
