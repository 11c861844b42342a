using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// Building element part; it adds no attributes over IfcBuildingElementComponent.
    /// </summary>
    public class IfcBuildingElementPart : IfcBuildingElementComponent
    {
        public IfcBuildingElementPart(Int32 index = -1) : base(index)
        {
        }

        public IfcBuildingElementPart(IFCObjectReference objectReference) : base(objectReference)
        {
        }


        /// <summary>
        /// Generate members of IfcBuildingElementPart class based on entity tokens that are parsed from an IFC file.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // input arguments check
            if (entityTokens == null)
            {
                return;
            }

            // Parsing is left wholly to the base chain, so the token position is set by the
            // inherited attributes.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        /// <summary>
        /// Generate IfcBuildingElementPart object based on entity tokens that are parsed from an IFC file.
        /// </summary>
        public static IFCBasicObject GenerateIfcBuildingElementPartFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1)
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

            // Only the exact class name starts inline parsing; any other name goes to the
            // reference check.
            if (className == "IFCBUILDINGELEMENTPART")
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
                    // The placeholder carries only the reference index until ResolveReferences
                    // runs.
                    return new IfcBuildingElementPart(new IFCObjectReference(referenceIndex));
                }
            }

            var structList = entityTokens[position] as IFCEntityTokenList;
            if (structList == null)
            {
                return null;
            }

            var obj = new IfcBuildingElementPart(index);
            position++;
            var start = 0;
            // The children list is read from index 0, separate from the outer position, which has
            // already moved past the list.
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
