/*
 * Represents an IFC context dependent unit, adding a Name label to the attributes that
 * IfcNamedUnit parses. The factory returns null, a reference placeholder, or an instance whose
 * members are read from the children of an attribute list. GenerateMembersFromEntityTokens lets
 * the base read its attributes first and takes the label from the token after them.
 * ResolveReferences replaces a label that is still only a reference with the object it names in
 * the index map.
 */
using System;
using System.Collections.Generic;

using Mirilix.IFC.Data;
using Mirilix.IFC.Base;
using System.Xml.Serialization;

namespace Mirilix.IFC
{
    public class IfcContextDependentUnit : IfcNamedUnit
    {
        public IfcContextDependentUnit(int index = -1) : base(index) { }
        public IfcContextDependentUnit(IFCObjectReference objectReference) : base(objectReference) { }

        #region IFC Entity Attributes

        /// <summary>
        /// 3) Name, IfcLabel
        /// </summary>
        public IfcLabel Name { get; set; }

        #endregion

        /// <summary>
        /// The base must run first, because Name is read from wherever the base leaves position.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            Name = IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position) as IfcLabel;
        }

        /// <summary>
        /// Returns null for a null or exhausted list or for an optional token, which it consumes,
        /// and a placeholder for a non-negative reference index. Otherwise it builds an instance
        /// from the list token that follows the type name, or from the current token when no type
        /// name is present.
        /// </summary>
        public static IFCBasicObject GenerateIfcContextDependentUnitFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string currentEntityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string entityTypeName = IFCDataTransformation.GetType(currentEntityTokenBuffer);

            if (entityTypeName == "IFCCONTEXTDEPENDENTUNIT")
                position++;
            else
            {
                int objectRefernceNumber = IFCDataTransformation.GetReferenceIndex(currentEntityTokenBuffer);
                if (objectRefernceNumber >= 0)
                {
                    position++;
                    return new IfcContextDependentUnit(new IFCObjectReference(objectRefernceNumber));
                }
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
                return null;

            IfcContextDependentUnit ifcContextDependentUnit = new IfcContextDependentUnit(index);

            position++;

            int nestedPosition = 0;

            ifcContextDependentUnit.GenerateMembersFromEntityTokens(entityTokenList.Children, ref nestedPosition);

            return ifcContextDependentUnit;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int refNum = 0;
            // A label that is not a reference stays as parsed. A reference index missing from the
            // map clears Name, and one mapped to an object of another type also leaves it null
            // after the as cast.
            if (Name != null)
            {
                if (Name.IsReference())
                {
                    refNum = Name.ObjectReference.ReferenceIndex;
                    if (objectDictionary.ContainsKey(refNum))
                    {
                        if (Name.IsSelectType() == false)
                            Name = objectDictionary[refNum] as IfcLabel;
                        else
                        {
                            Name = new IfcLabel(refNum);
                            Name.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                        Name = null;
                }
            }
        }
    }
}
