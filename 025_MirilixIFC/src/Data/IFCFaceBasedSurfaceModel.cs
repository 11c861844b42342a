using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data
{
    /// <summary>
    /// A face based surface model is a specification of one or more interconnected and orientated sets of faces.
    /// The same mechanism of interconnection and orientation as well as nonmanifold situations is used as for
    /// closed shells and oriented shells.
    /// </summary>
    public class IFCFaceBasedSurfaceModel : IFCGeometricRepresentationItem
    {
        /// <summary>
        /// Always 3, because the field is initialised to 3 and has no setter.
        /// </summary>
        public int Dim { get { return m_iDim; } }
        public List<IFCConnectedFaceSet> FbsmFaces { get { return m_oFbsmFaces; } set { m_oFbsmFaces = value; } }

        // dimensionCount - just in case: "shall be equal to 3" - in IFC documentation for IFCFaceBasedSurfaceModel.
        protected int m_iDim = 3;
        /// <summary>
        /// List of references to the connected face sets.
        /// </summary>
        protected List<IFCConnectedFaceSet> m_oFbsmFaces = new List<IFCConnectedFaceSet>();

        public IFCFaceBasedSurfaceModel(int index = -1) : base(index)
        {

        }
        public IFCFaceBasedSurfaceModel(IFCObjectReference objectReference) : base(objectReference)
        {

        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);

            if (objectDictionary == null || m_oFbsmFaces == null) { return; }
            int cnt = m_oFbsmFaces.Count;
            for (int i = 0; i < cnt; i++)
            {
                // Entries may be null, for tokens that were not references; they are skipped and
                // stay null.
                if (m_oFbsmFaces[i] == null || !m_oFbsmFaces[i].IsReference()) { continue; }

                int iRef = m_oFbsmFaces[i].ObjectReference.ReferenceIndex;
                IFCConnectedFaceSet replacement = null;

                // The -1 check mirrors the "no reference" value returned by
                // IFCUtil.GetReferenceIndex.
                if (iRef != -1 && objectDictionary.ContainsKey(iRef))
                {
                    replacement = objectDictionary[iRef] as IFCConnectedFaceSet;
                }
                // The resolved set replaces the placeholder at the same position; a missing or
                // wrongly typed target leaves null there.
                m_oFbsmFaces.RemoveAt(i);
                m_oFbsmFaces.Insert(i, replacement);
            }
        }

        /// <summary>
        /// This method fills in all the class members based on the input STP file line
        /// </summary>
        /// <param name="entityTokens"> This parameter is the STP file line.
        /// </param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);
            // The list is replaced on every parse, so repeated calls do not build up entries.
            m_oFbsmFaces = new List<IFCConnectedFaceSet>();

            if (entityTokens == null || entityTokens.Count == 0) { return; }
            
            // All face sets are taken from the first attribute, which must itself be a nested
            // list.
            IFCEntityTokenList entityTokenList = entityTokens[0] as IFCEntityTokenList;
            if (entityTokenList == null || entityTokenList.Children == null) { return; }

            foreach(IFCEntityToken e in entityTokenList.Children)
            {
                IFCConnectedFaceSet connectedFaceSet = null;
                string buffer = e.EntityTokenBuffer;
                int refIndex = IFCUtil.GetReferenceIndex(buffer);
                if (refIndex != -1)
                {
                    connectedFaceSet = new IFCConnectedFaceSet(new IFCObjectReference(refIndex));
                }

                // Null is added for a token that is not a reference, so positions match the source
                // list.
                m_oFbsmFaces.Add(connectedFaceSet);
            }
        }
        public static IFCBasicObject GenerateFaceBasedSurfaceModelFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            // !!! In fact, this function should use "objectDictionary" param, but because of performance reasons, it is omitted in this function !!!
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2) { return null; }
            IFCEntityTokenList entityToken = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            // An empty child list is rejected here, although the member parser could cope with it.
            if (entityToken == null || entityToken.Children == null || entityToken.Children.Count == 0) { return null; }

            IFCFaceBasedSurfaceModel pbsmObject = new IFCFaceBasedSurfaceModel(index);
            pbsmObject.GenerateMembersFromEntityTokens(entityToken.Children);

            return pbsmObject;
        }
    }
}
