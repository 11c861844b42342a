using System;
using System.Collections.Generic;
using System.Globalization;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data
{
    /// <summary>
    /// An IFCGeometricRepresentationContext
    /// </summary>
    public class IFCGeometricRepresentationContext : IFCRepresentationContext
    {
        #region Members

        /// <summary>
        /// The number of dimensions in the representation space
        /// </summary>
        protected int m_iCoordinateSpaceDimension;

        /// <summary>
        /// The precision inherent in the representation items that use this context
        /// </summary>
        protected float m_fPrecision;

        /// <summary>
        /// The default local placement for items that use this context
        /// </summary>
        protected IFCAxis2Placement m_oWorldCoordinateSystem;

        /// <summary>
        /// The optional direction, in the plane defined by WORLD_COORDINATE_SYSTEM, that represents the northern direction
        /// </summary>
        protected IFCDirection m_oTrueNorth;
        #endregion

        #region Properties

        /// <summary>
        /// The number of dimensions in the representation space
        /// </summary>
        public int CoordinateSpaceDimension
        {
            get { return m_iCoordinateSpaceDimension; }
            set { m_iCoordinateSpaceDimension = value; }
        }

        /// <summary>
        /// The precision inherent in the representation items that use this context
        /// </summary>
        public float Precision
        {
            get { return m_fPrecision; }
            set { m_fPrecision = value; }
        }

        /// <summary>
        /// The default local placement for items that use this context
        /// </summary>
        public IFCAxis2Placement WorldCoordinateSystem
        {
            get { return m_oWorldCoordinateSystem; }
            set { m_oWorldCoordinateSystem = value; }
        }

        /// <summary>
        /// The optional direction, in the plane defined by WORLD_COORDINATE_SYSTEM, that represents the northern direction
        /// </summary>
        public IFCDirection TrueNorth
        {
            get { return m_oTrueNorth; }
            set { m_oTrueNorth = value; }
        }
        #endregion

        #region Interface

        /// <summary>
        /// Creates a context with the given object index; -1 is the default when no index is
        /// supplied.
        /// </summary>
        public IFCGeometricRepresentationContext(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Creates a placeholder that stands for another object until ResolveReferences swaps in
        /// the parsed one.
        /// </summary>
        public IFCGeometricRepresentationContext(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        /// <summary>
        /// Replaces placeholder members with the parsed objects of the same index. If an index is
        /// not in the dictionary, the method returns at once and any later member stays a
        /// placeholder.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);

            if (objectDictionary == null)
                return;

            // Only placeholders are looked up; a member that is already a parsed object is kept as
            // it is.
            if (WorldCoordinateSystem != null && WorldCoordinateSystem.IsReference())
            {
                int refIndex = WorldCoordinateSystem.ObjectReference.ReferenceIndex;
                if (!objectDictionary.ContainsKey(refIndex))
                    return;

                // The "as" cast gives null when the indexed object is not an IFCAxis2Placement, so
                // the member can go from placeholder to null.
                WorldCoordinateSystem = objectDictionary[refIndex] as IFCAxis2Placement;
            }

            if (TrueNorth != null && TrueNorth.IsReference())
            {
                int refIndex = TrueNorth.ObjectReference.ReferenceIndex;
                if (!objectDictionary.ContainsKey(refIndex))
                    return;

                TrueNorth = objectDictionary[refIndex] as IFCDirection;
            }
        }

        /// <summary>
        /// Reads the context attributes by position. Tokens 0 and 1 are left to the base class;
        /// tokens 2 to 5 hold dimension, precision, world coordinate system and true north.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);

            // Every member is reset first, so a short token list leaves the attributes past its
            // end at zero or null rather than at earlier values.
            m_iCoordinateSpaceDimension = 0;
            m_fPrecision = 0.0f;
            m_oWorldCoordinateSystem = null;
            m_oTrueNorth = null;

            // With fewer than three tokens there is no dimension token, so all members keep their
            // reset values.
            if (entityTokens == null || entityTokens.Count < 3)
                return;
            int nTokens = entityTokens.Count;

            // CoordinateSpaceDimension
            IFCEntityToken currentToken = entityTokens[2];
            // Get the current entity token buffer
            string strEntityTokenBuffer = currentToken.EntityTokenBuffer;
            // Set the member variable
            int nVal = 0;
            // A token that does not parse as an integer leaves nVal at 0, so an unreadable
            // dimension becomes 0.
            Int32.TryParse(strEntityTokenBuffer, out nVal);
            m_iCoordinateSpaceDimension = nVal;
            // Each later attribute is read only if the list is long enough. For example, four
            // tokens give a dimension and a precision but no placement or north direction.
            if (nTokens < 4)
                return;

            // Precision
            currentToken = entityTokens[3];
            // Get the current entity token buffer
            strEntityTokenBuffer = currentToken.EntityTokenBuffer;
            // Set the member variable
            float fVal = 0.0f;
            // A token that does not parse as a float leaves the precision at 0.0.
            float.TryParse(strEntityTokenBuffer, NumberStyles.Float, CultureInfo.InvariantCulture, out fVal);
            m_fPrecision = fVal;
            if (nTokens < 5)
                return;

            // WorldCoordinateSystem
            currentToken = entityTokens[4];
            // Get the current entity token buffer
            strEntityTokenBuffer = currentToken.EntityTokenBuffer;
            // Set the member variable
            if (!IFCUtil.IsMissingIdentifier(strEntityTokenBuffer))
            {
                // The placement is stored as a placeholder holding only the index;
                // ResolveReferences turns it into the parsed object.
                int nReferenceIndex = IFCUtil.GetReferenceIndex(strEntityTokenBuffer);
                m_oWorldCoordinateSystem = new IFCAxis2Placement(new IFCObjectReference(nReferenceIndex));
            }
            if (nTokens < 6)
                return;

            // TrueNorth
            currentToken = entityTokens[5];
            // Get the current entity token buffer
            strEntityTokenBuffer = currentToken.EntityTokenBuffer;
            // Set the member variable
            if (!IFCUtil.IsMissingIdentifier(strEntityTokenBuffer))
            {
                // True north is optional; a missing identifier leaves it null, otherwise a
                // placeholder is stored for later resolution.
                int nReferenceIndex = IFCUtil.GetReferenceIndex(strEntityTokenBuffer);
                m_oTrueNorth = new IFCDirection(new IFCObjectReference(nReferenceIndex));
            }
        }

        /// <summary>
        /// Builds a context from an entity made of exactly two tokens, where the second is the
        /// attribute list. Any other shape gives an IFCUnknownObject with the same index, never
        /// null.
        /// </summary>
        public static IFCBasicObject GenerateGeometricRepresentationContextFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
                return new IFCUnknownObject(index);

            IFCEntityTokenList entityTokenList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            // An empty attribute list is also treated as unknown, so
            // GenerateMembersFromEntityTokens always gets at least one token.
            if (entityTokenList == null || entityTokenList.Children == null || entityTokenList.Children.Count == 0)
                return new IFCUnknownObject(index);

            IFCGeometricRepresentationContext genericRepresentationContext = new IFCGeometricRepresentationContext(index);

            // Let the generic object parse the entity tokens
            genericRepresentationContext.GenerateMembersFromEntityTokens(entityTokenList.Children);

            return genericRepresentationContext;
        }
        #endregion
    }
}
