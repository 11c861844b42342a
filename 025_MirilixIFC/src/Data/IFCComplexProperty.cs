/*
 * Represents a property that groups other properties under a usage name. Parsing reads the third
 * attribute as the usage name and the fourth as a list of property references, storing each one as
 * a placeholder IFCProperty. ResolveReferences runs after every object is in the index dictionary.
 * It replaces each placeholder in place, so the list order matches the order in the file.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common.Value;
using System.Collections.Generic;

namespace Mirilix.IFC.Data
{
    public class IFCComplexProperty : IFCProperty
    {
        #region Members
        protected IFCIdentifier m_oUsageName;
        public IFCIdentifier UsageName { get { return m_oUsageName; } set { m_oUsageName = value; } }

        protected List<IFCProperty> m_oHasProperties = new List<IFCProperty>();
        public List<IFCProperty> HasProperties { get { return m_oHasProperties; } set { m_oHasProperties = value; } }
        #endregion

        public IFCComplexProperty(int index = -1) : base(index) { }
        public IFCComplexProperty(IFCObjectReference objectReference) : base(objectReference) { }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);

            if (objectDictionary == null)
                return;

            if (m_oHasProperties == null || m_oHasProperties.Count == 0)
                return;

            int iPropertyCount = m_oHasProperties.Count;
            for (int i = 0; i < iPropertyCount; i++)
            {
                IFCProperty oProperty = m_oHasProperties[i];
                // Null entries, from tokens that had no reference index, are skipped and stay
                // null.
                if (oProperty == null || !oProperty.IsReference())
                    continue;

                int iObjectIndex = oProperty.ObjectReference.ReferenceIndex;
                IFCProperty oTempProperty = null;
                // A missing index, or an object that is not a property, leaves null at this
                // position.
                if (objectDictionary.ContainsKey(iObjectIndex))
                    oTempProperty = objectDictionary[iObjectIndex] as IFCProperty;

                // Replacing by RemoveAt and then Insert at the same index keeps the count fixed,
                // so the loop bound taken before the loop stays valid.
                m_oHasProperties.RemoveAt(i);
                m_oHasProperties.Insert(i, oTempProperty);
            }
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);

            // A null list returns before the reset below, so the members keep whatever they held
            // before.
            if (entityTokens == null)
                return;

            m_oUsageName = null;
            m_oHasProperties = new List<IFCProperty>();

            int iEntityTokenCount = entityTokens.Count;
            if (iEntityTokenCount < 3)
                return; //Optional attributes

            IFCEntityToken oUsageNameToken = entityTokens[2];
            string strUsageName = oUsageNameToken.EntityTokenBuffer;
            // Read without a missing-value check, so the token text becomes the identifier
            // whatever it is.
            m_oUsageName = new IFCIdentifier(strUsageName);

            if(iEntityTokenCount < 4)
                return; //Optional attributes
            if (!(entityTokens[3] is IFCEntityTokenList oChildren) || oChildren.Children == null)
                return;

            foreach (IFCEntityToken oToken in oChildren.Children)
            {
                IFCProperty ifcProperty = null;
                strUsageName = oToken.EntityTokenBuffer;
                int iObjectIndex = IFCUtil.GetReferenceIndex(strUsageName);
                // A token that gives no reference index still adds null, which keeps positions
                // aligned with the list in the file.
                if (iObjectIndex != -1)
                    ifcProperty = new IFCProperty(new IFCObjectReference(iObjectIndex));

                m_oHasProperties.Add(ifcProperty);
            }
        }

        // My function that create an object from an Entity
        static public IFCBasicObject GenerateComplexPropertyFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
                return null;

            if (!(ifcEntity.EntityTokens[1] is IFCEntityTokenList oChildren) || oChildren.Children == null)
                return null;

            IFCComplexProperty oComplexProperty = new IFCComplexProperty(index);
            oComplexProperty.GenerateMembersFromEntityTokens(oChildren.Children);

            return oComplexProperty;
        }
    }
}
