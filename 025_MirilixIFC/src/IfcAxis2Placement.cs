/*
 * Wraps a choice between a 2D and a 3D axis placement and gives callers whichever one is set. The
 * static generator reads one token. A reference token yields a wrapper that holds only an object
 * reference. A type-name token is passed unchanged to the 2D or 3D generator, which consumes it
 * and the attribute list after it. After parsing, ResolveReferences swaps reference placeholders
 * for objects from the dictionary, and GetValue and GetLocation both prefer the 2D placement when
 * both fields are set.
 */
using System;
using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcAxis2Placement : IFCSelectType
    {

        /// <summary>
        /// This method returns the Location from either the IfcAxis2Placement2D or IfcAxis2Placement3D attribute.

        /// </summary>
        /// <returns></returns>
        public IfcCartesianPoint GetLocation()
        {
            if (m_oIfcAxis2Placement2D != null)
                return m_oIfcAxis2Placement2D.Location;
            else if (m_oIfcAxis2Placement3D != null)
                return m_oIfcAxis2Placement3D.Location;
            else return null;
        }

        public IfcAxis2Placement(int index = -1) : base(index) { Reset(); }
        public IfcAxis2Placement(IFCObjectReference objectReference) : base(objectReference) { Reset(); }
        /// <summary>
        /// Reset runs before SetValue, so an obj of any other type leaves both fields null.
        /// </summary>
        public IfcAxis2Placement(IFCBasicObject obj, int index = -1) : base(index) { Reset(); SetValue(obj); }

		public static IFCBasicObject GenerateIfcAxis2PlacementFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                // An optional token is consumed so that the caller's position moves past the
                // absent attribute.
                position++;

                return null;
            }

            var instance = new IfcAxis2Placement(index);

            // The text is uppercased so the type-name comparisons below match whatever case the
            // source used.
            var strText = entityTokens[position].EntityTokenBuffer.ToUpper();

            var indexReferenced = IFCDataTransformation.GetReferenceIndex(strText);
            if (indexReferenced >= 0)
            {
                position++;
                // This path returns a new wrapper that holds only the reference. The instance
                // created above is not used, and this wrapper's fields stay null until
                // ResolveReferences.
                return new IfcAxis2Placement(new IFCObjectReference(indexReferenced));
            }
            else if (strText == "IFCAXIS2PLACEMENT2D")
            {
                // position is not advanced here, because the 2D generator expects to see the
                // type-name token itself; it consumes that token and then the attribute list.
                instance.m_oIfcAxis2Placement2D = (IfcAxis2Placement2D)IfcAxis2Placement2D.GenerateIfcAxis2Placement2DFromEntityTokenList(entityTokens, ref position, index);
                return instance;
            }
            else if (strText == "IFCAXIS2PLACEMENT3D")
            {
                instance.m_oIfcAxis2Placement3D = (IfcAxis2Placement3D)IfcAxis2Placement3D.GenerateIfcAxis2Placement3DFromEntityTokenList(entityTokens, ref position, index);
                return instance;
            }

            // Any other token returns null without moving position.
            return null;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            referenceIndex = m_iIndex;
            // Nothing is resolved unless this object's own index is a key in the dictionary.
            if (!objectDictionary.ContainsKey(referenceIndex))
                return;

            // A referenced 2D placement becomes the dictionary entry, or null if it is missing or
            // of another type. When no 2D placement was parsed, the entry stored under this
            // wrapper's own index is taken if it is a 2D placement; that key was checked above.
            if (m_oIfcAxis2Placement2D != null && m_oIfcAxis2Placement2D.IsReference())
            {
                referenceIndex = m_oIfcAxis2Placement2D.ObjectReference.ReferenceIndex;
                m_oIfcAxis2Placement2D = objectDictionary.ContainsKey(referenceIndex) ? objectDictionary[referenceIndex] as IfcAxis2Placement2D : null;
            }
            else if (m_oIfcAxis2Placement2D == null)
                m_oIfcAxis2Placement2D = objectDictionary[referenceIndex] as IfcAxis2Placement2D;


            // In the fallback for a missing 3D placement, the lookup uses referenceIndex. That
            // variable still holds this wrapper's own index unless the 2D reference step above
            // replaced it with the 2D reference index.
            if (m_oIfcAxis2Placement3D != null && m_oIfcAxis2Placement3D.IsReference())
            {
                referenceIndex = m_oIfcAxis2Placement3D.ObjectReference.ReferenceIndex;
                m_oIfcAxis2Placement3D = objectDictionary.ContainsKey(referenceIndex) ? objectDictionary[referenceIndex] as IfcAxis2Placement3D : null;
            }
            else if (m_oIfcAxis2Placement3D == null)
                m_oIfcAxis2Placement3D = objectDictionary.ContainsKey(referenceIndex) ? objectDictionary[referenceIndex] as IfcAxis2Placement3D : null;
        }

        /// <summary>
        /// Assigns obj to the matching field and leaves the other field untouched. An obj of
        /// neither type changes nothing.
        /// </summary>
        public override void SetValue(IFCBasicObject obj)
        {
            if (obj is IfcAxis2Placement2D)
                m_oIfcAxis2Placement2D = obj as IfcAxis2Placement2D;
            if (obj is IfcAxis2Placement3D)
                m_oIfcAxis2Placement3D = obj as IfcAxis2Placement3D;
        }

        public override IFCBasicObject GetValue()
        {
            if (m_oIfcAxis2Placement2D != null) return m_oIfcAxis2Placement2D;
            else if (m_oIfcAxis2Placement3D != null) return m_oIfcAxis2Placement3D;
            else return null;
        }

        /// <summary>
        /// Clears both choices. Each constructor calls it before doing anything else.
        /// </summary>
        protected void Reset()
        {
            m_oIfcAxis2Placement2D = null;
            m_oIfcAxis2Placement3D = null;
        }

        protected IfcAxis2Placement2D m_oIfcAxis2Placement2D;
        protected IfcAxis2Placement3D m_oIfcAxis2Placement3D;
    }
}
