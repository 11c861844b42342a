using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data
{
    /// <summary>
    /// EXPRESS specification:
    /// *)
    /// ENTITY IfcFaceBound
    ///   SUPERTYPE OF(ONEOF(IfcFaceOuterBound))
    ///   SUBTYPE OF (IfcTopologicalRepresentationItem);
    ///   Bound : IfcLoop;
    ///   Orientation : BOOLEAN;
    /// INVERSE
    /// WHERE
    /// WR21 : SELF\IfcTopologicalRepresentationItem.Dim = 3;
    /// WR22 : ('IFC2X3.IFCPOLYLOOP' IN TYPEOF(Bound)) OR
    /// 	('IFC2X3.IFCEDGELOOP' IN TYPEOF(Bound)) OR
    /// 	('IFC2X3.IFCVERTEXLOOP' IN TYPEOF(Bound));
    /// END_ENTITY;
    /// (*
    /// 
    /// NOTE WR22 limitation applies to Bound as VertexPointLoop, as EdgeBased loops are handled separately.
    /// </summary>
    public class IFCFaceBound : IFCBasicObject
    {
        #region Protected
        /// <summary>
        /// IFCPolyloop that bounds the face.
        /// </summary>
        protected IFCLoop m_oBound;
        /// <summary>
        /// Indicates whether the face uses the normal of the surface as its normal (if true) or reserved (if false).
        /// </summary>
        protected bool m_bOrientation;
        #endregion
        #region Properties
        public IFCLoop Bound { get { return m_oBound; } set { m_oBound = value; } }
        public bool Orientation { get { return m_bOrientation; } set { m_bOrientation = value; } }
        #endregion
        #region Constructors
        public IFCFaceBound(int index = -1) : base(index)
        {
            m_oBound = null;
        }
        public IFCFaceBound(IFCObjectReference objectReference):base(objectReference)
        {
            m_oBound = null;
        }
        #endregion
        #region Functions
        /// <summary>
        /// This method fills in all the class members based on the input STP file line
        /// </summary>
        /// <param name="entityTokens"> This parameter is the STP file line.
        /// </param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);

            // Defaults are a null bound and an orientation of true, used when attributes are
            // missing.
            m_oBound = null;
            m_bOrientation = true;
            if (entityTokens == null || entityTokens.Count == 0) { return; }

            int cnt = entityTokens.Count;
            IFCEntityToken entityToken = entityTokens[0];
            string buffer = entityToken.EntityTokenBuffer;
            int refIndex = IFCUtil.GetReferenceIndex(buffer);
            if (refIndex != -1)
            {
                // The bound starts as a placeholder loop reference that is resolved later.
                m_oBound = new IFCLoop(new IFCObjectReference(refIndex));
            }

            if (cnt < 2) { return; }

            entityToken = entityTokens[1];
            // The orientation is the second attribute; its text is turned into a bool by
            // EntityToken2Bool.
            m_bOrientation = IFCUtil.EntityToken2Bool(entityToken);
        }
        /// <summary>
        /// This method does not call base.ResolveReferences, so only Bound is resolved here.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }
            if (Bound == null || !Bound.IsReference()) { return; }

            int iRef = Bound.ObjectReference.ReferenceIndex;

            // A missing target keeps the placeholder, unlike IFCExtrudedAreaSolid, which sets it
            // to null.
            if (!objectDictionary.ContainsKey(iRef)) { return; }

            // A target that is not an IFCLoop makes Bound null.
            Bound = objectDictionary[iRef] as IFCLoop;
        }
        public static IFCBasicObject GenerateFaceBoundFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            // !!! In fact, this function should use "objectDictionary" param, but because of performance reasons, it is omitted in this function !!!
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2) { return null; }

            IFCEntityTokenList entityTokens = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityTokens == null)
            {
                return null;
            }


            IFCFaceBound prototypeObject = new IFCFaceBound(index);
            prototypeObject.GenerateMembersFromEntityTokens(entityTokens.Children);

            return prototypeObject;
        }
        #endregion
    }
}
