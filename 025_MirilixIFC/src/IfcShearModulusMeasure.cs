/*
 * Holds a shear modulus as a double. It is parsed either from a typed value record or from a bare
 * number in the caller's token list. In the typed case the generator itself consumes both the type
 * token and the list token. In the bare case the member parser reads the number straight from the
 * outer list at position. GetValueString writes the value with XmlConvert, which gives
 * culture-independent text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcShearModulusMeasure : IFCBasicObject
    {
        public double Value { get; set; }

        public IfcShearModulusMeasure(int index = -1) : base(index) { }
        public IfcShearModulusMeasure(IFCObjectReference objectReference) : base(objectReference) { }

        #region Generators

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The base reads first with the same position, then Convert2Double takes the next
            // token as the number.
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }

        /// <summary>
        /// A reference token returns a placeholder without a value. A typed record whose next token
        /// is not a list returns null after consuming only the type token.
        /// </summary>
        public static IFCBasicObject GenerateIfcShearModulusMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            // Created before the token kind is known and discarded when the token turns out to be
            // a reference.
            IfcShearModulusMeasure obj = new IfcShearModulusMeasure(index);

            string buffer = entityTokens[position].EntityTokenBuffer;
            string tokenType = IFCDataTransformation.GetType(buffer);
            if (tokenType == "IFCSHEARMODULUSMEASURE")
            {
                // Skipping the type name leaves position on the value list.
                ++position;
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (entityTokenList == null)
                {
                    return null;
                }
                int infinitLoopChecker = 0;
                obj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref infinitLoopChecker);
                // Steps past the list token once its children have been read, so the caller
                // continues after the whole record.
                ++position;
            }
            else
            {
                int refernceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (refernceIndex >= 0)
                {
                    ++position;
                    return new IfcShearModulusMeasure(new IFCObjectReference(refernceIndex));
                }
                // Not a reference: the number is parsed directly from the outer list, and position
                // advances by whatever the member parser consumes.
                obj.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return obj;
        }

        #endregion

        /// <summary>
        /// Example: a Value of 1.5 gives the text 1.5 whatever the thread's culture is.
        /// </summary>
        public override string GetValueString()
        {
            return XmlConvert.ToString(Value);
        }
    }
}
