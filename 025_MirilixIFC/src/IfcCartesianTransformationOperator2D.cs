/*
 * Represents a 2D Cartesian transformation operator that adds no attributes of its own. Parsing
 * and resolution pass straight to the base operator. U derives the two basis vectors from the
 * inherited Axis1 and Axis2 through IFCUtil. The static generator follows the shared pattern of a
 * type name followed by an attribute list, a reference, or a bare list.
 */
using System;
using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcCartesianTransformationOperator2D : IfcCartesianTransformationOperator
    {
        /// <summary>
        /// This function uses the Axis1 and Axis2 attributes to establish 
        /// the U basis vectors of the transformation.
        /// </summary>
        /// <returns>The two basis vectors of the transformation.</returns>
        public List<IfcDirection> U()
        {
            // Axis1 and Axis2 come from the base class and may be null when they were optional.
            // IfcBaseAxis receives them as they are.
            return Base.IFCUtil.IfcBaseAxis(this.Axis1, this.Axis2);
        }

        public IfcCartesianTransformationOperator2D(int index = -1)
              : base(index) { }

        public IfcCartesianTransformationOperator2D(IFCObjectReference objectReference)
              : base(objectReference) { }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // The base class reads everything in the list, and this class reads nothing after it.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcCartesianTransformationOperator2DFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;

                return null;
            }

            var strBuffer = entityTokens[position].EntityTokenBuffer;
            var strType = IFCDataTransformation.GetType(strBuffer);

            // A token naming the 3D operator does not match this string and falls through to the
            // reference and list checks.
            if (strType == "IFCCARTESIANTRANSFORMATIONOPERATOR2D")
            {
                position++;
            }
            else
            {
                var indexReferenced = IFCDataTransformation.GetReferenceIndex(strBuffer);
                if (indexReferenced >= 0)
                {
                    position++;
                    // A reference yields a placeholder whose inherited axes stay empty until the
                    // referenced object is looked up.
                    return new IfcCartesianTransformationOperator2D(new IFCObjectReference(indexReferenced));
                }
            }

            // A bare list or the list after a type name is parsed here; any other token returns
            // null.
            var list = entityTokens[position] as IFCEntityTokenList;
            if (list == null)
                return null;

            var instance = new IfcCartesianTransformationOperator2D(index);
            position++;

            // A separate counter for the children keeps the outer position moving by exactly one
            // token.
            int tempPosition = 0;
            instance.GenerateMembersFromEntityTokens(list.Children, ref tempPosition);

            return instance;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            // This class has no attributes of its own to resolve.
            base.ResolveReferences(objectDictionary);
        }
    }
}
