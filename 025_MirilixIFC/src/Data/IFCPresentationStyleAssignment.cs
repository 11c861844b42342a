/*
 * Groups presentation styles that are assigned together. The factory checks that the entity has an
 * attribute list and passes its children to GenerateMembersFromEntityTokens. That method reads the
 * first child as a list of style references and stores each one as a reference-only
 * IFCPresentationStyleSelect. The ResolveReferences override of this class adds no resolving for
 * those entries.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data
{
    public class IFCPresentationStyleAssignment : IFCBasicObject
    {
        #region Members

        /// <summary>
        /// The order follows the order of the references in the style list of the entity.
        /// </summary>
        protected List<IFCPresentationStyleSelect> m_oStyles = new List<IFCPresentationStyleSelect>();

        #endregion

        #region Properties

        public List<IFCPresentationStyleSelect> Styles
        {
            get { return m_oStyles; }
            set { m_oStyles = value; }
        }
        #endregion

        #region Interface

        public IFCPresentationStyleAssignment(int index = -1)
            : base(index)
        {
        }

        public IFCPresentationStyleAssignment(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);

            // Replaced on every parse, so a second call does not keep the styles from the first.
            // An empty, null or non-list first attribute leaves the list empty.
            m_oStyles = new List<IFCPresentationStyleSelect>();
            if (entityTokens == null)
                return;

            int nTokens = entityTokens.Count;
            if (nTokens < 1)
                return;

            int referenceIndex = -1;

            IFCEntityTokenList entityTokenList = entityTokens[0] as IFCEntityTokenList;
            if (entityTokenList == null || entityTokenList.Children == null)
                return;

            foreach (IFCEntityToken innerEntityToken in entityTokenList.Children)
            {
                // Null children and buffers whose reference index is -1 are skipped. For three
                // children where one buffer yields -1, the list holds the other two in their
                // original order.
                if (innerEntityToken != null)
                {
                    // Get the current token
                    string strEntityTokenBuffer = innerEntityToken.EntityTokenBuffer;
                    // Set the member variable
                    referenceIndex = IFCUtil.GetReferenceIndex(strEntityTokenBuffer);
                    if (referenceIndex != -1)
                    {
                        IFCPresentationStyleSelect pss = new IFCPresentationStyleSelect(new IFCObjectReference(referenceIndex));
                        m_oStyles.Add(pss);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null rather than IFCUnknownObject when the entity does not have exactly two
        /// tokens or the second token is not an attribute list.
        /// </summary>
        public static IFCBasicObject GeneratePresentationStyleAssignmentFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
                return null;

            IFCEntityTokenList entityTokenList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            IFCPresentationStyleAssignment presentationStyleAssignment = new IFCPresentationStyleAssignment(index);

            // Let the generic object parse the entity tokens
            presentationStyleAssignment.GenerateMembersFromEntityTokens(entityTokenList.Children);

            return presentationStyleAssignment;
        }
        #endregion
    }
}
