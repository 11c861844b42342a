using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// This class represents the "IfcPositiveRatioMeasure" class of the IFC entities specification.
    /// </summary>
    public class IfcPositiveRatioMeasure : IfcRatioMeasure
    {
        #region public constructors
        /// <summary>
        /// The default index of -1 marks an instance that was not read from a numbered record.
        /// </summary>
        public IfcPositiveRatioMeasure( int index = -1 ) : base( index )
        {
        }

        public IfcPositiveRatioMeasure( IFCObjectReference objectReference ) : base( objectReference )
        {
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

            // No fields are added, so the ratio-measure base reads the value.
            base.GenerateMembersFromEntityTokens( entityTokens, ref position );
            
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
        public static IFCBasicObject GenerateIfcPositiveRatioMeasureFromEntityTokenList( List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
        {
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

            //Because this is a select type, the parser needs to be generic in
            //accepting a reference or a value and a value can have a direct
            //assignment or be deeply nested.
            IfcPositiveRatioMeasure retObject = new IfcPositiveRatioMeasure( index );
            string buffer = entityTokens[ position ].EntityTokenBuffer;
            string l_sType = IFCDataTransformation.GetType( buffer );

            if ( l_sType == "IFCPOSITIVERATIOMEASURE" )
            {
                // The typed form uses two tokens, the type name and its list, and both are
                // consumed.
                position++;
                IFCEntityTokenList tokenList = entityTokens[ position ] as IFCEntityTokenList;

                if ( tokenList == null )
                {
                    // A type name without a following list returns null after the name has been
                    // consumed.
                    return null;
                }

                int newPosition = 0;
                retObject.GenerateMembersFromEntityTokens( tokenList.Children, ref newPosition );
                position++;
            }
            else
            {
                //Check for a reference ID.
                int nIndex = IFCDataTransformation.GetReferenceIndex( buffer );

                if ( nIndex >= 0 )
                {
                    position++;
                    // A reference returns a placeholder instead of the instance built above.
                    return new IfcPositiveRatioMeasure( new IFCObjectReference( nIndex ) );
                }

                // An untyped value is read straight from the outer list, and the base parser
                // advances position.
                retObject.GenerateMembersFromEntityTokens( entityTokens, ref position );
            }
            
            return retObject;
        }
        #endregion
    }
}
