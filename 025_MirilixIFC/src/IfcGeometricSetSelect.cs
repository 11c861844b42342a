/*
 * Holds a point, a curve or a surface as a select value, read from a token list and later linked
 * to parsed objects. The static generator looks at the token at position. An optional marker is
 * skipped. A reference token gives a select that wraps an unresolved object reference. The names
 * IFCPOINT, IFCCURVE and IFCSURFACE hand parsing to that type's own generator, which moves
 * position on. ResolveReferences then fills slots from the object dictionary, keyed by index, and
 * GetValue returns the first non-null slot in point, curve, surface order.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcGeometricSetSelect : IFCSelectType
    {
        /// <summary>
        /// Reset clears all three slots, and GetValue checks them in the order declared here.
        /// </summary>
        protected IfcPoint m_oIfcPoint;
        protected IfcCurve m_oIfcCurve;
        protected IfcSurface m_oIfcSurface;

        public IfcGeometricSetSelect(int index = -1)
            : base(index)
        {
            // Every slot starts empty, so GetValue returns null until a value is set or resolved.
            Reset();
        }

        public IfcGeometricSetSelect(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Reset();
        }

        public IfcGeometricSetSelect(IFCBasicObject obj, int index = -1)
            : base(index)
        {
            Reset();
            // SetValue stores obj in each slot whose type obj matches; an object of none of the
            // three types leaves every slot null.
            SetValue(obj);
        }

        public static IFCBasicObject GenerateIfcGeometricSetSelectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // A null list or a position past the end returns null without moving position.
            if (entityTokens == null || position >= entityTokens.Count) return null;

            if (entityTokens[position].IsOptional())
            {
                // Stepping over the optional marker lets the caller's next read start at the
                // following token.
                ++position;
                return null;
            }

            IfcGeometricSetSelect ifcGeometricSetSelect = new IfcGeometricSetSelect(index);
            // Upper-casing makes the name comparisons below case-insensitive, so "IfcPoint"
            // matches IFCPOINT.
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer.ToUpper();
            int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);

            if (referenceIndex >= 0)  // reference IFCPOINT/IFCCURVE/IFCSURFACE
            {
                ++position;
                // The returned select carries only the object reference, not the index argument,
                // and the select built above is dropped.
                return new IfcGeometricSetSelect(new IFCObjectReference(referenceIndex));
            }

            if (entityTokenBuffer == "IFCPOINT")
            {
                // Position has not moved yet, so the point generator reads the type token itself
                // and moves position past everything it consumes.
                ifcGeometricSetSelect.m_oIfcPoint = IfcPoint.GenerateIfcPointFromEntityTokenList(entityTokens, ref position, index) as IfcPoint;
                return ifcGeometricSetSelect;
            }

            if (entityTokenBuffer == "IFCCURVE")
            {
                ifcGeometricSetSelect.m_oIfcCurve = IfcCurve.GenerateIfcCurveFromEntityTokenList(entityTokens, ref position, index) as IfcCurve;
                return ifcGeometricSetSelect;
            }

            if (entityTokenBuffer == "IFCSURFACE")
            {
                ifcGeometricSetSelect.m_oIfcSurface = IfcSurface.GenerateIfcSurfaceFromEntityTokenList(entityTokens, ref position, index) as IfcSurface;
                return ifcGeometricSetSelect;
            }

            // Any other token leaves position where it was and yields null.
            return null;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;
            referenceIndex = m_iIndex;
            // Nothing is resolved unless this object's own index is a key in the dictionary.
            if (!objectDictionary.ContainsKey(referenceIndex)) return;

            if (m_oIfcPoint != null && m_oIfcPoint.IsReference())
            {
                // A stored reference is replaced by the dictionary entry it names; the as cast
                // yields null when that entry is not a point.
                m_oIfcPoint = objectDictionary[m_oIfcPoint.ObjectReference.ReferenceIndex] as IfcPoint;
            }
            else if (m_oIfcPoint == null)
            {
                // An empty slot takes the entry stored at this object's own index, but only if
                // that entry is a point.
                m_oIfcPoint = objectDictionary[referenceIndex] as IfcPoint;
            }

            if (m_oIfcCurve != null && m_oIfcCurve.IsReference())
            {
                m_oIfcCurve = objectDictionary[m_oIfcCurve.ObjectReference.ReferenceIndex] as IfcCurve;
            }
            else if (m_oIfcCurve == null)
            {
                m_oIfcCurve = objectDictionary[referenceIndex] as IfcCurve;
            }


            if (m_oIfcSurface != null && m_oIfcSurface.IsReference())
            {
                m_oIfcSurface = objectDictionary[m_oIfcSurface.ObjectReference.ReferenceIndex] as IfcSurface;
            }
            else if (m_oIfcSurface == null)
            {
                m_oIfcSurface = objectDictionary[referenceIndex] as IfcSurface;
            }
        }

        public override void SetValue(IFCBasicObject obj)
        {
            if (obj is IfcPoint)
            {
                m_oIfcPoint = obj as IfcPoint;
            }

            if (obj is IfcCurve)
            {
                m_oIfcCurve = obj as IfcCurve;
            }

            if (obj is IfcSurface)
            {
                m_oIfcSurface = obj as IfcSurface;
            }
        }


        public override IFCBasicObject GetValue()
        {
            // Priority is point, then curve, then surface, so if more than one slot is set only
            // the first is reported.
            if (m_oIfcPoint != null) return m_oIfcPoint;
            if (m_oIfcCurve != null) return m_oIfcCurve;
            if (m_oIfcSurface != null) return m_oIfcSurface;

            return null;
        }

        protected void Reset()
        {
            m_oIfcPoint = null;
            m_oIfcCurve = null;
            m_oIfcSurface = null;
        }

    }
}
