/*
 * Adds a predefined wall type to a building element. GenerateWallFromEntity accepts only an entity
 * with exactly two tokens, the second of them a list. It passes that list's children to
 * GenerateMembersFromEntityTokens, which lets the base fill its fields and then reads the type
 * from the ninth token. String2IFCWallTypeEnum turns the dotted enumeration text into the enum,
 * using NULL when nothing matches.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common;

namespace Mirilix.IFC.Data
{
    public class IFCWall : IFCBuildingElement
    {
        protected IFCWallTypeEnum m_ePredefinedType;
        public IFCWallTypeEnum PredefinedType
        {
            get { return m_ePredefinedType; }
            set { m_ePredefinedType = value; }
        }

        public IFCWall(int index = -1) : base(index) 
        { 
        }

        public IFCWall(IFCObjectReference objectReference) : base(objectReference) 
        { 
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // Only the base references are resolved, because the wall type is a plain enum with
            // nothing to look up.
            base.ResolveReferences(objectDictionary);
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);

            // NULL is set first so that each early return below leaves the type unset rather than
            // stale.
            m_ePredefinedType = IFCWallTypeEnum.NULL;
            if (entityTokens == null)
            {
                return;
            }

            int count = entityTokens.Count;
            // Nine tokens are needed to reach index 8.
            if (count < 9)
            {
                return;
            }
            IFCEntityToken entityToken = entityTokens[8];
            if (entityToken == null)
            {
                return;
            }

            string buffer = entityToken.EntityTokenBuffer;
            // A missing-value marker keeps NULL rather than mapping to NOTDEFINED.
            if (IFCUtil.IsMissingIdentifier(buffer))
            {
                return;
            }

            m_ePredefinedType = String2IFCWallTypeEnum(buffer);
        }

        public static IFCWallTypeEnum String2IFCWallTypeEnum(string buffer)
        {
            IFCWallTypeEnum eRes = IFCWallTypeEnum.NULL;
            if (string.IsNullOrEmpty(buffer))
            {
                return eRes;
            }

            // Matching ignores case and outer spaces but needs the dots, so ".shear." maps to
            // SHEAR while "SHEAR" gives NULL.
            buffer = buffer.Trim().ToUpperInvariant();
            switch (buffer)
            {
                case ".STANDARD.":
                    eRes = IFCWallTypeEnum.STANDARD;
                    break;
                case ".POLYGONAL.":
                    eRes = IFCWallTypeEnum.POLYGONAL;
                    break;
                case ".SHEAR.":
                    eRes = IFCWallTypeEnum.SHEAR;
                    break;
                case ".ELEMENTEDWALL.":
                    eRes = IFCWallTypeEnum.ELEMENTEDWALL;
                    break;
                case ".PLUMBINGWALL.":
                    eRes = IFCWallTypeEnum.PLUMBINGWALL;
                    break;
                case ".USERDEFINED.":
                    eRes = IFCWallTypeEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    eRes = IFCWallTypeEnum.NOTDEFINED;
                    break;
                // Any other text, including wall kinds not listed above, yields NULL.
                default:
                    eRes = IFCWallTypeEnum.NULL;
                    break;
            }

            return eRes;
        }

        public static IFCBasicObject GenerateWallFromEntity(IFCEntity ifcEntity
            , Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            // Returns null, not an IFCUnknownObject, when the entity does not fit.
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
            {
                return null;
            }

            IFCEntityTokenList entityTokenList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityTokenList == null || entityTokenList.Children == null)
            {
                return null;
            }

            // IFCWallStandardCase reuses this parsing through its own factory.
            IFCWall oRes = new IFCWall(index);
            oRes.GenerateMembersFromEntityTokens(entityTokenList.Children);
            return oRes;
        }
    }
}
