/*
 * Wraps one door operation keyword as an object that can be read from tokens, stand for a
 * reference, and be written back as text. GenerateIfcDoorStyleOperationEnumFromEntityTokenList
 * accepts three forms: a typed value with its keyword inside a child list, a bare keyword token,
 * or a reference. GenerateMembersFromEntityTokens turns the keyword into Value through
 * String2EnumType, and EnumType2String reverses the mapping by surrounding the member name with
 * dots. EMPTY_STRING marks a value that was never set or was not recognised, and it is written out
 * as an empty string.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcDoorStyleOperationEnum : IFCBasicObject			// ENUMERATION OF
	{
		/// <summary>
		/// Members mirror the keywords accepted by String2EnumType. A new member also needs a case
		/// there, or its keyword parses as EMPTY_STRING, while EnumType2String picks it up by name
		/// without changes.
		/// </summary>
		public enum IfcDoorStyleOperationEnumEnum
		{
			SINGLE_SWING_LEFT,
			SINGLE_SWING_RIGHT,
			DOUBLE_DOOR_SINGLE_SWING,
			DOUBLE_DOOR_SINGLE_SWING_OPPOSITE_LEFT,
			DOUBLE_DOOR_SINGLE_SWING_OPPOSITE_RIGHT,
			DOUBLE_SWING_LEFT,
			DOUBLE_SWING_RIGHT,
			DOUBLE_DOOR_DOUBLE_SWING,
			SLIDING_TO_LEFT,
			SLIDING_TO_RIGHT,
			DOUBLE_DOOR_SLIDING,
			FOLDING_TO_LEFT,
			FOLDING_TO_RIGHT,
			DOUBLE_DOOR_FOLDING,
			REVOLVING,
			ROLLINGUP,
			USERDEFINED,
			NOTDEFINED,

			/// <summary>
			/// No keyword maps to this member. Unknown, null or empty input yields it.
			/// </summary>
			EMPTY_STRING			//	THIS IS A SPECIAL TYPE USED FOR INITIALIZATION
		};

		public IfcDoorStyleOperationEnumEnum Value
		{
			get; set;
		}

		/// <summary>
		///		Default Constructor
		/// </summary>
		/// <param name="index"></param>
		public IfcDoorStyleOperationEnum( int index = -1 )
			: base( index )
		{
			// A freshly made instance reports EMPTY_STRING until a keyword is parsed.
			Value = IfcDoorStyleOperationEnumEnum.EMPTY_STRING;
		}

		/// <summary>
		///		Constructor given an IFCObjectReference.
		/// </summary>
		/// <param name="objectReference"></param>
		public IfcDoorStyleOperationEnum( IFCObjectReference objectReference )
			: base( objectReference )
		{
			// A reference-only instance also keeps EMPTY_STRING, since its keyword lives in the
			// referenced object.
			Value = IfcDoorStyleOperationEnumEnum.EMPTY_STRING;
		}

		/// <summary>
		///		Constructor given an enum type.
		/// </summary>
		/// <param name="index"></param>
		public IfcDoorStyleOperationEnum( string enumTypeName, int index = -1 )
			: base( index )
		{
			// Unrecognised text leaves Value at EMPTY_STRING rather than throwing.
			Value = String2EnumType( enumTypeName );
		}

		/// <summary>
		///		Must be overridden by dirived class to pull members from list of IFC tokens
		/// </summary>
		/// <param name="entityTokens"></param>
		///	<param name="position"></param>
		protected override void GenerateMembersFromEntityTokens( List<IFCEntityToken> entityTokens, ref int position )
		{
			if ( entityTokens == null )
				return;

			// The base reads first and may advance position. The keyword is then taken from the
			// very next token, which is consumed.
			base.GenerateMembersFromEntityTokens( entityTokens, ref position );


			Value = String2EnumType( entityTokens[position++].EntityTokenBuffer );
		}

		/// <summary>
		///		Method used to generate the object from list of IFC tokens
		/// </summary>
		/// <param name="entityTokens"></param>
		///	<param name="position"></param>
		/// <returns></returns>
		public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcDoorStyleOperationEnumFromEntityTokenList( List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
		{
			// With nothing to read, returns null and leaves position unchanged.
			if ( entityTokens == null || position >= entityTokens.Count )
				return null;

			//	Test optional
			if ( entityTokens[position].IsOptional() )
			{
				// An optional token is consumed and gives null.
				position++;
				return null;
			}

			// Created before the branch so the typed path and the bare-keyword path both fill the
			// same instance.
			IfcDoorStyleOperationEnum doorstyleoperationtype = new IfcDoorStyleOperationEnum( index );

			string buffer = entityTokens[position].EntityTokenBuffer;
			string sType = IFCDataTransformation.GetType( buffer );
			// In the typed form, the type token is followed by a list whose first child holds the
			// keyword, and position ends one past that list.
			if ( sType == "IFCDOORSTYLEOPERATIONENUM" )
			{
				position++;

				IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
				if ( entityTokenList == null )
					return null;

				int iChildPosition = 0;
				doorstyleoperationtype.GenerateMembersFromEntityTokens( entityTokenList.Children, ref iChildPosition );
				position++;
			}
			else
			{
				// A non-negative reference index yields a placeholder whose Value is EMPTY_STRING.
				// Otherwise the current token is read as a bare keyword such as .REVOLVING., and
				// position advances by one.
				int iReferenceIndex = IFCDataTransformation.GetReferenceIndex( buffer );
				if ( iReferenceIndex >= 0 )
				{
					position++;
					return new IfcDoorStyleOperationEnum( new Mirilix.IFC.Data.IFCObjectReference( iReferenceIndex ) );
				}
				else
					doorstyleoperationtype.GenerateMembersFromEntityTokens( entityTokens, ref position );
			}

			return doorstyleoperationtype;
		}

		/// <summary>
		///		Convert a string to the enum type.
		/// </summary>
		/// <param name="enumTypeName"></param>
		/// <returns></returns>
		public static IfcDoorStyleOperationEnumEnum String2EnumType( string enumTypeName )
		{
			IfcDoorStyleOperationEnumEnum enumTypeConstant = IfcDoorStyleOperationEnumEnum.EMPTY_STRING;

			// Null or empty input skips normalisation. A null string matches no case and reaches
			// default.
			if ( !String.IsNullOrEmpty( enumTypeName ) )
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();

			// Matching is on the normalised text, including its surrounding dots. Example: "
			// .sliding_to_left. " trims and upper-cases to ".SLIDING_TO_LEFT." and gives
			// SLIDING_TO_LEFT, while "SLIDING_TO_LEFT" without dots gives EMPTY_STRING.
			switch ( enumTypeName )
			{
				case ".SINGLE_SWING_LEFT.":
					enumTypeConstant = IfcDoorStyleOperationEnumEnum.SINGLE_SWING_LEFT;
					break;
				case ".SINGLE_SWING_RIGHT.":
					enumTypeConstant = IfcDoorStyleOperationEnumEnum.SINGLE_SWING_RIGHT;
					break;
				case ".DOUBLE_DOOR_SINGLE_SWING.":
					enumTypeConstant = IfcDoorStyleOperationEnumEnum.DOUBLE_DOOR_SINGLE_SWING;
					break;
				case ".DOUBLE_DOOR_SINGLE_SWING_OPPOSITE_LEFT.":
					enumTypeConstant = IfcDoorStyleOperationEnumEnum.DOUBLE_DOOR_SINGLE_SWING_OPPOSITE_LEFT;
					break;
				case ".DOUBLE_DOOR_SINGLE_SWING_OPPOSITE_RIGHT.":
					enumTypeConstant = IfcDoorStyleOperationEnumEnum.DOUBLE_DOOR_SINGLE_SWING_OPPOSITE_RIGHT;
					break;
				case ".DOUBLE_SWING_LEFT.":
					enumTypeConstant = IfcDoorStyleOperationEnumEnum.DOUBLE_SWING_LEFT;
					break;
				case ".DOUBLE_SWING_RIGHT.":
					enumTypeConstant = IfcDoorStyleOperationEnumEnum.DOUBLE_SWING_RIGHT;
					break;
				case ".DOUBLE_DOOR_DOUBLE_SWING.":
					enumTypeConstant = IfcDoorStyleOperationEnumEnum.DOUBLE_DOOR_DOUBLE_SWING;
					break;
				case ".SLIDING_TO_LEFT.":
					enumTypeConstant = IfcDoorStyleOperationEnumEnum.SLIDING_TO_LEFT;
					break;
				case ".SLIDING_TO_RIGHT.":
					enumTypeConstant = IfcDoorStyleOperationEnumEnum.SLIDING_TO_RIGHT;
					break;
				case ".DOUBLE_DOOR_SLIDING.":
					enumTypeConstant = IfcDoorStyleOperationEnumEnum.DOUBLE_DOOR_SLIDING;
					break;
				case ".FOLDING_TO_LEFT.":
					enumTypeConstant = IfcDoorStyleOperationEnumEnum.FOLDING_TO_LEFT;
					break;
				case ".FOLDING_TO_RIGHT.":
					enumTypeConstant = IfcDoorStyleOperationEnumEnum.FOLDING_TO_RIGHT;
					break;
				case ".DOUBLE_DOOR_FOLDING.":
					enumTypeConstant = IfcDoorStyleOperationEnumEnum.DOUBLE_DOOR_FOLDING;
					break;
				case ".REVOLVING.":
					enumTypeConstant = IfcDoorStyleOperationEnumEnum.REVOLVING;
					break;
				case ".ROLLINGUP.":
					enumTypeConstant = IfcDoorStyleOperationEnumEnum.ROLLINGUP;
					break;
				case ".USERDEFINED.":
					enumTypeConstant = IfcDoorStyleOperationEnumEnum.USERDEFINED;
					break;
				case ".NOTDEFINED.":
					enumTypeConstant = IfcDoorStyleOperationEnumEnum.NOTDEFINED;
					break;
				// Any other text, including null and empty strings, maps to EMPTY_STRING.
				default:
					enumTypeConstant = IfcDoorStyleOperationEnumEnum.EMPTY_STRING;
					break;
			}

			return enumTypeConstant;
		}

		/// <summary>
		///		Convert the enum type to a string.
		/// </summary>
		/// <param name="enumTypeConstant"></param>
		/// <returns></returns>
		public static string EnumType2String( IfcDoorStyleOperationEnumEnum enumTypeConstant )
		{
			// EMPTY_STRING is written as an empty string instead of ".EMPTY_STRING.".
			if ( enumTypeConstant == IfcDoorStyleOperationEnumEnum.EMPTY_STRING )
				return String.Empty;

			// Builds the keyword from the member name, so ROLLINGUP becomes ".ROLLINGUP.", and
			// String2EnumType on that result returns the same member.
			string enumTypeName = "." + Enum.GetName( typeof( IfcDoorStyleOperationEnumEnum ), enumTypeConstant ) + ".";

			return enumTypeName;
		}
	}
	/*
		TYPE IfcDoorStyleOperationEnum = ENUMERATION OF
					(SINGLE_SWING_LEFT
					,SINGLE_SWING_RIGHT
					,DOUBLE_DOOR_SINGLE_SWING
					,DOUBLE_DOOR_SINGLE_SWING_OPPOSITE_LEFT
					,DOUBLE_DOOR_SINGLE_SWING_OPPOSITE_RIGHT
					,DOUBLE_SWING_LEFT
					,DOUBLE_SWING_RIGHT
					,DOUBLE_DOOR_DOUBLE_SWING
					,SLIDING_TO_LEFT
					,SLIDING_TO_RIGHT
					,DOUBLE_DOOR_SLIDING
					,FOLDING_TO_LEFT
					,FOLDING_TO_RIGHT
					,DOUBLE_DOOR_FOLDING
					,REVOLVING
					,ROLLINGUP
					,USERDEFINED
					,NOTDEFINED);
		END_TYPE;
	*/
}
