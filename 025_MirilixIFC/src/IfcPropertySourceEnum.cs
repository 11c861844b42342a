/*
 * Wraps a property source enumeration value and converts between its dotted text form, such as
 * .DESIGN., and the nested enum. The static generator reads the value either from a typed entity
 * whose attribute list holds the literal or directly from a bare token. String2EnumType does the
 * text-to-enum mapping, and any text it does not recognise becomes EMPTY_STRING, which
 * EnumType2String turns back into an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcPropertySourceEnum : IFCBasicObject
    {
        /// <summary>
        /// EMPTY_STRING stands for no recognised value. The index and reference constructors set it
        /// as the default.
        /// </summary>
        public enum IfcPropertySourceEnumEnum
        {
            DESIGN,
            DESIGNMAXIMUM,
            DESIGNMINIMUM,
            SIMULATED,
            ASBUILT,
            COMMISSIONING,
            MEASURED,
            USERDEFINED,
            NOTKNOWN,
            EMPTY_STRING
        }

        public IfcPropertySourceEnumEnum Value
        {
            get; set;
        }

        public IfcPropertySourceEnum( int index = -1 ) : base( index )
        {
            Value = IfcPropertySourceEnumEnum.EMPTY_STRING;
        }

        public IfcPropertySourceEnum( IFCObjectReference objectReference ) : base( objectReference )
        {
            Value = IfcPropertySourceEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// The name is mapped with String2EnumType, so unrecognised text gives EMPTY_STRING.
        /// </summary>
        public IfcPropertySourceEnum( string enumTypeName, int index = -1 ) : base( index )
        {
            Value = String2EnumType( enumTypeName );
        }

        protected override void GenerateMembersFromEntityTokens( List<IFCEntityToken> entityTokens, ref int position )
        {
            if( null == entityTokens )
            {
                return;
            }

            base.GenerateMembersFromEntityTokens( entityTokens, ref position );

            // Consumes exactly one token after the base attributes and uses its raw text as the
            // enumeration literal.
            Value = String2EnumType( entityTokens[position++].EntityTokenBuffer );
        }

        public static IFCBasicObject GenerateIfcPropertySourceEnumFromEntityTokenList( List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
        {
            // A null list or a position past the end gives null without moving. An optional token
            // is skipped and gives null.
            if( null == entityTokens || position >= entityTokens.Count )
            {
                return null;
            }

            if( entityTokens[position].IsOptional() )
            {
                ++position;
                return null;
            }

            // The result is created first so that both the typed path and the bare-token path
            // below fill the same object.
            IfcPropertySourceEnum result = new IfcPropertySourceEnum( index );

            string entity_token_buffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType( entity_token_buffer );

            // Typed form: skip the type name, parse the literal from the attribute list that
            // follows, then step past that list so position ends after it.
            if( "IFCPROPERTYSOURCEENUM" == type )
            {
                ++position;

                var entity_token_list = entityTokens[position] as IFCEntityTokenList;
                if( null == entity_token_list )
                {
                    // Returns null with position left on the token after the type name.
                    return null;
                }

                int child_position = 0;
                result.GenerateMembersFromEntityTokens( entity_token_list.Children, ref child_position );

                ++position;
            }
            else
            {
                // Bare form: a reference token gives an unresolved object. Otherwise the current
                // token itself is read as the literal and consumed.
                int reference_id = IFCDataTransformation.GetReferenceIndex( entity_token_buffer );
                if( reference_id >= 0 )
                {
                    ++position;
                    return new IfcPropertySourceEnum( new IFCObjectReference( reference_id ) );
                }

                result.GenerateMembersFromEntityTokens( entityTokens, ref position );
            }

            return result;
        }

        /// <summary>
        /// Trims and upper-cases the text before matching, so " .design. " gives DESIGN. The dots
        /// are part of every case label, so DESIGN without dots, null and empty text all fall
        /// through to EMPTY_STRING.
        /// </summary>
        public static IfcPropertySourceEnumEnum String2EnumType( string enumTypeName )
        {
            IfcPropertySourceEnumEnum result = IfcPropertySourceEnumEnum.EMPTY_STRING;

            if( !String.IsNullOrEmpty( enumTypeName ) )
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            switch( enumTypeName )
            {
                case ".DESIGN.":
                result = IfcPropertySourceEnumEnum.DESIGN;
                break;

                case ".DESIGNMAXIMUM.":
                result = IfcPropertySourceEnumEnum.DESIGNMAXIMUM;
                break;

                case ".DESIGNMINIMUM.":
                result = IfcPropertySourceEnumEnum.DESIGNMINIMUM;
                break;

                case ".SIMULATED.":
                result = IfcPropertySourceEnumEnum.SIMULATED;
                break;

                case ".ASBUILT.":
                result = IfcPropertySourceEnumEnum.ASBUILT;
                break;

                case ".COMMISSIONING.":
                result = IfcPropertySourceEnumEnum.COMMISSIONING;
                break;

                case ".MEASURED.":
                result = IfcPropertySourceEnumEnum.MEASURED;
                break;

                case ".USERDEFINED.":
                result = IfcPropertySourceEnumEnum.USERDEFINED;
                break;

                case ".NOTKNOWN.":
                result = IfcPropertySourceEnumEnum.NOTKNOWN;
                break;

                default:
                result = IfcPropertySourceEnumEnum.EMPTY_STRING;
                break;
            }

            return result;
        }

        /// <summary>
        /// Puts a dot on each side of the constant's name, so MEASURED gives .MEASURED., while
        /// EMPTY_STRING gives an empty string instead.
        /// </summary>
        public static string EnumType2String( IfcPropertySourceEnumEnum enumTypeConstant )
        {
            if( enumTypeConstant == IfcPropertySourceEnumEnum.EMPTY_STRING )
            {
                return string.Empty;
            }

            var result = "." + Enum.GetName( typeof( IfcPropertySourceEnumEnum ), enumTypeConstant ) + ".";
            return result;
        }
    }
}
