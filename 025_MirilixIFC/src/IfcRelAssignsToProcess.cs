/*
 * Parses a process assignment that adds a relating process and a quantity with unit to the generic
 * assignment attributes, and resolves both references. The static generator chooses between null,
 * a reference-only object and a full parse, based on the current token. A full parse reads the
 * inherited attributes, then the process, then the quantity, through one shared position.
 * ResolveReferences runs base-first and treats the two properties on their own.
 */
using System.Collections.Generic;
using System;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcRelAssignsToProcess : IfcRelAssigns
    {
        public IfcRelAssignsToProcess(int index = -1) : base(index) {}
        public IfcRelAssignsToProcess(IFCObjectReference objectReference ) : base(objectReference ) {}
        public IfcProcess RelatingProcess { get; set; }
        /// <summary>
        /// Resolved like any other reference, although it is read right after the process.
        /// </summary>
        public IfcMeasureWithUnit QuantityInProcess { get; set; }

        protected override void GenerateMembersFromEntityTokens( List<IFCEntityToken> entityTokens , ref int position )
        {
            if( entityTokens == null )
                return;            
            base.GenerateMembersFromEntityTokens( entityTokens, ref position ); 
            // Order matters: the process token comes before the quantity token, and both follow
            // the inherited attributes.
            RelatingProcess = ( IfcProcess )IfcProcess.GenerateIfcProcessFromEntityTokenList( entityTokens, ref position ) ;
            QuantityInProcess = ( IfcMeasureWithUnit )IfcMeasureWithUnit.GenerateIfcMeasureWithUnitFromEntityTokenList( entityTokens, ref position ) ;
        }

        public new static IFCBasicObject GenerateIfcRelAssignsToProcessFromEntityTokenList( List<IFCEntityToken> entityTokens , ref int position, int index = -1 )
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
            // Type names are compared exactly, in upper case as written here.
            if( typeName == "IFCRELASSIGNSTOPROCESS" ) //Expect to hit this case
            {
                position++;
            }
            else
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex( buffer );
                if( refIndex >= 0 )
                {
                    position++;
                    return new IfcRelAssignsToProcess( new IFCObjectReference( refIndex ) );
                }
            }
            IFCEntityTokenList entityList = entityTokens[ position ] as IFCEntityTokenList;
            if( entityList == null )
                return null;
            // The object gets the caller's index, which is -1 by default.
            IfcRelAssignsToProcess localObject = new IfcRelAssignsToProcess( index );   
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
            // After base resolution fills the inherited members, the process reference is
            // replaced, rebuilt for a select type, or cleared when the index is unknown.
            if( this.RelatingProcess != null && this.RelatingProcess.IsReference() )
            {
                refIndex = this.RelatingProcess.ObjectReference.ReferenceIndex;
                if( objectDictionary.ContainsKey( refIndex ) )
                {
                    if( !this.RelatingProcess.IsSelectType() )
                    {
                        this.RelatingProcess = objectDictionary[refIndex] as IfcProcess;
                    } 
                    else
                    {
                        this.RelatingProcess = new IfcProcess( refIndex );
                        this.RelatingProcess.ResolveReferences( objectDictionary );
                    }
               }
                else
                {
                    this.RelatingProcess = null;
                }
            }
            // The quantity is handled the same way; the as cast gives null if the indexed object
            // is not a measure with unit.
            if( this.QuantityInProcess != null && this.QuantityInProcess.IsReference() )
            {
                refIndex = this.QuantityInProcess.ObjectReference.ReferenceIndex;
                if( objectDictionary.ContainsKey( refIndex ) )
                {
                    if( !this.QuantityInProcess.IsSelectType() )
                    {
                        this.QuantityInProcess = objectDictionary[refIndex] as IfcMeasureWithUnit;
                    } 
                    else
                    {
                        this.QuantityInProcess = new IfcMeasureWithUnit( refIndex );
                        this.QuantityInProcess.ResolveReferences( objectDictionary );
                    }
               }
                else
                {
                    this.QuantityInProcess = null;
                }
            }
        }
    }
}
