/*
 * Holds a set of faces that the file gives as a list of references. Parsing reads the first
 * attribute as that list and adds a placeholder face for each token that yields a reference index.
 * ResolveReferences later swaps each placeholder for the dictionary's face object at the same
 * position.
 */
using Mirilix.IFC.Base;
using System.Collections.Generic;

namespace Mirilix.IFC.Data
{
    public class IFCConnectedFaceSet : IFCTopologicalRepresentationItem
    {
        protected List<IFCFace> m_oCfsFaces = new List<IFCFace>();
        public List<IFCFace> CfsFaces { get { return m_oCfsFaces; } set { m_oCfsFaces = value; } }

        public IFCConnectedFaceSet(int index = -1) : base(index) { }
        public IFCConnectedFaceSet(IFCObjectReference objectReference) : base(objectReference) { }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);

            // Recreated before any check so a short or malformed list leaves an empty set rather
            // than faces from an earlier parse.
            m_oCfsFaces = new List<IFCFace>();

            if (entityTokens == null || entityTokens.Count == 0)
                return; //Optional attributes

            IFCEntityTokenList oFaceTokenList = entityTokens[0] as IFCEntityTokenList;
            if (oFaceTokenList == null)
                return; //Optional

            int iFaceIndex = -1;
            foreach (IFCEntityToken oToken in oFaceTokenList.Children)
            {
                string strFaceIndex = oToken.EntityTokenBuffer;
                iFaceIndex = IFCUtil.GetReferenceIndex(strFaceIndex);
                // Tokens for which GetReferenceIndex returns -1 are dropped instead of being
                // stored as null, so the set can be shorter than the list in the file.
                if (iFaceIndex != -1)
                    CfsFaces.Add(new IFCFace(new IFCObjectReference(iFaceIndex)));
            }
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);

            if (objectDictionary == null)
                return;

            if (CfsFaces == null)
                return;

            //CfsFaces
            int iCount = CfsFaces.Count;
            for (int i = 0; i < iCount; i++)
            {
                if (CfsFaces[i].IsReference())
                {
                    int iOjectIndex = CfsFaces[i].ObjectReference.ReferenceIndex;
                    IFCFace ifcTemp = null;
                    // A missing index or a non-face object puts null in that slot; removing and
                    // inserting at i keeps the list length equal to iCount.
                    if (objectDictionary.ContainsKey(iOjectIndex))
                        ifcTemp = objectDictionary[iOjectIndex] as IFCFace;

                    m_oCfsFaces.RemoveAt(i);
                    m_oCfsFaces.Insert(i, ifcTemp);
                }
            }
        }


        // My function that create an object from an Entity
        static public IFCBasicObject GenerateConnectedFaceSetFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
                return null;

            // An empty attribute list is also rejected here, and null is returned.
            if (!(ifcEntity.EntityTokens[1] is IFCEntityTokenList oChildren) || oChildren.Children == null || oChildren.Children.Count == 0)
                return null;

            IFCConnectedFaceSet oConnectedFaceSet = new IFCConnectedFaceSet(index);
            oConnectedFaceSet.GenerateMembersFromEntityTokens(oChildren.Children);

            return oConnectedFaceSet;
        }
    }
}
