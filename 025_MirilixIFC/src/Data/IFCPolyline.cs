/*
 * Polyline curve built from a list of point references. GenerateMembersFromEntityTokens reads the
 * first attribute as a list and turns each reference into a reference-only IFCCartesianPoint.
 * ResolveReferences swaps these for the points in the dictionary, in place. It then refreshes the
 * stored dimension from the first point, so Dim reflects real points only after resolving.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data
{
    /// <summary>
    /// An IFCPolyline
    /// </summary>
    public class IFCPolyline : IFCBoundedCurve
    {
        #region Members

        protected List<IFCCartesianPoint> m_oPoints = new List<IFCCartesianPoint>();
        #endregion

        #region Properties

        public List<IFCCartesianPoint> Points
        {
            get { return m_oPoints; }
            set { m_oPoints = value; }
        }
        #endregion

        #region Interface

        public IFCPolyline(int index = -1)
            : base(index)
        {
        }

        public IFCPolyline(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        /// <summary>
        /// Copies the DimensionCount of the first point into Dim and returns it; for example, a
        /// first point with DimensionCount 3 sets Dim to 3. An empty list or a null first point
        /// returns 0 and leaves Dim unchanged.
        /// </summary>
        public override int GetDimension()
        {
            int retVal = 0;
            if (Points == null || Points.Count == 0)
                return retVal;

            IFCCartesianPoint firstPoint = Points[0];
            if (firstPoint == null)
                return retVal;

            Dim = firstPoint.DimensionCount;
            return Dim;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);

            // Resolve the pointers to the points
            if (objectDictionary == null || Points == null)
                return;

            int nPoints = Points.Count;
            for (int i = 0; i < nPoints; ++i)
            {
                if (Points[i].IsReference())
                {
                    int referenceIndex = Points[i].ObjectReference.ReferenceIndex;
                    IFCCartesianPoint pointRepresentation = null;
                    if (objectDictionary.ContainsKey(referenceIndex))
                        pointRepresentation = objectDictionary[referenceIndex] as IFCCartesianPoint;

                    // Replacing at the same position keeps the order of the points. An index that
                    // is not found, or an entry of another type, leaves null at that position.
                    Points.RemoveAt(i);
                    Points.Insert(i, pointRepresentation);
                }
            }

            // Called for its side effect of setting Dim; the returned value is discarded.
            GetDimension();
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);

            // Points
            m_oPoints = new List<IFCCartesianPoint>();
            // A fresh list is made on each call, so parsing twice does not append to the earlier
            // points. Reference buffers yielding -1 are skipped, which shortens the list.
            if (entityTokens == null || entityTokens.Count == 0)
                return;

            IFCEntityTokenList entityTokenList = entityTokens[0] as IFCEntityTokenList;
            if (entityTokenList == null || entityTokenList.Children == null)
                return;

            foreach (IFCEntityToken currentToken in entityTokenList.Children)
            {
                // Get the current entity token buffer
                string strEntityTokenBuffer = currentToken.EntityTokenBuffer;

                // Add the member variable
                int nReferenceIndex = IFCUtil.GetReferenceIndex(strEntityTokenBuffer);
                if (nReferenceIndex != -1)
                {
                    IFCCartesianPoint cp = new IFCCartesianPoint(new IFCObjectReference(nReferenceIndex));
                    m_oPoints.Add(cp);
                }
            }
        }

        /// <summary>
        /// Returns null, not IFCUnknownObject, when the entity does not have exactly two tokens or
        /// its second token is not an attribute list. A null Children list reaches the parser,
        /// whose own null check then leaves Points empty.
        /// </summary>
        public static IFCBasicObject GeneratePolylineFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
                return null;

            IFCEntityTokenList entityTokenList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            IFCPolyline polyline = new IFCPolyline(index);

            // Let the generic object parse the entity tokens
            polyline.GenerateMembersFromEntityTokens(entityTokenList.Children);

            return polyline;
        }
        #endregion
    }
}
