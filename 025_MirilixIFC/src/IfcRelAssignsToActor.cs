/*
 * Parses an actor assignment that adds a relating actor and an acting role to the generic
 * assignment attributes, and resolves both references. Attributes are read in a fixed order
 * through one shared position: the inherited related objects and object type first, then the
 * actor, then the role. ResolveReferences handles the inherited members first, then each of the
 * two properties on its own, so one unresolved reference does not affect the other.
 */
using System.Collections.Generic;
using System;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcRelAssignsToActor : IfcRelAssigns
    {
        public IfcRelAssignsToActor(int index = -1) : base(index) {}
        public IfcRelAssignsToActor(IFCObjectReference objectReference ) : base(objectReference ) {}
        /// <summary>
        /// Can hold a value that carries only a reference index until ResolveReferences replaces it
        /// or sets it to null.
        /// </summary>
        public IfcActor RelatingActor { get; set; }
        /// <summary>
        /// Read directly after the actor, so the two must stay in this order in the token list.
        /// </summary>
        public IfcActorRole ActingRole { get; set; }

        protected override void GenerateMembersFromEntityTokens( List<IFCEntityToken> entityTokens , ref int position )
        {
            if( entityTokens == null )
                return;            
            base.GenerateMembersFromEntityTokens( entityTokens, ref position ); 
            // Both reads advance the same position, so the role is taken from the token after
            // whatever the actor consumed.
            RelatingActor = ( IfcActor )IfcActor.GenerateIfcActorFromEntityTokenList( entityTokens, ref position ) ;
            ActingRole = ( IfcActorRole )IfcActorRole.GenerateIfcActorRoleFromEntityTokenList( entityTokens, ref position ) ;
        }

        public new static IFCBasicObject GenerateIfcRelAssignsToActorFromEntityTokenList( List<IFCEntityToken> entityTokens , ref int position, int index = -1 )
        {
            if( entityTokens == null || position >= entityTokens.Count )
                return null;
            if( entityTokens[ position ].IsOptional() )
            {
                position++;
                return null;
            }
            string buffer = entityTokens[ position ].EntityTokenBuffer;
            string typeName = IFCDataTransformation.GetType( buffer );
            if( typeName == "IFCRELASSIGNSTOACTOR" ) //Expect to hit this case
            {
                position++;
            }
            else
            {
                // When the type name does not match, a reference index of zero or more means the
                // token only points at an entity defined elsewhere.
                int refIndex = IFCDataTransformation.GetReferenceIndex( buffer );
                if( refIndex >= 0 )
                {
                    position++;
                    return new IfcRelAssignsToActor( new IFCObjectReference( refIndex ) );
                }
            }
            IFCEntityTokenList entityList = entityTokens[ position ] as IFCEntityTokenList;
            if( entityList == null )
                return null;
            // The index argument goes to this new object only; the reference path above does not
            // use it.
            IfcRelAssignsToActor localObject = new IfcRelAssignsToActor( index );   
            position++;
            int childPosition = 0;
            localObject.GenerateMembersFromEntityTokens( entityList.Children , ref childPosition );
            return localObject;
        }

        public override void ResolveReferences( Dictionary<int,IFCBasicObject> objectDictionary )
        {
            if( objectDictionary == null )
                return;
            base.ResolveReferences( objectDictionary ); 
            int refIndex = 0;
            // Resolution is skipped when the actor is null or not a reference.
            if( this.RelatingActor != null && this.RelatingActor.IsReference() )
            {
                refIndex = this.RelatingActor.ObjectReference.ReferenceIndex;
                if( objectDictionary.ContainsKey( refIndex ) )
                {
                    if( !this.RelatingActor.IsSelectType() )
                    {
                        this.RelatingActor = objectDictionary[refIndex] as IfcActor;
                    } 
                    else
                    {
                        this.RelatingActor = new IfcActor( refIndex );
                        this.RelatingActor.ResolveReferences( objectDictionary );
                    }
               }
                else
                {
                    this.RelatingActor = null;
                }
            }
            // The role is resolved regardless of what happened to the actor, using the same
            // lookup, rebuild or clear steps.
            if( this.ActingRole != null && this.ActingRole.IsReference() )
            {
                refIndex = this.ActingRole.ObjectReference.ReferenceIndex;
                if( objectDictionary.ContainsKey( refIndex ) )
                {
                    if( !this.ActingRole.IsSelectType() )
                    {
                        this.ActingRole = objectDictionary[refIndex] as IfcActorRole;
                    } 
                    else
                    {
                        this.ActingRole = new IfcActorRole( refIndex );
                        this.ActingRole.ResolveReferences( objectDictionary );
                    }
               }
                else
                {
                    this.ActingRole = null;
                }
            }
        }
    }
}
