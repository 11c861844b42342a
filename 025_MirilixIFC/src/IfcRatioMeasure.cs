/*
 * Represents a ratio measure as one double in Value. Parsing follows the same decision order as
 * other simple types: an optional marker, a typed IFCRATIOMEASURE wrapper with a nested list, a
 * reference, or an inline number. The number itself is read by
 * IFCDataTransformation.Convert2Double, which advances the position. GetValueString writes Value
 * using XML number formatting.
 */
using System.Collections.Generic;
using System.Xml;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcRatioMeasure : IFCBasicObject
    {
        // member definition
        public double Value { get; set; }

        public IfcRatioMeasure(int index = -1) : base(index)
        {
        }

        public IfcRatioMeasure(Data.IFCObjectReference objectReference) : base(objectReference)
        {
        }

        // parse the entityTokens to get its member values
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Convert2Double takes the position by reference, so however many tokens it consumes,
            // the caller continues after them.
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcRatioMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // optional member, skip it and return null
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            IfcRatioMeasure member = new IfcRatioMeasure(index);

            // for some developers' designs, ifc model inheritance use nested structure to represent member values.
            string typeString = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(typeString);
            // Typed wrapper: the number is parsed from the nested list's children starting at 0,
            // then the outer position skips the list, two outer tokens in total.
            if (type == "IFCRATIOMEASURE")
            {
                ++position;
                IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
                if (tokenList == null)
                    return null;

                int subPosition = 0;
                member.GenerateMembersFromEntityTokens(tokenList.Children, ref subPosition);
                ++position;
            }
            else // try to resolve by reference or string/value
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(typeString);
                if (referenceIndex >= 0) // it is a reference
                {
                    ++position;
                    // The reference placeholder carries no number; Value stays at the double
                    // default of 0 until resolved.
                    return new IfcRatioMeasure(new Data.IFCObjectReference(referenceIndex));
                }
                else
                {
                    member.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return member;
        }

        // override to return its member value(s) as a string
        public override string GetValueString()
        {
            // XmlConvert formats the number without regard to the current culture, so 0.25 is
            // always "0.25" with a dot; infinities come out as "INF" or "-INF".
            return XmlConvert.ToString(this.Value);
        }
    }
}
