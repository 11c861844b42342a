using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// This class represents the "IfcPointOrVertexPoint" class of the IFC entities specification.
    /// </summary>
    public class IfcPointOrVertexPoint : IFCSelectType
    {
        #region protected data members
        /// <summary>
        /// At most one of these is expected to hold the chosen alternative. GetValue prefers the
        /// point when both are set.
        /// </summary>
        protected IfcPoint m_oIfcPoint;
        protected IfcVertexPoint m_oIfcVertexPoint;
        #endregion

        #region public constructors
        public IfcPointOrVertexPoint( int index = -1 ) : base( index )
        {
            // Clears both alternatives so GetValue returns null until a value is assigned.
            Reset();
        }

        public IfcPointOrVertexPoint( IFCObjectReference objectReference ) : base( objectReference )
        {
            Reset();
        }
        public IfcPointOrVertexPoint( IFCBasicObject obj, int index = -1 ) : base( index )
        {
            Reset();
            SetValue( obj );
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
        public static IFCBasicObject GenerateIfcPointOrVertexPointFromEntityTokenList( List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
        {
            // A position past the end gives null.
            if ( entityTokens == null || position >= entityTokens.Count )
            {
                return null;
            }

            //Optional attribute.
            if ( entityTokens[ position ].IsOptional() )
            {
                position++;
                return null;
            }

            IfcPointOrVertexPoint retObject = new IfcPointOrVertexPoint( index );
            // The buffer is upper-cased, so the type names below match regardless of case.
            string buffer = entityTokens[ position ].EntityTokenBuffer.ToUpper();

            //Check for a reference ID.
            int nIndex = IFCDataTransformation.GetReferenceIndex( buffer );

            if ( nIndex >= 0 )
            {
                position++;
                // A reference gives a placeholder keyed by its number, and the instance built
                // above is discarded.
                return new IfcPointOrVertexPoint( new IFCObjectReference( nIndex ) );
            }

            //Decode the select type, and call the appropriate parser function.
            if ( buffer == "IFCPOINT" )
            {
                retObject.m_oIfcPoint = IfcPoint.GenerateIfcPointFromEntityTokenList( entityTokens, ref position, index ) as IfcPoint;
                return retObject;
            }
            else if ( buffer == "IFCVERTEXPOINT" )
            {
                retObject.m_oIfcVertexPoint = IfcVertexPoint.GenerateIfcVertexPointFromEntityTokenList( entityTokens, ref position, index ) as IfcVertexPoint;
                return retObject;
            }

            return null;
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
            
            // The lookup uses this object's own index, not a member reference. When that index is
            // not in the dictionary, nothing is resolved.
            nRefID = m_iIndex;

            if ( objectDictionary.ContainsKey( nRefID ) == false )
            {
                return;
            }

            //Select type attribute.
            if ( m_oIfcPoint != null && m_oIfcPoint.IsReference() )
            {
                IFCBasicObject resolved;
                if ( objectDictionary.TryGetValue( m_oIfcPoint.ObjectReference.ReferenceIndex, out resolved ) )
                    m_oIfcPoint = resolved as IfcPoint;
            }
            else if ( m_oIfcPoint == null )
            {
                m_oIfcPoint = objectDictionary[ nRefID ] as IfcPoint;
            }

            //Select type attribute.
            if ( m_oIfcVertexPoint != null && m_oIfcVertexPoint.IsReference() )
            {
                IFCBasicObject resolved;
                if ( objectDictionary.TryGetValue( m_oIfcVertexPoint.ObjectReference.ReferenceIndex, out resolved ) )
                    m_oIfcVertexPoint = resolved as IfcVertexPoint;
            }
            else if ( m_oIfcVertexPoint == null )
            {
                m_oIfcVertexPoint = objectDictionary[ nRefID ] as IfcVertexPoint;
            }
        }
        
        /// <summary>
        /// Both checks run independently, so an object matching both types would fill both slots.
        /// </summary>
        public override void SetValue( IFCBasicObject obj )
        {
            if ( obj is IfcPoint )
            {
                m_oIfcPoint = obj as IfcPoint;
            }

            if ( obj is IfcVertexPoint )
            {
                m_oIfcVertexPoint = obj as IfcVertexPoint;
            }

        }

        public override IFCBasicObject GetValue()
        {
            if ( m_oIfcPoint != null )
            {
                return m_oIfcPoint;
            }

            if ( m_oIfcVertexPoint != null )
            {
                return m_oIfcVertexPoint;
            }

            return null;
        
        }
        #endregion

        #region Protected Methods
        protected void Reset()
        {
            m_oIfcPoint = null;
            m_oIfcVertexPoint = null;
        }
        #endregion
    }
}
