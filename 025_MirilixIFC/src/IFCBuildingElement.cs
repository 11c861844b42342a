using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// Building element entity that adds no attributes of its own; parsing and resolution go to the
    /// IfcElement base.
    /// </summary>
    public class IfcBuildingElement : IfcElement
    {
        public IfcBuildingElement(Int32 index = -1) : base(index)
        {
        }

        public IfcBuildingElement(IFCObjectReference objectReference) : base(objectReference)
        {
        }


        /// <summary>
        /// Generate members of IfcBuildingElement class based on entity tokens that are parsed from an IFC file.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // input arguments check
            if (entityTokens == null)
            {
                return;
            }

            // The base reads every positional attribute, so subclasses continue from the position
            // left here.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        /// <summary>
        /// Generate IfcBuildingElement object based on entity tokens that are parsed from an IFC file.
        /// </summary>
        public static IFCBasicObject GenerateIfcBuildingElementFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1)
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

            // The class name must match exactly; a subclass name here is not taken as an inline
            // entity.
            if (className == "IFCBUILDINGELEMENT")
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
                    return new IfcBuildingElement(new IFCObjectReference(referenceIndex));
                }
            }

            // A token that is neither a matching class nor a valid reference ends up here and
            // gives null when it is not a list.
            var structList = entityTokens[position] as IFCEntityTokenList;
            if (structList == null)
            {
                return null;
            }

            var obj = new IfcBuildingElement(index);
            position++;
            var start = 0;
            // Members are read from the list children with their own position starting at 0.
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
