/*
 * Wraps a direction sense of POSITIVE or NEGATIVE, with EMPTY_STRING meaning no value, and
 * converts it to and from dot-delimited text such as .POSITIVE. The factory reads it in three
 * forms: wrapped as IFCDIRECTIONSENSEENUM(...), as a reference placeholder, or as a bare token in
 * the enclosing list. It creates the result object before looking at the token.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcDirectionSenseEnum : IFCBasicObject
	{
		public IfcDirectionSenseEnum(int index = - 1) : base(index) {Value = IfcDirectionSenseEnumEnum.EMPTY_STRING;  }
		
		public IfcDirectionSenseEnum(IFCObjectReference objectReference) : base(objectReference) { Value = IfcDirectionSenseEnumEnum.EMPTY_STRING; }

		/// <summary>
		/// Builds the value straight from text, so new IfcDirectionSenseEnum(".negative.") gets
		/// NEGATIVE.
		/// </summary>
		public IfcDirectionSenseEnum(string enumTypeName, int index = -1) : base(index) { Value = String2EnumType(enumTypeName); }


        public enum IfcDirectionSenseEnumEnum
        {
            POSITIVE, 
            NEGATIVE, 
            EMPTY_STRING
        }
        
        public  IfcDirectionSenseEnumEnum Value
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

            // One token is consumed per value, and its text goes through the same parser the text
            // constructor uses.
            Value = String2EnumType(entityTokens[position ++ ].EntityTokenBuffer);

		}
		
        public static IFCBasicObject GenerateIfcDirectionSenseEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            var results = new IfcDirectionSenseEnum(index);
            var value = entityTokens[position].EntityTokenBuffer;
            var type = IFCDataTransformation.GetType(value);
            if (type == "IFCDIRECTIONSENSEENUM")
            {
                position ++;
                // The wrapped form needs a list token after the type name; without one, null is
                // returned and position is left on that token.
                var entityTokenValues = entityTokens[position] as IFCEntityTokenList;
                if (entityTokenValues == null)
                {
                    return null;
                }
	            var dummy1 = 0;
                results.GenerateMembersFromEntityTokens(entityTokenValues.Children, ref dummy1);

                // Steps past the wrapped list, so position ends two tokens after where it started.
                position ++;
            }
            else
            {
                var reference = IFCDataTransformation.GetReferenceIndex(value);
                if (reference >= 0)
                {
                    position ++;
                    return new IfcDirectionSenseEnum(new IFCObjectReference(reference));
                }
                // A bare token such as .POSITIVE. is read in place, which moves position past it.
                results.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return results;
        }

        public static IfcDirectionSenseEnumEnum String2EnumType(string enumTypeName)
        {
            var result = IfcDirectionSenseEnumEnum.EMPTY_STRING;

			if (!string.IsNullOrEmpty(enumTypeName))
			{
				// Normalising lets lower-case or padded text match; null and empty names reach the
				// default case unchanged.
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			}
            switch (enumTypeName)
            {
                case ".POSITIVE.": result = IfcDirectionSenseEnumEnum.POSITIVE;break;
                case ".NEGATIVE.": result = IfcDirectionSenseEnumEnum.NEGATIVE;break;
                default: result = IfcDirectionSenseEnumEnum.EMPTY_STRING;break;
            }

            return result;
        }

        public static string EnumType2String(IfcDirectionSenseEnumEnum enumTypeConstant)
        {
             // EMPTY_STRING is written as empty text, which String2EnumType maps back to
             // EMPTY_STRING.
             if (enumTypeConstant == IfcDirectionSenseEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }

           var result = "." + Enum.GetName(typeof(IfcDirectionSenseEnumEnum), enumTypeConstant) + ".";
            
            return result;
        }

	}
}
