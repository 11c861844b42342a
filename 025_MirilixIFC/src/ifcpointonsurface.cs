using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// This class represents the "IfcPointOnSurface" class of the IFC entities specification.
    /// </summary>
    public class IfcPointOnSurface : IfcPoint
    {
        #region public constructors
        /// <summary>
        /// The default index of -1 marks an instance that was not read from a numbered record.
        /// </summary>
        public IfcPointOnSurface( int index = -1 ) : base( index )
        {
        }

        /// <summary>
        /// Builds a reference-only placeholder that ResolveReferences replaces later.
        /// </summary>
        public IfcPointOnSurface( IFCObjectReference objectReference ) : base( objectReference )
        {
        }

        #endregion

        #region public members

        /// <summary>
        /// Parameter attribute for the "BasisSurface" member.
        /// </summary>
        public IfcSurface BasisSurface
        {
            get;
            set;
        }

        /// <summary>
        /// Parameter attribute for the "PointParameterU" member.
        /// </summary>
        public IfcParameterValue PointParameterU
        {
            get;
            set;
        }

        /// <summary>
        /// Parameter attribute for the "PointParameterV" member.
        /// </summary>
        public IfcParameterValue PointParameterV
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

            // Base attributes are consumed first, because the record lists them before the surface
            // and its parameters.
            base.GenerateMembersFromEntityTokens( entityTokens, ref position );

            // The three calls share position, so their order must match the record: BasisSurface,
            // then U, then V. Swapping U and V would silently exchange the coordinates.
            BasisSurface = IfcSurface.GenerateIfcSurfaceFromEntityTokenList( entityTokens, ref position ) as IfcSurface;
            PointParameterU = IfcParameterValue.GenerateIfcParameterValueFromEntityTokenList( entityTokens, ref position ) as IfcParameterValue;
            PointParameterV = IfcParameterValue.GenerateIfcParameterValueFromEntityTokenList( entityTokens, ref position ) as IfcParameterValue;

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
        public static IFCBasicObject GenerateIfcPointOnSurfaceFromEntityTokenList( List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
        {
            // A position past the end gives null, so missing trailing attributes are tolerated.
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

            if ( l_sType == "IFCPOINTONSURFACE" )
            {
                position++;
            }
            else
            {
                // If the token is neither this type's name nor a reference, parsing continues with
                // the list check below.
                int nIndex = IFCDataTransformation.GetReferenceIndex( buffer );

                if ( nIndex >= 0 )
                {
                    position++;
                    // A reference yields a placeholder with unset members. ResolveReferences fills
                    // it in later.
                    return new IfcPointOnSurface( new IFCObjectReference( nIndex ) );
                }
            }

            // The token after the type name must be the attribute list. Otherwise null is
            // returned, even though position has already advanced past the name.
            IFCEntityTokenList tokenList = entityTokens[ position ] as IFCEntityTokenList;

            if ( tokenList == null )
            {
                return null;
            }

            //Need to create this object, even if unused.
            IfcPointOnSurface pointOnSurface = new IfcPointOnSurface( index );

            // Only the list token is consumed from the outer list. Its children are parsed
            // starting from zero.
            position++;
            int newPosition = 0;
            pointOnSurface.GenerateMembersFromEntityTokens( tokenList.Children, ref newPosition );

            return pointOnSurface;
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
            
            // Base members are resolved before this class's own members.
            base.ResolveReferences( objectDictionary );

            int nRefID = 0;

            //Parameter attribute.
            if ( BasisSurface != null && BasisSurface.IsReference() )
            {
                nRefID = BasisSurface.ObjectReference.ReferenceIndex;

                if ( objectDictionary.ContainsKey( nRefID ) == true )
                {
                    // A select-type placeholder is rebuilt and resolves itself. Any other is
                    // replaced by the dictionary entry, and the cast gives null when the entry has
                    // the wrong type.
                    if ( !BasisSurface.IsSelectType() )
                    {
                        BasisSurface = objectDictionary[ nRefID ] as IfcSurface;
                    }
                    else
                    {
                        BasisSurface = new IfcSurface( nRefID );
                        BasisSurface.ResolveReferences( objectDictionary );
                    }
                }
                else
                {
                    //Cross external file reference. Not supported.
                    BasisSurface = null;
                }
            }

            //Parameter attribute.
            if ( PointParameterU != null && PointParameterU.IsReference() )
            {
                nRefID = PointParameterU.ObjectReference.ReferenceIndex;

                if ( objectDictionary.ContainsKey( nRefID ) == true )
                {
                    // U and V are resolved independently, so one of them can end up null while the
                    // other is set.
                    if ( !PointParameterU.IsSelectType() )
                    {
                        PointParameterU = objectDictionary[ nRefID ] as IfcParameterValue;
                    }
                    else
                    {
                        PointParameterU = new IfcParameterValue( nRefID );
                        PointParameterU.ResolveReferences( objectDictionary );
                    }
                }
                else
                {
                    //Cross external file reference. Not supported.
                    PointParameterU = null;
                }
            }

            //Parameter attribute.
            if ( PointParameterV != null && PointParameterV.IsReference() )
            {
                nRefID = PointParameterV.ObjectReference.ReferenceIndex;

                if ( objectDictionary.ContainsKey( nRefID ) == true )
                {
                    if ( !PointParameterV.IsSelectType() )
                    {
                        PointParameterV = objectDictionary[ nRefID ] as IfcParameterValue;
                    }
                    else
                    {
                        PointParameterV = new IfcParameterValue( nRefID );
                        PointParameterV.ResolveReferences( objectDictionary );
                    }
                }
                else
                {
                    //Cross external file reference. Not supported.
                    PointParameterV = null;
                }
            }
        }
        #endregion
    }
}
