/*
 * Extends the three-dimensional transformation operator parse with two extra numbers, Scale2 and
 * Scale3. The static generator recognises this type's name, a reference, or a bare attribute list,
 * and passes the list's children to GenerateMembersFromEntityTokens, where the base class reads
 * its attributes before the two scales. ResolveReferences only defers to the base, because both
 * scales are plain values.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcCartesianTransformationOperator3DnonUniform : IfcCartesianTransformationOperator3D
    {
        public IfcCartesianTransformationOperator3DnonUniform(int index = -1) : base(index) { }
        public IfcCartesianTransformationOperator3DnonUniform(IFCObjectReference objectReference) : base(objectReference) { }

        public double Scale2 { get; set; }
        public double Scale3 { get; set; }

        /// <summary>
        /// Scale2 then Scale3 are read after the base attributes, in that order, each advancing the
        /// shared cursor; swapping them would exchange the two values.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens is null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Scale2 = IFCDataTransformation.Convert2Double(entityTokens, ref position);
            Scale3 = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }

        /// <summary>
        /// A null or exhausted list gives null with the cursor unmoved; an IsOptional token is
        /// consumed and gives null; a reference token is consumed and gives an instance carrying
        /// only the reference index.
        /// </summary>
        public static IFCBasicObject GenerateIfcCartesianTransformationOperator3DnonUniformFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens is null || (position >= entityTokens.Count)) return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string val = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(val);
            if (type == "IFCCARTESIANTRANSFORMATIONOPERATOR3DNONUNIFORM")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(val);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcCartesianTransformationOperator3DnonUniform(new IFCObjectReference(referenceIndex));
                }
            }

            // Reached on the token after the type name, or on the original token when it was
            // neither name nor reference; anything that is not a token list gives null.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList is null) return null;

            IfcCartesianTransformationOperator3DnonUniform objInstance = new IfcCartesianTransformationOperator3DnonUniform(index);
            position++;

            // The children get a cursor of their own starting at zero, so the outer position,
            // already past the list, is not disturbed.
            int pos = 0;
            objInstance.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);
            return objInstance;
        }

        /// <summary>
        /// The two scale values need no lookup, so only the inherited members are resolved.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary is null) return;

            base.ResolveReferences(objectDictionary);
        }
    }
}
