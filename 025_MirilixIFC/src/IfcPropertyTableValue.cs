/*
 * Models a table-valued property: two parallel lists of defining and defined values, an optional
 * expression text and a unit for each side. The static generator finds the entity in a flat token
 * list. It either returns a placeholder holding only a reference number, or it builds an object
 * whose members GenerateMembersFromEntityTokens reads from the entity's argument list: the
 * inherited fields first, then these five in a fixed order. ResolveReferences runs later, once
 * every entity is indexed by number. It replaces each placeholder with the object stored under
 * that number, or with null when the number is absent.
 */
namespace Mirilix.IFC
{
    using System.Collections.Generic;
    using System.Linq;
    using Base;
    using Data;

    public class IfcPropertyTableValue : IfcSimpleProperty
    {
        public IfcPropertyTableValue( int index = -1 )
            : base( index )
        {
        }

        public IfcPropertyTableValue( IFCObjectReference objectReference )
            : base( objectReference )
        {
        }

        public List<IfcValue> DefiningValues { get; set; }
        public List<IfcValue> DefinedValues { get; set; }
        public IfcText Expression { get; set; }
        public IfcUnit DefiningUnit { get; set; }
        public IfcUnit DefinedUnit { get; set; }

        /// <summary>
        /// Reads this class's arguments from the tokens left after the base class has read its own.
        /// Each value list takes exactly one token. Expression, DefiningUnit and DefinedUnit are
        /// then read from the same outer list, and each of their generators moves position itself.
        /// The order must match the entity's argument order, or every later field reads the wrong
        /// token. A null token list leaves all five fields null, including both lists.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens( List<IFCEntityToken> entityTokens,
            ref int position )
        {
            if( entityTokens == null )
            {
                return;
            }

            base.GenerateMembersFromEntityTokens( entityTokens, ref position );

            // i is the cursor inside a list's children and j is their count. k counts passes and
            // caps the loop at j, so the loop ends even when a generator call leaves i unchanged.
            var i = 0;
            var j = 0;
            var k = 0;
            IFCEntityTokenList list = null;

            // DefiningValues
            DefiningValues = new List<IfcValue>();
            // This always consumes one token. When that token is not a list, for example an
            // omitted value, DefiningValues stays an empty list rather than null.
            list = entityTokens[position++] as IFCEntityTokenList;
            if( list != null
                && list.Children != null )
            {
                i = 0;
                k = 0;
                j = list.Children.Count();
                while( ( k++ < j )
                       && ( i < j ) )
                {
                    // Each call reads at i and advances i past the value. A null result is still
                    // added, so the list can contain nulls. Example: if three children each take
                    // one token, i becomes 1, 2 and 3, and three entries are added.
                    var ifcValue =
                        (IfcValue)IfcValue.GenerateIfcValueFromEntityTokenList( list.Children, ref i );
                    DefiningValues.Add( ifcValue );
                }
            }

            // DefinedValues
            DefinedValues = new List<IfcValue>();
            // The same pattern is applied to the next token. The two lists are read independently,
            // and nothing here compares their lengths.
            list = entityTokens[position++] as IFCEntityTokenList;
            if( list != null
                && list.Children != null )
            {
                i = 0;
                k = 0;
                j = list.Children.Count();
                while( ( k++ < j )
                       && ( i < j ) )
                {
                    var ifcValue =
                        (IfcValue)IfcValue.GenerateIfcValueFromEntityTokenList( list.Children, ref i );
                    DefinedValues.Add( ifcValue );
                }
            }

            // Expression
            Expression = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList( entityTokens, ref position );

            // DefiningUnit
            DefiningUnit =
                (IfcUnit)IfcUnit.GenerateIfcUnitFromEntityTokenList( entityTokens, ref position );

            // DefinedUnit
            DefinedUnit =
                (IfcUnit)IfcUnit.GenerateIfcUnitFromEntityTokenList( entityTokens, ref position );
        }

        /// <summary>
        /// Parses one property table value starting at position. If the list is null or exhausted,
        /// it returns null and leaves position where it was. If the token is optional, it skips
        /// that token and returns null. A reference token yields a placeholder that
        /// ResolveReferences replaces later. Otherwise the result is parsed from the argument list,
        /// and position ends one past that list.
        /// </summary>
        public static IFCBasicObject GenerateIfcPropertyTableValueFromEntityTokenList(
            List<IFCEntityToken> entityTokens,
            ref int position,
            int index = -1 )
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
            // through, and the current token is then taken to be the argument list.
            if( entityType == "IFCPROPERTYTABLEVALUE" )
            {
                position++;
            }
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex( entityToken );
                // A negative index means the token is not a reference.
                if( referenceIndex >= 0 )
                {
                    position++;
                    return new IfcPropertyTableValue( new IFCObjectReference( referenceIndex ) );
                }
            }

#endregion

            var tokenList = entityTokens[position] as IFCEntityTokenList;
            // On this path, position stays on the token that was not a list, so that token is left
            // unconsumed for the caller.
            if( tokenList == null )
            {
                return null;
            }

            // index is the entity number supplied by the caller and is passed to the base
            // constructor. The children are read with their own cursor starting at zero, separate
            // from the outer position.
            var result = new IfcPropertyTableValue( index );
            position++;
            var pos = 0;
            result.GenerateMembersFromEntityTokens( tokenList.Children, ref pos );
            return result;
        }

        /// <summary>
        /// Call this only after every entity has been parsed into objectDictionary. Inherited
        /// fields are resolved first. A reference placeholder is replaced by the object stored
        /// under its number. The cast with as gives null when that object has another type. Select
        /// types instead get a new wrapper built from the number, and that wrapper resolves itself
        /// recursively.
        /// </summary>
        public override void ResolveReferences( Dictionary<int, IFCBasicObject> objectDictionary )
        {
            if( objectDictionary == null )
            {
                return;
            }

            base.ResolveReferences( objectDictionary );
            var index = 0;

            // DefiningValues Resolve list reference
            if( DefiningValues != null )
            {
                // i caches the count once. RemoveAt followed by Insert at the same k keeps the
                // length and order unchanged, so the cached bound stays valid. Example: entries
                // [ref 12, literal] with 12 absent from the dictionary become [null, literal].
                for( int i = DefiningValues.Count, k = 0; k < i; k++ )
                {
                    if( DefiningValues[k] != null
                        && DefiningValues[k].IsReference() )
                    {
                        index = DefiningValues[k].ObjectReference.ReferenceIndex;
                        IfcValue value = null;
                        if( objectDictionary.ContainsKey( index ) )
                        {
                            if( !DefiningValues[k].IsSelectType() )
                            {
                                value = objectDictionary[index] as IfcValue;
                            }
                            else
                            {
                                value = new IfcValue( index );
                                value.ResolveReferences( objectDictionary );
                            }
                        }

                        // When the number is absent, value is still null, so the element becomes
                        // null rather than keeping the placeholder.
                        DefiningValues.RemoveAt( k );
                        DefiningValues.Insert( k, value );
                    }
                }
            }

            // DefinedValues Resolve list reference
            if( DefinedValues != null )
            {
                for( int i = DefinedValues.Count, k = 0; k < i; k++ )
                {
                    if( DefinedValues[k] != null
                        && DefinedValues[k].IsReference() )
                    {
                        index = DefinedValues[k].ObjectReference.ReferenceIndex;
                        IfcValue value = null;
                        if( objectDictionary.ContainsKey( index ) )
                        {
                            if( !DefinedValues[k].IsSelectType() )
                            {
                                value = objectDictionary[index] as IfcValue;
                            }
                            else
                            {
                                value = new IfcValue( index );
                                value.ResolveReferences( objectDictionary );
                            }
                        }

                        DefinedValues.RemoveAt( k );
                        DefinedValues.Insert( k, value );
                    }
                }
            }

            // Resolve Expression if necessary
            if( Expression != null
                && Expression.IsReference() )
            {
                index = Expression.ObjectReference.ReferenceIndex;
                if( objectDictionary.ContainsKey( index ) )
                {
                    if( !Expression.IsSelectType() )
                    {
                        Expression = objectDictionary[index] as IfcText;
                    }
                    else
                    {
                        Expression = new IfcText( index );
                        Expression.ResolveReferences( objectDictionary );
                    }
                }
                else
                {
                    // A reference number missing from the dictionary clears the field. No
                    // placeholder survives resolution, and the same holds for both units below.
                    Expression = null;
                }
            }

            // Resolve DefiningUnit if necessary
            if( DefiningUnit != null
                && DefiningUnit.IsReference() )
            {
                index = DefiningUnit.ObjectReference.ReferenceIndex;
                if( objectDictionary.ContainsKey( index ) )
                {
                    if( !DefiningUnit.IsSelectType() )
                    {
                        DefiningUnit = objectDictionary[index] as IfcUnit;
                    }
                    else
                    {
                        DefiningUnit = new IfcUnit( index );
                        DefiningUnit.ResolveReferences( objectDictionary );
                    }
                }
                else
                {
                    DefiningUnit = null;
                }
            }

            // Resolve DefinedUnit if necessary
            if( DefinedUnit == null
                || !DefinedUnit.IsReference() )
            {
                // This return ends the whole method. That works only while DefinedUnit is the last
                // field handled; a field resolved after this point would be skipped whenever
                // DefinedUnit is null or not a reference.
                return;
            }

            index = DefinedUnit.ObjectReference.ReferenceIndex;
            if( objectDictionary.ContainsKey( index ) )
            {
                if( !DefinedUnit.IsSelectType() )
                {
                    DefinedUnit = objectDictionary[index] as IfcUnit;
                }
                else
                {
                    DefinedUnit = new IfcUnit( index );
                    DefinedUnit.ResolveReferences( objectDictionary );
                }
            }
            else
            {
                DefinedUnit = null;
            }
        }
    }
}
