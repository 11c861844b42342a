/*
 * Builds a proxy building element whose only extra member is the composition type. The factory
 * checks for exactly two entity tokens with an attribute list, then fills members. The inherited
 * parse runs first, and the ninth attribute is then converted by the composition-enum parser
 * shared from IFCSpatialStructureElement.
 */
using Mirilix.IFC.Base;
using System;
using System.Collections.Generic;

namespace Mirilix.IFC.Data
{
    public class IFCBuildingElementProxy : IFCBuildingElement
    {
        #region Members
        /// <summary>
        /// NULL marks the composition type as absent until parsing finds a value for it.
        /// </summary>
        protected IFCElementCompositionEnum m_eCompositionType = IFCElementCompositionEnum.NULL;
        public IFCElementCompositionEnum CompositionType { get { return m_eCompositionType; } set { m_eCompositionType = value; } }
        #endregion

        public IFCBuildingElementProxy(int index = -1) : base(index) { }
        public IFCBuildingElementProxy(IFCObjectReference objectReference) : base(objectReference) { }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);

            // Reset before the length check so fewer than nine attributes, or a null ninth token,
            // leaves the type NULL rather than a stale value.
            m_eCompositionType = IFCElementCompositionEnum.NULL;
            if (entityTokens == null || entityTokens.Count < 9)
                return; //Optional attribute

            IFCEntityToken oCompositionTypeToken = entityTokens[8];
            if (oCompositionTypeToken == null)
                return; //Optional

            // IfcElementCompositionEnum parse
            m_eCompositionType = IFCSpatialStructureElement.String2IFCElementCompositionEnum(oCompositionTypeToken.EntityTokenBuffer);
        }


        // My function that create an object from an Entity
        static public IFCBasicObject GenerateBuildingElementProxyFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
                return null;

            if (!(ifcEntity.EntityTokens[1] is IFCEntityTokenList oChildren) || oChildren.Children == null)
                return null;

            IFCBuildingElementProxy oBuilingElementProxy = new IFCBuildingElementProxy(index);
            oBuilingElementProxy.GenerateMembersFromEntityTokens(oChildren.Children);

            return oBuilingElementProxy;
        }
    }
}
