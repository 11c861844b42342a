/*
 * Holds one of two alternatives for a curve font, a curve style font select or a curve style font
 * with scaling, and exposes whichever is set through GetValue. The generator returns a placeholder
 * for a reference token. Otherwise it first tries the font select generator, and falls back to the
 * font-and-scaling generator only when the uppercased token equals that type's name.
 * ResolveReferences does anything only when the select's own index is in the dictionary. It then
 * replaces each placeholder member with its referenced object, and fills an empty member with the
 * entry stored under the select's own index, cast to that member's type.
 */
using Mirilix.IFC.Base;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    using Mirilix.IFC.Data;

    public class IfcCurveFontOrScaledCurveFontSelect : IFCSelectType
    {
        /// <summary>
        /// GetValue returns this member first when both are set.
        /// </summary>
        protected IfcCurveStyleFontSelect m_oIfcCurveStyleFontSelect;

        protected IfcCurveStyleFontAndScaling m_oIfcCurveStyleFontAndScaling;

        // Methods

        public IfcCurveFontOrScaledCurveFontSelect(int index = -1)
            : base(index)
        {
            // Reset clears both alternatives, so GetValue returns null until one is assigned.
            Reset();
        }



        public IfcCurveFontOrScaledCurveFontSelect(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Reset();
        }



        public IfcCurveFontOrScaledCurveFontSelect(IFCBasicObject obj, int index = -1)
            : base(index)
        {
            Reset();
            SetValue(obj);
        }



        public static IFCBasicObject GenerateIfcCurveFontOrScaledCurveFontSelectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            IfcCurveFontOrScaledCurveFontSelect o = new IfcCurveFontOrScaledCurveFontSelect(index);

            // The buffer is uppercased once so the type-name test below ignores case.
            string strTokenBuffer = entityTokens[position].EntityTokenBuffer.ToUpper();

            int iReferenceIndex = IFCDataTransformation.GetReferenceIndex(strTokenBuffer);
            if (iReferenceIndex >= 0)
            {
                position++;
                return new IfcCurveFontOrScaledCurveFontSelect(new IFCObjectReference(iReferenceIndex));
            }


            // The caller's index is passed on, so the inner object gets the same index as the
            // wrapper.
            o.m_oIfcCurveStyleFontSelect = (IfcCurveStyleFontSelect)IfcCurveStyleFontSelect.GenerateIfcCurveStyleFontSelectFromEntityTokenList(entityTokens, ref position, index);
            // A non-null result ends the search; a null result falls through to the second
            // alternative.
            if (o.m_oIfcCurveStyleFontSelect != null)
            {
                return o;
            }

            if (strTokenBuffer == "IFCCURVESTYLEFONTANDSCALING")
            {
                o.m_oIfcCurveStyleFontAndScaling = (IfcCurveStyleFontAndScaling)IfcCurveStyleFontAndScaling.GenerateIfcCurveStyleFontAndScalingFromEntityTokenList(entityTokens, ref position, index);
                return o;
            }

            // No alternative matched, so null is returned and the wrapper built above is dropped.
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

            // The select's own index serves both as a guard and as the key for filling an empty
            // member.
            referenceIndex = m_iIndex;
            // If the select itself is not in the dictionary, its members keep their parsed state.
            if (!objectDictionary.ContainsKey(referenceIndex))
            {
                return;
            }

            if (m_oIfcCurveStyleFontSelect != null && m_oIfcCurveStyleFontSelect.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcCurveStyleFontSelect.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcCurveStyleFontSelect = resolved as IfcCurveStyleFontSelect;

            }
            else if (m_oIfcCurveStyleFontSelect == null)
            {
                // The key was checked above, so the indexer cannot throw; the as cast yields null
                // when the entry is of another type.
                m_oIfcCurveStyleFontSelect = objectDictionary[referenceIndex] as IfcCurveStyleFontSelect;
            }



            if (m_oIfcCurveStyleFontAndScaling != null && m_oIfcCurveStyleFontAndScaling.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcCurveStyleFontAndScaling.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcCurveStyleFontAndScaling = resolved as IfcCurveStyleFontAndScaling;
                return;
            }
            else if (m_oIfcCurveStyleFontAndScaling == null)
            {
                // referenceIndex is still the select's own index here.
                m_oIfcCurveStyleFontAndScaling = objectDictionary[referenceIndex] as IfcCurveStyleFontAndScaling;
            }
        }

        public override void SetValue(IFCBasicObject obj)
        {
            // Both checks run, and anything of neither type, including null, leaves both members
            // unchanged.
            if (obj is IfcCurveStyleFontSelect)
            {
                m_oIfcCurveStyleFontSelect = obj as IfcCurveStyleFontSelect;
            }

            if (obj is IfcCurveStyleFontAndScaling)
            {
                m_oIfcCurveStyleFontAndScaling = obj as IfcCurveStyleFontAndScaling;
            }
        }

        public override IFCBasicObject GetValue()
        {
            if (m_oIfcCurveStyleFontSelect != null)
            {
                return m_oIfcCurveStyleFontSelect;
            }

            if (m_oIfcCurveStyleFontAndScaling != null)
            {
                return m_oIfcCurveStyleFontAndScaling;
            }

            return null;
        }

        protected void Reset()
        {
            m_oIfcCurveStyleFontSelect = null;
            m_oIfcCurveStyleFontAndScaling = null;
        }
    }
}
