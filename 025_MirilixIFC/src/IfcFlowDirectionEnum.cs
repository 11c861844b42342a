using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	/// <summary>
	/// EXPRESS Language: ENUMERATION OF (SOURCE,SINK,SOURCEANDSINK,NOTDEFINED);
	/// </summary>
	public class IfcFlowDirectionEnum : IFCBasicObject
	{
		/// <summary>
		/// Generated enumeration for the EXPRESS language enumeration defined by IfcFlowDirectionEnum.
		/// </summary>
		public enum IfcFlowDirectionEnumEnum
		{
			/// <summary>
			/// Numeric values follow declaration order from zero, so reordering changes stored
			/// numbers.
			/// </summary>
			SOURCE = 0,   // SOURCE
			SINK,		  // SINK
			SOURCEANDSINK,// SOURCEANDSINK
			NOTDEFINED,	  // NOTDEFINED
			/// <summary>
			/// Kept last as the unset marker, distinct from NOTDEFINED, which is a value read from
			/// the file.
			/// </summary>
			EMPTY_STRING, // A special value that can be used to indicate the EXPRESS language enumeration defined by IfcFlowDirectionEnum doesn't have a value set
		};

		/// <summary>
		/// .SOURCE. 
		/// 	= Out of the port the material flows away from the element. 
		/// .SINK. 
		/// 	= Into the port the material flows towards the element. 
		/// .SOURCEANDSINK. 
		/// 	= In and out of the port the material could flow in both direction. 
		/// .NOTDEFINED. 
		/// 	= Undefined sink or source.
		/// </summary>
		public IfcFlowDirectionEnum.IfcFlowDirectionEnumEnum Value { get; set; }

		/// <summary>
		/// Constructors in this class need to call the IfcBaseClass constructor in order to assign
		/// unique indexes.
		/// </summary>
		/// <param name="index"></param>
		public IfcFlowDirectionEnum(int index = -1) : base(index)
		{
			// New objects start unset rather than at SOURCE, the zero value.
			this.Value = IfcFlowDirectionEnum.IfcFlowDirectionEnumEnum.EMPTY_STRING;
		}

		/// <summary>
		/// This is the base constructor for the case when an IFCObjectReference has been defined 
		/// in the EXPRESS language. 
		/// </summary>
		/// <param name="objectReference">An IFCObjectReference just pointing to the memory location where
		/// the real object is going to be placed</param>
		public IfcFlowDirectionEnum(IFCObjectReference objectReference) : base(objectReference)
		{
			// A reference placeholder has no value until references are resolved.
			this.Value = IfcFlowDirectionEnum.IfcFlowDirectionEnumEnum.EMPTY_STRING;
		}

		public IfcFlowDirectionEnum(string enumTypeName, int index = -1) : base(index)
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
		public static IFCBasicObject GenerateIfcFlowDirectionEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

			IfcFlowDirectionEnum ifcObject = new IfcFlowDirectionEnum(index);
			string tmpBuffer = entityToken.EntityTokenBuffer;
			string typeName = IFCDataTransformation.GetType(tmpBuffer);

			// Typed form: a type name token followed by a list holding the value; both are
			// consumed.
			if (typeName == "IFCFLOWDIRECTIONENUM")
			{
				position++; // This is valid only if it is one of these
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
				// A non-negative index means a reference, linked later by ResolveReferences.
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(tmpBuffer);
				if (referenceIndex >= 0)
				{
					position++;
					return new IfcFlowDirectionEnum(new IFCObjectReference(referenceIndex));
				}

			}

			// Neither typed nor a reference, so the current token is read as the enumeration text.
			ifcObject.GenerateMembersFromEntityTokens(entityTokens, ref position);

			return ifcObject;
		}

        /// <summary>
        /// This function is used to convert an enum type string into its members.
        /// </summary>
        /// <param name="enumTypeName"></param>
        /// <returns>The enumeration value of this type</returns>
        public static IfcFlowDirectionEnum.IfcFlowDirectionEnumEnum String2EnumType(string enumTypeName)
        {
            IfcFlowDirectionEnumEnum type = IfcFlowDirectionEnumEnum.EMPTY_STRING;

            // Trim and upper-case make matching case-insensitive; null bypasses this and reaches
            // the default.
            if (!string.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();

            // Labels include the dots, so "SINK" alone maps to EMPTY_STRING.
            switch (enumTypeName)
            {
                case ".SOURCE.":
                    type = IfcFlowDirectionEnumEnum.SOURCE;
                    break;

                case ".SINK.":

                    type = IfcFlowDirectionEnumEnum.SINK;
                    break;

                case ".SOURCEANDSINK.":

                    type = IfcFlowDirectionEnumEnum.SOURCEANDSINK;
                    break;

                case ".NOTDEFINED.":

                    type = IfcFlowDirectionEnumEnum.NOTDEFINED;
                    break;

                default:
                    type = IfcFlowDirectionEnumEnum.EMPTY_STRING;
                    break;
            }

            return type;
        }

        /// <summary>
        /// This function is used to convert an enum type into its string representation.
        /// </summary>
        /// <param name="enumTypeConstant">The enum type constant that needs to be converted</param>
        /// <returns>The enumeration value of this type</returns>
        public static string EnumType2String(IfcFlowDirectionEnumEnum enumTypeConstant)
        {
            // EMPTY_STRING is written as an empty string, never as ".EMPTY_STRING.".
            if (enumTypeConstant == IfcFlowDirectionEnumEnum.EMPTY_STRING)
                return string.Empty; // Handle the special case

            // Builds the dotted form String2EnumType accepts, so SOURCEANDSINK becomes
            // ".SOURCEANDSINK.".
            string result = "." + Enum.GetName(typeof(IfcFlowDirectionEnum.IfcFlowDirectionEnumEnum), enumTypeConstant) + ".";
            return result;
        }
	}
}
