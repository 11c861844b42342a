/*
 * Builds a column object from a parsed entity: the factory requires exactly two tokens with an
 * attribute list, creates the column at the given index and fills its members. Filling runs the
 * inherited parse, then converts the ninth attribute through String2IFCColumnTypeEnum.
 * ResolveReferences only defers to the base, since the predefined type holds no reference.
 */
using Mirilix.IFC.Base;
using System;
using System.Collections.Generic;

namespace Mirilix.IFC.Data
{
    public class IFCColumn : IFCBuildingElement
    {
        #region Members
        protected IFCColumnTypeEnum m_ePredefinedType;
        public IFCColumnTypeEnum PredefinedType { get { return m_ePredefinedType; } set { m_ePredefinedType = value; } }
        #endregion

        public IFCColumn(int index = -1) : base(index) { }
        public IFCColumn(IFCObjectReference objectReference) : base(objectReference) { }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);
        }


        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);

            // Reset first so fewer than nine attributes, or a null ninth token, leaves NULL rather
            // than an earlier value.
            m_ePredefinedType = IFCColumnTypeEnum.NULL;
            if (entityTokens == null || entityTokens.Count < 9)
                return; //Optional attribute

            IFCEntityToken oPredefinedTypeToken = entityTokens[8];
            if (oPredefinedTypeToken == null)
                return; //Optional

            // IfcColumnTypeEnum parse
            m_ePredefinedType = String2IFCColumnTypeEnum(oPredefinedTypeToken.EntityTokenBuffer);
        }

        /// <summary>
        /// Trims and upper-cases before matching dotted literals, so '.column.' gives COLUMN; null,
        /// empty and every other text give NULL.
        /// </summary>
        static public IFCColumnTypeEnum String2IFCColumnTypeEnum(string buffer)
        {
            IFCColumnTypeEnum ePredefinedType = IFCColumnTypeEnum.NULL;

            if (string.IsNullOrEmpty(buffer))
                return ePredefinedType;

            buffer = buffer.Trim().ToUpperInvariant();

            switch (buffer)
            {
                case ".COLUMN.": ePredefinedType = IFCColumnTypeEnum.COLUMN; break;
                case ".USERDEFINED.": ePredefinedType = IFCColumnTypeEnum.USERDEFINED; break;
                case ".NOTDEFINED.": ePredefinedType = IFCColumnTypeEnum.NOTDEFINED; break;
                default: ePredefinedType = IFCColumnTypeEnum.NULL; break;
            }

            return ePredefinedType;
        }

        // My function that create an object from an Entity
        static public IFCBasicObject GenerateColumnFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            // A shape mismatch yields null instead of an object, so callers must check the result.
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
                return null;

            if (!(ifcEntity.EntityTokens[1] is IFCEntityTokenList oChildren) || oChildren.Children == null)
                return null;

            IFCColumn oColumn = new IFCColumn(index);
            oColumn.GenerateMembersFromEntityTokens(oChildren.Children);

            return oColumn;
        }
    }
}
