/*
 * Describes a solid by a profile and a 3D placement. GenerateMembersFromEntityTokens first stores
 * both as reference placeholders, taken from tokens 0 and 1. ResolveReferences is called after the
 * object dictionary is complete and swaps each placeholder for the object at its index.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data
{
    public class IFCSweptAreaSolid : IFCSolidModel
    {
        #region parameter

        protected Common.IFCProfileDef m_oSweptArea;
        public Common.IFCProfileDef SweptArea
        {
            get { return m_oSweptArea; }
            set { m_oSweptArea = value; }
        }

        protected IFCAxis2Placement3D m_oPosition;
        public IFCAxis2Placement3D Position
        {
            get { return m_oPosition; }
            set { m_oPosition = value; }
        }

        #endregion

        public IFCSweptAreaSolid(int index = -1) : base(index)
        {
        }

        public IFCSweptAreaSolid(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // The base's references are resolved before the profile and the placement.
            base.ResolveReferences(objectDictionary);
            if (objectDictionary == null)
            {
                return;
            }

            int objectIndex = 0;

            if (SweptArea != null && SweptArea.IsReference())
            {
                objectIndex = SweptArea.ObjectReference.ReferenceIndex;
                Common.IFCProfileDef profileDef = null;
                // An index absent from the dictionary, or an entry of another type, leaves
                // SweptArea null rather than keeping the placeholder.
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    profileDef = objectDictionary[objectIndex] as Common.IFCProfileDef;
                }
                SweptArea = profileDef;
            }

            // Position is resolved on its own, so a failed SweptArea lookup does not stop it.
            if (Position != null && Position.IsReference())
            {
                objectIndex = Position.ObjectReference.ReferenceIndex;
                IFCAxis2Placement3D oPosition = null;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    oPosition = objectDictionary[objectIndex] as IFCAxis2Placement3D;
                }
                Position = oPosition;
            }
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);

            // Both fields are cleared first, so any early return leaves them null.
            this.m_oSweptArea = null;
            this.m_oPosition = null;

            if (entityTokens == null || entityTokens.Count == 0)
            {
                return;
            }

            int count = entityTokens.Count;

            IFCEntityToken entityToken = entityTokens[0];
            // A buffer with no reference gives -1 and leaves SweptArea null.
            string buffer = entityToken.EntityTokenBuffer;
            int objectIndex = IFCUtil.GetReferenceIndex(buffer);
            if (objectIndex != -1)
            {
                this.m_oSweptArea = new Common.IFCProfileDef(new IFCObjectReference(objectIndex));
            }

            // A single token fills only the profile, and Position stays null.
            if (count < 2)
            {
                return;
            }

            entityToken = entityTokens[1];

            buffer = entityToken.EntityTokenBuffer;
            // Tokens past index 1 are not read here.
            objectIndex = IFCUtil.GetReferenceIndex(buffer);
            if (objectIndex != -1)
            {
                this.m_oPosition = new IFCAxis2Placement3D(new IFCObjectReference(objectIndex));
            }
        }
    }
}
