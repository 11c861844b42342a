/*
 * Wraps one pump enumeration value and maps between dotted upper-case file text, such as
 * .ENDSUCTION., and the nested enum. The generator handles a type name followed by an argument
 * list, a reference number, or a bare literal token. String2EnumType sets Value for the typed and
 * literal forms, and a reference gives a placeholder. EnumType2String produces the file text again
 * and returns an empty string for EMPTY_STRING.
 */
namespace Mirilix.IFC
{
    using System.Collections.Generic;
    using Base;
    using Data;

    public class IfcPumpTypeEnum : IFCBasicObject
    {
        public enum IfcPumpTypeEnumEnum
        {
            CIRCULATOR,
            ENDSUCTION,
            SPLITCASE,
            VERTICALINLINE,
            VERTICALTURBINE,
            USERDEFINED,
            NOTDEFINED,
            /// <summary>
            /// This is the default set by the constructors without text, and the fallback for text
            /// that matches no other member.
            /// </summary>
            EMPTY_STRING
        }

        public IfcPumpTypeEnumEnum Value { get; set; }

        public IfcPumpTypeEnum( int index = -1 )
            : base( index )
        {
            Value = IfcPumpTypeEnumEnum.EMPTY_STRING;
        }

        public IfcPumpTypeEnum( IFCObjectReference objectReference )
            : base( objectReference )
        {
            Value = IfcPumpTypeEnumEnum.EMPTY_STRING;
        }

        public IfcPumpTypeEnum( string enumTypeName, int index = -1 )
            : base( index )
        {
            Value = String2EnumType( enumTypeName );
        }

        /// <summary>
        /// Consumes one token after the base call and converts its text. Text that matches no
        /// member gives EMPTY_STRING rather than failing.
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
        /// The object is created before the type check so that the bare-literal path at the end can
        /// fill it.
        /// </summary>
        public static IFCBasicObject GenerateIfcPumpTypeEnumFromEntityTokenList(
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

            var result = new IfcPumpTypeEnum( index );

            #region Check for entity type

            var entityToken = entityTokens[position].EntityTokenBuffer;
            var entityType = IFCDataTransformation.GetType( entityToken );
            // Typed form: position moves past the name, the children of the list are parsed with a
            // new cursor from zero, and position then moves past the list. Example: name at 7 and
            // list at 8 leave position at 9.
            if( entityType == "IFCPUMPTYPEENUM" )
            {
                position++;

                var tokenList = entityTokens[position] as IFCEntityTokenList;
                if( tokenList == null )
                {
                    // Here the name has been consumed, but the token that was not a list has not.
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
                return new IfcPumpTypeEnum( new IFCObjectReference( referenceIndex ) );
            }

            #endregion

            // Bare literal such as .CIRCULATOR.: the current token is read directly from the outer
            // list, and position advances past it.
            result.GenerateMembersFromEntityTokens( entityTokens, ref position );
            return result;
        }

        /// <summary>
        /// Matching uses the trimmed, upper-cased text, so " .splitcase. " gives SPLITCASE. The
        /// dots are part of every case, so SPLITCASE alone gives EMPTY_STRING. A null or empty
        /// string skips normalisation and reaches the default.
        /// </summary>
        public static IfcPumpTypeEnumEnum String2EnumType( string enumTypeName )
        {
            var result = IfcPumpTypeEnumEnum.EMPTY_STRING;

            if( !string.IsNullOrEmpty( enumTypeName ) )
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            switch( enumTypeName )
            {
                case ".CIRCULATOR.":
                    result = IfcPumpTypeEnumEnum.CIRCULATOR;
                    break;

                case ".ENDSUCTION.":
                    result = IfcPumpTypeEnumEnum.ENDSUCTION;
                    break;

                case ".SPLITCASE.":
                    result = IfcPumpTypeEnumEnum.SPLITCASE;
                    break;

                case ".VERTICALINLINE.":
                    result = IfcPumpTypeEnumEnum.VERTICALINLINE;
                    break;

                case ".VERTICALTURBINE.":
                    result = IfcPumpTypeEnumEnum.VERTICALTURBINE;
                    break;

                case ".USERDEFINED.":
                    result = IfcPumpTypeEnumEnum.USERDEFINED;
                    break;

                case ".NOTDEFINED.":
                    result = IfcPumpTypeEnumEnum.NOTDEFINED;
                    break;

                default:
                    result = IfcPumpTypeEnumEnum.EMPTY_STRING;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Wraps the member name in dots: VERTICALINLINE gives .VERTICALINLINE., which
        /// String2EnumType maps back. EMPTY_STRING gives an empty string.
        /// </summary>
        public static string EnumType2String( IfcPumpTypeEnumEnum enumTypeConstant )
        {
            if( enumTypeConstant == IfcPumpTypeEnumEnum.EMPTY_STRING )
            {
                return string.Empty;
            }

            var result = "." + System.Enum.GetName( typeof( IfcPumpTypeEnumEnum ), enumTypeConstant ) + ".";
            return result;
        }
    }
}
