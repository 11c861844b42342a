/*
 * Parses a group assignment that adds one relating group to the generic assignment attributes, and
 * resolves the group reference after all entities are indexed. Parsing goes through the shared
 * dispatch in the static generator, then reads the inherited attributes before the group.
 * Resolution follows the same base-first order.
 */
using System.Collections.Generic;
using System;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcRelAssignsToGroup : IfcRelAssigns
    {
        public IfcRelAssignsToGroup(int index = -1) : base(index) {}
        public IfcRelAssignsToGroup(IFCObjectReference objectReference ) : base(objectReference ) {}
        /// <summary>
        /// May hold a reference-only value between parsing and resolution, or null when resolution
        /// finds no match.
        /// </summary>
        public IfcGroup RelatingGroup { get; set; }

        protected override void GenerateMembersFromEntityTokens( List<IFCEntityToken> entityTokens , ref int position )
        {
            if( entityTokens == null )
                return;            
            base.GenerateMembersFromEntityTokens( entityTokens, ref position ); 
            // The position continues from where the base stopped, so the group token has to come
            // right after the object type.
            RelatingGroup = ( IfcGroup )IfcGroup.GenerateIfcGroupFromEntityTokenList( entityTokens, ref position ) ;
        }

        public new static IFCBasicObject GenerateIfcRelAssignsToGroupFromEntityTokenList( List<IFCEntityToken> entityTokens , ref int position, int index = -1 )
        {
            if( entityTokens == null || position >= entityTokens.Count )
                return null;
            // The optional token is consumed, which keeps the caller's position in step with its
            // attribute list.
            if( entityTokens[ position ].IsOptional() )
            {
                position++;
                return null;
            }
            string buffer = entityTokens[ position ].EntityTokenBuffer;
            string typeName = IFCDataTransformation.GetType( buffer );
            if( typeName == "IFCRELASSIGNSTOGROUP" ) //Expect to hit this case
            {
                position++;
            }
            else
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex( buffer );
                if( refIndex >= 0 )
                {
                    position++;
                    return new IfcRelAssignsToGroup( new IFCObjectReference( refIndex ) );
                }
            }
            IFCEntityTokenList entityList = entityTokens[ position ] as IFCEntityTokenList;
            if( entityList == null )
                return null;
            // The object is built only after the attribute list token is confirmed, so a malformed
            // token produces no partly filled object.
            IfcRelAssignsToGroup localObject = new IfcRelAssignsToGroup( index );   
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
            // Only a group that is still a reference is looked up; the as cast gives null if the
            // indexed object is not a group.
            if( this.RelatingGroup != null && this.RelatingGroup.IsReference() )
            {
                refIndex = this.RelatingGroup.ObjectReference.ReferenceIndex;
                if( objectDictionary.ContainsKey( refIndex ) )
                {
                    if( !this.RelatingGroup.IsSelectType() )
                    {
                        this.RelatingGroup = objectDictionary[refIndex] as IfcGroup;
                    } 
                    else
                    {
                        this.RelatingGroup = new IfcGroup( refIndex );
                        this.RelatingGroup.ResolveReferences( objectDictionary );
                    }
               }
                else
                {
                    // A missing index clears the group instead of keeping a reference that points
                    // nowhere.
                    this.RelatingGroup = null;
                }
            }
        }
    }
}
