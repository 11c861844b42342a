/*
 * Turns a parsed token stream into a window style object and later replaces its reference
 * placeholders with the objects they point to. The static factory reads the token at the shared
 * position. It returns null for an optional token, a placeholder holding only a reference index
 * for a reference token, or a new object whose attribute list goes to
 * GenerateMembersFromEntityTokens. That method lets the supertype consume its attributes first,
 * then reads construction type, operation type and two flags in that fixed order.
 * ResolveReferences needs a dictionary of objects keyed by reference index, so it runs after
 * parsing.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Mirilix.IFC
{
    public class IfcWindowStyle : IfcTypeProduct
    {
        public IfcWindowStyle(int index = -1) : base(index) { }
        public IfcWindowStyle(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcWindowStyleConstructionEnum ConstructionType
        {
            get; set;
        }
        public IfcWindowStyleOperationEnum OperationType
        {
            get; set;
        }
        public bool ParameterTakesPrecedence
        {
            get; set;
        }
        public bool Sizeable
        {
            get; set;
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            // Supertype
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Each reader advances the same position by ref, so these four lines must stay in
            // token order; swapping two would shift every later attribute onto the wrong token.
            ConstructionType = IfcWindowStyleConstructionEnum.GenerateIfcWindowStyleConstructionEnumFromEntityTokenList(entityTokens, ref position) as IfcWindowStyleConstructionEnum;//IfcWindowStyleConstructionEnum
            OperationType = IfcWindowStyleOperationEnum.GenerateIfcWindowStyleOperationEnumFromEntityTokenList(entityTokens, ref position) as IfcWindowStyleOperationEnum;//IfcWindowStyleOperationEnum
            ParameterTakesPrecedence = IFCDataTransformation.Convert2Bool(entityTokens, ref position);//BOOL
            Sizeable = IFCDataTransformation.Convert2Bool(entityTokens, ref position);//BOOL
        }
        public new static IFCBasicObject GenerateIfcWindowStyleFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional()) { ++position; return null; /* no object */ }
            string buffer = entityTokens[position].EntityTokenBuffer;
            string typeStr = IFCDataTransformation.GetType(buffer);
            if (typeStr == "IFCWINDOWSTYLE")
            {
                ++position;
            }
            else
            {
				// A token that is neither the type name nor a reference falls through with
				// position unchanged, so that token itself is tried as the attribute list below.
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
				if(referenceIndex >= 0)
				{
                    ++position;
					return new IfcWindowStyle(new IFCObjectReference(referenceIndex));
				}
			}
			// Anything other than a token list here yields null. The children are parsed from
			// their own index 0, while the outer position moves one past the list.
			IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null) return null;
            IfcWindowStyle newIfcWindowStyle = new IfcWindowStyle(index);
            ++position;
            int tempPos = 0;
            newIfcWindowStyle.GenerateMembersFromEntityTokens(tokenList.Children, ref tempPos);
            return newIfcWindowStyle;
        }
        /// <summary>
        /// Resolve references if exist
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
			if (objectDictionary == null) return;
            // Supertype
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;
			// A reference whose index is missing from the dictionary clears the property to null,
			// and a found entry of another type also ends as null through the as cast. A select
			// type gets a fresh object built with the reference index, which then resolves itself
			// against the same dictionary.
			if (ConstructionType != null && ConstructionType.IsReference())
			{
				referenceIndex = ConstructionType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex) == true)
				{
					if(ConstructionType.IsSelectType() == false)
						ConstructionType = objectDictionary[referenceIndex] as IfcWindowStyleConstructionEnum;
					else
					{
						ConstructionType = new IfcWindowStyleConstructionEnum(referenceIndex);
						ConstructionType.ResolveReferences(objectDictionary);
					}
				}
				else
					ConstructionType = null;
			}
			if (OperationType != null && OperationType.IsReference())
			{
				referenceIndex = OperationType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex) == true)
				{
					if(OperationType.IsSelectType() == false)
						OperationType = objectDictionary[referenceIndex] as IfcWindowStyleOperationEnum;
					else
					{
						OperationType = new IfcWindowStyleOperationEnum(referenceIndex);
						OperationType.ResolveReferences(objectDictionary);
					}
				}
				else
					OperationType = null;
			}
		}
	}
}
