/*
 * Reads an enumeration property from a parsed token list into a name, a list of values and a unit,
 * then replaces members stored as references with the objects they point at. The static generator
 * looks at the current token and decides whether it holds an inline entity, a bare reference or an
 * optional marker. For an inline entity it passes the child tokens to
 * GenerateMembersFromEntityTokens, which reads the attributes in order. ResolveReferences is a
 * later step: it can only replace a reference with an object already stored under that id in the
 * dictionary it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcPropertyEnumeration : IFCBasicObject
    {
        public IfcPropertyEnumeration( int index = -1 ) : base( index )
        {
        }

        public IfcPropertyEnumeration( IFCObjectReference objectReference ) : base( objectReference )
        {
        }

        public IfcLabel Name
        {
            get; set;
        }

        public List<IfcValue> EnumerationValues
        {
            get; set;
        }

        public IfcUnit Unit
        {
            get; set;
        }

        /// <summary>
        /// Reads Name, EnumerationValues and Unit from consecutive tokens and advances position
        /// past each one. The base call reads the inherited attributes first. A null token list
        /// leaves all three properties unset.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens( List<IFCEntityToken> entityTokens, ref int position )
        {
            if( null == entityTokens )
            {
                return;
            }

            base.GenerateMembersFromEntityTokens( entityTokens, ref position );

            Name = IfcLabel.GenerateIfcLabelFromEntityTokenList( entityTokens, ref position ) as IfcLabel;

            int count;
            int index;
            int token_count;
            IFCEntityTokenList entity_token_list;

            EnumerationValues = new List<IfcValue>();
            // The values attribute takes exactly one token. If that token is not a nested list,
            // for example an optional marker, the list stays empty, but position still moves on so
            // that Unit is read from the next token.
            entity_token_list = entityTokens[position++] as IFCEntityTokenList;
            if( entity_token_list?.Children != null )
            {
                index = 0;
                token_count = 0;
                count = entity_token_list.Children.Count();

                // token_count caps the loop at count passes even if a value parse does not move
                // index, and index < count ends it once the children are used up. If there are
                // three children of one token each, index goes 0, 1, 2, 3 and the loop ends after
                // three values.
                for( ; token_count++ < count && index < count; )
                {
                    IfcValue the_value = IfcValue.GenerateIfcValueFromEntityTokenList( entity_token_list.Children, ref index ) as IfcValue;

                    // Results are added without a check, so an entry is null when the child token
                    // did not parse to an IfcValue.
                    EnumerationValues.Add( the_value );
                }
            }

            Unit = IfcUnit.GenerateIfcUnitFromEntityTokenList( entityTokens, ref position ) as IfcUnit;
        }

        /// <summary>
        /// Returns null and leaves position unchanged when the list is null or position is past the
        /// end. An optional token is skipped and also gives null.
        /// </summary>
        public static IFCBasicObject GenerateIfcPropertyEnumerationFromEntityTokenList( List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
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

            // A matching type name takes one token, and the attribute list is the token after it.
            if( "IFCPROPERTYENUMERATION" == type )
            {
                ++position;
            }
            else
            {
                // Any other token with a reference index of zero or more becomes an unresolved
                // reference object that ResolveReferences replaces later. A token that has neither
                // the type name nor a reference is not skipped, so the token at position is itself
                // tried as the attribute list.
                int reference_id = IFCDataTransformation.GetReferenceIndex( entity_token_buffer );
                if( reference_id >= 0 )
                {
                    ++position;
                    return new IfcPropertyEnumeration( new IFCObjectReference( reference_id ) );
                }
            }

            var entity_token_list = entityTokens[position] as IFCEntityTokenList;
            if( null == entity_token_list )
            {
                return null;
            }

            IfcPropertyEnumeration result = new IfcPropertyEnumeration( index );

            // Position moves past the attribute list as a whole, and its children are parsed with
            // a separate counter that starts at zero.
            ++position;

            int child_position = 0;
            result.GenerateMembersFromEntityTokens( entity_token_list.Children, ref child_position );

            return result;

        }

        /// <summary>
        /// Each member that is still a reference is replaced with the object stored under its id. A
        /// select-type member is rebuilt as a new wrapper with that id and resolved recursively.
        /// Any other member takes the dictionary object directly, which gives null if that object
        /// is not of the member's type. An id missing from the dictionary sets the member to null.
        /// </summary>
        public override void ResolveReferences( Dictionary<int, IFCBasicObject> objectDictionary )
        {
            if( null == objectDictionary )
            {
                return;
            }

            base.ResolveReferences( objectDictionary );

            int id;

            if( Name?.IsReference() == true )
            {
                id = Name.ObjectReference.ReferenceIndex;
                if( objectDictionary.ContainsKey( id ) )
                {
                    if( Name.IsSelectType() )
                    {
                        Name = new IfcLabel( id );
                        Name.ResolveReferences( objectDictionary );
                    }
                    else
                    {
                        Name = objectDictionary[id] as IfcLabel;
                    }
                }
                else
                {
                    Name = null;
                }
            }

            if( null != EnumerationValues )
            {
                int count = EnumerationValues.Count;
                for( int i = 0; i < count; ++i )
                {
                    // Null entries and entries that already hold real values are left in place.
                    if( null != EnumerationValues[i] && EnumerationValues[i].IsReference())
                    {
                        id = EnumerationValues[i].ObjectReference.ReferenceIndex;
                        IfcValue the_value = null;
                        if( objectDictionary.ContainsKey( id ) )
                        {
                            if( EnumerationValues[i].IsSelectType() )
                            {
                                the_value = new IfcValue( id );
                                the_value.ResolveReferences( objectDictionary );
                            }
                            else
                            {
                                the_value = objectDictionary[id] as IfcValue;
                            }
                        }
                        
                        // Removing and inserting at the same index keeps the list length equal to
                        // count and keeps the order. A missing id leaves null in that slot.
                        EnumerationValues.RemoveAt( i );
                        EnumerationValues.Insert( i, the_value );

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
