/*
 * Holds a single double measure read from the token stream and writes it back as text. The reader
 * takes one of three forms: the type name followed by a token list that holds the number, a
 * reference, or a bare number converted where it stands.
 */
using System.Collections.Generic;
using System.Xml;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcVaporPermeabilityMeasure : IFCBasicObject
    {
        public double Value { get; set; }

        public IfcVaporPermeabilityMeasure(int index = -1) : base(index) { }

        public IfcVaporPermeabilityMeasure(IFCObjectReference objectReference) : base(objectReference) { }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // position is passed by reference, so the caller's counter follows whatever
            // Convert2Double consumed.
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcVaporPermeabilityMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcVaporPermeabilityMeasure entity = new IfcVaporPermeabilityMeasure(index);

            string bufferstring = entityTokens[position].EntityTokenBuffer;
            string datatype = IFCDataTransformation.GetType(bufferstring);

            // In the typed form, position moves past the type name and then past the list. A
            // missing list returns null after a move of one.
            if (datatype == "IFCVAPORPERMEABILITYMEASURE")
            {
                position += 1;
                IFCEntityTokenList datalist = entityTokens[position] as IFCEntityTokenList;
                if (datalist == null)
                    return null;
                int tokenposition = 0;
                entity.GenerateMembersFromEntityTokens(datalist.Children, ref tokenposition);
                position += 1;
            }
            else
            {
                int referenceindex = IFCDataTransformation.GetReferenceIndex(bufferstring);
                if (referenceindex >= 0)
                {
                    position += 1;
                    return new IfcVaporPermeabilityMeasure(new IFCObjectReference(referenceindex));
                }

                // A bare token is converted directly from the outer list.
                entity.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return entity;
        }

        public override string GetValueString()
        {
            // XmlConvert formats the number independently of the current culture, so 0.5 always
            // gives "0.5" and positive infinity gives "INF".
            string str = XmlConvert.ToString(Value);
            return str;
        }
    }
}
