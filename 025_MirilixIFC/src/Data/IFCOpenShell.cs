/*
 * Open shell type whose parsing and reference resolving are left entirely to IFCConnectedFaceSet.
 * Its factory only checks the shape of the entity and hands the attribute children over.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data
{
    /// <summary>
    /// An IFCOpenShell
    /// </summary>
    public class IFCOpenShell : IFCConnectedFaceSet
    {
        #region Interface

        public IFCOpenShell(int index = -1)
            : base(index)
        {
        }

        public IFCOpenShell(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);
        }

        /// <summary>
        /// Returns null, not IFCUnknownObject, when the entity does not have exactly two tokens or
        /// its second token is not an attribute list. Children is passed on without a null or count
        /// check, so the inherited parser receives whatever the list holds.
        /// </summary>
        public static IFCBasicObject GenerateOpenShellFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
                return null;

            IFCEntityTokenList entityTokenList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            IFCOpenShell openShell = new IFCOpenShell(index);

            // Let the generic object parse the entity tokens
            openShell.GenerateMembersFromEntityTokens(entityTokenList.Children);

            return openShell;
        }
        #endregion
    }
}
