/*
 * Builds a storey object that carries one elevation value, parsed directly as a number and not as
 * a reference. Its factory is more lenient than most: it accepts two or more entity tokens. When
 * the shape doesn't fit, it returns an IFCUnknownObject for the given index instead of null.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common.Value;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Mirilix.IFC.Data
{
    public class IFCBuildingStorey : IFCSpatialStructureElement
    {
        #region Members
        protected IFCLengthMeasure m_oElevation;
        public IFCLengthMeasure Elevation { get { return m_oElevation; } set { m_oElevation = value; } }
        #endregion

        public IFCBuildingStorey(int index = -1) : base(index) { }
        public IFCBuildingStorey(IFCObjectReference objectReference) : base(objectReference) { }

        static public IFCBasicObject GenerateBuildingStoreyFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count < 2)
                return new IFCUnknownObject(index);

            if (!(ifcEntity.EntityTokens[1] is IFCEntityTokenList oChildren) || oChildren.Children == null)
                return new IFCUnknownObject(index);

            IFCBuildingStorey oBuildingStorey = new IFCBuildingStorey(index);
            oBuildingStorey.GenerateMembersFromEntityTokens(oChildren.Children);

            return oBuildingStorey;
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);

            // Fewer than ten attributes, or a missing-value tenth token, leaves Elevation null.
            if (entityTokens == null || entityTokens.Count < 10)
            {
                m_oElevation = null;
                return; //Optional attributes
            }

            IFCEntityToken oElevationToken = entityTokens[9];
            string strElevation = oElevationToken.EntityTokenBuffer;
            if (IFCUtil.IsMissingIdentifier(strElevation))
            {
                m_oElevation = null;
                return; //Optional
            }

            float fTemp = 0f;
            // The TryParse result is ignored, so text that can't be parsed yields 0. With the
            // invariant culture and thousands separators allowed, '1,250.5' becomes 1250.5 and a
            // trailing-dot literal such as '3000.' becomes 3000.
            float.TryParse(strElevation, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out fTemp);

            m_oElevation = new IFCLengthMeasure(fTemp);
        }
    }
}
