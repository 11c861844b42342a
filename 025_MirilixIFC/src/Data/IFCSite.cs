/*
 * Site element with fields for reference latitude, longitude, elevation, land title number and
 * postal address. GenerateSiteFromEntity checks for a two-token entity whose second token is a
 * list, then parses the list's children. GenerateMembersFromEntityTokens lets the
 * spatial-structure base read its positions and then sets all five site fields to null. No token
 * is read for these fields, so after parsing they hold values only when assigned through their
 * properties.
 */
namespace Mirilix.IFC.Data
{
    public class IFCSite : Mirilix.IFC.Data.IFCSpatialStructureElement
    {
        protected Mirilix.IFC.Data.Common.Value.IFCCompoundPlaneAngleMeasure m_oRefLatitude;
        public Mirilix.IFC.Data.Common.Value.IFCCompoundPlaneAngleMeasure RefLatitude { get { return m_oRefLatitude; } set { m_oRefLatitude = value; } }

        protected Mirilix.IFC.Data.Common.Value.IFCCompoundPlaneAngleMeasure m_oRefLongitude;
        public Mirilix.IFC.Data.Common.Value.IFCCompoundPlaneAngleMeasure RefLongitude { get { return m_oRefLongitude; } set { m_oRefLongitude = value; } }

        protected Mirilix.IFC.Data.Common.Value.IFCLengthMeasure m_oRefElevation;
        public Mirilix.IFC.Data.Common.Value.IFCLengthMeasure RefElevation { get { return m_oRefElevation; } set { m_oRefElevation = value; } }

        protected Mirilix.IFC.Data.Common.Value.IFCLabel m_oLandTitleNumber;

        public Mirilix.IFC.Data.Common.Value.IFCLabel LandTitleNumber { get { return m_oLandTitleNumber; } set { m_oLandTitleNumber = value; } }

        protected Mirilix.IFC.Data.IFCPostalAddress m_oPostalAddress;
        public Mirilix.IFC.Data.IFCPostalAddress PostalAddress { get { return m_oPostalAddress; } set { m_oPostalAddress = value; } }

        public IFCSite(int index = -1)
            : base(index)
        {
        }
        public IFCSite(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }

        /// <summary>
        /// Generate members in this IFCBasicObject from IFC Entity Tokens
        /// </summary>
        /// <param name="entityTokens">IFC Entity Tokens</param>
        protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);

            // These resets run after the base parse, so they never affect the long name or
            // composition type that the base sets.
            m_oRefLatitude = null;
            m_oRefLongitude = null;
            m_oRefElevation = null;
            m_oLandTitleNumber = null;
            m_oPostalAddress = null;

        }
        public static Mirilix.IFC.Base.IFCBasicObject GenerateSiteFromEntity(IFCEntity ifcEntity, System.Collections.Generic.Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary, int index = -1)
        {
            // Any entity that does not have exactly two tokens, with a list of children as the
            // second, produces null.
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
            {
                return null;
            }
            IFCEntityTokenList entityParentToken = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityParentToken == null || entityParentToken.Children == null)
            {
                return null;
            }

            Mirilix.IFC.Data.IFCSite site = new IFCSite(index);
            site.GenerateMembersFromEntityTokens(entityParentToken.Children);
            return site;
        }

    }
}
