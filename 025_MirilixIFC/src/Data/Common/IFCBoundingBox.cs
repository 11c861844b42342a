/*
 * Describes a box by a corner point and three lengths along X, Y and Z, with Dim fixed at 3.
 * GenerateBoundingBoxFromEntity checks that the entity holds exactly two tokens, the second of
 * them a list. It hands that list's children to GenerateMembersFromEntityTokens, which keeps the
 * corner as a reference placeholder and parses the three lengths as floats. ResolveReferences
 * later replaces the corner placeholder with the matching object from the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data.Common
{
    public class IFCBoundingBox : IFCGeometricRepresentationItem
    {
        #region parameters

        protected IFCCartesianPoint m_oCorner;
        public IFCCartesianPoint Corner
        {
            get { return m_oCorner; }
            set { m_oCorner = value;}
        }

        protected IFCPositiveLengthMeasure m_oXDim;
        public IFCPositiveLengthMeasure XDim
        {
            get { return m_oXDim; }
            set { m_oXDim = value;}
        }

        protected IFCPositiveLengthMeasure m_oYDim;
        public IFCPositiveLengthMeasure YDim
        {
            get { return m_oYDim; }
            set { m_oYDim = value;}
        }

        protected IFCPositiveLengthMeasure m_oZDim;
        public IFCPositiveLengthMeasure ZDim
        {
            get { return m_oZDim; }
            set { m_oZDim = value;}
        }

        /// <summary>
        /// Nothing in this class changes it, and only a getter is exposed.
        /// </summary>
        protected int m_iDim = 3;
        public int Dim
        {
            get
            {
                return m_iDim;
            }
        }

        #endregion

        public IFCBoundingBox(int index = -1) : base(index)
        {
        }

        public IFCBoundingBox(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // Base references are resolved before the corner, and this call runs before the null
            // check below.
            base.ResolveReferences(objectDictionary);
            if (objectDictionary == null)
            {
                return;
            }

            if (Corner != null && Corner.IsReference())
            {
                int objectIndex = Corner.ObjectReference.ReferenceIndex;
                // An index absent from the dictionary leaves the corner as its placeholder. Unlike
                // IFCSweptAreaSolid, the corner is not set to null in that case.
                if (!objectDictionary.ContainsKey(objectIndex))
                {
                    return;
                }
                // A dictionary entry of another type makes the `as` cast set the corner to null.
                Corner = objectDictionary[objectIndex] as IFCCartesianPoint;
            }
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);

            // All four fields are cleared first, so a short token list leaves no values behind
            // from an earlier parse.
            m_oCorner = null;
            m_oXDim = null;
            m_oYDim = null;
            m_oZDim = null;

            // Fewer than four tokens leaves every field null. Four or more tokens fill all three
            // dimensions, even when some of the tokens are null.
            if (entityTokens == null || entityTokens.Count < 4)
            {
                return;
            }

            float tmpNum;
            string tmpStr;
            IFCEntityToken entityToken;

            entityToken = entityTokens[0];
            if (entityToken != null)
            {
                tmpStr = entityToken.EntityTokenBuffer;
                int tmpInt = IFCUtil.GetReferenceIndex(tmpStr);
                if (tmpInt != -1)
                {
                    m_oCorner = new IFCCartesianPoint(new IFCObjectReference(tmpInt));
                }
            }

            // Reset to 0 before each parse, so a null token gives a length of 0. TryParse also
            // writes 0 when it fails, so a buffer of "abc" yields an XDim of 0.
            tmpNum = 0.0f;
            entityToken = entityTokens[1];
            if (entityToken != null)
            {
                tmpStr = entityToken.EntityTokenBuffer;
                // Parses with the invariant culture, so a value such as "2.5" reads the same
                // under a culture that uses a comma as the decimal separator.
                float.TryParse(tmpStr, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tmpNum);
            }
            // A length object is always created, so XDim is non-null whenever four tokens were
            // present.
            m_oXDim = new IFCPositiveLengthMeasure(tmpNum);

            tmpNum = 0.0f;
            entityToken = entityTokens[2];
            if (entityToken != null)
            {
                tmpStr = entityToken.EntityTokenBuffer;
                // Uses the same style and culture as XDim. AllowThousands lets a buffer such as
                // "1,250.5" parse as 1250.5.
                float.TryParse(tmpStr, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tmpNum);
            }
            m_oYDim = new IFCPositiveLengthMeasure(tmpNum);

            tmpNum = 0.0f;
            entityToken = entityTokens[3];
            if (entityToken != null)
            {
                tmpStr = entityToken.EntityTokenBuffer;
                float.TryParse(tmpStr, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tmpNum);
            }
            m_oZDim = new IFCPositiveLengthMeasure(tmpNum);
        }

        public static IFCBasicObject GenerateBoundingBoxFromEntity(IFCEntity ifcEntity
            , Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            // Returns null, not an IFCUnknownObject, when the entity does not hold exactly two
            // tokens or when the second token is not a list with children.
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
            {
                return null;
            }

            IFCEntityTokenList entityTokenList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityTokenList == null || entityTokenList.Children == null)
            {
                return null;
            }

            IFCBoundingBox oRes = new IFCBoundingBox(index);
            // The list's children are the box fields in order: the corner, then the X, Y and Z
            // lengths.
            oRes.GenerateMembersFromEntityTokens(entityTokenList.Children);
            return oRes;
        }
    }
}
