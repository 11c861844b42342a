using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// This class represents the "IfcPolyline" class of the IFC entities specification.
    /// </summary>
    public class IfcPolyline : IfcBoundedCurve
    {
        #region public constructors
        /// <summary>
        /// The default index of -1 marks an instance that was not read from a numbered record.
        /// </summary>
        public IfcPolyline( int index = -1 ) : base( index )
        {
        }

        /// <summary>
        /// Builds a reference-only placeholder that ResolveReferences replaces.
        /// </summary>
        public IfcPolyline( IFCObjectReference objectReference ) : base( objectReference )
        {
        }

        #endregion

        #region public members

        /// <summary>
        /// Parameter attribute for the "Points" member.
        /// </summary>
        public List<IfcCartesianPoint> Points
        {
            get;
            set;
        }

        #endregion

        #region protected methods
        /// <summary>
        /// This function performs the parsing of the IFC entity from the Entity token list into it's
        /// members variables.
        /// </summary>
        /// <param name="entityTokens">Reference to the Entity token list.</param>
        /// <param name="position">Reference to a variable which contains the position of the
        /// IFC entity within the entityTokens argument. The variable will be incremented by the number
        /// of tokens consumed in parsing the IFC enitity.</param>
        protected override void GenerateMembersFromEntityTokens( List<IFCEntityToken> entityTokens, ref int position )
        {
            if ( entityTokens == null )
            {
                return;
            }

            base.GenerateMembersFromEntityTokens( entityTokens, ref position );

            int index = 0;
            int count = 0;
            int finalCount = 0;
            IFCEntityTokenList tokenList = null;
            // Points is always replaced with a new list, so a missing or non-list token leaves it
            // empty rather than null.
            Points = new List<IfcCartesianPoint>();

            // The point list takes exactly one token, whether or not it turns out to be a list.
            tokenList = entityTokens[ position++ ] as IFCEntityTokenList;

            if ( tokenList != null && tokenList.Children != null )
            {
                index = 0;
                finalCount = 0;
                count = tokenList.Children.Count();

                // finalCount caps the loop at one pass per child, so a parser that fails to
                // advance index cannot loop forever. For example, with 3 children there are at
                // most 3 iterations.
                while ( finalCount++ < count && index < count )
                {
                    IfcCartesianPoint ifcLine = IfcCartesianPoint.GenerateIfcCartesianPointFromEntityTokenList( tokenList.Children, ref index ) as IfcCartesianPoint;
                    // Null results are still added, which keeps each entry at its position in the
                    // record.
                    Points.Add( ifcLine );
                }
            }
        }
        #endregion

        #region public static functions
        
        /// <summary>
        /// Static function which builds an object of this class by examining the
        /// entityTokens and the consuming the token list and calling this classes
        /// parser function.
        /// </summary>
        /// <param name="entityTokens">The entity token list.</param>
        /// <param name="position">The position of this token list within the 
        /// entityTokens list.</param>
        /// <param name="index">The index of this token, if available</param>
        public static IFCBasicObject GenerateIfcPolylineFromEntityTokenList( List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
        {
            // A position past the end gives null.
            if ( entityTokens == null || position >= entityTokens.Count )
            {
                return null;
            }

            //Optional attribute.
            if ( entityTokens[ position ].IsOptional() )
            {
                // The optional marker uses up one token, which keeps the later attributes aligned.
                position++;
                return null;
            }

            string buffer = entityTokens[ position ].EntityTokenBuffer;
            string l_sType = IFCDataTransformation.GetType( buffer );

            if ( l_sType == "IFCPOLYLINE" )
            {
                position++;
            }
            else
            {
                int nIndex = IFCDataTransformation.GetReferenceIndex( buffer );

                if ( nIndex >= 0 )
                {
                    position++;
                    // A reference returns a placeholder whose Points stay unset until it is
                    // resolved.
                    return new IfcPolyline( new IFCObjectReference( nIndex ) );
                }
            }

            // The token after the type name must be the attribute list, otherwise null is
            // returned.
            IFCEntityTokenList tokenList = entityTokens[ position ] as IFCEntityTokenList;

            if ( tokenList == null )
            {
                return null;
            }

            //Need to create this object, even if unused.
            IfcPolyline polyline = new IfcPolyline( index );

            // Only the list token is consumed here. The children are parsed starting from zero.
            position++;
            int newPosition = 0;
            polyline.GenerateMembersFromEntityTokens( tokenList.Children, ref newPosition );

            return polyline;
        }
        #endregion

        #region public methods
        /// <summary>
        /// This function takes in a dictionary of object reference IDs and their corresponding object instances.
        /// For any object which is a reference in this class, this function searches the dictionary for the the
        /// corresponding reference ID, and replaces the reference with the object instance in the dictionary, assuming
        /// it exists.
        /// </summary>
        public override void ResolveReferences( Dictionary<int, IFCBasicObject> objectDictionary )
        {
            if ( objectDictionary == null )
            {
                return;
            }
            
            base.ResolveReferences( objectDictionary );

            int nRefID = 0;

            //Set attribute.
            if ( Points != null )
            {
                // The count is taken once. RemoveAt followed by Insert keeps the length fixed, so
                // every index stays valid.
                for ( int i = Points.Count, j = 0; j < i; j++ )
                {
                    if ( Points[ j ] != null && Points[ j ].IsReference() )
                    {
                        nRefID = Points[ j ].ObjectReference.ReferenceIndex;

                        IfcCartesianPoint resolvedPoint = null;

                        // An unresolved reference stores null at index j, so list positions and
                        // the count are kept.
                        if ( objectDictionary.ContainsKey( nRefID ) == true )
                        {
                            if ( !Points[ j ].IsSelectType() )
                            {
                                resolvedPoint = objectDictionary[ nRefID ] as IfcCartesianPoint;
                            }
                            else
                            {
                                resolvedPoint = new IfcCartesianPoint( nRefID );
                                resolvedPoint.ResolveReferences( objectDictionary );
                            }
                        }

                        // The entry is swapped in place, so the points keep their order.
                        Points.RemoveAt( j );
                        Points.Insert( j, resolvedPoint );
                    }
                }
            }
        }
        #endregion
    }
}
