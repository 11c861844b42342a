/*
 * Reads a reference-valued property, made of a usage name label and a referenced object, from
 * entity tokens, and later binds both to the objects they refer to. The static generator handles
 * optional, reference and inline tokens and passes the attribute list to
 * GenerateMembersFromEntityTokens. ResolveReferences is applied once the dictionary of parsed
 * objects is available.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcPropertyReferenceValue : IfcSimpleProperty
    {
        public IfcPropertyReferenceValue( int index = -1 ) : base( index )
        {
        }

        public IfcPropertyReferenceValue( IFCObjectReference objectReference ) : base( objectReference )
        {
        }

        public IfcLabel UsageName
        {
            get; set;
        }

        public IfcObjectReferenceSelect PropertyReference
        {
            get; set;
        }

        /// <summary>
        /// After the base attributes, UsageName and PropertyReference are each read by their own
        /// generator from the next token, and each read moves position forward.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens( List<IFCEntityToken> entityTokens, ref int position )
        {
            if( null == entityTokens )
            {
                return;
            }

            base.GenerateMembersFromEntityTokens( entityTokens, ref position );

            UsageName = IfcLabel.GenerateIfcLabelFromEntityTokenList( entityTokens, ref position ) as IfcLabel;

            PropertyReference = IfcObjectReferenceSelect.GenerateIfcObjectReferenceSelectFromEntityTokenList( entityTokens, ref position ) as IfcObjectReferenceSelect;
        }

        /// <summary>
        /// Returns one of three things: a new object built from the inline attribute list, an
        /// unresolved object holding only a reference id, or null. Null comes back for an optional
        /// marker, a null list, an out-of-range position, or a token that is not a list.
        /// </summary>
        public static IFCBasicObject GenerateIfcPropertyReferenceValueFromEntityTokenList( List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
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

            if( "IFCPROPERTYREFERENCEVALUE" == type )
            {
                ++position;
            }
            else
            {
                // A reference index below zero means the token is not a reference, so parsing
                // falls through and treats the current token as the attribute list.
                int reference_id = IFCDataTransformation.GetReferenceIndex( entity_token_buffer );
                if( reference_id >= 0 )
                {
                    ++position;
                    return new IfcPropertyReferenceValue( new IFCObjectReference( reference_id ) );
                }
            }

            var entity_token_list = entityTokens[position] as IFCEntityTokenList;
            if( null == entity_token_list )
            {
                return null;
            }

            IfcPropertyReferenceValue result = new IfcPropertyReferenceValue( index );

            ++position;

            // Children are indexed from zero, separately from position in the outer list.
            int child_position = 0;
            result.GenerateMembersFromEntityTokens( entity_token_list.Children, ref child_position );

            return result;

        }

        /// <summary>
        /// Each member that is still a reference is replaced. A select type gets a fresh wrapper
        /// resolved recursively against the dictionary. Anything else gets the stored object cast
        /// to the member's type, which is null if the types do not match. Members whose id is
        /// missing become null, and members that are not references are left as they are.
        /// </summary>
        public override void ResolveReferences( Dictionary<int, IFCBasicObject> objectDictionary )
        {
            if( null == objectDictionary )
            {
                return;
            }

            base.ResolveReferences( objectDictionary );

            int id;

            if( UsageName?.IsReference() == true )
            {
                id = UsageName.ObjectReference.ReferenceIndex;
                if( objectDictionary.ContainsKey( id ) )
                {
                    if( UsageName.IsSelectType() )
                    {
                        UsageName = new IfcLabel( id );
                        UsageName.ResolveReferences( objectDictionary );
                    }
                    else
                    {
                        UsageName = objectDictionary[id] as IfcLabel;
                    }
                }
                else
                {
                    UsageName = null;
                }
            }

            if( PropertyReference?.IsReference() == true )
            {
                id = PropertyReference.ObjectReference.ReferenceIndex;
                if( objectDictionary.ContainsKey( id ) )
                {
                    if( PropertyReference.IsSelectType() )
                    {
                        // The new IfcObjectReferenceSelect is built from the id alone and fills
                        // itself from the dictionary in the next call.
                        PropertyReference = new IfcObjectReferenceSelect( id );
                        PropertyReference.ResolveReferences( objectDictionary );
                    }
                    else
                    {
                        PropertyReference = objectDictionary[id] as IfcObjectReferenceSelect;
                    }
                }
                else
                {
                    PropertyReference = null;
                }
            }
        }
    }
}
