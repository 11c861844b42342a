using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// This class represents the "IfcPolyLoop" class of the IFC entities specification.
    /// </summary>
    public class IfcPolyLoop : IfcLoop
    {
        #region public constructors
        /// <summary>
        /// The default index of -1 marks an instance that was not read from a numbered record.
        /// </summary>
        public IfcPolyLoop( int index = -1 ) : base( index )
        {
        }

        /// <summary>
        /// Builds a reference-only placeholder that ResolveReferences replaces.
        /// </summary>
        public IfcPolyLoop( IFCObjectReference objectReference ) : base( objectReference )
        {
        }

        #endregion

        #region public members

        /// <summary>
        /// Parameter attribute for the "Polygon" member.
        /// </summary>
        public List<IfcCartesianPoint> Polygon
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
            // Polygon is always a new list, so a missing or non-list token gives an empty polygon
            // rather than null.
            Polygon = new List<IfcCartesianPoint>();

            // The vertex list takes exactly one token from the record.
            tokenList = position < entityTokens.Count ? entityTokens[ position++ ] as IFCEntityTokenList : null;

            if ( tokenList != null && tokenList.Children != null )
            {
                index = 0;
                finalCount = 0;
                count = tokenList.Children.Count();

                // finalCount allows at most one pass per child. This guards against a point parser
                // that does not advance index.
                while ( finalCount++ < count && index < count )
                {
                    IfcCartesianPoint ifcLine = IfcCartesianPoint.GenerateIfcCartesianPointFromEntityTokenList( tokenList.Children, ref index ) as IfcCartesianPoint;
                    // Null points are kept, so the vertex positions match the record.
                    Polygon.Add( ifcLine );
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
        public static IFCBasicObject GenerateIfcPolyLoopFromEntityTokenList( List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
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

            if ( l_sType == "IFCPOLYLOOP" )
            {
                position++;
            }
            else
            {
                int nIndex = IFCDataTransformation.GetReferenceIndex( buffer );

                if ( nIndex >= 0 )
                {
                    position++;
                    // A reference yields a placeholder with no Polygon until it is resolved.
                    return new IfcPolyLoop( new IFCObjectReference( nIndex ) );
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
            IfcPolyLoop polyLoop = new IfcPolyLoop( index );

            // Only the list token is consumed. The children use their own position starting at
            // zero.
            position++;
            int newPosition = 0;
            polyLoop.GenerateMembersFromEntityTokens( tokenList.Children, ref newPosition );

            return polyLoop;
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
            if ( Polygon != null )
            {
                // The count is fixed up front. Replacing an entry in place keeps the list length
                // and the vertex order unchanged.
                for ( int i = Polygon.Count, j = 0; j < i; j++ )
                {
                    if ( Polygon[ j ] != null && Polygon[ j ].IsReference() )
                    {
                        nRefID = Polygon[ j ].ObjectReference.ReferenceIndex;

                        IfcCartesianPoint resolvedPoint = null;

                        // A reference that cannot be found becomes null at the same index instead
                        // of being removed.
                        if ( objectDictionary.ContainsKey( nRefID ) == true )
                        {
                            if ( !Polygon[ j ].IsSelectType() )
                            {
                                resolvedPoint = objectDictionary[ nRefID ] as IfcCartesianPoint;
                            }
                            else
                            {
                                resolvedPoint = new IfcCartesianPoint( nRefID );
                                resolvedPoint.ResolveReferences( objectDictionary );
                            }
                        }

                        Polygon.RemoveAt( j );
                        Polygon.Insert( j, resolvedPoint );
                    }
                }
            }
        }
        #endregion
    }
}
