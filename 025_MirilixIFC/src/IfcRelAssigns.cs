/*
 * Parses a generic assignment relationship whose attributes are a list of related objects and an
 * object-type enumeration, then resolves the references among them.
 * GenerateMembersFromEntityTokens reads the base attributes, then one nested token list holding
 * the related objects, then the enumeration. The static generator wraps this in the shared
 * optional, reference and full-entity dispatch. ResolveReferences replaces each reference in the
 * list in place, keeping the list's length and order.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcRelAssigns : IfcRelationship
    {
        public IfcRelAssigns(int index = -1) : base(index) {}
        public IfcRelAssigns(IFCObjectReference objectReference ) : base(objectReference ) {}
        /// <summary>
        /// A new list is built on each parse. Entries can be null when a child token gave no object
        /// or a reference had no match during resolution.
        /// </summary>
        public List<IfcObjectDefinition> RelatedObjects { get; set; }
        public IfcObjectTypeEnum RelatedObjectsType { get; set; }

        protected override void GenerateMembersFromEntityTokens( List<IFCEntityToken> entityTokens , ref int position )
        {
            if( entityTokens == null )
                return;            
            base.GenerateMembersFromEntityTokens( entityTokens, ref position ); 
            int innerPosition = 0;
            int count = 0;
            int innerCount = 0;
            IFCEntityTokenList innerList = null;
            // The list is created before the token is checked, so a missing or non-list token
            // still leaves an empty list instead of null.
            RelatedObjects = new List<IfcObjectDefinition>();
            // The post-increment consumes the related-objects token whether or not it is a list,
            // which keeps the later enumeration read aligned.
            innerList = entityTokens[ position++ ] as IFCEntityTokenList;
            if( innerList != null && innerList.Children != null )
            {
                innerPosition = 0;
                innerCount = 0;
                count = innerList.Children.Count();
                // The loop stops after count iterations or once innerPosition reaches the end,
                // whichever comes first. For example, three reference children each advance
                // innerPosition by one and give three entries. Two full entities, each a type-name
                // token followed by its list, take up four children and give two entries before
                // innerPosition reaches four.
                while( innerCount++ < count && innerPosition < count )
                {
                    // A null result is added too, so the list keeps one entry per object read from
                    // the tokens.
                    IfcObjectDefinition val = ( IfcObjectDefinition )IfcObjectDefinition.GenerateIfcObjectDefinitionFromEntityTokenList( innerList.Children, ref innerPosition ) ;
                    RelatedObjects.Add( val );
                }
            }
            // Read from the outer list after the nested one, using the position the post-increment
            // already advanced.
            RelatedObjectsType = ( IfcObjectTypeEnum )IfcObjectTypeEnum.GenerateIfcObjectTypeEnumFromEntityTokenList( entityTokens, ref position ) ;
        }

        public new static IFCBasicObject GenerateIfcRelAssignsFromEntityTokenList( List<IFCEntityToken> entityTokens , ref int position, int index = -1 )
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
            if( typeName == "IFCRELASSIGNS" ) //Expect to hit this case
            {
                position++;
            }
            else
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex( buffer );
                if( refIndex >= 0 )
                {
                    position++;
                    return new IfcRelAssigns( new IFCObjectReference( refIndex ) );
                }
            }
            IFCEntityTokenList entityList = entityTokens[ position ] as IFCEntityTokenList;
            if( entityList == null )
                return null;
            IfcRelAssigns localObject = new IfcRelAssigns( index );   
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
            if( this.RelatedObjects != null )
            {
                // The count is read once. Each entry is replaced in place, so the length stays the
                // same throughout the loop.
                for( int i = this.RelatedObjects.Count, j = 0; j < i; j++ )
                {
                    if( this.RelatedObjects[j] != null && this.RelatedObjects[j].IsReference() )
                    {
                        refIndex = this.RelatedObjects[j].ObjectReference.ReferenceIndex;
                        // This local has the property's name, which is why the list is reached
                        // through this. here. It stays null when the index has no dictionary
                        // entry.
                        IfcObjectDefinition RelatedObjects = null;
                        if( objectDictionary.ContainsKey( refIndex ) )
                        {
                            if( !this.RelatedObjects[j].IsSelectType() )
                            {
                                RelatedObjects = objectDictionary[refIndex] as IfcObjectDefinition;
                            } 
                            else
                            {
                                RelatedObjects = new IfcObjectDefinition( refIndex );
                                RelatedObjects.ResolveReferences( objectDictionary );
                            }
                       }
                        // RemoveAt followed by Insert at the same index replaces the entry without
                        // shifting the entries after it.
                        this.RelatedObjects.RemoveAt( j );
                        this.RelatedObjects.Insert( j, RelatedObjects );
                    }
                }
            }
            // Same lookup, rebuild or clear steps as for single properties; the as cast gives null
            // when the stored object is not an object-type enumeration.
            if( this.RelatedObjectsType != null && this.RelatedObjectsType.IsReference() )
            {
                refIndex = this.RelatedObjectsType.ObjectReference.ReferenceIndex;
                if( objectDictionary.ContainsKey( refIndex ) )
                {
                    if( !this.RelatedObjectsType.IsSelectType() )
                    {
                        this.RelatedObjectsType = objectDictionary[refIndex] as IfcObjectTypeEnum;
                    } 
                    else
                    {
                        this.RelatedObjectsType = new IfcObjectTypeEnum( refIndex );
                        this.RelatedObjectsType.ResolveReferences( objectDictionary );
                    }
               }
                else
                {
                    this.RelatedObjectsType = null;
                }
            }
        }
    }
}
