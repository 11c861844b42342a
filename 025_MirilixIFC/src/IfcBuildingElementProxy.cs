/*
 * Parses a building element proxy, adding a composition type after the attributes of its base
 * classes, and later resolves that value if it was stored as a reference. The factory returns
 * null, a placeholder for a reference token, or an instance filled from the nested attribute list.
 * ResolveReferences must be called after all objects are in the index-to-object dictionary.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcBuildingElementProxy : IfcBuildingElement
    {
        public IfcBuildingElementProxy(Int32 index = -1) : base(index)
        {
        }

        public IfcBuildingElementProxy(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        public IfcElementCompositionEnum CompositionType { get; set; }

        /// <summary>
        /// Generate members of IfcBuildingElementProxy class based on entity tokens that are parsed from an IFC file.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // input arguments check
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The composition type is the token after every base-class attribute. Its generator
            // advances position and may return a placeholder or null.
            CompositionType = (IfcElementCompositionEnum) IfcElementCompositionEnum.GenerateIfcElementCompositionEnumFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Generate IfcBuildingElementProxy object based on entity tokens that are parsed from an IFC file.
        /// </summary>
        public static IFCBasicObject GenerateIfcBuildingElementProxyFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1)
        {
            // input arguments check
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An omitted token is consumed and yields null.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            var buffer = entityTokens[position].EntityTokenBuffer;
            var className = IFCDataTransformation.GetType(buffer);

            // After a matching name, the attribute list is expected in the following token.
            if (className == "IFCBUILDINGELEMENTPROXY")
            {
                position++;
            }
            // for 'ifcObject = #20' situation
            else
            {
                // A #n token gives a placeholder. A negative index makes the current token itself
                // the candidate attribute list.
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                // should always have a valid reference index
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcBuildingElementProxy(new IFCObjectReference(referenceIndex));
                }
            }

            var structList = entityTokens[position] as IFCEntityTokenList;
            // A non-list token yields null, and on the fallthrough path position is left
            // unchanged.
            if (structList == null)
            {
                return null;
            }

            var obj = new IfcBuildingElementProxy(index);
            position++;
            var start = 0;
            // The members are parsed from index 0 of the nested list, independently of the outer
            // position.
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
            // A placeholder is swapped for the stored object, which is null if that object has
            // another type. A select type instead gets a new self-resolving instance built from
            // the index. A missing index clears the value.
            if (CompositionType != null && CompositionType.IsReference())
            {
                referenceIndex = CompositionType.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!CompositionType.IsSelectType())
                    {
                        CompositionType = objectDictionary[referenceIndex] as IfcElementCompositionEnum;
                    }
                    else
                    {
                        CompositionType = new IfcElementCompositionEnum(referenceIndex);
                        CompositionType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    CompositionType = null;
                }
            }
        }
    }
}
