/*
 * Adds a stair shape type to a building element. GenerateStairFromEntity requires exactly two
 * entity tokens, the second of them a list. GenerateMembersFromEntityTokens then lets the base
 * read its fields before taking the shape type from the ninth token. String2IFCStairTypeEnum maps
 * the enumeration text, written between dots, to the enum, and any text it does not recognize
 * becomes NULL.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data
{
    public class IFCStair : IFCBuildingElement
    {
        protected IFCStairTypeEnum m_eShapeType;
        public IFCStairTypeEnum ShapeType
        {
            get { return m_eShapeType; }
            set { m_eShapeType = value; }
        }

        public IFCStair(int index = -1) : base(index)
        {
        }

        public IFCStair(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            // Base fields are filled first, and this class reads only position 8.
            base.GenerateMembersFromEntityTokens(entityTokens);

            // NULL is set up front so that every early return below leaves the shape type unset
            // rather than keeping an earlier value.
            this.m_eShapeType = IFCStairTypeEnum.NULL;
            // Nine tokens are needed to reach index 8, so with eight or fewer the type stays NULL.
            if (entityTokens == null || entityTokens.Count < 9) return;

            IFCEntityToken entityToken = null;
            entityToken = entityTokens[8];
            if (entityToken == null)
            {
                return;
            }

            string buffer = entityToken.EntityTokenBuffer;
            // A token marked as missing keeps NULL, which is distinct from an explicit NOTDEFINED.
            if (IFCUtil.IsMissingIdentifier(buffer))
            {
                return;
            }

            this.m_eShapeType = String2IFCStairTypeEnum(buffer);
        }

        /// <summary>
        /// Null or empty input returns NULL without being trimmed.
        /// </summary>
        public static IFCStairTypeEnum String2IFCStairTypeEnum(string buffer)
        {
            IFCStairTypeEnum eRes = IFCStairTypeEnum.NULL;
            if (string.IsNullOrEmpty(buffer))
            {
                return eRes;
            }

            // Trimming and upper-casing let matching ignore case and surrounding spaces, so "
            // .spiral_stair. " becomes ".SPIRAL_STAIR." and maps to SPIRAL_STAIR. The dots must be
            // present, so "SPIRAL_STAIR" without them falls through to NULL.
            buffer = buffer.Trim().ToUpperInvariant();
            switch (buffer)
            {
                case ".STRAIGHT_RUN_STAIR.":
                    eRes = IFCStairTypeEnum.STRAIGHT_RUN_STAIR;
                    break;
                case ".TWO_STRAIGHT_RUN_STAIR.":
                    eRes = IFCStairTypeEnum.TWO_STRAIGHT_RUN_STAIR;
                    break;
                case ".QUARTER_WINDING_STAIR.":
                    eRes = IFCStairTypeEnum.QUARTER_WINDING_STAIR;
                    break;
                case ".QUARTER_TURN_STAIR.":
                    eRes = IFCStairTypeEnum.QUARTER_TURN_STAIR;
                    break;
                case ".HALF_WINDING_STAIR.":
                    eRes = IFCStairTypeEnum.HALF_WINDING_STAIR;
                    break;
                case ".HALF_TURN_STAIR.":
                    eRes = IFCStairTypeEnum.HALF_TURN_STAIR;
                    break;
                case ".TWO_QUARTER_WINDING_STAIR.":
                    eRes = IFCStairTypeEnum.TWO_QUARTER_WINDING_STAIR;
                    break;
                case ".TWO_QUARTER_TURN_STAIR.":
                    eRes = IFCStairTypeEnum.TWO_QUARTER_TURN_STAIR;
                    break;
                case ".THREE_QUARTER_WINDING_STAIR.":
                    eRes = IFCStairTypeEnum.THREE_QUARTER_WINDING_STAIR;
                    break;
                case ".THREE_QUARTER_TURN_STAIR.":
                    eRes = IFCStairTypeEnum.THREE_QUARTER_TURN_STAIR;
                    break;
                case ".SPIRAL_STAIR.":
                    eRes = IFCStairTypeEnum.SPIRAL_STAIR;
                    break;
                case ".DOUBLE_RETURN_STAIR.":
                    eRes = IFCStairTypeEnum.DOUBLE_RETURN_STAIR;
                    break;
                case ".CURVED_RUN_STAIR.":
                    eRes = IFCStairTypeEnum.CURVED_RUN_STAIR;
                    break;
                case ".TWO_CURVED_RUN_STAIR.":
                    eRes = IFCStairTypeEnum.TWO_CURVED_RUN_STAIR;
                    break;
                // USERDEFINED and NOTDEFINED are explicit values in the text. NULL, by contrast,
                // means the text matched nothing.
                case ".USERDEFINED.":
                    eRes = IFCStairTypeEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    eRes = IFCStairTypeEnum.NOTDEFINED;
                    break;
                default:
                    eRes = IFCStairTypeEnum.NULL;
                    break;
            }

            return eRes;
        }

        public static IFCBasicObject GenerateStairFromEntity(IFCEntity ifcEntity
            , Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            // Returns null, not an IFCUnknownObject, when the entity's shape does not match.
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
            {
                return null;
            }

            IFCEntityTokenList entityTokenList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityTokenList == null || entityTokenList.Children == null)
            {
                return null;
            }

            IFCStair oRes = new IFCStair(index);
            // The list's children carry the stair's attributes in order, with the shape type at
            // index 8.
            oRes.GenerateMembersFromEntityTokens(entityTokenList.Children);
            return oRes;
        }
    }
}
