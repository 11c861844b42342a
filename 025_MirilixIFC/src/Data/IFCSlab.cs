/*
 * Slab element with a predefined type taken from attribute position 8. GenerateSlabFromEntity
 * checks the two-token entity layout and passes the child list to GenerateMembersFromEntityTokens.
 * That method lets the building-element base parse first, then converts token 8 with
 * String2IFCSlabTypeEnum. ResolveReferences only defers to the base.
 */
namespace Mirilix.IFC.Data
{
    public class IFCSlab : IFCBuildingElement
    {
        protected IFCSlabTypeEnum m_ePredefinedType;
        public IFCSlabTypeEnum PredefinedType {  get { return m_ePredefinedType; } set { m_ePredefinedType = value; } }

        public IFCSlab(int index = -1)
            : base(index)
        {
        }
        public IFCSlab(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }
        public override void ResolveReferences(System.Collections.Generic.Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);
        }
        protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);
            // Start from NULL so any early return below leaves NULL instead of a value from an
            // earlier parse.
            m_ePredefinedType = Mirilix.IFC.Data.IFCSlabTypeEnum.NULL;
            if (entityTokens == null || entityTokens.Count < 9)
            {
                return;
            }
            IFCEntityToken entityToken = null;
            string buffer;
            entityToken = entityTokens[8];
            if (entityToken == null)
            {
                return;
            }
            // Unlike IFCRoof, there is no missing-identifier check here; the buffer goes straight
            // to the converter, and any text that matches no literal becomes NULL.
            buffer = entityToken.EntityTokenBuffer;
            m_ePredefinedType = IFCSlab.String2IFCSlabTypeEnum(buffer);
        }

        /// <summary>
        /// Trims and upper-cases before matching, so " .floor. " becomes ".FLOOR." and maps to
        /// FLOOR. USERDEFINED and NOTDEFINED come only from their own literals, while null, empty
        /// or other text gives NULL.
        /// </summary>
        public static Mirilix.IFC.Data.IFCSlabTypeEnum String2IFCSlabTypeEnum(string buffer)
        {
            IFCSlabTypeEnum type = IFCSlabTypeEnum.NULL;
            if (string.IsNullOrEmpty(buffer) == true)
            {
                return type;
            }
            buffer = buffer.Trim().ToUpperInvariant();
            switch (buffer)
            {
                case ".FLOOR.":
                    {
                        type = IFCSlabTypeEnum.FLOOR;
                        break;
                    }
                case ".ROOF.":
                    {
                        type = IFCSlabTypeEnum.ROOF;
                        break;
                    }
                case ".LANDING.":
                    {
                        type = IFCSlabTypeEnum.LANDING;
                        break;
                    }
                case ".BASESLAB.":
                    {
                        type = IFCSlabTypeEnum.BASESLAB;
                        break;
                    }
                case ".USERDEFINED.":
                    {
                        type = IFCSlabTypeEnum.USERDEFINED;
                        break;
                    }
                case ".NOTDEFINED.":
                    {
                        type = IFCSlabTypeEnum.NOTDEFINED;
                        break;
                    }
                default:
                    {
                        type = IFCSlabTypeEnum.NULL;
                        break;
                    }
            }

            return type;

        }

        public static Mirilix.IFC.Base.IFCBasicObject GenerateSlabFromEntity(IFCEntity ifcEntity, System.Collections.Generic.Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary, int index = -1)
        {
            // Requires exactly two entity tokens, with a list of children as the second; otherwise
            // no slab is created.
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
            {
                return null;
            }
            IFCEntityTokenList entityParentToken = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityParentToken == null || entityParentToken.Children == null)
            {
                return null;
            }

            IFCSlab slab = new IFCSlab(index);
            slab.GenerateMembersFromEntityTokens(entityParentToken.Children);
            return slab;
        }
    }
}
