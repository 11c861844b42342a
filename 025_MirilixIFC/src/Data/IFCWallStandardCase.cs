/*
 * Specializes the wall without adding fields. Its factory repeats the wall factory's checks and
 * fills an IFCWallStandardCase through the inherited GenerateMembersFromEntityTokens, so it also
 * gets the predefined type.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data
{
    public class IFCWallStandardCase : IFCWall
    {
        public const string IFC_WALLSTANDARDCASE = "IFCWALLSTANDARDCASE";

        public IFCWallStandardCase(int index = -1) : base(index) 
        { 
        }

        public static IFCBasicObject GenerateWallStandardCaseFromEntity(IFCEntity ifcEntity
            , Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            // Returns null when the entity's shape is wrong, the same as the wall factory.
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
            {
                return null;
            }

            IFCEntityTokenList entityTokenList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityTokenList == null || entityTokenList.Children == null)
            {
                return null;
            }

            IFCWallStandardCase oRes = new IFCWallStandardCase(index);
            oRes.GenerateMembersFromEntityTokens(entityTokenList.Children);
            return oRes;
        }
    }
}
