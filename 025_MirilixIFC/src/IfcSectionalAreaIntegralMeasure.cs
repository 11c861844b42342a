/*
 * Holds one floating-point sectional area integral value, reads it from parsed tokens and writes
 * it back as invariant text. Reading accepts three forms. A typed form is a type name followed by
 * a list. A reference becomes a placeholder. A bare number is read in place.
 */
namespace Mirilix.IFC
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Mirilix.IFC;
    using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    public class IfcSectionalAreaIntegralMeasure : IFCBasicObject
    {
        public double Value { get; set; }

        public IfcSectionalAreaIntegralMeasure(int index = -1) : base(index) { }
            
        public IfcSectionalAreaIntegralMeasure(IFCObjectReference objectReference) : base(objectReference) { }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The number is taken after any base members, from the current token.
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcSectionalAreaIntegralMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // Created up front so the typed and bare forms fill the same object; it is dropped
            // when the token turns out to be a reference.
            var value = new IfcSectionalAreaIntegralMeasure(index);

            var buffer = entityTokens[position].EntityTokenBuffer;

            var type = IFCDataTransformation.GetType(buffer);
            if (type == "IFCSECTIONALAREAINTEGRALMEASURE")
            {
                position++;

                var tokenList = entityTokens[position] as IFCEntityTokenList;

                if (tokenList == null)
                {
                    return null;
                }

                int innerPosition = 0;

                // The list's children are read from index zero, apart from the outer position.
                value.GenerateMembersFromEntityTokens(tokenList.Children, ref innerPosition);

                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (referenceIndex >= 0)
                {
                    position ++;

                    return new IfcSectionalAreaIntegralMeasure(new IFCObjectReference(referenceIndex));
                }

                // A bare number advances the outer position directly.
                value.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return value;
        }

        /// <summary>
        /// XmlConvert formats without regard to the current culture, so 1.5 is always written as
        /// 1.5, never 1,5; infinities come out as INF and -INF.
        /// </summary>
        public override string GetValueString()
        {
            return System.Xml.XmlConvert.ToString(Value);
        }
    }
}
