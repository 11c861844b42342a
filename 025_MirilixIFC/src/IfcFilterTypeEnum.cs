using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	/// <summary>
	/// EXPRESS Language: ENUMERATION OF (AIRPARTICLEFILTER,ODORFILTER,OILFILTER,STRAINER,WATERFILTER,USERDEFINED,NOTDEFINED);
	/// </summary>
	public class IfcFilterTypeEnum : IFCBasicObject
	{
		/// <summary>
		/// Generated enumeration for the EXPRESS language enumeration defined by IfcFilterTypeEnum.
		/// </summary>
		public enum IfcFilterTypeEnumEnum
		{
			/// <summary>
			/// The numeric values follow declaration order starting at zero, so inserting a member
			/// shifts every later value.
			/// </summary>
			AIRPARTICLEFILTER = 0, // AIRPARTICLEFILTER
			ODORFILTER,			   // ODORFILTER
			OILFILTER,			   // OILFILTER
			STRAINER,			   // STRAINER
			WATERFILTER,		   // WATERFILTER
			USERDEFINED,		   // USERDEFINED
			NOTDEFINED,			   // NOTDEFINED
			/// <summary>
			/// Kept last so it never collides with a value read from the file; it marks an unset
			/// enumeration.
			/// </summary>
			EMPTY_STRING,		   // A special value that can be used to indicate the EXPRESS language enumeration defined by IfcFilterTypeEnum doesn't have a value set
		};

		/// <summary>
		/// .AIRPARTICLEFILTER. 
		/// 	= Intended to remove airborne airparticles of defined type for provided water volume per unit airflow. 
		/// .ODORFILTER. 
		/// 	= Intended to remove the chemical content of air to achieve desired odour conditions. 
		/// .OILFILTER. 
		/// 	= Intended to remove oil from air. 
		/// .STRAINER. 
		/// 	= Intended to remove solid airparticles from air. 
		/// .WATERFILTER. 
		/// 	= Intended to remove solid airparticles from water. 
		/// .USERDEFINED. 
		/// 	= User defined Filter. 
		/// .NOTDEFINED. 
		/// 	= Undefined Filter.
		/// </summary>
		public IfcFilterTypeEnum.IfcFilterTypeEnumEnum Value { get; set; }

		/// <summary>
		/// Constructors in this class need to call the IfcBaseClass constructor in order to assign
		/// unique indexes.
		/// </summary>
		/// <param name="index"></param>
		public IfcFilterTypeEnum(int index = -1) : base(index)
		{
			// A new object starts unset rather than at AIRPARTICLEFILTER, which is the zero value
			// of the enum.
			this.Value = IfcFilterTypeEnum.IfcFilterTypeEnumEnum.EMPTY_STRING;
		}

		/// <summary>
		/// This is the base constructor for the case when an IFCObjectReference has been defined 
		/// in the EXPRESS language. 
		/// </summary>
		/// <param name="objectReference">An IFCObjectReference just pointing to the memory location where
		/// the real object is going to be placed</param>
		public IfcFilterTypeEnum(IFCObjectReference objectReference) : base(objectReference)
		{
			// A reference placeholder carries no value of its own until references are resolved.
			this.Value = IfcFilterTypeEnum.IfcFilterTypeEnumEnum.EMPTY_STRING;
		}

		public IfcFilterTypeEnum(string enumTypeName, int index = -1) : base(index)
		{
			// Unrecognised or empty text yields EMPTY_STRING rather than an exception.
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

			// Consumes exactly one token and advances position past it; the token must exist or
			// the indexer throws.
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
		public static IFCBasicObject GenerateIfcFilterTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			// Returns null without moving position when the list is missing or exhausted.
			if (entityTokens == null || (position >= entityTokens.Count))
				return null;

			IFCEntityToken entityToken = entityTokens[position];
			// An optional (unset) attribute still occupies a token, so position moves past it
			// before returning null.
			if (entityToken.IsOptional())
			{
				position++;
				return null;
			}

			IfcFilterTypeEnum ifcObject = new IfcFilterTypeEnum(index);
			string tmpBuffer = entityToken.EntityTokenBuffer;
			string typeName = IFCDataTransformation.GetType(tmpBuffer);

			// Typed form: the type name token is followed by a token list holding the value, and
			// both are consumed.
			if (typeName == "IFCFILTERTYPEENUM")
			{
				position++; // This is valid only if it is one of these
				// The child list is read from its own start, independent of the outer position.
				IFCEntityTokenList childEntityTokenList = entityTokens[position] as IFCEntityTokenList;
				// On a malformed typed value position is left on the list token, already one past
				// the type name.
				if (childEntityTokenList == null)
					return null;

				int zero = 0;
				ifcObject.GenerateMembersFromEntityTokens(childEntityTokenList.Children, ref zero);

				position++;
				return ifcObject;
			}
			else
			{
				// A non-negative index marks a reference to another entity, resolved later through
				// ResolveReferences.
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(tmpBuffer);
				if (referenceIndex >= 0)
				{
					position++;
					return new IfcFilterTypeEnum(new IFCObjectReference(referenceIndex));
				}

			}

			// Neither typed nor a reference, so the current token itself is read as the
			// enumeration text.
			ifcObject.GenerateMembersFromEntityTokens(entityTokens, ref position);

			return ifcObject;
		}

        /// <summary>
        /// This function is used to convert an enum type string into its members.
        /// </summary>
        /// <param name="enumTypeName"></param>
        /// <returns>The enumeration value of this type</returns>
        public static IfcFilterTypeEnum.IfcFilterTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcFilterTypeEnumEnum type = IfcFilterTypeEnumEnum.EMPTY_STRING;

            // Trimming and upper-casing make the match case-insensitive, so ".strainer." maps to
            // STRAINER; null skips this and falls to the default.
            if (!string.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();

            // Cases include the surrounding dots, so bare "STRAINER" without dots maps to
            // EMPTY_STRING.
            switch (enumTypeName)
            {
                case ".AIRPARTICLEFILTER.":
                    type = IfcFilterTypeEnumEnum.AIRPARTICLEFILTER;
                    break;

                case ".ODORFILTER.":

                    type = IfcFilterTypeEnumEnum.ODORFILTER;
                    break;

                case ".OILFILTER.":

                    type = IfcFilterTypeEnumEnum.OILFILTER;
                    break;

                case ".STRAINER.":

                    type = IfcFilterTypeEnumEnum.STRAINER;
                    break;

                case ".WATERFILTER.":

                    type = IfcFilterTypeEnumEnum.WATERFILTER;
                    break;

                case ".USERDEFINED.":

                    type = IfcFilterTypeEnumEnum.USERDEFINED;
                    break;

                case ".NOTDEFINED.":

                    type = IfcFilterTypeEnumEnum.NOTDEFINED;
                    break;

                default:
                    type = IfcFilterTypeEnumEnum.EMPTY_STRING;
                    break;
            }

            return type;
        }

        /// <summary>
        /// This function is used to convert an enum type into its string representation.
        /// </summary>
        /// <param name="enumTypeConstant">The enum type constant that needs to be converted</param>
        /// <returns>The enumeration value of this type</returns>
        public static string EnumType2String(IfcFilterTypeEnumEnum enumTypeConstant)
        {
            // EMPTY_STRING has no text form; returning an empty string keeps it from being written
            // as ".EMPTY_STRING.".
            if (enumTypeConstant == IfcFilterTypeEnumEnum.EMPTY_STRING)
                return string.Empty; // Handle the special case

            // Produces the dotted form that String2EnumType accepts, so WATERFILTER round-trips as
            // ".WATERFILTER.".
            string result = "." + Enum.GetName(typeof(IfcFilterTypeEnum.IfcFilterTypeEnumEnum), enumTypeConstant) + ".";
            return result;
        }
	}
}
