/*
 * Parses a list-valued simple property, an ordered list of values plus an optional unit, from
 * tokens, then resolves any members that were stored as references. The static generator accepts
 * either an inline entity or a reference token and passes the attribute list to
 * GenerateMembersFromEntityTokens. ResolveReferences swaps unresolved references for dictionary
 * objects as a separate step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcPropertyListValue : IfcSimpleProperty
    {
        public IfcPropertyListValue( int index = -1 ) : base( index )
        {
        }

        public IfcPropertyListValue( IFCObjectReference objectReference ) : base( objectReference )
        {
        }

        public List<IfcValue> ListValues
        {
            get; set;
        }

        public IfcUnit Unit
        {
            get; set;
        }

        /// <summary>
        /// The base call reads the IfcSimpleProperty attributes first. ListValues then comes from
        /// one token and Unit from the token after it.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens( List<IFCEntityToken> entityTokens, ref int position )
        {
            if( null == entityTokens )
            {
                return;
            }

            base.GenerateMembersFromEntityTokens( entityTokens, ref position );

            int count;
            int index;
            int token_count;
            IFCEntityTokenList entity_token_list;

            ListValues = new List<IfcValue>();
            // Position always advances by one here, whether or not the token is a nested list. A
            // token that is not a list leaves ListValues empty.
            entity_token_list = entityTokens[position++] as IFCEntityTokenList;
            if( entity_token_list?.Children != null )
            {
                index = 0;
                token_count = 0;
                count = entity_token_list.Children.Count();

                // The loop stops after count passes or when index reaches count, whichever comes
                // first, so a child that does not advance index cannot keep it running. With two
                // children of two tokens each, index goes 0, 2, 4 and two values are read.
                for( ; token_count++ < count && index < count; )
                {
                    IfcValue the_value = IfcValue.GenerateIfcValueFromEntityTokenList( entity_token_list.Children, ref index ) as IfcValue;

                    ListValues.Add( the_value );
                }
            }

            Unit = IfcUnit.GenerateIfcUnitFromEntityTokenList( entityTokens, ref position ) as IfcUnit;
        }

        /// <summary>
        /// A null list or a position past the end gives null without moving. An optional token is
        /// skipped. A reference token gives an unresolved object holding only its id. An inline
        /// entity is parsed from its attribute list.
        /// </summary>
        public static IFCBasicObject GenerateIfcPropertyListValueFromEntityTokenList( List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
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

            if( "IFCPROPERTYLISTVALUE" == type )
            {
                ++position;
            }
            else
            {
                int reference_id = IFCDataTransformation.GetReferenceIndex( entity_token_buffer );
                if( reference_id >= 0 )
                {
                    ++position;
                    return new IfcPropertyListValue( new IFCObjectReference( reference_id ) );
                }
            }

            // If the type name matched, this is the token after it. Otherwise it is the current
            // token, which is not consumed when it is not a list.
            var entity_token_list = entityTokens[position] as IFCEntityTokenList;
            if( null == entity_token_list )
            {
                return null;
            }

            IfcPropertyListValue result = new IfcPropertyListValue( index );

            ++position;

            int child_position = 0;
            result.GenerateMembersFromEntityTokens( entity_token_list.Children, ref child_position );

            return result;

        }

        /// <summary>
        /// Walks ListValues by index and replaces reference entries in place, keeping order and
        /// length. An unknown id leaves null in that slot. Unit is resolved the same way as a
        /// single member and becomes null when its id is absent.
        /// </summary>
        public override void ResolveReferences( Dictionary<int, IFCBasicObject> objectDictionary )
        {
            if( null == objectDictionary )
            {
                return;
            }

            base.ResolveReferences( objectDictionary );

            int id;

            if( null != ListValues )
            {
                int count = ListValues.Count;
                for( int i = 0; i < count; ++i )
                {
                    if( null != ListValues[i] && ListValues[i].IsReference() )
                    {
                        id = ListValues[i].ObjectReference.ReferenceIndex;
                        IfcValue the_value = null;
                        if( objectDictionary.ContainsKey( id ) )
                        {
                            if( ListValues[i].IsSelectType() )
                            {
                                the_value = new IfcValue( id );
                                // A select-type entry becomes a new IfcValue keyed by the id,
                                // which then resolves its own contents against the same
                                // dictionary.
                                the_value.ResolveReferences( objectDictionary );
                            }
                            else
                            {
                                the_value = objectDictionary[id] as IfcValue;
                            }
                        }

                        ListValues.RemoveAt( i );
                        ListValues.Insert( i, the_value );

                    }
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
