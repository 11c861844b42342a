using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data.Common.Unit
{
    /// <summary>
    /// This class represents the IFCUnit define data type.
    /// </summary>
    public class IFCUnit: IFCBasicObject
    { 
        /// <summary>
        /// An index of -1 means the object has no index of its own.
        /// </summary>
        public IFCUnit(int index = -1): base(index)
        {
        }

        /// <summary>
        /// Builds a placeholder that only stands for another entry until references are resolved.
        /// </summary>
        public IFCUnit(IFCObjectReference objectReference): base(objectReference)
        {
        }

        /// <summary>
        /// This method parses the entity token list and populates the internal members of this object accordingly.
        /// </summary>
        /// <param name="entityTokens"></param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            // Adds no members of its own; parsing is left to the base and to subclasses.
            base.GenerateMembersFromEntityTokens(entityTokens);
        }

        /// <summary>
        /// This function generates an IFCUnit object from an IFCEntity.
        /// </summary>
        /// <param name="ifcEntity"></param>
        /// <param name="objectDictionary"></param>
        /// <param name="index">the object index.</param>
        /// <returns></returns>
        public static IFCBasicObject GenerateUnitFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            // Same two-token shape check as the other generators: anything else yields null.
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
            {
                return null;
            }

            IFCEntityTokenList ifcTokenList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (ifcTokenList == null || ifcTokenList.Children == null)
            {
                return null;
            }

            IFCUnit oUnit = new IFCUnit(index);
            oUnit.GenerateMembersFromEntityTokens(ifcTokenList.Children);

            return oUnit;
        }

    }
}
