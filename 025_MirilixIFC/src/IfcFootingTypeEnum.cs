namespace Mirilix.IFC
{
    using System.Collections.Generic;
    using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    /// <summary>
    /// Wraps the footing kind as a parsed object so it can also arrive as a reference.
    /// </summary>
    public class IfcFootingTypeEnum : IFCBasicObject
    {
		public enum IfcFootingTypeEnumEnum
    	{
			FOOTING_BEAM = 0,
			PAD_FOOTING = 1,
			PILE_CAP = 2,
			STRIP_FOOTING = 3,
			USERDEFINED = 4,
			NOTDEFINED = 5,
			/// <summary>
			/// EMPTY_STRING is the fallback for null, empty or unknown text; it is not a value from
			/// the file.
			/// </summary>
			EMPTY_STRING = 6,
    	}
				
        public IfcFootingTypeEnumEnum Value { get; set; }
		
	    /// <summary>
        /// The empty constructor.
        /// </summary>
        public IfcFootingTypeEnum(int index = -1) : base(index) 
		{
			// Starts as EMPTY_STRING, so an object whose value is never read reports no kind.
			this.Value = IfcFootingTypeEnumEnum.EMPTY_STRING;
		}

		/// <summary>
        /// The constructor with model object reference.
        /// </summary>
        public IfcFootingTypeEnum(IFCObjectReference objectReference) : base(objectReference) 
		{
			this.Value = IfcFootingTypeEnumEnum.EMPTY_STRING;
		}

        /// <summary>
        /// The constructor with specifying the property name.
        /// </summary>
        public IfcFootingTypeEnum(string enumTypeName, int index = -1) : base(index) 
        {
		    // Unknown names map to EMPTY_STRING rather than throwing.
		    this.Value = String2EnumType(enumTypeName);
        }
		
		/// <summary>
        /// This method generates the members of the object from a given entity token list.
        /// </summary> 
        /// <param name="entityTokens">The entity token list to populate the object with data.</param>
        /// <param name="position">The number of entity tokens that have been transferred.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // Do not go on if the entity token list is null
            if (entityTokens == null)
            {
                return;
            }

            // Invoke the base method.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Generate members.
			this.Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// This method generates an object data from a given entity token list.
        /// </summary> 
        /// <param name="entityTokens">The entity token list to populate the object with data.</param>
        /// <param name="position">The number of entity tokens that have been transferred.</param>
        /// <param name="index">The index of the object data that to be generated.</param>
        /// <returns>A new object generated.</returns>
		public static IFCBasicObject GenerateIfcFootingTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
			// A null list or a position past the end yields null without moving the position.
			if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // Create the base object.
			var basicObj = new IfcFootingTypeEnum(index);

            var entityToken = entityTokens[position].EntityTokenBuffer;
            var typeName = IFCDataTransformation.GetType(entityToken);
			// When the type name matches, the value sits in the following token list, and both
			// tokens are consumed.
			if (typeName == "IFCFOOTINGTYPEENUM")
            {
                position++;

                // Get the entity token list.
                var entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (entityTokenList == null)
                {
                    return null;
                }

                // Fill the inner member.
                var nums = 0;
                basicObj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref nums);

                position++;
            }
            else
            {
                // Get the reference number.
                var referenceNumber = IFCDataTransformation.GetReferenceIndex(entityToken);
                if (referenceNumber >= 0)
                {
                    position++;
                    return new IfcFootingTypeEnum(new IFCObjectReference(referenceNumber));
                }
                // Otherwise the token is itself the enumeration text, such as ".PILE_CAP.".
                basicObj.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return basicObj;
        }
		
		/// <summary>
        /// This method converts an enumeration string to its corresponding constant.
        /// </summary>
        /// <param name="enumTypeName">An enumeration string.</param>
        /// <returns>An enumeration constant.</returns>
        public static IfcFootingTypeEnumEnum String2EnumType(string enumTypeName)
        {
			IfcFootingTypeEnumEnum enumTypeConstant = IfcFootingTypeEnumEnum.EMPTY_STRING;
			// Null or empty text skips trimming and falls to the default branch, giving
			// EMPTY_STRING.
			if (!string.IsNullOrEmpty(enumTypeName))
			{
				// Trimming and upper-casing let " .pile_cap. " match ".PILE_CAP.".
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			}
			
			// The names must keep their surrounding dots; "PILE_CAP" without them gives
			// EMPTY_STRING.
			switch (enumTypeName)
			{
            	case ".FOOTING_BEAM.":
					enumTypeConstant = IfcFootingTypeEnumEnum.FOOTING_BEAM;
					break; 
            	case ".PAD_FOOTING.":
					enumTypeConstant = IfcFootingTypeEnumEnum.PAD_FOOTING;
					break; 
            	case ".PILE_CAP.":
					enumTypeConstant = IfcFootingTypeEnumEnum.PILE_CAP;
					break; 
            	case ".STRIP_FOOTING.":
					enumTypeConstant = IfcFootingTypeEnumEnum.STRIP_FOOTING;
					break; 
            	case ".USERDEFINED.":
					enumTypeConstant = IfcFootingTypeEnumEnum.USERDEFINED;
					break; 
            	case ".NOTDEFINED.":
					enumTypeConstant = IfcFootingTypeEnumEnum.NOTDEFINED;
					break; 
            	default:
					enumTypeConstant = IfcFootingTypeEnumEnum.EMPTY_STRING;
					break;
			}
			
			return enumTypeConstant;
        }
				
        /// <summary>
        /// This method converts an enumeration constant to its corresponding string.
        /// </summary>
        /// <param name="enumTypeConstant">An enumeration constant.</param>
        /// <returns>An enumeration string.</returns>
        public static string EnumType2String(IfcFootingTypeEnumEnum enumTypeConstant)
        {
        	// EMPTY_STRING writes as an empty string, so it never becomes ".EMPTY_STRING.".
        	if (enumTypeConstant == IfcFootingTypeEnumEnum.EMPTY_STRING)
			{
				return string.Empty;
			}
			
			// Wraps the constant name in dots, so PAD_FOOTING becomes ".PAD_FOOTING.", the same
			// form String2EnumType reads back.
			string entityToken = "." + System.Enum.GetName(typeof(IfcFootingTypeEnumEnum), enumTypeConstant) + ".";
            return entityToken;
        }
    }
}
