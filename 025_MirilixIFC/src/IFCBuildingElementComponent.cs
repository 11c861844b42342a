using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// Building element component; it adds no attributes, and all members come from
    /// IfcBuildingElement.
    /// </summary>
    public class IfcBuildingElementComponent : IfcBuildingElement
    {
        public IfcBuildingElementComponent(Int32 index = -1) : base(index)
        {
        }

        public IfcBuildingElementComponent(IFCObjectReference objectReference) : base(objectReference)
        {
        }


        /// <summary>
        /// Generate members of IfcBuildingElementComponent class based on entity tokens that are parsed from an IFC file.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // input arguments check
            if (entityTokens == null)
            {
                return;
            }

            // All tokens are consumed by the base chain in declaration order.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        /// <summary>
        /// Generate IfcBuildingElementComponent object based on entity tokens that are parsed from an IFC file.
        /// </summary>
        public static IFCBasicObject GenerateIfcBuildingElementComponentFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1)
        {
            // input arguments check
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            var buffer = entityTokens[position].EntityTokenBuffer;
            var className = IFCDataTransformation.GetType(buffer);

            // Only the exact name IFCBUILDINGELEMENTCOMPONENT is treated as an inline entity.
            if (className == "IFCBUILDINGELEMENTCOMPONENT")
            {
                position++;
            }
            // for 'ifcObject = #20' situation
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                // should always have a valid reference index
                if (referenceIndex >= 0)
                {
                    position++;
                    // The reference placeholder is returned right away with the position advanced,
                    // and it is resolved later against the object dictionary.
                    return new IfcBuildingElementComponent(new IFCObjectReference(referenceIndex));
                }
            }

            // When the buffer is neither the class name nor a reference, a list token is still
            // parsed as this entity.
            var structList = entityTokens[position] as IFCEntityTokenList;
            if (structList == null)
            {
                return null;
            }

            var obj = new IfcBuildingElementComponent(index);
            position++;
            var start = 0;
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
        }
    }
}
