/*
 * Holds a time measure as a double and moves it between the token stream and text. The value
 * arrives wrapped in its named type, as a reference to be resolved later, or as a bare number read
 * from the current position.
 */
using Mirilix.IFC.Base;
using System.Collections.Generic;
using System.Xml;

namespace Mirilix.IFC
{
    public class IfcTimeMeasure : IFCBasicObject
    {
        public double Value { get; set; }

        public IfcTimeMeasure(int index = -1)
            : base(index)
        {
        }

        public IfcTimeMeasure(Mirilix.IFC.Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Convert2Double reads from the shared cursor once the base attributes have been
            // consumed.
            this.Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcTimeMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if ((null == entityTokens) || (position >= entityTokens.Count))
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            // The object created here is dropped if the token turns out to be a reference.
            IfcTimeMeasure obj = new IfcTimeMeasure(index);
            string line = entityTokens[position].EntityTokenBuffer;
            string entityName = IFCDataTransformation.GetType(line);
            // In the named form, the list after the name holds the value. Position ends two tokens
            // past where it started.
            if ("IFCTIMEMEASURE" == entityName)
            {
                position++;
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (null == entityTokenList)
                {
                    return null;
                }
                int tempPosition = 0;
                obj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref tempPosition);
                position++;
                return obj;
            }
            // A reference yields a placeholder holding only its index, and one token is consumed.
            int referenceIndex = IFCDataTransformation.GetReferenceIndex(line);
            if (referenceIndex >= 0)
            {
                position++;
                return new IfcTimeMeasure(new Mirilix.IFC.Data.IFCObjectReference(referenceIndex));
            }
            // As the fallback, the number is parsed in place from the outer list.
            obj.GenerateMembersFromEntityTokens(entityTokens, ref position);
            return obj;
        }

        public override string GetValueString()
        {
            // The text is produced by XmlConvert, so 60 becomes "60" and the decimal separator
            // does not depend on culture.
            return XmlConvert.ToString(this.Value);
        }
    } // end class IfcTimeMeasure
} // end namespace Mirilix.IFC
