/*
 * Extends the two-dimensional transformation operator parse with one extra number, Scale2. The
 * static generator recognises this type's name, a reference, or a bare attribute list, and hands
 * the list's children to GenerateMembersFromEntityTokens, which lets the base class read its
 * attributes before Scale2. ResolveReferences adds nothing beyond the base, because Scale2 holds a
 * value rather than a reference.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcCartesianTransformationOperator2DnonUniform : IfcCartesianTransformationOperator2D
    {
        public IfcCartesianTransformationOperator2DnonUniform(int index = -1) : base(index) { }
        public IfcCartesianTransformationOperator2DnonUniform(IFCObjectReference objectReference) : base(objectReference) { }

        public double Scale2 { get; set; }

        /// <summary>
        /// Scale2 must be read last, since it follows everything the base class consumes through
        /// the shared cursor.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens is null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Scale2 = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }

        /// <summary>
        /// A reference token yields an instance holding only the reference index, to be replaced
        /// when the owner resolves references; an IsOptional token is skipped and gives null, as
        /// does a null or exhausted list.
        /// </summary>
        public static IFCBasicObject GenerateIfcCartesianTransformationOperator2DnonUniformFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens is null || (position >= entityTokens.Count)) return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string val = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(val);
            if (type == "IFCCARTESIANTRANSFORMATIONOPERATOR2DNONUNIFORM")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(val);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcCartesianTransformationOperator2DnonUniform(new IFCObjectReference(referenceIndex));
                }
            }

            // The cursor sits on the attribute list here, either after the type name or unchanged
            // when the token was neither name nor reference; a non-list token gives null.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList is null) return null;

            IfcCartesianTransformationOperator2DnonUniform objInstance = new IfcCartesianTransformationOperator2DnonUniform(index);
            position++;

            // Members are read from the list's own children with a fresh cursor; the outer cursor
            // already points past the list.
            int pos = 0;
            objInstance.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);
            return objInstance;
        }

        /// <summary>
        /// Only the inherited members can hold references, so resolution is left to the base class.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary is null) return;

            base.ResolveReferences(objectDictionary);
        }
    }
}
