/*
 * Wraps one of six presentation style kinds as a select value, keeping each kind in its own field.
 * The static generator reads one token: a "#n" reference becomes a placeholder select, while a
 * token equal to one of the style type names is handed to that style's generator, which consumes
 * the tokens it needs. Style list parsers store these selects and, after all instances exist, call
 * ResolveReferences, which fills branches from the dictionary. GetValue returns the first non-null
 * branch in a fixed order.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// From STEP Part 46:
    /// An IfcCurveStyle presentation style assigned to a layer differs slightly in the meaning from a curve style applied to an IfcGeometricRepresentationItem. In case of the IfcCurveStyle used for a layer all of its attributes, if not set, are overridden by the corresponding curve style of the representation items, however, the item with the layer wins, if attributes are set.
    /// </summary>
    public class IfcPresentationStyleSelect : IFCSelectType
    {
        /// <summary>
        /// Reset clears all six branch fields, and GetValue checks them in this declaration order.
        /// </summary>
        protected IfcNullStyle m_oIfcNullStyle;
        protected IfcCurveStyle m_oIfcCurveStyle;
        protected IfcSymbolStyle m_oIfcSymbolStyle;
        protected IfcFillAreaStyle m_oIfcFillAreaStyle;
        protected IfcTextStyle m_oIfcTextStyle;
        protected IfcSurfaceStyle m_oIfcSurfaceStyle;

        public IfcPresentationStyleSelect(int index = -1)
            : base(index)
        {
            // Every constructor starts with all branches null, so GetValue returns null until a
            // branch is set.
            Reset();
        }

        public IfcPresentationStyleSelect(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Reset();
        }

        /// <summary>
        /// Reset runs before SetValue, so only the branch that matches obj's type is filled; an obj
        /// of none of the six types leaves all branches null.
        /// </summary>
        public IfcPresentationStyleSelect(IFCBasicObject obj, int index = -1)
        : base(index)
        {
            Reset();
            SetValue(obj);
        }

        public static IFCBasicObject GenerateIfcPresentationStyleSelectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcPresentationStyleSelect ifcPresentationStyleSelect = new IfcPresentationStyleSelect(index);
            // The whole buffer is upper-cased before it is compared with each type name, so
            // matching ignores case. The reference check runs first, so a "#n" token never reaches
            // the name comparisons.
            string data = entityTokens[position].EntityTokenBuffer.ToUpper();
            int refIndex = IFCDataTransformation.GetReferenceIndex(data);
            if (refIndex >= 0)
            {
                position++;
                return new IfcPresentationStyleSelect(new IFCObjectReference(refIndex));
            }
            if (data == "IFCNULLSTYLE")
            {
                // The caller's index is passed to the branch generator, and that generator, not
                // this method, advances position.
                ifcPresentationStyleSelect.m_oIfcNullStyle = (IfcNullStyle)IfcNullStyle.GenerateIfcNullStyleFromEntityTokenList(entityTokens, ref position, index);

                return ifcPresentationStyleSelect;
            }

            if (data == "IFCCURVESTYLE")
            {
                ifcPresentationStyleSelect.m_oIfcCurveStyle = (IfcCurveStyle)IfcCurveStyle.GenerateIfcCurveStyleFromEntityTokenList(entityTokens, ref position, index);

                return ifcPresentationStyleSelect;
            }

            if (data == "IFCSYMBOLSTYLE")
            {
                ifcPresentationStyleSelect.m_oIfcSymbolStyle = (IfcSymbolStyle)IfcSymbolStyle.GenerateIfcSymbolStyleFromEntityTokenList(entityTokens, ref position, index);

                return ifcPresentationStyleSelect;
            }

            if (data == "IFCFILLAREASTYLE")
            {
                ifcPresentationStyleSelect.m_oIfcFillAreaStyle = (IfcFillAreaStyle)IfcFillAreaStyle.GenerateIfcFillAreaStyleFromEntityTokenList(entityTokens, ref position, index);

                return ifcPresentationStyleSelect;
            }

            if (data == "IFCTEXTSTYLE")
            {
                ifcPresentationStyleSelect.m_oIfcTextStyle = (IfcTextStyle)IfcTextStyle.GenerateIfcTextStyleFromEntityTokenList(entityTokens, ref position, index);

                return ifcPresentationStyleSelect;
            }

            if (data == "IFCSURFACESTYLE")
            {
                ifcPresentationStyleSelect.m_oIfcSurfaceStyle = (IfcSurfaceStyle)IfcSurfaceStyle.GenerateIfcSurfaceStyleFromEntityTokenList(entityTokens, ref position, index);

                return ifcPresentationStyleSelect;
            }

            // An unrecognised token returns null without advancing position, which is why the list
            // parsers cap their loops by child count.
            return null;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            // m_iIndex is the select's own record number; if it is absent from the dictionary
            // nothing is resolved, and placeholder branches keep their references.
            int index = m_iIndex;
            if (!objectDictionary.ContainsKey(index))
                return;

            if (m_oIfcNullStyle != null && m_oIfcNullStyle.IsReference())
            {
                // The reference number is looked up directly, so branches checked later that are
                // still null look up the select's own index.
                IFCBasicObject resolved;
                // TryGetValue leaves an unfound reference in the branch instead of clearing it,
                // while a found object of another type sets the branch to null through the as
                // cast.
                if (objectDictionary.TryGetValue(m_oIfcNullStyle.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcNullStyle = resolved as IfcNullStyle;
            }
            else if (m_oIfcNullStyle == null)
                m_oIfcNullStyle = objectDictionary[index] as IfcNullStyle;

            // Each branch is handled independently, so resolving one branch does not stop later
            // branches from being filled.
            if (m_oIfcCurveStyle != null && m_oIfcCurveStyle.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcCurveStyle.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcCurveStyle = resolved as IfcCurveStyle;
            }
            else if (m_oIfcCurveStyle == null)
                m_oIfcCurveStyle = objectDictionary[index] as IfcCurveStyle;

            if (m_oIfcSymbolStyle != null && m_oIfcSymbolStyle.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcSymbolStyle.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcSymbolStyle = resolved as IfcSymbolStyle;
            }
            else if (m_oIfcSymbolStyle == null)
                m_oIfcSymbolStyle = objectDictionary[index] as IfcSymbolStyle;

            if (m_oIfcFillAreaStyle != null && m_oIfcFillAreaStyle.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcFillAreaStyle.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcFillAreaStyle = resolved as IfcFillAreaStyle;
            }
            else if (m_oIfcFillAreaStyle == null)
                m_oIfcFillAreaStyle = objectDictionary[index] as IfcFillAreaStyle;

            if (m_oIfcTextStyle != null && m_oIfcTextStyle.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcTextStyle.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcTextStyle = resolved as IfcTextStyle;
            }
            else if (m_oIfcTextStyle == null)
                m_oIfcTextStyle = objectDictionary[index] as IfcTextStyle;

            if (m_oIfcSurfaceStyle != null && m_oIfcSurfaceStyle.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcSurfaceStyle.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcSurfaceStyle = resolved as IfcSurfaceStyle;
            }
            else if (m_oIfcSurfaceStyle == null)
                m_oIfcSurfaceStyle = objectDictionary[index] as IfcSurfaceStyle;
        }

        /// <summary>
        /// Each type test is separate and no branch is cleared first, so calling SetValue on a
        /// select that already holds a value adds a second branch. GetValue then returns whichever
        /// branch comes first in its order.
        /// </summary>
        public override void SetValue(IFCBasicObject obj)
        {
            if (obj is IfcNullStyle)
                m_oIfcNullStyle = obj as IfcNullStyle;
            if (obj is IfcCurveStyle)
                m_oIfcCurveStyle = obj as IfcCurveStyle;
            if (obj is IfcSymbolStyle)
                m_oIfcSymbolStyle = obj as IfcSymbolStyle;
            if (obj is IfcFillAreaStyle)
                m_oIfcFillAreaStyle = obj as IfcFillAreaStyle;
            if (obj is IfcTextStyle)
                m_oIfcTextStyle = obj as IfcTextStyle;
            if (obj is IfcSurfaceStyle)
                m_oIfcSurfaceStyle = obj as IfcSurfaceStyle;
        }

        /// <summary>
        /// The priority order is null, curve, symbol, fill area, text, surface; for example, a
        /// select with both curve and text branches set returns the curve style.
        /// </summary>
        public override IFCBasicObject GetValue()
        {
            if (m_oIfcNullStyle != null)
                return m_oIfcNullStyle;
            if (m_oIfcCurveStyle != null)
                return m_oIfcCurveStyle;
            if (m_oIfcSymbolStyle != null)
                return m_oIfcSymbolStyle;
            if (m_oIfcFillAreaStyle != null)
                return m_oIfcFillAreaStyle;
            if (m_oIfcTextStyle != null)
                return m_oIfcTextStyle;
            if (m_oIfcSurfaceStyle != null)
                return m_oIfcSurfaceStyle;

            return null;
        }

        /// <summary>
        /// Constructors call this method so that a new select never carries a branch before
        /// SetValue or the generator fills one.
        /// </summary>
        protected void Reset()
        {
            m_oIfcNullStyle = null;
            m_oIfcCurveStyle = null;
            m_oIfcSymbolStyle = null;
            m_oIfcFillAreaStyle = null;
            m_oIfcTextStyle = null;
            m_oIfcSurfaceStyle = null;
        }
    }
}
