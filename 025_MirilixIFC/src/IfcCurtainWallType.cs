/*
 * Parses a curtain-wall type entity, whose only attribute beyond those of the building-element
 * type base is its predefined type enumeration. Members are read in order from the same child
 * list: the base consumes its attributes first, then the enumeration is read from the next token.
 * The base must therefore leave position just past its own attributes. ResolveReferences later
 * replaces a predefined type that is only a reference with the object found in the dictionary, or
 * with null when the index is absent.
 */
using Mirilix.IFC.Data;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using System;

namespace Mirilix.IFC
{
    public class IfcCurtainWallType : IfcBuildingElementType
    {
        public IfcCurtainWallType(int index = -1)
            : base(index)
        {
        }

        public IfcCurtainWallType(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public IfcCurtainWallTypeEnum PredefinedType { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The enumeration generator returns null for an optional token, so PredefinedType can
            // be null after parsing. The cast is a plain reference cast and passes null through.
            PredefinedType = (IfcCurtainWallTypeEnum)IfcCurtainWallTypeEnum.GenerateIfcCurtainWallTypeEnumFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcCurtainWallTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string strTokenBuffer = entityTokens[position].EntityTokenBuffer;

            string strType = IFCDataTransformation.GetType(strTokenBuffer);

            if (strType == "IFCCURTAINWALLTYPE")
            {
                position++;
            }
            else
            {
                // A reference returns a placeholder whose attributes stay unread; they are filled
                // in only through ResolveReferences.
                int iReferenceIndex = IFCDataTransformation.GetReferenceIndex(strTokenBuffer);
                if (iReferenceIndex >= 0)
                {
                    position++;
                    return new IfcCurtainWallType(new IFCObjectReference(iReferenceIndex));
                }
            }

            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null;
            }

            // The caller's index is kept only for a newly built instance, not for a reference
            // placeholder.
            IfcCurtainWallType curtainWallType = new IfcCurtainWallType(index);
            position++;

            int pos = 0;

            curtainWallType.GenerateMembersFromEntityTokens(tokenList.Children, ref pos);

            return curtainWallType;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;
            // Only a placeholder needs work; a null or already parsed value is left as it is.
            if (PredefinedType != null && PredefinedType.IsReference())
            {
                referenceIndex = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // A select-typed value gets a fresh enumeration object carrying the reference
                    // index as its own index, which then resolves itself from the same dictionary.
                    if (PredefinedType.IsSelectType())
                    {
                        PredefinedType = new IfcCurtainWallTypeEnum(referenceIndex);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                    else
                    {
                        // The as cast gives null when the dictionary entry is not a curtain-wall
                        // type enumeration.
                        PredefinedType = objectDictionary[referenceIndex] as IfcCurtainWallTypeEnum;
                    }
                }
                else
                {
                    // A reference index missing from the dictionary clears the member instead of
                    // keeping the placeholder.
                    PredefinedType = null;
                }
            }
            return;
        }
    }
}
