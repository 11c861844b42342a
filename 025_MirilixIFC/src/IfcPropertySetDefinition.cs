/*
 * Adds no attributes of its own: parsing and reference resolution both pass straight through to
 * IfcPropertyDefinition. The static generator still recognises its own type name or a reference
 * token, so property set definitions can be read from tokens and resolved like the other entities.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcPropertySetDefinition : IfcPropertyDefinition
    {
        public IfcPropertySetDefinition( int index = -1 ) : base( index )
        {
        }

        public IfcPropertySetDefinition( IFCObjectReference objectReference ) : base( objectReference )
        {
        }

        /// <summary>
        /// Only the base attributes are read. A null token list returns without touching position.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens( List<IFCEntityToken> entityTokens, ref int position )
        {
            if( null == entityTokens )
            {
                return;
            }

            base.GenerateMembersFromEntityTokens( entityTokens, ref position );
        }

        /// <summary>
        /// Returns null without moving position when the list is null, position is past the end, or
        /// no attribute list is found. An optional token is consumed and gives null. A reference
        /// token is consumed and gives an unresolved object holding only the id.
        /// </summary>
        public static IFCBasicObject GenerateIfcPropertySetDefinitionFromEntityTokenList( List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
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

            // The type name is taken from the raw text of the current token and compared exactly.
            string entity_token_buffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType( entity_token_buffer );

            if( "IFCPROPERTYSETDEFINITION" == type )
            {
                ++position;
            }
            else
            {
                int reference_id = IFCDataTransformation.GetReferenceIndex( entity_token_buffer );
                if( reference_id >= 0 )
                {
                    ++position;
                    return new IfcPropertySetDefinition( new IFCObjectReference( reference_id ) );
                }
            }

            var entity_token_list = entityTokens[position] as IFCEntityTokenList;
            if( null == entity_token_list )
            {
                return null;
            }

            IfcPropertySetDefinition result = new IfcPropertySetDefinition( index );

            ++position;

            int child_position = 0;
            result.GenerateMembersFromEntityTokens( entity_token_list.Children, ref child_position );

            return result;

        }

        /// <summary>
        /// Nothing beyond the inherited members needs resolving, and a null dictionary is ignored.
        /// </summary>
        public override void ResolveReferences( Dictionary<int, IFCBasicObject> objectDictionary )
        {
            if( null == objectDictionary )
            {
                return;
            }

            base.ResolveReferences( objectDictionary );
        }
    }
}
