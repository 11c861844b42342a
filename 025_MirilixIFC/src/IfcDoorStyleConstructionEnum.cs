using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	/// <summary>
	/// Wraps one constant of the construction enumeration. EMPTY_STRING marks a value not yet set
	/// or not recognised.
	/// </summary>
	public class IfcDoorStyleConstructionEnum : IFCBasicObject			// ENUMERATION OF
	{
		public enum IfcDoorStyleConstructionEnumEnum
		{
			ALUMINIUM,
			HIGH_GRADE_STEEL,
			STEEL,
			WOOD,
			ALUMINIUM_WOOD,
			ALUMINIUM_PLASTIC,
			PLASTIC,
			USERDEFINED,
			NOTDEFINED,

			/// <summary>
			/// Must remain last. It is not a schema value, and EnumType2String turns it into an
			/// empty string.
			/// </summary>
			EMPTY_STRING			//	THIS IS A SPECIAL TYPE USED FOR INITIALIZATION
		};

		public IfcDoorStyleConstructionEnumEnum Value
		{
			get; set;
		}

		/// <summary>
		///		Default Constructor
		/// </summary>
		/// <param name="index"></param>
		public IfcDoorStyleConstructionEnum( int index = -1 )
			: base( index )
		{
			Value = IfcDoorStyleConstructionEnumEnum.EMPTY_STRING;
		}

		/// <summary>
		///		Constructor given an IFCObjectReference.
		/// </summary>
		/// <param name="objectReference"></param>
		public IfcDoorStyleConstructionEnum( IFCObjectReference objectReference )
			: base( objectReference )
		{
			Value = IfcDoorStyleConstructionEnumEnum.EMPTY_STRING;
		}

		/// <summary>
		///		Constructor given an enum type.
		/// </summary>
		/// <param name="index"></param>
		public IfcDoorStyleConstructionEnum( string enumTypeName, int index = -1 )
			: base( index )
		{
			// An unrecognised name gives EMPTY_STRING rather than an exception.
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

			base.GenerateMembersFromEntityTokens( entityTokens, ref position );


			// Consumes exactly one token and maps its text, for example ".WOOD." to WOOD.
			Value = String2EnumType( entityTokens[position++].EntityTokenBuffer );
		}

		/// <summary>
		///		Method used to generate the object from list of IFC tokens
		/// </summary>
		/// <param name="entityTokens"></param>
		///	<param name="position"></param>
		/// <returns></returns>
		public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcDoorStyleConstructionEnumFromEntityTokenList( List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
		{
			if ( entityTokens == null || position >= entityTokens.Count )
				return null;

			//	Test optional
			if ( entityTokens[position].IsOptional() )
			{
				position++;
				return null;
			}

			IfcDoorStyleConstructionEnum doorstyleconstructiontype = new IfcDoorStyleConstructionEnum( index );

			string buffer = entityTokens[position].EntityTokenBuffer;
			string sType = IFCDataTransformation.GetType( buffer );
			// Typed form: the type-name token is followed by a one-element list. Position moves
			// past both tokens.
			if ( sType == "IFCDOORSTYLECONSTRUCTIONENUM" )
			{
				position++;

				IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
				if ( entityTokenList == null )
					return null;

				int iChildPosition = 0;
				doorstyleconstructiontype.GenerateMembersFromEntityTokens( entityTokenList.Children, ref iChildPosition );
				// Skips the list token itself, since its children were read with a separate
				// counter.
				position++;
			}
			else
			{
				int iReferenceIndex = IFCDataTransformation.GetReferenceIndex( buffer );
				if ( iReferenceIndex >= 0 )
				{
					position++;
					return new IfcDoorStyleConstructionEnum( new Mirilix.IFC.Data.IFCObjectReference( iReferenceIndex ) );
				}
				else
					doorstyleconstructiontype.GenerateMembersFromEntityTokens( entityTokens, ref position );
			}

			return doorstyleconstructiontype;
		}

		/// <summary>
		///		Convert a string to the enum type.
		/// </summary>
		/// <param name="enumTypeName"></param>
		/// <returns></returns>
		public static IfcDoorStyleConstructionEnumEnum String2EnumType( string enumTypeName )
		{
			IfcDoorStyleConstructionEnumEnum enumTypeConstant = IfcDoorStyleConstructionEnumEnum.EMPTY_STRING;

			// Matching ignores surrounding spaces and letter case, so " .steel. " maps to STEEL.
			// Null and empty fall through to default.
			if ( !String.IsNullOrEmpty( enumTypeName ) )
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();

			// The names keep their enclosing dots; "STEEL" without dots is not matched and gives
			// EMPTY_STRING.
			switch ( enumTypeName )
			{
				case ".ALUMINIUM.":
					enumTypeConstant = IfcDoorStyleConstructionEnumEnum.ALUMINIUM;
					break;
				case ".HIGH_GRADE_STEEL.":
					enumTypeConstant = IfcDoorStyleConstructionEnumEnum.HIGH_GRADE_STEEL;
					break;
				case ".STEEL.":
					enumTypeConstant = IfcDoorStyleConstructionEnumEnum.STEEL;
					break;
				case ".WOOD.":
					enumTypeConstant = IfcDoorStyleConstructionEnumEnum.WOOD;
					break;
				case ".ALUMINIUM_WOOD.":
					enumTypeConstant = IfcDoorStyleConstructionEnumEnum.ALUMINIUM_WOOD;
					break;
				case ".ALUMINIUM_PLASTIC.":
					enumTypeConstant = IfcDoorStyleConstructionEnumEnum.ALUMINIUM_PLASTIC;
					break;
				case ".PLASTIC.":
					enumTypeConstant = IfcDoorStyleConstructionEnumEnum.PLASTIC;
					break;
				case ".USERDEFINED.":
					enumTypeConstant = IfcDoorStyleConstructionEnumEnum.USERDEFINED;
					break;
				case ".NOTDEFINED.":
					enumTypeConstant = IfcDoorStyleConstructionEnumEnum.NOTDEFINED;
					break;
				default:
					enumTypeConstant = IfcDoorStyleConstructionEnumEnum.EMPTY_STRING;
					break;
			}

			return enumTypeConstant;
		}

		/// <summary>
		///		Convert the enum type to a string.
		/// </summary>
		/// <param name="enumTypeConstant"></param>
		/// <returns></returns>
		public static string EnumType2String( IfcDoorStyleConstructionEnumEnum enumTypeConstant )
		{
			// EMPTY_STRING writes as an empty string, so it never appears as ".EMPTY_STRING.".
			if ( enumTypeConstant == IfcDoorStyleConstructionEnumEnum.EMPTY_STRING )
				return String.Empty;

			// Restores the enclosing dots: HIGH_GRADE_STEEL becomes ".HIGH_GRADE_STEEL.", the same
			// form String2EnumType accepts.
			string enumTypeName = "." + Enum.GetName( typeof( IfcDoorStyleConstructionEnumEnum ), enumTypeConstant ) + ".";

			return enumTypeName;
		}
	}
	/*
		TYPE IfcDoorStyleConstructionEnum = ENUMERATION OF
					(ALUMINIUM
					,HIGH_GRADE_STEEL
					,STEEL
					,WOOD
					,ALUMINIUM_WOOD
					,ALUMINIUM_PLASTIC
					,PLASTIC
					,USERDEFINED
					,NOTDEFINED);
		END_TYPE;
	*/
}
