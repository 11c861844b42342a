/*
 * Parses a task assignment that adds one schedule time control to the control assignment, and
 * resolves that reference. GenerateMembersFromEntityTokens lets the base chain read the related
 * objects, the object type and the relating control before it reads the time control.
 * ResolveReferences likewise resolves the inherited members first. The static generator returns
 * null, a reference-only object or a fully parsed object, depending on the current token.
 */
using System.Collections.Generic;
using System;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcRelAssignsTasks : IfcRelAssignsToControl
    {
        public IfcRelAssignsTasks(int index = -1) : base(index) {}
        public IfcRelAssignsTasks(IFCObjectReference objectReference ) : base(objectReference ) {}
        public IfcScheduleTimeControl TimeForTask { get; set; }

        protected override void GenerateMembersFromEntityTokens( List<IFCEntityToken> entityTokens , ref int position )
        {
            if( entityTokens == null )
                return;            
            // The base chain must consume every inherited attribute, so the time control is read
            // from the last position it reached.
            base.GenerateMembersFromEntityTokens( entityTokens, ref position ); 
            TimeForTask = ( IfcScheduleTimeControl )IfcScheduleTimeControl.GenerateIfcScheduleTimeControlFromEntityTokenList( entityTokens, ref position ) ;
        }

        public new static IFCBasicObject GenerateIfcRelAssignsTasksFromEntityTokenList( List<IFCEntityToken> entityTokens , ref int position, int index = -1 )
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
            // On a type-name match, the attribute list is expected in the next token.
            if( typeName == "IFCRELASSIGNSTASKS" ) //Expect to hit this case
            {
                position++;
            }
            else
            {
                // A reference token gives a reference-only object and consumes just that one
                // token.
                int refIndex = IFCDataTransformation.GetReferenceIndex( buffer );
                if( refIndex >= 0 )
                {
                    position++;
                    return new IfcRelAssignsTasks( new IFCObjectReference( refIndex ) );
                }
            }
            IFCEntityTokenList entityList = entityTokens[ position ] as IFCEntityTokenList;
            if( entityList == null )
                return null;
            IfcRelAssignsTasks localObject = new IfcRelAssignsTasks( index );   
            // The outer position moves by one for the list, and its children are parsed with their
            // own counter.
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
            // A reference with a matching dictionary entry is replaced, a select type is rebuilt
            // from the index and resolved recursively, and a missing entry clears the property.
            if( this.TimeForTask != null && this.TimeForTask.IsReference() )
            {
                refIndex = this.TimeForTask.ObjectReference.ReferenceIndex;
                if( objectDictionary.ContainsKey( refIndex ) )
                {
                    if( !this.TimeForTask.IsSelectType() )
                    {
                        this.TimeForTask = objectDictionary[refIndex] as IfcScheduleTimeControl;
                    } 
                    else
                    {
                        this.TimeForTask = new IfcScheduleTimeControl( refIndex );
                        this.TimeForTask.ResolveReferences( objectDictionary );
                    }
               }
                else
                {
                    this.TimeForTask = null;
                }
            }
        }
    }
}
