/*
 * Parses and resolves an aggregation relationship that adds no attributes of its own, so each step
 * hands its work to the decomposition base class. The static generator follows the shared
 * dispatch: null on exhausted or optional input, a reference-only object for a reference token, or
 * a new object filled from the list token that follows.
 */
using System.Collections.Generic;
using System;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcRelAggregates : IfcRelDecomposes
    {
        public IfcRelAggregates(int index = -1) : base(index) {}
        public IfcRelAggregates(IFCObjectReference objectReference ) : base(objectReference ) {}

        /// <summary>
        /// Only inherited attributes are read, and position ends wherever the base class leaves it.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens( List<IFCEntityToken> entityTokens , ref int position )
        {
            if( entityTokens == null )
                return;            
            base.GenerateMembersFromEntityTokens( entityTokens, ref position ); 
        }

        /// <summary>
        /// A token that names another type and is not a reference is not skipped. It is itself
        /// tried as the attribute list.
        /// </summary>
        public new static IFCBasicObject GenerateIfcRelAggregatesFromEntityTokenList( List<IFCEntityToken> entityTokens , ref int position, int index = -1 )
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
            if( typeName == "IFCRELAGGREGATES" ) //Expect to hit this case
            {
                position++;
            }
            else
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex( buffer );
                if( refIndex >= 0 )
                {
                    position++;
                    return new IfcRelAggregates( new IFCObjectReference( refIndex ) );
                }
            }
            // Child tokens are read from index zero, apart from the outer position, which moves
            // past the list by one.
            IFCEntityTokenList entityList = entityTokens[ position ] as IFCEntityTokenList;
            if( entityList == null )
                return null;
            IfcRelAggregates localObject = new IfcRelAggregates( index );   
            position++;
            int childPosition = 0;
            localObject.GenerateMembersFromEntityTokens( entityList.Children , ref childPosition );
            return localObject;
        }

        /// <summary>
        /// Resolution is left entirely to the base class; the null check only keeps a null
        /// dictionary from reaching it.
        /// </summary>
        public override void ResolveReferences( Dictionary<int,IFCBasicObject> objectDictionary )
        {
            if( objectDictionary == null )
                return;
            base.ResolveReferences( objectDictionary ); 
        }
    }
}
