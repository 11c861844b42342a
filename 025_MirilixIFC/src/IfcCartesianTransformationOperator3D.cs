/*
 * Extends the transformation operator with a third axis for 3D use and returns three basis vectors
 * that IFCUtil builds from Axis1, Axis2 and Axis3. Axis3 is read right after the base attributes
 * in the entity's attribute list. It is resolved after the base class has resolved its own
 * references. The static generator uses the same token handling as the other entity classes.
 */
using System;
using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcCartesianTransformationOperator3D : IfcCartesianTransformationOperator
    {
        /// <summary>
        /// This function uses the Axis1, Axis2 and Axis3 attributes to 
        /// establish the U basis vectors of the transformation.
        /// </summary>
        /// <returns>The three basis vectors of the transformation.</returns>
        public List<IfcDirection> U()
        {
            // Any of the three axes may be null; IfcBaseAxis gets them unchanged.
            return Base.IFCUtil.IfcBaseAxis(this.Axis1, this.Axis2, this.Axis3);
        }

        public IfcCartesianTransformationOperator3D(int index = -1)
              : base(index) { }

        public IfcCartesianTransformationOperator3D(IFCObjectReference objectReference) : base(objectReference) { }
        public IfcDirection Axis3 { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // Base attributes come first, so Axis3 is taken from the token just after them. Any
            // attribute added later must keep this order.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // An optional token leaves Axis3 null and still consumes one token.
            Axis3 = (IfcDirection)IfcDirection.GenerateIfcDirectionFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcCartesianTransformationOperator3DFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            // The type name is skipped so that the next token is read as the attribute list.
            if (strType == "IFCCARTESIANTRANSFORMATIONOPERATOR3D")
            {
                position++;
            }
            else
            {
                var indexReferenced = IFCDataTransformation.GetReferenceIndex(strBuffer);
                if (indexReferenced >= 0)
                {
                    position++;
                    // A reference token gives a placeholder whose axes stay empty until
                    // resolution.
                    return new IfcCartesianTransformationOperator3D(new IFCObjectReference(indexReferenced));
                }
            }

            // A bare list, or the list after a type name, is parsed; any other token returns null.
            var list = entityTokens[position] as IFCEntityTokenList;
            if (list == null)
                return null;

            var instance = new IfcCartesianTransformationOperator3D(index);
            position++;

            // The children get their own counter, so the outer position advances exactly one token
            // for the list.
            int tempPosition = 0;
            instance.GenerateMembersFromEntityTokens(list.Children, ref tempPosition);

            return instance;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;


            // Only reference placeholders are looked up; a direction parsed inline is kept.
            if (this.Axis3 != null)
            {
                if (this.Axis3.IsReference())
                {
                    referenceIndex = this.Axis3.ObjectReference.ReferenceIndex;
                    // If the index has no dictionary entry, Axis3 is set to null.
                    if (objectDictionary.ContainsKey(referenceIndex))
                    {
                        if (!this.Axis3.IsSelectType())
                            this.Axis3 = objectDictionary[referenceIndex] as IfcDirection;
                        else
                        {
                            // When IsSelectType is true, Axis3 is rebuilt with the referenced
                            // index and resolved further.
                            this.Axis3 = new IfcDirection(referenceIndex);
                            this.Axis3.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                        this.Axis3 = null;
                }
            }
        }
    }
}
