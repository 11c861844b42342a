/*
 * Parses a control assignment that adds one relating control to the generic assignment attributes,
 * and resolves it against the indexed objects. The relating control is read right after the
 * inherited attributes. This class is also the base of the task assignment, which reads its time
 * control after the control, so this read order shapes that subclass's order.
 */
using System.Collections.Generic;
using System;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcRelAssignsToControl : IfcRelAssigns
    {
        public IfcRelAssignsToControl(int index = -1) : base(index) {}
        public IfcRelAssignsToControl(IFCObjectReference objectReference ) : base(objectReference ) {}
        public IfcControl RelatingControl { get; set; }

        protected override void GenerateMembersFromEntityTokens( List<IFCEntityToken> entityTokens , ref int position )
        {
            if( entityTokens == null )
                return;            
            // The base reads the related objects and the object type, and the control token must
            // follow them.
            base.GenerateMembersFromEntityTokens( entityTokens, ref position ); 
            RelatingControl = ( IfcControl )IfcControl.GenerateIfcControlFromEntityTokenList( entityTokens, ref position ) ;
        }

        public new static IFCBasicObject GenerateIfcRelAssignsToControlFromEntityTokenList( List<IFCEntityToken> entityTokens , ref int position, int index = -1 )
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
            if( typeName == "IFCRELASSIGNSTOCONTROL" ) //Expect to hit this case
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
                    return new IfcRelAssignsToControl( new IFCObjectReference( refIndex ) );
                }
            }
            // When the type name did not match and the token is not a reference, this is the same
            // token that was read at the start.
            IFCEntityTokenList entityList = entityTokens[ position ] as IFCEntityTokenList;
            if( entityList == null )
                return null;
            IfcRelAssignsToControl localObject = new IfcRelAssignsToControl( index );   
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
            // Only a reference is resolved; a null or non-reference control stays as it is.
            if( this.RelatingControl != null && this.RelatingControl.IsReference() )
            {
                refIndex = this.RelatingControl.ObjectReference.ReferenceIndex;
                if( objectDictionary.ContainsKey( refIndex ) )
                {
                    if( !this.RelatingControl.IsSelectType() )
                    {
                        this.RelatingControl = objectDictionary[refIndex] as IfcControl;
                    } 
                    else
                    {
                        // A select type is rebuilt from the index and resolved recursively instead
                        // of being taken from the dictionary.
                        this.RelatingControl = new IfcControl( refIndex );
                        this.RelatingControl.ResolveReferences( objectDictionary );
                    }
               }
                else
                {
                    this.RelatingControl = null;
                }
            }
        }
    }
}
