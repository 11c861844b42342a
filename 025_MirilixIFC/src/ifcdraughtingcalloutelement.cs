/*
 * Holds one of three annotation occurrence kinds (curve, text or symbol), each in its own field,
 * and exposes whichever is set through GetValue and SetValue. Every constructor clears the fields
 * with Reset before anything else runs. The static parser chooses a field from the current token's
 * text and hands the tokens to that type's own parser, or keeps only a reference index when the
 * token is a reference. ResolveReferences runs after parsing and replaces those references with
 * objects from the shared index-to-object dictionary.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcDraughtingCalloutElement : IFCSelectType
    {
        /// <summary>
        /// Each field holds one alternative. GetValue checks them in the order curve, text, symbol,
        /// so if more than one is set the earliest one wins.
        /// </summary>
        protected IfcAnnotationCurveOccurrence m_oIfcAnnotationCurveOccurrence;
        protected IfcAnnotationTextOccurrence m_oIfcAnnotationTextOccurrence;
        protected IfcAnnotationSymbolOccurrence m_oIfcAnnotationSymbolOccurrence;

        public IfcDraughtingCalloutElement(int index = -1) : base(index)
        {
            Reset();
        }

        public IfcDraughtingCalloutElement(IFCObjectReference objectReference) : base(objectReference)
        {
            Reset();
        }

        /// <summary>
        /// Reset runs first, so an object matching none of the three types leaves every field null
        /// and GetValue returns null.
        /// </summary>
        public IfcDraughtingCalloutElement(IFCBasicObject obj, int index = -1) : base(index)
        {
            Reset();
            SetValue(obj);
        }
        
        /// <summary>
        /// A null list, or a position at or past the end, returns null without moving position. An
        /// optional token is consumed and yields null.
        /// </summary>
        public static IFCBasicObject GenerateIfcDraughtingCalloutElementFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if ((null == entityTokens) || (position >= entityTokens.Count))
            {
                return null;
            }
            
            if (entityTokens[position].IsOptional())
            {
                position++;

                return null;
            }
            
            // This instance is returned only from the three type-name branches. The reference
            // branch builds a separate wrapper.
            var o = new IfcDraughtingCalloutElement(index);
            // The token is upper-cased so the type-name comparisons below match whatever letter
            // case the input uses.
            string sToken = entityTokens[position].EntityTokenBuffer.ToUpper();

            int iReferenceIndex = IFCDataTransformation.GetReferenceIndex(sToken);
            // A reference consumes exactly one token. The wrapper keeps only the index, and all
            // three fields stay null until ResolveReferences.
            if (iReferenceIndex >= 0)
            {
                position++;

                return new IfcDraughtingCalloutElement(new IFCObjectReference(iReferenceIndex));
            }
            
            else if ("IFCANNOTATIONCURVEOCCURRENCE" == sToken)
            {
                // The nested parser advances the shared position itself. The "as" cast gives a
                // null field if that parser returns null or another type, and the object is still
                // returned.
                o.m_oIfcAnnotationCurveOccurrence = IfcAnnotationCurveOccurrence.GenerateIfcAnnotationCurveOccurrenceFromEntityTokenList(entityTokens, ref position, index) as IfcAnnotationCurveOccurrence;

                return o;
            }
            
            else if ("IFCANNOTATIONTEXTOCCURRENCE" == sToken)
            {
                o.m_oIfcAnnotationTextOccurrence = IfcAnnotationTextOccurrence.GenerateIfcAnnotationTextOccurrenceFromEntityTokenList(entityTokens, ref position, index) as IfcAnnotationTextOccurrence;

                return o;
            }
            
            else if ("IFCANNOTATIONSYMBOLOCCURRENCE" == sToken)
            {
                o.m_oIfcAnnotationSymbolOccurrence = IfcAnnotationSymbolOccurrence.GenerateIfcAnnotationSymbolOccurrenceFromEntityTokenList(entityTokens, ref position, index) as IfcAnnotationSymbolOccurrence;

                return o;
            }

            // An unrecognised token returns null and leaves position unchanged, so the caller sees
            // that no token was consumed.
            return null;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            int iReferenceIndex = 0;
            iReferenceIndex = m_iIndex;
            // If this wrapper's own index is not a key, the method returns with every field
            // untouched, including fields that still hold unresolved references.
            if (!objectDictionary.ContainsKey(iReferenceIndex))
            {
                return;
            }
            
            if ((null != m_oIfcAnnotationCurveOccurrence) && m_oIfcAnnotationCurveOccurrence.IsReference())
            {
                IFCBasicObject resolved;
                // TryGetValue leaves the reference in place when the key is missing. An entry of
                // another type becomes null through the "as" cast.
                if (objectDictionary.TryGetValue(m_oIfcAnnotationCurveOccurrence.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcAnnotationCurveOccurrence = resolved as IfcAnnotationCurveOccurrence;
            }
            else if (null == m_oIfcAnnotationCurveOccurrence)
            {
                // An unset field is looked up under iReferenceIndex, which is this wrapper's own
                // index.
                m_oIfcAnnotationCurveOccurrence = objectDictionary[iReferenceIndex] as IfcAnnotationCurveOccurrence;
            }

            if ((null != m_oIfcAnnotationTextOccurrence) && m_oIfcAnnotationTextOccurrence.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcAnnotationTextOccurrence.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcAnnotationTextOccurrence = resolved as IfcAnnotationTextOccurrence;
            }
            else if (null == m_oIfcAnnotationTextOccurrence)
            {
                m_oIfcAnnotationTextOccurrence = objectDictionary[iReferenceIndex] as IfcAnnotationTextOccurrence;
            }

            if ((null != m_oIfcAnnotationSymbolOccurrence) && m_oIfcAnnotationSymbolOccurrence.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcAnnotationSymbolOccurrence.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcAnnotationSymbolOccurrence = resolved as IfcAnnotationSymbolOccurrence;
            }
            else if (null == m_oIfcAnnotationSymbolOccurrence)
            {
                // Because of the "as" casts, only the field whose type matches the stored object
                // is filled, and the other unset fields stay null.
                m_oIfcAnnotationSymbolOccurrence = objectDictionary[iReferenceIndex] as IfcAnnotationSymbolOccurrence;
            }
        }

        /// <summary>
        /// Each type is tested on its own and the other fields are never cleared. Calling this
        /// twice with a curve and then a text occurrence leaves both set, and GetValue still
        /// returns the curve.
        /// </summary>
        public override void SetValue(IFCBasicObject obj)
        {
            if (obj is IfcAnnotationCurveOccurrence)
            {
                m_oIfcAnnotationCurveOccurrence = obj as IfcAnnotationCurveOccurrence;
            }
            if (obj is IfcAnnotationTextOccurrence)
            {
                m_oIfcAnnotationTextOccurrence = obj as IfcAnnotationTextOccurrence;
            }
            if (obj is IfcAnnotationSymbolOccurrence)
            {
                m_oIfcAnnotationSymbolOccurrence = obj as IfcAnnotationSymbolOccurrence;
            }
        }

        public override IFCBasicObject GetValue()
        {
            if (null != m_oIfcAnnotationCurveOccurrence)
            {
                return m_oIfcAnnotationCurveOccurrence;
            }
            
            if (null != m_oIfcAnnotationTextOccurrence)
            {
                return m_oIfcAnnotationTextOccurrence;
            }

            if (null != m_oIfcAnnotationSymbolOccurrence)
            {
                return m_oIfcAnnotationSymbolOccurrence;
            }

            return null;
        }

        /// <summary>
        /// Called by every constructor before any field is assigned, so the fields start null.
        /// </summary>
        protected void Reset()
        {
            m_oIfcAnnotationCurveOccurrence = null;
            m_oIfcAnnotationTextOccurrence = null;
            m_oIfcAnnotationSymbolOccurrence = null;
        }
    }
}
