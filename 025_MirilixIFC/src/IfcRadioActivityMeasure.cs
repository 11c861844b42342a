namespace Mirilix.IFC
{
    using System.Collections.Generic;
    using System.Xml;
    using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    /// <summary>
    /// The unit of radioactivity is the becquerel (Bq),
    /// equal to one disintegration per second. For radiological purposes, 
    /// 1 Bq is a very small quantity, so prefixes are frequently used with  
    /// the unit, such as kilo (kBq = 1000 Bq) and mega (MBq = 1000 kBq).
    /// </summary>
    public class IfcRadioActivityMeasure : IFCBasicObject
    {
        /// <summary>
        /// Holds the parsed number, with no unit conversion applied.
        /// </summary>
        public double Value { get; set; }

        public IfcRadioActivityMeasure(int index = -1)
            : base(index) { }

        public IfcRadioActivityMeasure(IFCObjectReference objectReference)
            : base(objectReference) { }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Reads one numeric token at the shared position, after any base attributes.
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }

        /// <summary>
        /// Null or end of input returns null with position unchanged, and an optional token is
        /// consumed and yields null. A reference gives a placeholder, and a typed or bare value
        /// fills a new object.
        /// </summary>
        public static IFCBasicObject GenerateIfcRadioActivityMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                // this is an "OPTIONAL" STRING
                position++;
                return null;
            }

            IfcRadioActivityMeasure IfcRadioActivityMeasureObj = new IfcRadioActivityMeasure(index);
            string entityString = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(entityString);

            // The typed form wraps the number in a token list after the keyword. The keyword and
            // the list are both consumed, so position ends past the list.
            if (typeString == "IFCRADIOACTIVITYMEASURE")
            {
                position++;

                IFCEntityTokenList childTokenList = entityTokens[position] as IFCEntityTokenList;
                if (childTokenList == null)
                {
                    // If no list follows the keyword, the result is null and position stays on the
                    // token after the keyword.
                    return null;
                }

                int childPos = 0;
                IfcRadioActivityMeasureObj.GenerateMembersFromEntityTokens(childTokenList.Children, ref childPos);
                position++;
            }
            else
            {
                // check if the identifier is a reference
                int refIndex = IFCDataTransformation.GetReferenceIndex(entityString);

                if (refIndex >= 0)
                {
                    position++;
                    return new IfcRadioActivityMeasure(new IFCObjectReference(refIndex));
                }

                // With no keyword and no reference, the number is read in place from the caller's
                // tokens, and the caller's position advances.
                IfcRadioActivityMeasureObj.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return IfcRadioActivityMeasureObj;
        }

        /// <summary>
        /// Gets value as string.
        /// </summary>
        /// <returns></returns>
        public override string GetValueString()
        {
            // XmlConvert formats the number the same way in every culture, so 1500.5 becomes
            // "1500.5" and never "1500,5".
            return XmlConvert.ToString(Value);
        }
    }
}
