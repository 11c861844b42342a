/*
 * Parses a single-valued property, one nominal value plus an optional unit, from entity tokens,
 * formats it as text, and replaces referenced members with the parsed objects. The static
 * generator checks the current token and passes an inline entity's attribute list to
 * GenerateMembersFromEntityTokens. ResolveReferences works against a dictionary of parsed objects
 * keyed by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcPropertySingleValue : IfcSimpleProperty
    {
        public IfcPropertySingleValue( int index = -1 ) : base( index )
        {
        }

        public IfcPropertySingleValue( IFCObjectReference objectReference ) : base( objectReference )
        {
        }

        public IfcValue NominalValue
        {
            get; set;
        }

        public IfcUnit Unit
        {
            get; set;
        }

        /// <summary>
        /// After the inherited attributes, NominalValue and Unit take one token each, in that
        /// order.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens( List<IFCEntityToken> entityTokens, ref int position )
        {
            if( null == entityTokens )
            {
                return;
            }

            base.GenerateMembersFromEntityTokens( entityTokens, ref position );

            NominalValue = IfcValue.GenerateIfcValueFromEntityTokenList( entityTokens, ref position ) as IfcValue;
            Unit = IfcUnit.GenerateIfcUnitFromEntityTokenList( entityTokens, ref position ) as IfcUnit;
        }

        /// <summary>
        /// A reference token becomes an unresolved IfcPropertySingleValue holding only the id. An
        /// inline entity is parsed from the list that follows its type name. An optional token, a
        /// null list or an out-of-range position gives null.
        /// </summary>
        public static IFCBasicObject GenerateIfcPropertySingleValueFromEntityTokenList( List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
        {
            if( null == entityTokens || position >= entityTokens.Count )
            {
                return null;
            }

            if( entityTokens[position].IsOptional() )
            {
                ++position;
                return null;
            }

            string entity_token_buffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType( entity_token_buffer );

            if( "IFCPROPERTYSINGLEVALUE" == type )
            {
                ++position;
            }
            else
            {
                int reference_id = IFCDataTransformation.GetReferenceIndex( entity_token_buffer );
                if( reference_id >= 0 )
                {
                    ++position;
                    return new IfcPropertySingleValue( new IFCObjectReference( reference_id ) );
                }
            }

            var entity_token_list = entityTokens[position] as IFCEntityTokenList;
            if( null == entity_token_list )
            {
                return null;
            }

            IfcPropertySingleValue result = new IfcPropertySingleValue( index );

            ++position;

            int child_position = 0;
            result.GenerateMembersFromEntityTokens( entity_token_list.Children, ref child_position );

            return result;

        }

        /// <summary>
        /// Joins the value text and unit text with one space, so a value text of 12 and a unit text
        /// of m give 12 m. A unit without a value gives an empty string, and a missing or empty
        /// unit gives the value text alone.
        /// </summary>
        public override string GetValueString()
        {
            string value_text = NominalValue?.GetValueString();
            string unit_text = Unit?.GetValueString();
            if( !String.IsNullOrEmpty( value_text ) )
            {
                if( !String.IsNullOrEmpty( unit_text ) )
                {
                    return value_text + " " + unit_text;
                }
                else
                {
                    return value_text;
                }
            }

            return "";
        }

        /// <summary>
        /// NominalValue and Unit are each resolved separately. A reference with a known id becomes
        /// either a fresh select wrapper resolved recursively or the stored object cast to the
        /// member's type. A reference with an unknown id becomes null.
        /// </summary>
        public override void ResolveReferences( Dictionary<int, IFCBasicObject> objectDictionary )
        {
            if( null == objectDictionary )
            {
                return;
            }

            base.ResolveReferences( objectDictionary );

            int id;

            if( NominalValue?.IsReference() == true )
            {
                id = NominalValue.ObjectReference.ReferenceIndex;
                if( objectDictionary.ContainsKey( id ) )
                {
                    if( NominalValue.IsSelectType() )
                    {
                        // The new IfcValue is built from the id only and then fills itself from
                        // the dictionary.
                        NominalValue = new IfcValue( id );
                        NominalValue.ResolveReferences( objectDictionary );
                    }
                    else
                    {
                        NominalValue = objectDictionary[id] as IfcValue;
                    }
                }
                else
                {
                    NominalValue = null;
                }
            }

            if( Unit?.IsReference() == true )
            {
                id = Unit.ObjectReference.ReferenceIndex;
                if( objectDictionary.ContainsKey( id ) )
                {
                    if( Unit.IsSelectType() )
                    {
                        Unit = new IfcUnit( id );
                        Unit.ResolveReferences( objectDictionary );
                    }
                    else
                    {
                        Unit = objectDictionary[id] as IfcUnit;
                    }
                }
                else
                {
                    Unit = null;
                }
            }
        }
    }
}
