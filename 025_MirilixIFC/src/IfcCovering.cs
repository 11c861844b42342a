/*
 * Reads a covering building element from the token stream and resolves its predefined type once
 * all objects are known. The static Generate method needs a nested attribute list unless the token
 * is a reference. GenerateMembersFromEntityTokens lets the building element base read its members
 * first, then passes the next token to the covering type enum parser. ResolveReferences later
 * swaps a predefined type that is only a reference for the object stored under that number.
 */
using System;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcCovering : IfcBuildingElement
    {
        public IfcCovering(int index = -1)
            : base(index)
        {
        }

        public IfcCovering(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
		
		/// <summary>
		/// Null when the enum parser returned null, for example on an optional token; it may hold a
		/// reference-only enum object until ResolveReferences runs.
		/// </summary>
		public IfcCoveringTypeEnum PredefinedType { get; set; }
        protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            PredefinedType = IfcCoveringTypeEnum.GenerateIfcCoveringTypeEnumFromEntityTokenList(entityTokens, ref position) as IfcCoveringTypeEnum;
        }

        public static IFCBasicObject GenerateIfcCoveringFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An optional token is consumed and gives null, while a null or exhausted list gives
            // null without moving position.
            if( entityTokens[ position ].IsOptional() )
            {
                position++;
                return null;
            }

            string firstToken = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(firstToken);
            if (type == "IFCCOVERING")
            {
                position++;
            }
            else {
                // A non-negative reference index returns a reference-only covering that ignores
                // the index argument; a token that is neither typed nor a reference must itself be
                // the attribute list.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(firstToken);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcCovering(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList ifcEntityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (ifcEntityTokenList == null) {
                return null;
            }
            // The children of the list are parsed with a counter from 0, and the outer position
            // moves past the whole list.
            IfcCovering ifcCovering = new IfcCovering(index);
            position++;
            int localPosition = 0;
            ifcCovering.GenerateMembersFromEntityTokens(ifcEntityTokenList.Children, ref localPosition);

            return ifcCovering;
        }
        public override void ResolveReferences(System.Collections.Generic.Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;

			// A reference found in the dictionary becomes the stored enum object, which is null if
			// that object has another type. A select type instead gets a new enum object indexed
			// by the reference number, which resolves itself. A reference missing from the
			// dictionary clears the field.
			if (PredefinedType != null && PredefinedType.IsReference())
			{
				referenceIndex = PredefinedType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if( !PredefinedType.IsSelectType() )
						PredefinedType = objectDictionary[referenceIndex] as IfcCoveringTypeEnum;
					else
					{
						PredefinedType = new IfcCoveringTypeEnum(referenceIndex);
						PredefinedType.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					PredefinedType = null;
				}
			}
		}
    }
}
