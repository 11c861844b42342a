/*
 * Represents a count quantity that adds one CountValue measure after the fields read by
 * IfcPhysicalSimpleQuantity. The static generator returns a reference placeholder, or a quantity
 * parsed from the entity's argument list. ResolveReferences, called once every entity is indexed,
 * replaces a referenced measure with the stored object, or with null when its number is missing.
 */
namespace Mirilix.IFC
{
    using System.Collections.Generic;
    using Base;
    using Data;

    public class IfcQuantityCount : IfcPhysicalSimpleQuantity
    {
        public IfcQuantityCount( int index = -1 )
            : base( index )
        {
        }

        public IfcQuantityCount( IFCObjectReference objectReference )
            : base( objectReference )
        {
        }

        public IfcCountMeasure CountValue { get; set; }

        /// <summary>
        /// Reads CountValue from the token after the inherited arguments. The measure generator
        /// advances position, and an optional token gives null.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens( List<IFCEntityToken> entityTokens,
            ref int position )
        {
            if( entityTokens == null )
            {
                return;
            }

            base.GenerateMembersFromEntityTokens( entityTokens, ref position );

            CountValue =
                (IfcCountMeasure)IfcCountMeasure.GenerateIfcCountMeasureFromEntityTokenList( entityTokens, ref position );
        }

        /// <summary>
        /// Follows the shared lookup. It returns null without moving position for a null or
        /// exhausted list, and null after skipping an optional token. It returns a placeholder for
        /// a reference. Otherwise it returns a quantity built from the children of the argument
        /// list, with position one past that list.
        /// </summary>
        public static IFCBasicObject GenerateIfcQuantityCountFromEntityTokenList(
            List<IFCEntityToken> entityTokens,
            ref int position, int index = -1 )
        {
            if( entityTokens == null
                || position >= entityTokens.Count )
            {
                return null;
            }

            if( entityTokens[position].IsOptional() )
            {
                position++;
                return null;
            }

#region Check for entity type

            var entityToken = entityTokens[position].EntityTokenBuffer;
            var entityType = IFCDataTransformation.GetType( entityToken );
            // The type name is consumed when it matches. An unmatched token that is not a
            // reference falls through and is then expected to be the argument list.
            if( entityType == "IFCQUANTITYCOUNT" )
            {
                position++;
            }
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex( entityToken );
                if( referenceIndex >= 0 )
                {
                    position++;
                    return new IfcQuantityCount( new IFCObjectReference( referenceIndex ) );
                }
            }

#endregion

            var tokenList = entityTokens[position] as IFCEntityTokenList;
            // When the token is not a list, null is returned and position still points at that
            // token.
            if( tokenList == null )
            {
                return null;
            }

            var result = new IfcQuantityCount( index );
            position++;
            var pos = 0;
            result.GenerateMembersFromEntityTokens( tokenList.Children, ref pos );
            return result;
        }

        /// <summary>
        /// Call this only after every entity is in objectDictionary. The base fields are resolved
        /// first. CountValue becomes the stored object, which is null when that object is not an
        /// IfcCountMeasure, or a self-resolving wrapper for select types.
        /// </summary>
        public override void ResolveReferences( Dictionary<int, IFCBasicObject> objectDictionary )
        {
            if( objectDictionary == null )
            {
                return;
            }

            base.ResolveReferences( objectDictionary );
            var index = 0;

            // Resolve CountValue reference if necessary
            if( CountValue == null
                || !CountValue.IsReference() )
            {
                return;
            }

            index = CountValue.ObjectReference.ReferenceIndex;
            if( objectDictionary.ContainsKey( index ) )
            {
                if( !CountValue.IsSelectType() )
                {
                    CountValue = objectDictionary[index] as IfcCountMeasure;
                }
                else
                {
                    CountValue = new IfcCountMeasure( index );
                    CountValue.ResolveReferences( objectDictionary );
                }
            }
            else
            {
                // A number missing from the dictionary clears CountValue rather than keeping the
                // placeholder.
                CountValue = null;
            }
        }
    }
}
