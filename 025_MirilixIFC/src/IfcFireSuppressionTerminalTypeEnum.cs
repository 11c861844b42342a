using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	/// <summary>
	/// EXPRESS Language: ENUMERATION OF (BREECHINGINLET,FIREHYDRANT,HOSEREEL,SPRINKLER,SPRINKLERDEFLECTOR,USERDEFINED,NOTDEFINED);
	/// </summary>
	public class IfcFireSuppressionTerminalTypeEnum : IFCBasicObject
	{
		/// <summary>
		/// Generated enumeration for the EXPRESS language enumeration defined by IfcFireSuppressionTerminalTypeEnum.
		/// </summary>
		public enum IfcFireSuppressionTerminalTypeEnumEnum
		{
			/// <summary>
			/// Numeric values follow declaration order from zero, so inserting a member renumbers
			/// all later ones.
			/// </summary>
			BREECHINGINLET = 0,   // BREECHINGINLET
			FIREHYDRANT,		  // FIREHYDRANT
			HOSEREEL,			  // HOSEREEL
			SPRINKLER,			  // SPRINKLER
			SPRINKLERDEFLECTOR,   // SPRINKLERDEFLECTOR
			USERDEFINED,		  // USERDEFINED
			NOTDEFINED,			  // NOTDEFINED
			/// <summary>
			/// Kept last as the unset marker; it never comes from parsing a recognised value.
			/// </summary>
			EMPTY_STRING,		  // A special value that can be used to indicate the EXPRESS language enumeration defined by IfcFireSuppressionTerminalTypeEnum doesn't have a value set
		};

		/// <summary>
		/// .BREECHINGINLET. 
		/// 	= Connection point for fire brigade to connect collecting hose to the sprinkler supply 
		/// system. 
		/// .FIREHYDRANT. 
		/// 	= External port with valve to which FireFighters connect hoses. The fire hydrant type 
		/// sometimes differ broadly in each zone, municipal or state. 
		/// .HOSEREEL. 
		/// 	= Coiled fire hose over a spindle for fire-fighting. 
		/// .SPRINKLER. 
		/// 	= Flow terminal holding a device with single aperture for the primary purpose to 
		/// discharge a spray of water. 
		/// .SPRINKLERDEFLECTOR. 
		/// 	= Flow terminal holding a device to deflect water from a sprinkler head. 
		/// .USERDEFINED. 
		/// 	= User defined predefined type. 
		/// .NOTDEFINED. 
		/// 	= Undefined predefined type.
		/// </summary>
		public IfcFireSuppressionTerminalTypeEnum.IfcFireSuppressionTerminalTypeEnumEnum Value { get; set; }

		/// <summary>
		/// Constructors in this class need to call the IfcBaseClass constructor in order to assign
		/// unique indexes.
		/// </summary>
		/// <param name="index"></param>
		public IfcFireSuppressionTerminalTypeEnum(int index = -1) : base(index)
		{
			// New objects start unset rather than at BREECHINGINLET, the zero value.
			this.Value = IfcFireSuppressionTerminalTypeEnum.IfcFireSuppressionTerminalTypeEnumEnum.EMPTY_STRING;
		}

		/// <summary>
		/// This is the base constructor for the case when an IFCObjectReference has been defined 
		/// in the EXPRESS language. 
		/// </summary>
		/// <param name="objectReference">An IFCObjectReference just pointing to the memory location where
		/// the real object is going to be placed</param>
		public IfcFireSuppressionTerminalTypeEnum(IFCObjectReference objectReference) : base(objectReference)
		{
			// A reference placeholder has no value until references are resolved.
			this.Value = IfcFireSuppressionTerminalTypeEnum.IfcFireSuppressionTerminalTypeEnumEnum.EMPTY_STRING;
		}

		public IfcFireSuppressionTerminalTypeEnum(string enumTypeName, int index = -1) : base(index)
		{
			// Unknown or empty text becomes EMPTY_STRING without throwing.
			this.Value = String2EnumType(enumTypeName);
		}

		/// <summary>
		/// A helper function to pull basic variables out of the parent class, as well as go down
		/// the data structure to bring in child classes.  It reads the entityTokens, which holds 
		/// the string variables, and as they are processed, they are removed from the list.
		/// </summary>
		/// <param name="entityTokens">The entity tokens that have been pulled from the file, one for
		/// each variable that needs to be assigned to a member.  These are pulled out in order.</param>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
				return;

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Reads one token and advances position; the token must exist or the indexer throws.
			this.Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		/// <summary>
		/// This function is used when the object reference is known not to be a reference.  This is the
		/// default behavior.  Call functions use it along with the code to determine if the object is
		/// a reference or not.
		/// </summary>
		/// <param name="entityTokens"></param>
		/// <param name="position"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		public static IFCBasicObject GenerateIfcFireSuppressionTerminalTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			// Returns null without moving position when the list is missing or exhausted.
			if (entityTokens == null || (position >= entityTokens.Count))
				return null;

			IFCEntityToken entityToken = entityTokens[position];
			// An unset optional attribute still takes one token, so position is advanced past it.
			if (entityToken.IsOptional())
			{
				position++;
				return null;
			}

			IfcFireSuppressionTerminalTypeEnum ifcObject = new IfcFireSuppressionTerminalTypeEnum(index);
			string tmpBuffer = entityToken.EntityTokenBuffer;
			string typeName = IFCDataTransformation.GetType(tmpBuffer);

			// Typed form: the type name token is followed by a list holding the value; both are
			// consumed.
			if (typeName == "IFCFIRESUPPRESSIONTERMINALTYPEENUM")
			{
				position++; // This is valid only if it is one of these
				// The child list is parsed from its own start, independent of the outer position.
				IFCEntityTokenList childEntityTokenList = entityTokens[position] as IFCEntityTokenList;
				// On a malformed typed value position stays on the list token, one past the type
				// name.
				if (childEntityTokenList == null)
					return null;

				int zero = 0;
				ifcObject.GenerateMembersFromEntityTokens(childEntityTokenList.Children, ref zero);

				position++;
				return ifcObject;
			}
			else
			{
				// A non-negative index means a reference to another entity, linked later by
				// ResolveReferences.
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(tmpBuffer);
				if (referenceIndex >= 0)
				{
					position++;
					return new IfcFireSuppressionTerminalTypeEnum(new IFCObjectReference(referenceIndex));
				}

			}

			// Neither typed nor a reference, so the current token is taken as the enumeration
			// text.
			ifcObject.GenerateMembersFromEntityTokens(entityTokens, ref position);

			return ifcObject;
		}

        /// <summary>
        /// This function is used to convert an enum type string into its members.
        /// </summary>
        /// <param name="enumTypeName"></param>
        /// <returns>The enumeration value of this type</returns>
        public static IfcFireSuppressionTerminalTypeEnum.IfcFireSuppressionTerminalTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcFireSuppressionTerminalTypeEnumEnum type = IfcFireSuppressionTerminalTypeEnumEnum.EMPTY_STRING;

            // Trim and upper-case make matching case-insensitive; null bypasses this and reaches
            // the default.
            if (!string.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();

            // Case labels include the dots, so "SPRINKLER" without them maps to EMPTY_STRING.
            switch (enumTypeName)
            {
                case ".BREECHINGINLET.":
                    type = IfcFireSuppressionTerminalTypeEnumEnum.BREECHINGINLET;
                    break;

                case ".FIREHYDRANT.":

                    type = IfcFireSuppressionTerminalTypeEnumEnum.FIREHYDRANT;
                    break;

                case ".HOSEREEL.":

                    type = IfcFireSuppressionTerminalTypeEnumEnum.HOSEREEL;
                    break;

                case ".SPRINKLER.":

                    type = IfcFireSuppressionTerminalTypeEnumEnum.SPRINKLER;
                    break;

                case ".SPRINKLERDEFLECTOR.":

                    type = IfcFireSuppressionTerminalTypeEnumEnum.SPRINKLERDEFLECTOR;
                    break;

                case ".USERDEFINED.":

                    type = IfcFireSuppressionTerminalTypeEnumEnum.USERDEFINED;
                    break;

                case ".NOTDEFINED.":

                    type = IfcFireSuppressionTerminalTypeEnumEnum.NOTDEFINED;
                    break;

                default:
                    type = IfcFireSuppressionTerminalTypeEnumEnum.EMPTY_STRING;
                    break;
            }

            return type;
        }

        /// <summary>
        /// This function is used to convert an enum type into its string representation.
        /// </summary>
        /// <param name="enumTypeConstant">The enum type constant that needs to be converted</param>
        /// <returns>The enumeration value of this type</returns>
        public static string EnumType2String(IfcFireSuppressionTerminalTypeEnumEnum enumTypeConstant)
        {
            // EMPTY_STRING has no text form and is written as an empty string.
            if (enumTypeConstant == IfcFireSuppressionTerminalTypeEnumEnum.EMPTY_STRING)
                return string.Empty; // Handle the special case

            // Builds the dotted form String2EnumType accepts, so HOSEREEL becomes ".HOSEREEL.".
            string result = "." + Enum.GetName(typeof(IfcFireSuppressionTerminalTypeEnum.IfcFireSuppressionTerminalTypeEnumEnum), enumTypeConstant) + ".";
            return result;
        }
	}
}
