/*
 * Holds one door panel operation value and converts it between the enumeration and dotted token
 * text such as ".SLIDING.". Its factory reads a value from a token list at a shared position in
 * one of three forms: a type name with an argument list, a reference, or a bare dotted token. It
 * returns null for an exhausted list or an optional marker. String2EnumType and EnumType2String
 * are inverse mappings for every member except EMPTY_STRING, which stands for unrecognised or
 * absent text.
 */
using Mirilix.IFC.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	#region Enumerations

	public class IfcDoorPanelOperationEnum : IFCBasicObject
	{
		/// <summary>
		/// Member names must equal the token text between the dots, because EnumType2String builds
		/// its output from Enum.GetName.
		/// </summary>
		public enum IfcDoorPanelOperationEnumEnum
		{
			SWINGING,
			DOUBLE_ACTING,
			SLIDING,
			FOLDING,
			REVOLVING,
			ROLLINGUP,
			USERDEFINED,
			NOTDEFINED,
			
			//Internal Identifier only
			EMPTY_STRING
		}

		#region Properties

		public IfcDoorPanelOperationEnumEnum Value { get; set; }
		
		#endregion Properties
		
		#region Constructor
			
		public IfcDoorPanelOperationEnum(int index = -1) : base(index)
		{
			Value = IfcDoorPanelOperationEnumEnum.EMPTY_STRING;
		}
						
		public IfcDoorPanelOperationEnum(IFCObjectReference objectReference)
			: base(objectReference)
		{
			Value = IfcDoorPanelOperationEnumEnum.EMPTY_STRING;
		}
		
		public IfcDoorPanelOperationEnum(string enumTypeName, int index = -1) : base(index)
		{
			Value = String2EnumType(enumTypeName);
		}
		
		#endregion Constructors
		
		#region Factory
		
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if(entityTokens == null)
			{
				return;
			}
			
			#region Base Type
			
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			
			#endregion Base Type

			#region Defined Type Specific
			
			// Reads one token after the base class's attributes and advances position past it. The
			// token must exist at position.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);

			#endregion Defined Type Specific

		}
		
		public static IFCBasicObject GenerateIfcDoorPanelOperationEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if(entityTokens == null || position >= entityTokens.Count) 
			{
				return null;
			}
			
			// The optional marker is consumed so the caller's next attribute starts on the right
			// token.
			if(entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}
			
			IfcDoorPanelOperationEnum ifcDoorPanelOperationEnum = new IfcDoorPanelOperationEnum(index);

			#region Type			
			
			string buffer = entityTokens[position].EntityTokenBuffer;
			string tokenBufferType = IFCDataTransformation.GetType(buffer);
			// Typed form: the value sits inside the following list and is parsed from child 0.
			// Position ends after the list.
			if(tokenBufferType == "IFCDOORPANELOPERATIONENUM")
			{
				position++;
				
				IFCEntityTokenList argsEntityTokenList = entityTokens[position] as IFCEntityTokenList;
			
				if (argsEntityTokenList == null)
				{
					return null;
				}
			
				int pos = 0;
			
				ifcDoorPanelOperationEnum.GenerateMembersFromEntityTokens(argsEntityTokenList.Children, ref pos);
						
				position++;
			}
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(buffer);
				// A reference yields an instance carrying only the index. Any other token is
				// parsed in place as the dotted value.
				if( refIndex >= 0)
				{
					//Reference
					position++;
					return new IfcDoorPanelOperationEnum(new IFCObjectReference(refIndex));
				}
				else
				{
					ifcDoorPanelOperationEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
				}
			}
			
			#endregion Type

			return ifcDoorPanelOperationEnum;
		}
		
		#endregion Factory
		
	
		
		#region Static Functions

		public static IfcDoorPanelOperationEnumEnum String2EnumType(string enumTypeName)
		{
			IfcDoorPanelOperationEnumEnum enumTypeConstant = IfcDoorPanelOperationEnumEnum.EMPTY_STRING;

			if(!String.IsNullOrEmpty(enumTypeName))
			{
				// Matching ignores case and surrounding spaces: " .double_acting. " becomes
				// ".DOUBLE_ACTING." and maps to DOUBLE_ACTING. Null or empty text skips this step
				// and falls to the default case.
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			}
						
			switch(enumTypeName)
			{
				case ".SWINGING.":
					enumTypeConstant = IfcDoorPanelOperationEnumEnum.SWINGING;
					break;			
				case ".DOUBLE_ACTING.":
					enumTypeConstant = IfcDoorPanelOperationEnumEnum.DOUBLE_ACTING;
					break;			
				case ".SLIDING.":
					enumTypeConstant = IfcDoorPanelOperationEnumEnum.SLIDING;
					break;			
				case ".FOLDING.":
					enumTypeConstant = IfcDoorPanelOperationEnumEnum.FOLDING;
					break;			
				case ".REVOLVING.":
					enumTypeConstant = IfcDoorPanelOperationEnumEnum.REVOLVING;
					break;			
				case ".ROLLINGUP.":
					enumTypeConstant = IfcDoorPanelOperationEnumEnum.ROLLINGUP;
					break;			
				case ".USERDEFINED.":
					enumTypeConstant = IfcDoorPanelOperationEnumEnum.USERDEFINED;
					break;			
				case ".NOTDEFINED.":
					enumTypeConstant = IfcDoorPanelOperationEnumEnum.NOTDEFINED;
					break;			
									
				// Unknown names and undotted text such as "SLIDING" give EMPTY_STRING, not an
				// exception.
				default:
					enumTypeConstant = IfcDoorPanelOperationEnumEnum.EMPTY_STRING;
					break;
			}

			return enumTypeConstant;
		}
		
		public static string EnumType2String(IfcDoorPanelOperationEnumEnum enumTypeConstant)
		{
			// EMPTY_STRING writes as an empty string, so an unset value produces no token text.
			if(enumTypeConstant == IfcDoorPanelOperationEnumEnum.EMPTY_STRING)
			{
				return String.Empty;
			}
			
			string enumTypeName;

			enumTypeName = '.' + Enum.GetName(typeof(IfcDoorPanelOperationEnumEnum), enumTypeConstant) + '.';
			
			return enumTypeName;
		}
		
		#endregion Static Functions
	}
	
	#endregion Enumerations
}
