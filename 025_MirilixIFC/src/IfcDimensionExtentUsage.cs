/*
 * Wraps one of two values, ORIGIN or TARGET, with EMPTY_STRING standing for no value. Values
 * travel as dot-delimited text: String2EnumType parses it and EnumType2String writes it back. The
 * factory accepts the value in three forms: wrapped as IFCDIMENSIONEXTENTUSAGE(...), as a
 * reference, or as a bare token in the enclosing list.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcDimensionExtentUsage : IFCBasicObject
	{
		/// <summary>
		/// Both constructors that take no text start at EMPTY_STRING, so an object whose token is
		/// never read reports no value.
		/// </summary>
		public IfcDimensionExtentUsage(int index = - 1) : base(index) {Value = IfcDimensionExtentUsageEnum.EMPTY_STRING;  }
		
		public IfcDimensionExtentUsage(IFCObjectReference objectReference) : base(objectReference) { Value = IfcDimensionExtentUsageEnum.EMPTY_STRING; }

		public IfcDimensionExtentUsage(string enumTypeName, int index = -1) : base(index) { Value = String2EnumType(enumTypeName); }


        public enum IfcDimensionExtentUsageEnum
        {
            ORIGIN, 
            TARGET, 
            EMPTY_STRING
        }
        
        public  IfcDimensionExtentUsageEnum Value
        {
            get;
            set;
        }
        
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Consumes exactly one token and turns its text into an enum value; any text that does
            // not match gives EMPTY_STRING.
            Value = String2EnumType(entityTokens[position ++ ].EntityTokenBuffer);

		}
		
        public static IFCBasicObject GenerateIfcDimensionExtentUsageFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
			if (entityTokens == null || position >= entityTokens.Count)
			{
				return null;
			}

			if (entityTokens[position].IsOptional())
			{
				position ++;
				return null;
			}

            var results = new IfcDimensionExtentUsage(index);
            var value = entityTokens[position].EntityTokenBuffer;
            var type = IFCDataTransformation.GetType(value);
            if (type == "IFCDIMENSIONEXTENTUSAGE")
            {
                position ++;
                var entityTokenValues = entityTokens[position] as IFCEntityTokenList;
                if (entityTokenValues == null)
                {
                    return null;
                }
	            var dummy1 = 0;
                results.GenerateMembersFromEntityTokens(entityTokenValues.Children, ref dummy1);

                position ++;
            }
            else
            {
                var reference = IFCDataTransformation.GetReferenceIndex(value);
                if (reference >= 0)
                {
                    position ++;
                    return new IfcDimensionExtentUsage(new IFCObjectReference(reference));
                }
                // In the bare case, such as a token .TARGET. in the enclosing list, the value is
                // read where it stands and position moves past it.
                results.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return results;
        }

        public static IfcDimensionExtentUsageEnum String2EnumType(string enumTypeName)
        {
            var result = IfcDimensionExtentUsageEnum.EMPTY_STRING;

			if (!string.IsNullOrEmpty(enumTypeName))
			{
				// Trimming and upper-casing let " .origin. " match as ".ORIGIN."; a null or empty
				// name skips this step and falls to the default case.
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			}
            switch (enumTypeName)
            {
                case ".ORIGIN.": result = IfcDimensionExtentUsageEnum.ORIGIN;break;
                case ".TARGET.": result = IfcDimensionExtentUsageEnum.TARGET;break;
                // Anything else, including a name without the surrounding dots, maps to
                // EMPTY_STRING.
                default: result = IfcDimensionExtentUsageEnum.EMPTY_STRING;break;
            }

            return result;
        }

        public static string EnumType2String(IfcDimensionExtentUsageEnum enumTypeConstant)
        {
             // EMPTY_STRING is written as an empty string rather than ".EMPTY_STRING.", and
             // String2EnumType maps that empty string back to EMPTY_STRING.
             if (enumTypeConstant == IfcDimensionExtentUsageEnum.EMPTY_STRING)
            {
                return string.Empty;
            }

           // For example, TARGET gives ".TARGET.", which is the same text String2EnumType accepts.
           var result = "." + Enum.GetName(typeof(IfcDimensionExtentUsageEnum), enumTypeConstant) + ".";
            
            return result;
        }

	}
}
