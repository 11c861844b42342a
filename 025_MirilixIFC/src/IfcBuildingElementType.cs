using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// Building element type that adds no attributes over IfcElementType.
    /// </summary>
    public class IfcBuildingElementType : IfcElementType
    {
        public IfcBuildingElementType(Int32 index = -1) : base(index)
        {
        }

        public IfcBuildingElementType(IFCObjectReference objectReference) : base(objectReference)
        {
        }


        /// <summary>
        /// Generate members of IfcBuildingElementType class based on entity tokens that are parsed from an IFC file.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // input arguments check
            if (entityTokens == null)
            {
                return;
            }

            // The base reads every positional attribute, so subclass attributes start at the
            // position left here.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        /// <summary>
        /// Generate IfcBuildingElementType object based on entity tokens that are parsed from an IFC file.
        /// </summary>
        public static IFCBasicObject GenerateIfcBuildingElementTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1)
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

            // Only the exact class name is treated as an inline entity; subclass names are not
            // matched.
            if (className == "IFCBUILDINGELEMENTTYPE")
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
                    // The reference placeholder is resolved later through the object dictionary.
                    return new IfcBuildingElementType(new IFCObjectReference(referenceIndex));
                }
            }

            var structList = entityTokens[position] as IFCEntityTokenList;
            if (structList == null)
            {
                return null;
            }

            var obj = new IfcBuildingElementType(index);
            position++;
            var start = 0;
            // The list children are read with their own position from 0.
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
