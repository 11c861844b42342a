/*
 * Holds either a bounded curve or an edge curve, and GetValue returns whichever is set, the
 * bounded curve first. The generator returns a placeholder for a reference token. Otherwise it
 * picks an alternative only when the uppercased token exactly matches one of the two type names,
 * and returns null for anything else. ResolveReferences does anything only when the select's own
 * index is present in the dictionary. It then swaps a placeholder member for its referenced
 * object, and fills an empty member from the entry under the select's own index, cast to that
 * member's type.
 */
using Mirilix.IFC.Base;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    using Mirilix.IFC.Data;

    public class IfcCurveOrEdgeCurve : IFCSelectType
    {
        protected IfcBoundedCurve m_oIfcBoundedCurve;

        protected IfcEdgeCurve m_oIfcEdgeCurve;

        // Methods

        public IfcCurveOrEdgeCurve(int index = -1)
            : base(index)
        {
            // Reset clears both alternatives, so GetValue returns null until one is assigned.
            Reset();
        }



        public IfcCurveOrEdgeCurve(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Reset();
        }



        public IfcCurveOrEdgeCurve(IFCBasicObject obj, int index = -1)
            : base(index)
        {
            Reset();
            SetValue(obj);
        }



        public static IFCBasicObject GenerateIfcCurveOrEdgeCurveFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // Built before the checks and returned only when one of the type names matches.
            IfcCurveOrEdgeCurve o = new IfcCurveOrEdgeCurve(index);

            // Uppercasing makes both type-name tests ignore case.
            string strTokenBuffer = entityTokens[position].EntityTokenBuffer.ToUpper();

            int iReferenceIndex = IFCDataTransformation.GetReferenceIndex(strTokenBuffer);
            if (iReferenceIndex >= 0)
            {
                position++;
                return new IfcCurveOrEdgeCurve(new IFCObjectReference(iReferenceIndex));
            }


            // The bounded-curve generator starts at the same position, so it sees the type-name
            // token itself.
            if (strTokenBuffer == "IFCBOUNDEDCURVE")
            {
                o.m_oIfcBoundedCurve = (IfcBoundedCurve)IfcBoundedCurve.GenerateIfcBoundedCurveFromEntityTokenList(entityTokens, ref position, index);
                return o;
            }

            if (strTokenBuffer == "IFCEDGECURVE")
            {
                o.m_oIfcEdgeCurve = (IfcEdgeCurve)IfcEdgeCurve.GenerateIfcEdgeCurveFromEntityTokenList(entityTokens, ref position, index);
                return o;
            }

            // Any other token, including a bare attribute list, yields null without moving
            // position.
            return null;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;

            referenceIndex = m_iIndex;
            // If the select itself is not in the dictionary, its members keep their parsed state.
            if (!objectDictionary.ContainsKey(referenceIndex))
            {
                return;
            }

            if (m_oIfcBoundedCurve != null && m_oIfcBoundedCurve.IsReference())
            {
                // A reference index missing from the dictionary leaves the member as it is.
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcBoundedCurve.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcBoundedCurve = resolved as IfcBoundedCurve;

            }
            else if (m_oIfcBoundedCurve == null)
            {
                // The key was checked above, so the indexer does not throw; a non-matching entry
                // casts to null.
                m_oIfcBoundedCurve = objectDictionary[referenceIndex] as IfcBoundedCurve;
            }



            // The edge curve is resolved after the bounded curve. When both members are empty,
            // each is filled from the same entry, as whichever type it casts to.
            if (m_oIfcEdgeCurve != null && m_oIfcEdgeCurve.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcEdgeCurve.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcEdgeCurve = resolved as IfcEdgeCurve;
                return;
            }
            else if (m_oIfcEdgeCurve == null)
            {
                // referenceIndex is still the select's own index here.
                m_oIfcEdgeCurve = objectDictionary[referenceIndex] as IfcEdgeCurve;
            }
        }

        public override void SetValue(IFCBasicObject obj)
        {
            if (obj is IfcBoundedCurve)
            {
                m_oIfcBoundedCurve = obj as IfcBoundedCurve;
            }

            // Both checks run, and anything of neither type, including null, leaves both members
            // unchanged.
            if (obj is IfcEdgeCurve)
            {
                m_oIfcEdgeCurve = obj as IfcEdgeCurve;
            }
        }

        public override IFCBasicObject GetValue()
        {
            // A bounded curve takes precedence over an edge curve when both are set.
            if (m_oIfcBoundedCurve != null)
            {
                return m_oIfcBoundedCurve;
            }

            if (m_oIfcEdgeCurve != null)
            {
                return m_oIfcEdgeCurve;
            }

            return null;
        }

        protected void Reset()
        {
            m_oIfcBoundedCurve = null;
            m_oIfcEdgeCurve = null;
        }
    }
}
