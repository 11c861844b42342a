/*
 * Represents a closed shell that reuses the connected-face-set parsing and resolution unchanged.
 * The factory needs exactly two entity tokens with a list as the second. It hands that list's
 * children to the inherited member parse, which reads the face references.
 */
using Mirilix.IFC.Base;
using System.Collections.Generic;

namespace Mirilix.IFC.Data
{
    public class IFCClosedShell : IFCConnectedFaceSet
    {
        public IFCClosedShell(int index = -1) : base(index) { }
        public IFCClosedShell(IFCObjectReference objectReference) : base(objectReference) { }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);
        }

        static public IFCBasicObject GenerateClosedShellFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
                return null;

            // Unlike the face-set factory, this does not check the child list for null or empty
            // before passing it on.
            if (!(ifcEntity.EntityTokens[1] is IFCEntityTokenList oChildren))
                return null;

            IFCClosedShell oClosedShell = new IFCClosedShell(index);
            oClosedShell.GenerateMembersFromEntityTokens(oChildren.Children);

            return oClosedShell;
        }
    }
}
