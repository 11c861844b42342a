using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// This class represents the "IfcPolygonalBoundedHalfSpace" class of the IFC entities specification.
    /// </summary>
    public class IfcPolygonalBoundedHalfSpace : IfcHalfSpaceSolid
    {
        #region public constructors
        /// <summary>
        /// The default index of -1 marks an instance that was not read from a numbered record.
        /// </summary>
        public IfcPolygonalBoundedHalfSpace( int index = -1 ) : base( index )
        {
        }

        /// <summary>
        /// Builds a reference-only placeholder that ResolveReferences replaces.
        /// </summary>
        public IfcPolygonalBoundedHalfSpace( IFCObjectReference objectReference ) : base( objectReference )
        {
        }

        #endregion

        #region public members

        /// <summary>
        /// Parameter attribute for the "Position" member.
        /// </summary>
        public IfcAxis2Placement3D Position
        {
            get;
            set;
        }

        /// <summary>
        /// Parameter attribute for the "PolygonalBoundary" member.
        /// </summary>
        public IfcBoundedCurve PolygonalBoundary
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

            // The half-space solid's own attributes come first in the record, so the base class
            // must consume its tokens before Position and PolygonalBoundary.
            base.GenerateMembersFromEntityTokens( entityTokens, ref position );

            // Position must be read before PolygonalBoundary because both advance the shared
            // position.
            Position = IfcAxis2Placement3D.GenerateIfcAxis2Placement3DFromEntityTokenList( entityTokens, ref position ) as IfcAxis2Placement3D;
            PolygonalBoundary = IfcBoundedCurve.GenerateIfcBoundedCurveFromEntityTokenList( entityTokens, ref position ) as IfcBoundedCurve;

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
        public static IFCBasicObject GenerateIfcPolygonalBoundedHalfSpaceFromEntityTokenList( List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
        {
            // A position past the end gives null, so missing trailing attributes are accepted.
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

            if ( l_sType == "IFCPOLYGONALBOUNDEDHALFSPACE" )
            {
                position++;
            }
            else
            {
                int nIndex = IFCDataTransformation.GetReferenceIndex( buffer );

                if ( nIndex >= 0 )
                {
                    position++;
                    // A reference returns a placeholder whose members are filled only by
                    // ResolveReferences.
                    return new IfcPolygonalBoundedHalfSpace( new IFCObjectReference( nIndex ) );
                }
            }

            // The token after the type name must be the attribute list. If it is not, null is
            // returned with position already past the name.
            IFCEntityTokenList tokenList = entityTokens[ position ] as IFCEntityTokenList;

            if ( tokenList == null )
            {
                return null;
            }

            //Need to create this object, even if unused.
            IfcPolygonalBoundedHalfSpace polygonalBoundedHalfSpace = new IfcPolygonalBoundedHalfSpace( index );

            // Only the list token is consumed here. The children use a separate position starting
            // at zero.
            position++;
            int newPosition = 0;
            polygonalBoundedHalfSpace.GenerateMembersFromEntityTokens( tokenList.Children, ref newPosition );

            return polygonalBoundedHalfSpace;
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
            
            // Base members are resolved first, matching the parse order.
            base.ResolveReferences( objectDictionary );

            int nRefID = 0;

            //Parameter attribute.
            if ( Position != null && Position.IsReference() )
            {
                nRefID = Position.ObjectReference.ReferenceIndex;

                if ( objectDictionary.ContainsKey( nRefID ) == true )
                {
                    // A select-type placeholder is rebuilt from its number and resolves itself.
                    // Otherwise the dictionary entry is cast, and a wrong type gives null.
                    if ( !Position.IsSelectType() )
                    {
                        Position = objectDictionary[ nRefID ] as IfcAxis2Placement3D;
                    }
                    else
                    {
                        Position = new IfcAxis2Placement3D( nRefID );
                        Position.ResolveReferences( objectDictionary );
                    }
                }
                else
                {
                    //Cross external file reference. Not supported.
                    Position = null;
                }
            }

            //Parameter attribute.
            if ( PolygonalBoundary != null && PolygonalBoundary.IsReference() )
            {
                nRefID = PolygonalBoundary.ObjectReference.ReferenceIndex;

                if ( objectDictionary.ContainsKey( nRefID ) == true )
                {
                    // PolygonalBoundary follows the same rule. A dictionary entry that is not a
                    // bounded curve turns into null.
                    if ( !PolygonalBoundary.IsSelectType() )
                    {
                        PolygonalBoundary = objectDictionary[ nRefID ] as IfcBoundedCurve;
                    }
                    else
                    {
                        PolygonalBoundary = new IfcBoundedCurve( nRefID );
                        PolygonalBoundary.ResolveReferences( objectDictionary );
                    }
                }
                else
                {
                    //Cross external file reference. Not supported.
                    PolygonalBoundary = null;
                }
            }
        }
        #endregion
    }
}
