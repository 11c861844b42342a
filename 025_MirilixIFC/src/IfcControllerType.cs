/*
 * Represents an IFC controller type, adding a PredefinedType enumeration to the attributes of
 * IfcDistributionControlElementType. GenerateMembersFromEntityTokens reads the base attributes and
 * then the enumeration from the token that follows them. The static factory decides between null,
 * a reference placeholder and a fully parsed instance. ResolveReferences replaces a PredefinedType
 * that is still a reference with the object from the index map.
 */
using System;
using System.Collections.Generic;

using Mirilix.IFC.Data;
using Mirilix.IFC.Base;
using System.Xml.Serialization;

namespace Mirilix.IFC
{
	public class IfcControllerType : IfcDistributionControlElementType
	{
        public IfcControllerType(int index = -1) : base(index) { }
        public IfcControllerType(IFCObjectReference objectReference) : base(objectReference) { }

        #region IFC Entity Attributes
        /// <summary>
        /// 10) PredefinedType
        /// </summary>
        public IfcControllerTypeEnum PredefinedType { get; set; }
        #endregion

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // PredefinedType is the token right after the last one the base consumes; reading it
            // earlier would take a base attribute instead.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            PredefinedType = IfcControllerTypeEnum.GenerateIfcControllerTypeEnumFromEntityTokenList(entityTokens, ref position) as IfcControllerTypeEnum;
        }

        /// <summary>
        /// With a matching type name, the name token is consumed and the next token must be the
        /// attribute list. Otherwise a non-negative reference index gives a placeholder, and
        /// failing that the current token is tried as the list.
        /// </summary>
        public static IFCBasicObject GenerateIfcControllerTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            if (entityTypeName == "IFCCONTROLLERTYPE")
                position++;
            else
            {
                int objectRefernceNumber = IFCDataTransformation.GetReferenceIndex(currentEntityTokenBuffer);
                if (objectRefernceNumber >= 0)
                {
                    position++;
                    return new IfcControllerType(new IFCObjectReference(objectRefernceNumber));
                }
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
                return null;

            IfcControllerType ifcControllerType = new IfcControllerType(index);

            // Moves position just past the list token, ready for whatever the caller reads next.
            position++;

            int nestedPosition = 0;

            ifcControllerType.GenerateMembersFromEntityTokens(entityTokenList.Children, ref nestedPosition);

            return ifcControllerType;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int refNum = 0;
            // An unresolved PredefinedType reference whose index is not in the map becomes null. A
            // select type is instead rebuilt from the index and resolves its own references.
            if (PredefinedType != null)
            {
                if (PredefinedType.IsReference())
                {
                    refNum = PredefinedType.ObjectReference.ReferenceIndex;
                    if (objectDictionary.ContainsKey(refNum))
                    {
                        if (PredefinedType.IsSelectType() == false)
                            PredefinedType = objectDictionary[refNum] as IfcControllerTypeEnum;
                        else
                        {
                            PredefinedType = new IfcControllerTypeEnum(refNum);
                            PredefinedType.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                        PredefinedType = null;
                }
            }
        }
	}
}
