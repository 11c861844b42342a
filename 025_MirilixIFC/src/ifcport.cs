using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// This class represents the "IfcPort" class of the IFC entities specification.
    /// </summary>
    public class IfcPort : IfcProduct
    {
        #region public constructors
        /// <summary>
        /// The default index of -1 marks an instance that was not read from a numbered record.
        /// </summary>
        public IfcPort( int index = -1 ) : base( index )
        {
        }

        /// <summary>
        /// Builds a reference-only placeholder for a port that will be resolved later.
        /// </summary>
        public IfcPort( IFCObjectReference objectReference ) : base( objectReference )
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

            // A port adds no attributes of its own, so all of its tokens are consumed by the
            // product parser.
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
        public static IFCBasicObject GenerateIfcPortFromEntityTokenList( List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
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

            if ( l_sType == "IFCPORT" )
            {
                position++;
            }
            else
            {
                // A token that is neither the port type nor a reference falls through to the list
                // check below.
                int nIndex = IFCDataTransformation.GetReferenceIndex( buffer );

                if ( nIndex >= 0 )
                {
                    position++;
                    return new IfcPort( new IFCObjectReference( nIndex ) );
                }
            }

            // The token after the type name must be the attribute list, otherwise null is returned
            // after the name has been consumed.
            IFCEntityTokenList tokenList = entityTokens[ position ] as IFCEntityTokenList;

            if ( tokenList == null )
            {
                return null;
            }

            //Need to create this object, even if unused.
            IfcPort port = new IfcPort( index );

            // Only the list token is consumed here. Its children are parsed starting from zero.
            position++;
            int newPosition = 0;
            port.GenerateMembersFromEntityTokens( tokenList.Children, ref newPosition );

            return port;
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
            
            // Every reference belongs to the base class, so resolving simply defers to it.
            base.ResolveReferences( objectDictionary );

        }
        #endregion
    }
}
