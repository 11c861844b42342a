/*
 * Builds a property set, an ordered list of properties, from entity tokens, then replaces
 * properties that were stored as references with the parsed objects. The static generator sorts
 * the current token into optional, reference or inline entity and passes an inline entity's
 * children to GenerateMembersFromEntityTokens. ResolveReferences then walks HasProperties as a
 * second step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcPropertySet : IfcPropertySetDefinition
    {
        public IfcPropertySet( int index = -1 ) : base( index )
        {
        }

        public IfcPropertySet( IFCObjectReference objectReference ) : base( objectReference )
        {
        }

        public List<IfcProperty> HasProperties
        {
            get; set;
        }

        /// <summary>
        /// Reads the inherited attributes through the base call, then HasProperties from a single
        /// token, which moves position on by one.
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

            HasProperties = new List<IfcProperty>();
            // A token that is not a nested list leaves HasProperties as an empty list rather than
            // null.
            entity_token_list = entityTokens[position++] as IFCEntityTokenList;
            if( entity_token_list?.Children != null )
            {
                index = 0;
                token_count = 0;
                count = entity_token_list.Children.Count();

                // Each pass parses one property starting at index. token_count limits the loop to
                // as many passes as there are children.
                for( ; token_count++ < count && index < count; )
                {
                    IfcProperty the_value = IfcProperty.GenerateIfcPropertyFromEntityTokenList( entity_token_list.Children, ref index ) as IfcProperty;

                    // A child that does not parse to an IfcProperty is added as null, so the list
                    // can hold null entries.
                    HasProperties.Add( the_value );
                }
            }
        }

        public static IFCBasicObject GenerateIfcPropertySetFromEntityTokenList( List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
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

            // For a matching type name, only the name token is consumed here; the attribute list
            // is expected next.
            if( "IFCPROPERTYSET" == type )
            {
                ++position;
            }
            else
            {
                int reference_id = IFCDataTransformation.GetReferenceIndex( entity_token_buffer );
                if( reference_id >= 0 )
                {
                    ++position;
                    return new IfcPropertySet( new IFCObjectReference( reference_id ) );
                }
            }

            var entity_token_list = entityTokens[position] as IFCEntityTokenList;
            if( null == entity_token_list )
            {
                return null;
            }

            IfcPropertySet result = new IfcPropertySet( index );

            ++position;

            int child_position = 0;
            result.GenerateMembersFromEntityTokens( entity_token_list.Children, ref child_position );

            return result;

        }

        /// <summary>
        /// Replaces reference entries in HasProperties one by one and keeps their positions. An id
        /// found in the dictionary gives either a new IfcProperty resolved recursively, for a
        /// select type, or the stored object cast to IfcProperty. An id not found gives null.
        /// </summary>
        public override void ResolveReferences( Dictionary<int, IFCBasicObject> objectDictionary )
        {
            if( null == objectDictionary )
            {
                return;
            }

            base.ResolveReferences( objectDictionary );

            int id;

            if( null != HasProperties )
            {
                int count = HasProperties.Count;
                for( int i = 0; i < count; ++i )
                {
                    if( null != HasProperties[i] && HasProperties[i].IsReference() )
                    {
                        id = HasProperties[i].ObjectReference.ReferenceIndex;
                        IfcProperty the_value = null;
                        if( objectDictionary.ContainsKey( id ) )
                        {
                            if( HasProperties[i].IsSelectType() )
                            {
                                the_value = new IfcProperty( id );
                                the_value.ResolveReferences( objectDictionary );
                            }
                            else
                            {
                                the_value = objectDictionary[id] as IfcProperty;
                            }
                        }

                        // RemoveAt followed by Insert at i keeps the count fixed, so the loop
                        // bound taken before the loop stays valid.
                        HasProperties.RemoveAt( i );
                        HasProperties.Insert( i, the_value );

                    }
                }
            }
        }
    }
}
