/*
 * Represents an area quantity that adds one AreaValue measure after the fields read by
 * IfcPhysicalSimpleQuantity. The static generator returns a reference placeholder, or a quantity
 * filled from the entity's argument list. ResolveReferences later replaces a referenced measure
 * with the indexed object, or with null when the number is absent.
 */
namespace Mirilix.IFC
{
    using System.Collections.Generic;
    using Base;
    using Data;

    public class IfcQuantityArea : IfcPhysicalSimpleQuantity
    {
        public IfcQuantityArea( int index = -1 )
            : base( index )
        {
        }

        public IfcQuantityArea( IFCObjectReference objectReference )
            : base( objectReference )
        {
        }

        public IfcAreaMeasure AreaValue { get; set; }

        /// <summary>
        /// Reads AreaValue from the token after the inherited arguments. The measure generator
        /// moves position itself, and an optional token leaves AreaValue null.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens( List<IFCEntityToken> entityTokens,
            ref int position )
        {
            if( entityTokens == null )
            {
                return;
            }

            base.GenerateMembersFromEntityTokens( entityTokens, ref position );

            AreaValue =
                (IfcAreaMeasure)IfcAreaMeasure.GenerateIfcAreaMeasureFromEntityTokenList( entityTokens, ref position );
        }

        /// <summary>
        /// Returns null with position unchanged for a null or exhausted list, and null after
        /// skipping an optional token. It returns a placeholder for a reference. Otherwise it
        /// returns a quantity parsed from the argument list, with position one past that list.
        /// </summary>
        public static IFCBasicObject GenerateIfcQuantityAreaFromEntityTokenList(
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
            // A matching type name is consumed. Any other token that is not a reference falls
            // through and is treated as the argument list.
            if( entityType == "IFCQUANTITYAREA" )
            {
                position++;
            }
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex( entityToken );
                if( referenceIndex >= 0 )
                {
                    position++;
                    return new IfcQuantityArea( new IFCObjectReference( referenceIndex ) );
                }
            }

#endregion

            var tokenList = entityTokens[position] as IFCEntityTokenList;
            // A token that is not a list gives null and is left unconsumed.
            if( tokenList == null )
            {
                return null;
            }

            var result = new IfcQuantityArea( index );
            position++;
            var pos = 0;
            result.GenerateMembersFromEntityTokens( tokenList.Children, ref pos );
            return result;
        }

        /// <summary>
        /// Call this once objectDictionary holds all parsed entities. Inherited fields are resolved
        /// first. A referenced AreaValue becomes the stored object, which is null if that object is
        /// not an IfcAreaMeasure; a select type gets a new wrapper that resolves itself.
        /// </summary>
        public override void ResolveReferences( Dictionary<int, IFCBasicObject> objectDictionary )
        {
            if( objectDictionary == null )
            {
                return;
            }

            base.ResolveReferences( objectDictionary );
            var index = 0;

            // Resolve AreaValue reference if necessary
            if( AreaValue == null
                || !AreaValue.IsReference() )
            {
                return;
            }

            index = AreaValue.ObjectReference.ReferenceIndex;
            if( objectDictionary.ContainsKey( index ) )
            {
                if( !AreaValue.IsSelectType() )
                {
                    AreaValue = objectDictionary[index] as IfcAreaMeasure;
                }
                else
                {
                    AreaValue = new IfcAreaMeasure( index );
                    AreaValue.ResolveReferences( objectDictionary );
                }
            }
            else
            {
                // A dangling reference clears the measure, so no placeholder remains after
                // resolution.
                AreaValue = null;
            }
        }
    }
}
