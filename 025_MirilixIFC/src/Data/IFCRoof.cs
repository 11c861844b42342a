/*
 * Roof element that adds a shape type taken from attribute position 8. GenerateRoofFromEntity
 * checks the two-token entity layout and passes the child list to GenerateMembersFromEntityTokens.
 * That method lets the building-element base parse the earlier positions, then maps token 8
 * through String2IFCRoofTypeEnum. ResolveReferences only defers to the base, because the shape
 * type is an enum value and carries no reference.
 */
namespace Mirilix.IFC.Data
{
    public class IFCRoof : Mirilix.IFC.Data.IFCBuildingElement
    {
        protected IFCRoofTypeEnum m_eShapeType;
        public IFCRoofTypeEnum ShapeType {  get { return m_eShapeType; } set { m_eShapeType = value; } }
        public IFCRoof(int index = -1)
            : base(index)
        {
        }
        public IFCRoof(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }

        protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);

            // Default to NULL before any checks, so a short list, a null token or a missing marker
            // leaves NULL rather than a stale value.
            m_eShapeType = IFCRoofTypeEnum.NULL;

            // Position 8 exists only when there are at least nine tokens; for example, an
            // eight-token list returns here with NULL.
            if (entityTokens == null || entityTokens.Count < 9)
            {
                return;
            }

            IFCEntityToken entityToken = entityTokens[8];
            if (entityToken == null)
            {
                return;
            }
            string buffer = entityToken.EntityTokenBuffer;
            // A missing-identifier marker is kept as NULL instead of being passed to the
            // converter.
            if (Mirilix.IFC.Base.IFCUtil.IsMissingIdentifier(buffer))
            {
                return;
            }
            m_eShapeType = Mirilix.IFC.Data.IFCRoof.String2IFCRoofTypeEnum(buffer);

        }
        public override void ResolveReferences(System.Collections.Generic.Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);
        }

        /// <summary>
        /// Maps a dotted enumeration literal to the enum after trimming and upper-casing, so
        /// matching ignores case: " .flat_roof. " becomes ".FLAT_ROOF." and maps to FLAT_ROOF.
        /// Null, empty or unrecognised text gives NULL. NOTDEFINED comes only from its own explicit
        /// literal, which keeps "not given" separate from "given as not defined".
        /// </summary>
        public static Mirilix.IFC.Data.IFCRoofTypeEnum String2IFCRoofTypeEnum(string buffer)
        {
            IFCRoofTypeEnum type = IFCRoofTypeEnum.NULL;
            if (string.IsNullOrEmpty(buffer) == true)
            {
                return type;
            }
            buffer = buffer.Trim().ToUpperInvariant();
            switch (buffer)
            {
                case ".FLAT_ROOF.":
                    {
                        type = IFCRoofTypeEnum.FLAT_ROOF;
                        break;
                    }
                case ".SHED_ROOF.":
                    {
                        type = IFCRoofTypeEnum.SHED_ROOF;
                        break;
                    }
                case ".GABLE_ROOF.":
                    {
                        type = IFCRoofTypeEnum.GABLE_ROOF;
                        break;
                    }
                case ".HIP_ROOF.":
                    {
                        type = IFCRoofTypeEnum.HIP_ROOF;
                        break;
                    }
                case ".HIPPED_GABLE_ROOF.":
                    {
                        type = IFCRoofTypeEnum.HIPPED_GABLE_ROOF;
                        break;
                    }
                case ".GAMBREL_ROOF.":
                    {
                        type = IFCRoofTypeEnum.GAMBREL_ROOF;
                        break;
                    }
                case ".MANSARD_ROOF.":
                    {
                        type = IFCRoofTypeEnum.MANSARD_ROOF;
                        break;
                    }
                case ".BARREL_ROOF.":
                    {
                        type = IFCRoofTypeEnum.BARREL_ROOF;
                        break;
                    }
                case ".RAINBOW_ROOF.":
                    {
                        type = IFCRoofTypeEnum.RAINBOW_ROOF;
                        break;
                    }
                case ".BUTTERFLY_ROOF.":
                    {
                        type = IFCRoofTypeEnum.BUTTERFLY_ROOF;
                        break;
                    }
                case ".PAVILION_ROOF.":
                    {
                        type = IFCRoofTypeEnum.PAVILION_ROOF;
                        break;
                    }
                case ".DOME_ROOF.":
                    {
                        type = IFCRoofTypeEnum.DOME_ROOF;
                        break;
                    }
                case ".FREEFORM.":
                    {
                        type = IFCRoofTypeEnum.FREEFORM;
                        break;
                    }
                case ".NOTDEFINED.":
                    {
                        type = IFCRoofTypeEnum.NOTDEFINED;
                        break;
                    }
                // Any literal outside the list, including one without its surrounding dots such as
                // "FLAT_ROOF", falls through to NULL.
                default:
                    {
                        type = IFCRoofTypeEnum.NULL;
                        break;
                    }
            }

            return type;
        }

        public static Mirilix.IFC.Base.IFCBasicObject GenerateRoofFromEntity(IFCEntity ifcEntity, System.Collections.Generic.Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary, int index = -1)
        {
            // Only a two-token entity whose second token is a list of children can be parsed;
            // every other shape returns null.
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
            {
                return null;
            }
            IFCEntityTokenList entityParentToken = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityParentToken == null || entityParentToken.Children == null)
            {
                return null;
            }

            IFCRoof roof = new IFCRoof(index);
            roof.GenerateMembersFromEntityTokens(entityParentToken.Children);
            return roof;
        }

    }
}
