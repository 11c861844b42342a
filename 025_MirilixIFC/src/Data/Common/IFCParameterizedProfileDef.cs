/*
 * Extends the profile definition with a 2D placement. The placement is parsed from the third
 * attribute token as a reference and later swapped for the parsed placement object. Parsing and
 * resolution each run the base profile steps first, so the profile type and name are handled
 * before the position.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data.Common
{
    public class IFCParameterizedProfileDef : IFCProfileDef
    {
        #region Type Attributes

        protected IFCAxis2Placement2D m_oPosition;

        #endregion

        #region Getter / Setter

        public IFCAxis2Placement2D Position
        {
            get { return m_oPosition; }
            set { m_oPosition = value; }
        }

        #endregion

        #region Constructors

        public IFCParameterizedProfileDef(int index = (-1))
            : base(index)
        {
        }

        public IFCParameterizedProfileDef(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion


        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);
            if (objectDictionary == null)
            {
                return;
            }
            // Only a placeholder that carries a reference index is looked up; a placement that is
            // already resolved is left as it is.
            if (Position == null || !Position.IsReference())
            {
                return;
            }
            int iIndex = Position.ObjectReference.ReferenceIndex;
            IFCAxis2Placement2D oAxis2Placement2D = null;
            // An index missing from the dictionary, or an entry of another type, sets Position to
            // null rather than keeping the placeholder.
            if (objectDictionary.ContainsKey(iIndex))
            {
                oAxis2Placement2D = objectDictionary[iIndex] as IFCAxis2Placement2D;
            }
            Position = oAxis2Placement2D;
        }


        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);
            // Cleared before the size check, so a short token list leaves no stale placement from
            // an earlier call.
            m_oPosition = null;
            // Position is the third token, so the list needs at least three entries; for example,
            // in (.AREA.,$,#6) index 2 holds #6.
            if (entityTokens == null || entityTokens.Count < (2 + 1))
            {
                return;
            }
            //  Get the IfcAxis2Placement2D from token #2.  
            int iCounter = 2;
            string sBuffer;
            IFCEntityToken oEntityToken = entityTokens[iCounter];
            sBuffer = oEntityToken.EntityTokenBuffer;

            //	IfcAxis2Placement2D is stored as a reference, so we need to get the reference index
            int iReferenceIndex = IFCUtil.GetReferenceIndex(sBuffer);
            if (iReferenceIndex != -1)
            {
                m_oPosition = new IFCAxis2Placement2D(new IFCObjectReference(iReferenceIndex));
            }            
        }
    }
}
