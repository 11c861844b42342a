/*
 * Builds a beam object from a parsed entity. The static factory checks for exactly two entity
 * tokens whose second is an attribute list, creates the beam with the given index and fills its
 * members from that list. Member filling runs the inherited parse first, then reads the ninth
 * attribute as the predefined type through String2IFCBeamTypeEnum. ResolveReferences adds nothing
 * beyond the base resolution, because the predefined type is a plain enum value and holds no
 * reference.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common.Value;
using System;
using System.Collections.Generic;

namespace Mirilix.IFC.Data
{
    public class IFCBeam : IFCBuildingElement
    {
        protected IFCBeamTypeEnum m_ePredefinedType;
        public IFCBeamTypeEnum PredefinedType { get { return m_ePredefinedType; } set { m_ePredefinedType = value; } }

        public IFCBeam(int index = -1) : base(index) { }
        public IFCBeam(IFCObjectReference objectReference) : base(objectReference) { }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);

            // Reset first so a reused object never keeps an old type; fewer than nine attributes,
            // or a null ninth token, leaves it NULL.
            m_ePredefinedType = IFCBeamTypeEnum.NULL;
            if (entityTokens == null || entityTokens.Count < 9)
                return; //Optional attribute

            IFCEntityToken oPredefinedTypeToken = entityTokens[8];
            if (oPredefinedTypeToken == null)
                return; //Optional

            // IfcBeamTypeEnum parse
            m_ePredefinedType = String2IFCBeamTypeEnum(oPredefinedTypeToken.EntityTokenBuffer);
        }

        /// <summary>
        /// Maps a dotted enumeration literal to the enum after trimming and upper-casing, so '
        /// .joist. ' gives JOIST; null, empty or any unlisted text gives NULL instead of throwing.
        /// </summary>
        static public IFCBeamTypeEnum String2IFCBeamTypeEnum(string buffer)
        {
            IFCBeamTypeEnum ePredefinedType = IFCBeamTypeEnum.NULL;

            if (string.IsNullOrEmpty(buffer))
                return ePredefinedType;

            buffer = buffer.Trim().ToUpperInvariant();

            switch (buffer)
            {
                case ".BEAM.": ePredefinedType = IFCBeamTypeEnum.BEAM; break;
                case ".JOIST.": ePredefinedType = IFCBeamTypeEnum.JOIST; break;
                case ".LINTEL.": ePredefinedType = IFCBeamTypeEnum.LINTEL; break;
                case ".T_BEAM.": ePredefinedType = IFCBeamTypeEnum.T_BEAM; break;
                case ".USERDEFINED.": ePredefinedType = IFCBeamTypeEnum.USERDEFINED; break;
                case ".NOTDEFINED.": ePredefinedType = IFCBeamTypeEnum.NOTDEFINED; break;
                default: ePredefinedType = IFCBeamTypeEnum.NULL; break;
            }

            return ePredefinedType;
        }

        // My function that create an object from an Entity
        static public IFCBasicObject GenerateBeamFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            // A token shape that doesn't match gives null instead of an object, so callers must
            // check the result for null.
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
                return null;

            if (!(ifcEntity.EntityTokens[1] is IFCEntityTokenList oChildren) || oChildren.Children == null)
                return null;

            IFCBeam oBeam = new IFCBeam(index);
            oBeam.GenerateMembersFromEntityTokens(oChildren.Children);

            return oBeam;
        }
    }
}
