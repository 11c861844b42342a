using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
namespace Mirilix.IFC
{
    /// <summary>
    /// Enumerated flag. EMPTY_STRING means no recognised value, and all constructors without a name
    /// start from it.
    /// </summary>
    public class IfcPhysicalOrVirtualEnum : IFCBasicObject
    {
        #region constructors
        public IfcPhysicalOrVirtualEnum(int index = -1)
            : base(index)
        {
			Value = IfcPhysicalOrVirtualEnumEnum.EMPTY_STRING;
        }
        public IfcPhysicalOrVirtualEnum(IFCObjectReference objectReference)
            : base(objectReference)
        {
			Value = IfcPhysicalOrVirtualEnumEnum.EMPTY_STRING;
        }
        /// <summary>
        /// Builds the flag directly from its dotted text form, such as ".PHYSICAL.".
        /// </summary>
        public IfcPhysicalOrVirtualEnum(string enumTypeName, int index = -1)
            : base(index)
        {
			Value = String2EnumType(enumTypeName);
        }
        #endregion


        #region members
		/// <summary>
		/// EMPTY_STRING has the implicit value 3 and is never written out.
		/// </summary>
		public enum IfcPhysicalOrVirtualEnumEnum { PHYSICAL = 0, VIRTUAL= 1, NOTDEFINED= 2, EMPTY_STRING}
		public IfcPhysicalOrVirtualEnumEnum Value { get; set; }
        #endregion


        #region Methods
        /// <summary>
        /// generate the member variables from the EntityTokens list
        /// </summary>
        /// <param name="entityTokens">entity token list that are used to generate the member variables</param>
        /// <param name="position">the start token position and return the position where to stop</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
				// Consumes exactly one token, its raw text, whatever that text holds.
				Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }
        /// <summary>
        /// generate the IfcBasicObject from EntityTokens
        /// </summary>
        /// <param name="entityTokens">entity token list that are used to generate the target object</param>
        /// <param name="position">the start token position and return the position where to stop</param>
        /// <returns>the generated bascic object</returns>
        public static IFCBasicObject GenerateIfcPhysicalOrVirtualEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
        	if (entityTokens == null || position >= entityTokens.Count)
        	{
        	    return null;
        	}
        	if (entityTokens[position].IsOptional())
        	{
        	    position++;//skip the optional entity 
        	    return null;
        	}
        	// Created before the branch so a bare value token can be read into it.
        	IfcPhysicalOrVirtualEnum targetObject = new IfcPhysicalOrVirtualEnum(index);
        	string entityTokenString = entityTokens[position].EntityTokenBuffer;
        	string type = IFCDataTransformation.GetType(entityTokenString);
        	// The typed form carries the enum token inside a list that follows.
        	if (type == "IFCPHYSICALORVIRTUALENUM")
        	{
        	    position++;//skip the type keyword 
        	    IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
        	    if (entityTokenList == null)
        	    {
        	        return null;
        	    }
        	    int i = 0;
        	    targetObject.GenerateMembersFromEntityTokens(entityTokenList.Children, ref i);
        	    position++;//skip the entity token list
        	}
        	else
        	{
        	    int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenString);
        	    if (referenceIndex >= 0)
        	    {
        	        position++;//skip the reference token
        	        return new IfcPhysicalOrVirtualEnum(new IFCObjectReference(referenceIndex));
        	    }
        	    else
        	    {
        	        // A bare token such as .VIRTUAL. is read directly at the current position.
        	        targetObject.GenerateMembersFromEntityTokens(entityTokens, ref position);
        	    }
        	}
        
            return targetObject;
        }

        /// <summary>
        /// convert enum type string to the constant
        /// </summary>
        /// <param name="enumTypeName">enum type string</param>
        /// <returns>enum type constant</returns>
        public static IfcPhysicalOrVirtualEnumEnum String2EnumType(string enumTypeName)
        {
			// Null, empty or unmatched input gives EMPTY_STRING.
			IfcPhysicalOrVirtualEnumEnum enumTypeConstant = IfcPhysicalOrVirtualEnumEnum.EMPTY_STRING;
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                // Matching is case-insensitive and ignores surrounding whitespace, so " .physical.
                // " gives PHYSICAL.
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }
            // A null name reaches the switch unchanged and goes to the default case.
            switch (enumTypeName)
            {
				case ".PHYSICAL.":
					enumTypeConstant = IfcPhysicalOrVirtualEnumEnum.PHYSICAL;
					break;
				case ".VIRTUAL.":
					enumTypeConstant = IfcPhysicalOrVirtualEnumEnum.VIRTUAL;
					break;
				case ".NOTDEFINED.":
					enumTypeConstant = IfcPhysicalOrVirtualEnumEnum.NOTDEFINED;
					break;
                default:
					enumTypeConstant = IfcPhysicalOrVirtualEnumEnum.EMPTY_STRING;
					break;
            }
            return enumTypeConstant;
        }

        /// <summary>
        /// convert enum constant to the target string
        /// </summary>
        /// <param name="enumTypeConstant">enum type constant</param>
        /// <returns>enum type string</returns>
        public static string EnumType2String(IfcPhysicalOrVirtualEnumEnum enumTypeConstant)
        {
            // EMPTY_STRING turns into an empty string, so an unset flag writes nothing.
            if (enumTypeConstant == IfcPhysicalOrVirtualEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }
        
        	// Wraps the member name in dots, so VIRTUAL becomes ".VIRTUAL." and round-trips
        	// through String2EnumType.
        	string enumTypeName = "." + Enum.GetName(typeof(IfcPhysicalOrVirtualEnumEnum), enumTypeConstant) + ".";
            return enumTypeName;
        }
        #endregion
    }
}
