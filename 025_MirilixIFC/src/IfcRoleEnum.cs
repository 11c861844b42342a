/*
 * Holds one role value for an IFC entity and converts between step-file tokens, this enumeration
 * and the dotted text form. The static factory reads at the caller's cursor and returns one of
 * three results: null for an omitted token, a placeholder that carries only a reference number, or
 * a new object whose Value is filled by GenerateMembersFromEntityTokens. String2EnumType and
 * EnumType2String undo each other for every member, and EMPTY_STRING stands for text that matches
 * no member. The base members are read before the value token, so the token order must follow the
 * base class layout.
 */
#region Using directives

using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

#endregion

namespace Mirilix.IFC
{
    public class IfcRoleEnum : IFCBasicObject
    {
        /// <summary>
        /// Values run from 0 to 23. EMPTY_STRING is what parsing returns for null, empty or
        /// unrecognised text, and it is the starting value for the index and reference
        /// constructors.
        /// </summary>
        public enum IfcRoleEnumEnum
        {
            SUPPLIER = 0,
            MANUFACTURER = 1,
            CONTRACTOR = 2,
            SUBCONTRACTOR = 3,
            ARCHITECT = 4,
            STRUCTURALENGINEER = 5,
            COSTENGINEER = 6,
            CLIENT = 7,
            BUILDINGOWNER = 8,
            BUILDINGOPERATOR = 9,
            MECHANICALENGINEER = 10,
            ELECTRICALENGINEER = 11,
            PROJECTMANAGER = 12,
            FACILITIESMANAGER = 13,
            CIVILENGINEER = 14,
            COMISSIONINGENGINEER = 15,
            ENGINEER = 16,
            OWNER = 17,
            CONSULTANT = 18,
            CONSTRUCTIONMANAGER = 19,
            FIELDCONSTRUCTIONMANAGER = 20,
            RESELLER = 21,
            USERDEFINED = 22,
            EMPTY_STRING = 23
        };

        public IfcRoleEnumEnum Value { get; set; }

        public IfcRoleEnum(int index = -1)
            : base(index)
        {
            Value = IfcRoleEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// No token is read here, so Value stays EMPTY_STRING and only the reference number is
        /// kept.
        /// </summary>
        public IfcRoleEnum(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Value = IfcRoleEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// The text is parsed at once, so " .client. " gives CLIENT and any unknown text gives
        /// EMPTY_STRING.
        /// </summary>
        public IfcRoleEnum(string enumTypeName, int index = -1)
            : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens,
            ref int position)
        {
            // A null list leaves the object untouched and the cursor where it was.
            if (entityTokens == null)
                return;
            // The base consumes its own tokens first, so the value is the token after them; the
            // post-increment leaves the cursor just past it.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// Reads one role attribute at the shared cursor and advances the cursor by the number of
        /// outer tokens it uses: one for an omitted value or a reference, and two for the typed
        /// form.
        /// </summary>
        public static IFCBasicObject GenerateIfcRoleEnumFromEntityTokenList(List<IFCEntityToken> entityTokens,
            ref int position, int index = -1)
        {
            // Running off the end yields null without moving the cursor.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;
            // An omitted attribute still occupies one token, so it is skipped to keep the
            // following attributes in step.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            var ifcRoleEnum = new IfcRoleEnum(index);
            var entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            var type = IFCDataTransformation.GetType(entityTokenBuffer);
            // Typed form: a type-name token followed by a list token whose children hold the
            // value.
            if (type == "IFCROLEENUM")
            {
                position++;
                var tokenListSimpleDataType = entityTokens[position] as IFCEntityTokenList;
                if (tokenListSimpleDataType == null)
                    return null;
                // The children are read with their own cursor starting at 0, so the outer cursor
                // then advances exactly once more, past the whole list, however many children it
                // has.
                var positionInTokenListSimpleDataType = 0;
                ifcRoleEnum.GenerateMembersFromEntityTokens(tokenListSimpleDataType.Children,
                    ref positionInTokenListSimpleDataType);
                position++;
            }
            else
            {
                // Otherwise the token is either a reference number or the bare value itself.
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    // The placeholder keeps only the reference number, which
                    // ResolveReferences-style lookups later map to a real object.
                    return new IfcRoleEnum(new IFCObjectReference(referenceIndex));
                }
                // Bare value: it is read in place from the outer list, which moves the caller's
                // cursor directly.
                ifcRoleEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return ifcRoleEnum;
        }

        public static IfcRoleEnumEnum String2EnumType(string enumTypeName)
        {
            var enumTypeConstant = IfcRoleEnumEnum.EMPTY_STRING;
            // Trimming and upper-casing make the match case-insensitive. Null or empty input skips
            // this step and reaches the default case, because a null string matches no case label.
            if (!string.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            // The labels include the surrounding dots of the step enumeration syntax, so
            // "SUPPLIER" without dots is not recognised and yields EMPTY_STRING.
            switch (enumTypeName)
            {
                case ".SUPPLIER.":
                    enumTypeConstant = IfcRoleEnumEnum.SUPPLIER;
                    break;
                case ".MANUFACTURER.":
                    enumTypeConstant = IfcRoleEnumEnum.MANUFACTURER;
                    break;
                case ".CONTRACTOR.":
                    enumTypeConstant = IfcRoleEnumEnum.CONTRACTOR;
                    break;
                case ".SUBCONTRACTOR.":
                    enumTypeConstant = IfcRoleEnumEnum.SUBCONTRACTOR;
                    break;
                case ".ARCHITECT.":
                    enumTypeConstant = IfcRoleEnumEnum.ARCHITECT;
                    break;
                case ".STRUCTURALENGINEER.":
                    enumTypeConstant = IfcRoleEnumEnum.STRUCTURALENGINEER;
                    break;
                case ".COSTENGINEER.":
                    enumTypeConstant = IfcRoleEnumEnum.COSTENGINEER;
                    break;
                case ".CLIENT.":
                    enumTypeConstant = IfcRoleEnumEnum.CLIENT;
                    break;
                case ".BUILDINGOWNER.":
                    enumTypeConstant = IfcRoleEnumEnum.BUILDINGOWNER;
                    break;
                case ".BUILDINGOPERATOR.":
                    enumTypeConstant = IfcRoleEnumEnum.BUILDINGOPERATOR;
                    break;
                case ".MECHANICALENGINEER.":
                    enumTypeConstant = IfcRoleEnumEnum.MECHANICALENGINEER;
                    break;
                case ".ELECTRICALENGINEER.":
                    enumTypeConstant = IfcRoleEnumEnum.ELECTRICALENGINEER;
                    break;
                case ".PROJECTMANAGER.":
                    enumTypeConstant = IfcRoleEnumEnum.PROJECTMANAGER;
                    break;
                case ".FACILITIESMANAGER.":
                    enumTypeConstant = IfcRoleEnumEnum.FACILITIESMANAGER;
                    break;
                case ".CIVILENGINEER.":
                    enumTypeConstant = IfcRoleEnumEnum.CIVILENGINEER;
                    break;
                case ".COMISSIONINGENGINEER.":
                    enumTypeConstant = IfcRoleEnumEnum.COMISSIONINGENGINEER;
                    break;
                case ".ENGINEER.":
                    enumTypeConstant = IfcRoleEnumEnum.ENGINEER;
                    break;
                case ".OWNER.":
                    enumTypeConstant = IfcRoleEnumEnum.OWNER;
                    break;
                case ".CONSULTANT.":
                    enumTypeConstant = IfcRoleEnumEnum.CONSULTANT;
                    break;
                case ".CONSTRUCTIONMANAGER.":
                    enumTypeConstant = IfcRoleEnumEnum.CONSTRUCTIONMANAGER;
                    break;
                case ".FIELDCONSTRUCTIONMANAGER.":
                    enumTypeConstant = IfcRoleEnumEnum.FIELDCONSTRUCTIONMANAGER;
                    break;
                case ".RESELLER.":
                    enumTypeConstant = IfcRoleEnumEnum.RESELLER;
                    break;
                case ".USERDEFINED.":
                    enumTypeConstant = IfcRoleEnumEnum.USERDEFINED;
                    break;
                // Every unmatched input ends here, including null and the literal
                // ".EMPTY_STRING.".
                default:
                    enumTypeConstant = IfcRoleEnumEnum.EMPTY_STRING;
                    break;
            }
            return enumTypeConstant;
        }

        public static string EnumType2String(IfcRoleEnumEnum enumTypeConstant)
        {
            // EMPTY_STRING maps back to an empty string rather than ".EMPTY_STRING.".
            if (enumTypeConstant == IfcRoleEnumEnum.EMPTY_STRING)
                return string.Empty;
            // For example, STRUCTURALENGINEER gives ".STRUCTURALENGINEER.", which String2EnumType
            // reads back as the same member. An integer cast to this type that is outside the
            // defined values makes GetName return null, which gives "..".
            var enumTypeName = '.' + System.Enum.GetName(typeof (IfcRoleEnumEnum), enumTypeConstant) + '.';
            return enumTypeName;
        }
    }
}
