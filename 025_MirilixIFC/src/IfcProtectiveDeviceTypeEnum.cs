/*
 * Wraps one protective-device enumeration value and maps between the dotted upper-case text used
 * in the file, such as .CIRCUITBREAKER., and the nested enum. The generator accepts three token
 * shapes: a type name followed by an argument list, a reference, or a bare literal. The first and
 * last set Value through String2EnumType; a reference gives a placeholder that resolves elsewhere.
 * EnumType2String converts back, turning EMPTY_STRING into an empty string.
 */
namespace Mirilix.IFC
{
    using System.Collections.Generic;
    using Data;
    using Base;

    public class IfcProtectiveDeviceTypeEnum : IFCBasicObject
    {
        public enum IfcProtectiveDeviceTypeEnumEnum
        {
            FUSEDISCONNECTOR,
            CIRCUITBREAKER,
            EARTHFAILUREDEVICE,
            RESIDUALCURRENTCIRCUITBREAKER,
            RESIDUALCURRENTSWITCH,
            VARISTOR,
            USERDEFINED,
            NOTDEFINED,
            /// <summary>
            /// This is the value set by the constructors without text, and the result for any text
            /// that matches no other member.
            /// </summary>
            EMPTY_STRING
        }

        public IfcProtectiveDeviceTypeEnumEnum Value { get; set; }

        public IfcProtectiveDeviceTypeEnum( int index = -1 )
            : base( index )
        {
            Value = IfcProtectiveDeviceTypeEnumEnum.EMPTY_STRING;
        }

        public IfcProtectiveDeviceTypeEnum( IFCObjectReference objectReference )
            : base( objectReference )
        {
            Value = IfcProtectiveDeviceTypeEnumEnum.EMPTY_STRING;
        }

        public IfcProtectiveDeviceTypeEnum( string enumTypeName, int index = -1 )
            : base( index )
        {
            Value = String2EnumType( enumTypeName );
        }

        /// <summary>
        /// After the base call, consumes exactly one token and converts its raw text. Text that
        /// matches no member gives EMPTY_STRING rather than an error.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens( List<IFCEntityToken> entityTokens,
            ref int position )
        {
            if( entityTokens == null )
            {
                return;
            }

            base.GenerateMembersFromEntityTokens( entityTokens, ref position );

            Value = String2EnumType( entityTokens[position++].EntityTokenBuffer );
        }

        /// <summary>
        /// Unlike the entity generators, this creates the object before the type check, so the
        /// bare-literal path at the end can fill it.
        /// </summary>
        public static IFCBasicObject GenerateIfcProtectiveDeviceTypeEnumFromEntityTokenList(
            List<IFCEntityToken> entityTokens,
            ref int position,
            int index = -1 )
        {
            if( entityTokens == null
                || position >= entityTokens.Count )
            {
                return null;
            }

            if( entityTokens[position].IsOptional() )
            {
                position++;
                return null;
            }

            var result = new IfcProtectiveDeviceTypeEnum( index );

            #region Check for entity type

            var entityToken = entityTokens[position].EntityTokenBuffer;
            var entityType = IFCDataTransformation.GetType( entityToken );
            // Typed form: the name token is skipped, the children of the following list are parsed
            // with a new cursor, and position ends past both tokens. Example: with the name at 4
            // and the list at 5, position ends at 6.
            if( entityType == "IFCPROTECTIVEDEVICETYPEENUM" )
            {
                position++;

                var tokenList = entityTokens[position] as IFCEntityTokenList;
                if( tokenList == null )
                {
                    // Position has moved past the name here, but not past the token that was not a
                    // list.
                    return null;
                }

                var childPosition = 0;
                result.GenerateMembersFromEntityTokens( tokenList.Children, ref childPosition );
                position++;
                return result;
            }

            var referenceIndex = IFCDataTransformation.GetReferenceIndex( entityToken );
            if( referenceIndex >= 0 )
            {
                position++;
                return new IfcProtectiveDeviceTypeEnum( new IFCObjectReference( referenceIndex ) );
            }

            #endregion

            // Bare literal such as .VARISTOR.: the current token is read from the outer list
            // itself, and position advances as GenerateMembersFromEntityTokens consumes it.
            result.GenerateMembersFromEntityTokens( entityTokens, ref position );
            return result;
        }

        /// <summary>
        /// Trims and upper-cases the text before matching, so " .varistor. " gives VARISTOR. The
        /// surrounding dots are required: VARISTOR alone gives EMPTY_STRING. A null or empty string
        /// skips normalisation and falls to the default case.
        /// </summary>
        public static IfcProtectiveDeviceTypeEnumEnum String2EnumType( string enumTypeName )
        {
            var result = IfcProtectiveDeviceTypeEnumEnum.EMPTY_STRING;

            if( !string.IsNullOrEmpty( enumTypeName ) )
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            switch( enumTypeName )
            {
                case ".FUSEDISCONNECTOR.":
                    result = IfcProtectiveDeviceTypeEnumEnum.FUSEDISCONNECTOR;
                    break;

                case ".CIRCUITBREAKER.":
                    result = IfcProtectiveDeviceTypeEnumEnum.CIRCUITBREAKER;
                    break;

                case ".EARTHFAILUREDEVICE.":
                    result = IfcProtectiveDeviceTypeEnumEnum.EARTHFAILUREDEVICE;
                    break;

                case ".RESIDUALCURRENTCIRCUITBREAKER.":
                    result = IfcProtectiveDeviceTypeEnumEnum.RESIDUALCURRENTCIRCUITBREAKER;
                    break;

                case ".RESIDUALCURRENTSWITCH.":
                    result = IfcProtectiveDeviceTypeEnumEnum.RESIDUALCURRENTSWITCH;
                    break;

                case ".VARISTOR.":
                    result = IfcProtectiveDeviceTypeEnumEnum.VARISTOR;
                    break;

                case ".USERDEFINED.":
                    result = IfcProtectiveDeviceTypeEnumEnum.USERDEFINED;
                    break;

                case ".NOTDEFINED.":
                    result = IfcProtectiveDeviceTypeEnumEnum.NOTDEFINED;
                    break;

                default:
                    result = IfcProtectiveDeviceTypeEnumEnum.EMPTY_STRING;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Inverts String2EnumType for every member except EMPTY_STRING, which gives an empty
        /// string. Example: CIRCUITBREAKER gives .CIRCUITBREAKER., which String2EnumType maps back
        /// to CIRCUITBREAKER.
        /// </summary>
        public static string EnumType2String( IfcProtectiveDeviceTypeEnumEnum enumTypeConstant )
        {
            if( enumTypeConstant == IfcProtectiveDeviceTypeEnumEnum.EMPTY_STRING )
            {
                return string.Empty;
            }

            var result = "." + System.Enum.GetName( typeof( IfcProtectiveDeviceTypeEnumEnum ), enumTypeConstant ) + ".";
            return result;
        }
    }
}
