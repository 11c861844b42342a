/*
 * Reads a covering type definition from the token stream and resolves its predefined type after
 * parsing. The static Generate method either returns a reference-only object or builds a full one
 * from a nested attribute list. Base type members are read before the predefined type, which the
 * covering type enum parser takes from the next token. ResolveReferences must be given the
 * dictionary of parsed objects, keyed by reference number, so a referenced predefined type can be
 * swapped in.
 */
using System;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcCoveringType : IfcBuildingElementType
    {
        public IfcCoveringType(int index = -1)
            : base(index)
        {
        }

        public IfcCoveringType(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
		
		/// <summary>
		/// Holds null when no value was parsed, or a reference-only enum object until references
		/// are resolved.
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

        public static IFCBasicObject GenerateIfcCoveringTypeFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // A null or exhausted list yields null with position unchanged; an optional token
            // yields null and is skipped.
            if( entityTokens[ position ].IsOptional() )
            {
                position++;
                return null;
            }

            string firstToken = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(firstToken);
            if (type == "IFCCOVERINGTYPE")
            {
                position++;
            }
            else {
                // Only a non-negative reference index returns early, as a reference without the
                // index argument; otherwise parsing expects the attribute list at the current
                // position.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(firstToken);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcCoveringType(new IFCObjectReference(referenceIndex));
                }
            }

            // Any token other than a nested list gives null; the list's children are read from
            // local position 0 and the outer position then skips the list.
            IFCEntityTokenList ifcEntityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (ifcEntityTokenList == null) {
                return null;
            }
            IfcCoveringType ifcCoveringType = new IfcCoveringType(index);
            position++;
            int localPosition = 0;
            ifcCoveringType.GenerateMembersFromEntityTokens(ifcEntityTokenList.Children, ref localPosition);

            return ifcCoveringType;
        }
        public override void ResolveReferences(System.Collections.Generic.Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;

			// The stored object replaces the reference when its number is in the dictionary, and
			// the as cast turns a mismatched type into null. A select type is rebuilt as a new
			// enum object indexed by that number, which resolves itself. An unknown number sets
			// the field to null.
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
