/*
 * Holds context data read from attributes five to nine of an entity: three optional labels, a list
 * of representation contexts and a unit assignment. Each attribute has its own count check, so a
 * short list stops parsing early and leaves the remaining members at their reset values.
 * ResolveReferences is called after parsing with the index-to-object dictionary. It replaces only
 * the unit-assignment placeholder, so the representation contexts remain placeholders that hold
 * object references.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common.Unit;
using Mirilix.IFC.Data.Common.Value;
using System.Collections.Generic;

namespace Mirilix.IFC.Data
{
    public class IFCContext : IFCObjectDefinition
    {
        #region Members
        protected IFCLabel m_oObjectType;
        public IFCLabel ObjectType { get { return m_oObjectType; } set { m_oObjectType = value; } }

        protected IFCLabel m_oLongName;
        public IFCLabel LongName { get { return m_oLongName; } set { m_oLongName = value; } }

        protected IFCLabel m_oPhase;
        public IFCLabel Phase { get { return m_oPhase; } set { m_oPhase = value; } }

        protected List<IFCRepresentationContext> m_oRepresentationContexts = new List<IFCRepresentationContext>();
        public List<IFCRepresentationContext> RepresentationContexts { get { return m_oRepresentationContexts; } set { m_oRepresentationContexts = value; } }

        protected IFCUnitAssignment m_oUnitsInContext;
        public IFCUnitAssignment UnitsInContext { get { return m_oUnitsInContext; } set { m_oUnitsInContext = value; } }
        #endregion

        public IFCContext(int index = -1) : base(index) { }
        public IFCContext(IFCObjectReference objectReference) : base(objectReference) { }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);

            // Reset before the null check so a null or short list never leaves values from an
            // earlier parse.
            m_oObjectType = null;
            m_oLongName = null;
            m_oPhase = null;
            m_oRepresentationContexts = new List<IFCRepresentationContext>();
            m_oUnitsInContext = null;

            if (entityTokens == null)
                return;

            //Label - ObjectType - Optional
            int iEntityTokenCount = entityTokens.Count;

            if (iEntityTokenCount < 5)
                return; //Optional attributes

            IFCEntityToken oObjecTypeToken = entityTokens[4];
            string strObjectType = oObjecTypeToken.EntityTokenBuffer;
            // A missing-value token leaves the label null; any other text becomes the label
            // unchanged.
            if (!IFCUtil.IsMissingIdentifier(strObjectType))
            {
                m_oObjectType = new IFCLabel(strObjectType);
            }

            //Label - LongName - Optional
            if (iEntityTokenCount < 6)
                return; //Optional attributes

            IFCEntityToken oLongNameToken = entityTokens[5];
            string strLongName = oLongNameToken.EntityTokenBuffer;
            if (!IFCUtil.IsMissingIdentifier(strLongName))
            {
                m_oLongName = new IFCLabel(strLongName);
            }

            //Label - Phase - Optional
            if (iEntityTokenCount < 7)
                return; //Optional attributes

            IFCEntityToken oPhaseToken = entityTokens[6];
            string strPhase = oPhaseToken.EntityTokenBuffer;
            if (!IFCUtil.IsMissingIdentifier(strPhase))
            {
                m_oPhase = new IFCLabel(strPhase);
            }

            //Set - IfcRepresentationContext - Required - We begin to read
            if (iEntityTokenCount < 8)
                return; //Optional attributes

            // A token that is not a list is ignored, and tokens that give no reference index are
            // dropped, so the context list can be shorter than the list in the file.
            if (entityTokens[7] is IFCEntityTokenList oRepresentationContextList && oRepresentationContextList.Children != null)
            {
                foreach (IFCEntityToken oToken in oRepresentationContextList.Children)
                {
                    string strRepresentationContext = oToken.EntityTokenBuffer;
                    int iObjectIndex = IFCUtil.GetReferenceIndex(strRepresentationContext);
                    if (iObjectIndex != -1)
                        m_oRepresentationContexts.Add(new IFCRepresentationContext(new IFCObjectReference(iObjectIndex)));
                }
            }

            //Reference - UnitsInContext
            if (iEntityTokenCount < 9)
                return; //Optional attributes

            IFCEntityToken oUnitsInContextToken = entityTokens[8];
            string strUnitsInContext = oUnitsInContextToken.EntityTokenBuffer;
            // A placeholder is created only when the token is not a missing value and gives a
            // reference index other than -1.
            if (!IFCUtil.IsMissingIdentifier(strUnitsInContext))
            {
                int iObjectIndex = IFCUtil.GetReferenceIndex(strUnitsInContext);
                if (iObjectIndex != -1)
                    m_oUnitsInContext = new IFCUnitAssignment(new IFCObjectReference(iObjectIndex));
            }

        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);

            //UnitsInContext
            if (UnitsInContext == null || !UnitsInContext.IsReference())
                return;

            int iObjectIndex = UnitsInContext.ObjectReference.ReferenceIndex;
            // An index absent from the dictionary leaves the placeholder in place; an object that
            // is present but is not a unit assignment sets the member to null through the as cast.
            if (!objectDictionary.ContainsKey(iObjectIndex))
                return;

            UnitsInContext = objectDictionary[iObjectIndex] as IFCUnitAssignment;

        }
    }
}
