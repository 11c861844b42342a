/*
 * Holds one door panel position value (LEFT, MIDDLE, RIGHT or NOTDEFINED) and converts it to and
 * from dotted token text such as ".LEFT.". The factory reads from a token list at a position owned
 * by the caller and accepts three shapes: a type name with an argument list, a reference to
 * another object, or the bare dotted value. A null or exhausted list returns null without moving,
 * while an optional marker is consumed before null is returned.
 */
using Mirilix.IFC.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	#region Enumerations

	public class IfcDoorPanelPositionEnum : IFCBasicObject
	{
		public enum IfcDoorPanelPositionEnumEnum
		{
			LEFT,
			MIDDLE,
			RIGHT,
			NOTDEFINED,
			
			//Internal Identifier only
			EMPTY_STRING
		}

		#region Properties

		public IfcDoorPanelPositionEnumEnum Value { get; set; }
		
		#endregion Properties
		
		#region Constructor
			
		public IfcDoorPanelPositionEnum(int index = -1) : base(index)
		{
			Value = IfcDoorPanelPositionEnumEnum.EMPTY_STRING;
		}
						
		public IfcDoorPanelPositionEnum(IFCObjectReference objectReference)
			: base(objectReference)
		{
			Value = IfcDoorPanelPositionEnumEnum.EMPTY_STRING;
		}
		
		public IfcDoorPanelPositionEnum(string enumTypeName, int index = -1) : base(index)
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
			
			// Exactly one token is read for the value, after the base class's attributes, and
			// position moves past it.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);

			#endregion Defined Type Specific

		}
		
		public static IFCBasicObject GenerateIfcDoorPanelPositionEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if(entityTokens == null || position >= entityTokens.Count) 
			{
				return null;
			}
			
			if(entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}
			
			IfcDoorPanelPositionEnum ifcDoorPanelPositionEnum = new IfcDoorPanelPositionEnum(index);

			#region Type			
			
			string buffer = entityTokens[position].EntityTokenBuffer;
			string tokenBufferType = IFCDataTransformation.GetType(buffer);
			// When the type name matches, the list after it holds the value. The nested read uses
			// its own position starting at 0, and the outer position skips both tokens.
			if(tokenBufferType == "IFCDOORPANELPOSITIONENUM")
			{
				position++;
				
				IFCEntityTokenList argsEntityTokenList = entityTokens[position] as IFCEntityTokenList;
			
				if (argsEntityTokenList == null)
				{
					// At this point position has moved past the type name but not past the
					// non-list token.
					return null;
				}
			
				int pos = 0;
			
				ifcDoorPanelPositionEnum.GenerateMembersFromEntityTokens(argsEntityTokenList.Children, ref pos);
						
				position++;
			}
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(buffer);
				if( refIndex >= 0)
				{
					//Reference
					position++;
					// Reference-only instance; Value remains EMPTY_STRING.
					return new IfcDoorPanelPositionEnum(new IFCObjectReference(refIndex));
				}
				else
				{
					ifcDoorPanelPositionEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
				}
			}
			
			#endregion Type

			return ifcDoorPanelPositionEnum;
		}
		
		#endregion Factory
		
	
		
		#region Static Functions

		public static IfcDoorPanelPositionEnumEnum String2EnumType(string enumTypeName)
		{
			IfcDoorPanelPositionEnumEnum enumTypeConstant = IfcDoorPanelPositionEnumEnum.EMPTY_STRING;

			if(!String.IsNullOrEmpty(enumTypeName))
			{
				// Example: "right" with no dots becomes "RIGHT", matches no case and yields
				// EMPTY_STRING, while ".right." becomes ".RIGHT." and yields RIGHT.
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			}
						
			switch(enumTypeName)
			{
				case ".LEFT.":
					enumTypeConstant = IfcDoorPanelPositionEnumEnum.LEFT;
					break;			
				case ".MIDDLE.":
					enumTypeConstant = IfcDoorPanelPositionEnumEnum.MIDDLE;
					break;			
				case ".RIGHT.":
					enumTypeConstant = IfcDoorPanelPositionEnumEnum.RIGHT;
					break;			
				case ".NOTDEFINED.":
					enumTypeConstant = IfcDoorPanelPositionEnumEnum.NOTDEFINED;
					break;			
									
				default:
					enumTypeConstant = IfcDoorPanelPositionEnumEnum.EMPTY_STRING;
					break;
			}

			return enumTypeConstant;
		}
		
		public static string EnumType2String(IfcDoorPanelPositionEnumEnum enumTypeConstant)
		{
			// The internal EMPTY_STRING member writes as an empty string instead of
			// ".EMPTY_STRING.".
			if(enumTypeConstant == IfcDoorPanelPositionEnumEnum.EMPTY_STRING)
			{
				return String.Empty;
			}
			
			string enumTypeName;

			enumTypeName = '.' + Enum.GetName(typeof(IfcDoorPanelPositionEnumEnum), enumTypeConstant) + '.';
			
			return enumTypeName;
		}
		
		#endregion Static Functions
	}
	
	#endregion Enumerations
}
