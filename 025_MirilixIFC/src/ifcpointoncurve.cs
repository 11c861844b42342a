using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// This class represents the "IfcPointOnCurve" class of the IFC entities specification.
    /// </summary>
    public class IfcPointOnCurve : IfcPoint
    {
        #region public constructors
        /// <summary>
        /// The default index of -1 marks an instance that was not read from a numbered record.
        /// </summary>
        public IfcPointOnCurve( int index = -1 ) : base( index )
        {
        }

        /// <summary>
        /// Builds a placeholder that holds only a reference number until ResolveReferences swaps it
        /// for the real object.
        /// </summary>
        public IfcPointOnCurve( IFCObjectReference objectReference ) : base( objectReference )
        {
        }

        #endregion

        #region public members

        /// <summary>
        /// Parameter attribute for the "BasisCurve" member.
        /// </summary>
        public IfcCurve BasisCurve
        {
            get;
            set;
        }

        /// <summary>
        /// Parameter attribute for the "PointParameter" member.
        /// </summary>
        public IfcParameterValue PointParameter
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

            // The base attributes come first in the record, so the base class has to consume its
            // tokens before the curve and parameter are read.
            base.GenerateMembersFromEntityTokens( entityTokens, ref position );

            // The order matters: BasisCurve is read before PointParameter because each call moves
            // position past the tokens it consumes.
            BasisCurve = IfcCurve.GenerateIfcCurveFromEntityTokenList( entityTokens, ref position ) as IfcCurve;
            PointParameter = IfcParameterValue.GenerateIfcParameterValueFromEntityTokenList( entityTokens, ref position ) as IfcParameterValue;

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
        public static IFCBasicObject GenerateIfcPointOnCurveFromEntityTokenList( List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
        {
            // Running past the end of the list gives null rather than an exception, so trailing
            // optional attributes may simply be missing.
            if ( entityTokens == null || position >= entityTokens.Count )
            {
                return null;
            }

            //Optional attribute.
            if ( entityTokens[ position ].IsOptional() )
            {
                // An optional-marker token still takes up one slot, so position moves on to keep
                // the following attributes aligned.
                position++;
                return null;
            }

            string buffer = entityTokens[ position ].EntityTokenBuffer;
            string l_sType = IFCDataTransformation.GetType( buffer );

            if ( l_sType == "IFCPOINTONCURVE" )
            {
                position++;
            }
            else
            {
                // When the token is not this type's name, it may be a reference number. A negative
                // result means it is neither, and the code falls through to the nested list check.
                int nIndex = IFCDataTransformation.GetReferenceIndex( buffer );

                if ( nIndex >= 0 )
                {
                    position++;
                    // A reference returns a placeholder at once. Its members stay unset until
                    // ResolveReferences runs.
                    return new IfcPointOnCurve( new IFCObjectReference( nIndex ) );
                }
            }

            // After the type name, the next token has to be the parenthesised attribute list. Any
            // other token gives null, and the type-name token has already been consumed.
            IFCEntityTokenList tokenList = entityTokens[ position ] as IFCEntityTokenList;

            if ( tokenList == null )
            {
                return null;
            }

            //Need to create this object, even if unused.
            IfcPointOnCurve pointOnCurve = new IfcPointOnCurve( index );

            // Only the single list token is consumed here. The children are parsed with their own
            // position starting at zero.
            position++;
            int newPosition = 0;
            pointOnCurve.GenerateMembersFromEntityTokens( tokenList.Children, ref newPosition );

            return pointOnCurve;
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
            // With no dictionary nothing can be resolved, so the members keep their placeholders.
            if ( objectDictionary == null )
            {
                return;
            }
            
            // Base members are resolved first, in the same order used for parsing.
            base.ResolveReferences( objectDictionary );

            int nRefID = 0;

            //Parameter attribute.
            if ( BasisCurve != null && BasisCurve.IsReference() )
            {
                nRefID = BasisCurve.ObjectReference.ReferenceIndex;

                if ( objectDictionary.ContainsKey( nRefID ) == true )
                {
                    // A select-type placeholder is rebuilt from its reference number and resolves
                    // itself. Any other placeholder is replaced directly by the dictionary object.
                    // The "as" cast gives null when that object has a different type.
                    if ( !BasisCurve.IsSelectType() )
                    {
                        BasisCurve = objectDictionary[ nRefID ] as IfcCurve;
                    }
                    else
                    {
                        BasisCurve = new IfcCurve( nRefID );
                        BasisCurve.ResolveReferences( objectDictionary );
                    }
                }
                else
                {
                    //Cross external file reference. Not supported.
                    BasisCurve = null;
                }
            }

            //Parameter attribute.
            if ( PointParameter != null && PointParameter.IsReference() )
            {
                nRefID = PointParameter.ObjectReference.ReferenceIndex;

                if ( objectDictionary.ContainsKey( nRefID ) == true )
                {
                    if ( !PointParameter.IsSelectType() )
                    {
                        PointParameter = objectDictionary[ nRefID ] as IfcParameterValue;
                    }
                    else
                    {
                        PointParameter = new IfcParameterValue( nRefID );
                        PointParameter.ResolveReferences( objectDictionary );
                    }
                }
                else
                {
                    //Cross external file reference. Not supported.
                    PointParameter = null;
                }
            }
        }
        #endregion
    }
}
