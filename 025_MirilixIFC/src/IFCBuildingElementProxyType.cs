/*
 * Parses a building element proxy type, whose only attribute of its own is a predefined-type
 * value, and resolves that value when it was stored as a reference. The factory yields null, a
 * reference placeholder, or an instance filled from the nested attribute list. ResolveReferences
 * runs afterwards against the dictionary of all parsed objects, handling the base class first.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcBuildingElementProxyType : IfcBuildingElementType
    {
        public IfcBuildingElementProxyType(Int32 index = -1) : base(index)
        {
        }

        public IfcBuildingElementProxyType(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        public IfcBuildingElementProxyTypeEnum PredefinedType { get; set; }

        /// <summary>
        /// Generate members of IfcBuildingElementProxyType class based on entity tokens that are parsed from an IFC file.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // input arguments check
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The predefined type is the token after all base-class attributes. Its generator may
            // give a reference placeholder for a #n token, a parsed value, or null for an omitted
            // one.
            PredefinedType = (IfcBuildingElementProxyTypeEnum) IfcBuildingElementProxyTypeEnum.GenerateIfcBuildingElementProxyTypeEnumFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Generate IfcBuildingElementProxyType object based on entity tokens that are parsed from an IFC file.
        /// </summary>
        public static IFCBasicObject GenerateIfcBuildingElementProxyTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1)
        {
            // input arguments check
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An omitted entity consumes its single token and yields null.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            var buffer = entityTokens[position].EntityTokenBuffer;
            var className = IFCDataTransformation.GetType(buffer);

            if (className == "IFCBUILDINGELEMENTPROXYTYPE")
            {
                position++;
            }
            // for 'ifcObject = #20' situation
            else
            {
                // A valid reference index yields a placeholder whose index is kept for
                // ResolveReferences. Otherwise the current token is tried as the attribute list.
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                // should always have a valid reference index
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcBuildingElementProxyType(new IFCObjectReference(referenceIndex));
                }
            }

            // Any token other than a list here gives null.
            var structList = entityTokens[position] as IFCEntityTokenList;
            if (structList == null)
            {
                return null;
            }

            var obj = new IfcBuildingElementProxyType(index);
            position++;
            var start = 0;
            // The members are read from the list's own index 0, so the outer position is
            // unaffected by this call.
            obj.GenerateMembersFromEntityTokens(structList.Children, ref start);
            return obj;
        }

        public override void ResolveReferences(Dictionary<Int32, IFCBasicObject> objectDictionary)
        {
            // input arguments check
            if (objectDictionary == null)
            {
                return;
            }

            // resolve base class first
            base.ResolveReferences(objectDictionary);
            var referenceIndex = 0;
            // Only a placeholder reference is replaced. A plain type takes the stored object,
            // which is null if that object is of another type. A select type builds a new instance
            // from the index and resolves it. An index absent from the dictionary clears the
            // property.
            if (PredefinedType != null && PredefinedType.IsReference())
            {
                referenceIndex = PredefinedType.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!PredefinedType.IsSelectType())
                    {
                        PredefinedType = objectDictionary[referenceIndex] as IfcBuildingElementProxyTypeEnum;
                    }
                    else
                    {
                        PredefinedType = new IfcBuildingElementProxyTypeEnum(referenceIndex);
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
