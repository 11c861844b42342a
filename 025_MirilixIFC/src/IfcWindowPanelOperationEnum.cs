/*
 * Wraps one window panel operation value, parsed from and written back to dot-delimited
 * enumeration text such as .TOPHUNG. in the nested enum. The static generator consumes tokens from
 * a shared list and produces null, a placeholder holding only a reference index, or an object
 * whose value is read either from a nested parameter list after a type token or from the current
 * token itself. String2EnumType and EnumType2String convert between the text and the nested enum,
 * with EMPTY_STRING standing for absent or unrecognised text.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    /// <summary>
    /// Supported types of window openings. 
    /// </summary>
    public class IfcWindowPanelOperationEnum : IFCBasicObject
    {
        /// <summary>
        /// Both non-string constructors start it at EMPTY_STRING, so an unparsed or placeholder
        /// object reads as having no operation.
        /// </summary>
        public IfcWindowPanelOperationEnumEnum Value {get; set;}

        public IfcWindowPanelOperationEnum(int index = -1) : base(index)
        {
            Value = IfcWindowPanelOperationEnumEnum.EMPTY_STRING;
        }

        public IfcWindowPanelOperationEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcWindowPanelOperationEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Text is matched after trimming and upper-casing, so " .tophung. " gives TOPHUNG.
        /// </summary>
        public IfcWindowPanelOperationEnum(string enumTypeName, int index = -1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        #region IFC Helpers
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Takes the value from the single token at position after the base call and advances
            // position by one.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// Unlike the entity generators, the object is created before the token is inspected, so
        /// the branch without a reference can fill it directly from the outer list.
        /// </summary>
        public static IFCBasicObject GenerateIfcWindowPanelOperationEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcWindowPanelOperationEnum ifcWindowPanelOperationEnum = new IfcWindowPanelOperationEnum(index);

            var objectBuffer = entityTokens[position].EntityTokenBuffer;
            var objectType = IFCDataTransformation.GetType(objectBuffer);
            // A type token is followed by a parameter list: position moves to the list, the value
            // is read from its children with a fresh counter, and position then steps past the
            // list, ending two past where it started.
            if (objectType == "IFCWINDOWPANELOPERATIONENUM")
            {
                position++;
                var ifcEntityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (ifcEntityTokenList == null)
                {
                    return null;
                }

                var _position = 0;
                ifcWindowPanelOperationEnum.GenerateMembersFromEntityTokens(ifcEntityTokenList.Children, ref _position);

                position++;
            }
            else //it is a pointer
            {
                // A non-negative index gives a placeholder, resolved later by the owner's
                // ResolveReferences.
                var refIndex = IFCDataTransformation.GetReferenceIndex(objectBuffer);
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcWindowPanelOperationEnum(new IFCObjectReference(refIndex));
                }
                else
                {
                    // Otherwise the current token holds the enumeration text itself, so it is read
                    // in place from the outer list at the current position.
                    ifcWindowPanelOperationEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return ifcWindowPanelOperationEnum;
        }

        /// <summary>
        /// Unknown text, an empty string and null all give EMPTY_STRING; for null the switch falls
        /// to default because no case label matches.
        /// </summary>
        public static IfcWindowPanelOperationEnumEnum String2EnumType(string enumTypeName)
        {
            IfcWindowPanelOperationEnumEnum enumTypeValue = IfcWindowPanelOperationEnumEnum.EMPTY_STRING;

            // Null and empty are skipped here because calling Trim on null would throw.
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            switch (enumTypeName)
            {
                case ".SIDEHUNGRIGHTHAND.":
                    enumTypeValue = IfcWindowPanelOperationEnumEnum.SIDEHUNGRIGHTHAND;
                    break;
                case ".SIDEHUNGLEFTHAND.":
                    enumTypeValue = IfcWindowPanelOperationEnumEnum.SIDEHUNGLEFTHAND;
                    break;
                case ".TILTANDTURNRIGHTHAND.":
                    enumTypeValue = IfcWindowPanelOperationEnumEnum.TILTANDTURNRIGHTHAND;
                    break;
                case ".TILTANDTURNLEFTHAND.":
                    enumTypeValue = IfcWindowPanelOperationEnumEnum.TILTANDTURNLEFTHAND;
                    break;
                case ".TOPHUNG.":
                    enumTypeValue = IfcWindowPanelOperationEnumEnum.TOPHUNG;
                    break;
                case ".BOTTOMHUNG.":
                    enumTypeValue = IfcWindowPanelOperationEnumEnum.BOTTOMHUNG;
                    break;
                case ".PIVOTHORIZONTAL.":
                    enumTypeValue = IfcWindowPanelOperationEnumEnum.PIVOTHORIZONTAL;
                    break;
                case ".PIVOTVERTICAL.":
                    enumTypeValue = IfcWindowPanelOperationEnumEnum.PIVOTVERTICAL;
                    break;
                case ".SLIDINGHORIZONTAL.":
                    enumTypeValue = IfcWindowPanelOperationEnumEnum.SLIDINGHORIZONTAL;
                    break;
                case ".SLIDINGVERTICAL.":
                    enumTypeValue = IfcWindowPanelOperationEnumEnum.SLIDINGVERTICAL;
                    break;
                case ".REMOVABLECASEMENT.":
                    enumTypeValue = IfcWindowPanelOperationEnumEnum.REMOVABLECASEMENT;
                    break;
                case ".FIXEDCASEMENT.":
                    enumTypeValue = IfcWindowPanelOperationEnumEnum.FIXEDCASEMENT;
                    break;
                case ".OTHEROPERATION.":
                    enumTypeValue = IfcWindowPanelOperationEnumEnum.OTHEROPERATION;
                    break;
                case ".NOTDEFINED.":
                    enumTypeValue = IfcWindowPanelOperationEnumEnum.NOTDEFINED;
                    break;
                default:
                    enumTypeValue = IfcWindowPanelOperationEnumEnum.EMPTY_STRING;
                    break;
            }

            return enumTypeValue;
        }

        /// <summary>
        /// Inverse of String2EnumType: TOPHUNG becomes .TOPHUNG. and EMPTY_STRING becomes an empty
        /// string, so a round trip normalises case and spacing.
        /// </summary>
        public static string EnumType2String(IfcWindowPanelOperationEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcWindowPanelOperationEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }

            var enumTypeName = "." + System.Enum.GetName(typeof(IfcWindowPanelOperationEnumEnum), enumTypeConstant) + ".";

            return enumTypeName;
        }


        /// <summary>
        /// Member names must match the text between the dots, since EnumType2String builds its
        /// output from them with Enum.GetName.
        /// </summary>
        public enum IfcWindowPanelOperationEnumEnum
        {
            SIDEHUNGRIGHTHAND,
            SIDEHUNGLEFTHAND,
            TILTANDTURNRIGHTHAND,
            TILTANDTURNLEFTHAND,
            TOPHUNG,
            BOTTOMHUNG,
            PIVOTHORIZONTAL,
            PIVOTVERTICAL,
            SLIDINGHORIZONTAL,
            SLIDINGVERTICAL,
            REMOVABLECASEMENT,
            FIXEDCASEMENT,
            OTHEROPERATION,
            NOTDEFINED,
            /// <summary>
            /// Marks no value; no matching case produces it, only the default branch and the
            /// constructors.
            /// </summary>
            EMPTY_STRING
        }
        #endregion
    }
}
