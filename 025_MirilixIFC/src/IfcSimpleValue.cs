/*
 * Wraps one of seven simple value kinds as a select value: integer, real, boolean, identifier,
 * text, label or logical. The generator uppercases the current token and either returns a
 * reference placeholder, or hands the same position to the generator of the kind whose name equals
 * the whole token. GetValue returns the first non-null field in declaration order, and
 * GetValueString formats that value. ResolveReferences swaps reference fields for dictionary
 * entries and fills empty fields from the entry at this wrapper's own index, so a wrapper built
 * from an index alone picks up the matching kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSimpleValue : IFCSelectType
    {
        /// <summary>
        /// One field per kind. Reset clears all of them in every constructor.
        /// </summary>
        protected IfcInteger m_oIfcInteger = null;
        protected IfcReal m_oIfcReal = null;
        protected IfcBoolean m_oIfcBoolean = null;
        protected IfcIdentifier m_oIfcIdentifier = null;
        protected IfcText m_oIfcText = null;
        protected IfcLabel m_oIfcLabel = null;
        protected IfcLogical m_oIfcLogical = null;

        public IfcSimpleValue(int index = -1) : base(index) { Reset(); }
        public IfcSimpleValue(IFCObjectReference objectReference) : base(objectReference) { Reset(); }
        public IfcSimpleValue(IFCBasicObject obj, int index = -1) : base(index) { Reset(); SetValue(obj); }

        #region Generators

        public static IFCBasicObject GenerateIfcSimpleValueFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            IfcSimpleValue obj = new IfcSimpleValue(index);

            // The whole buffer is uppercased, so IfcReal and IFCREAL select the same branch below;
            // the reference test also sees the uppercased text.
            string tokenUpperCase = entityTokens[position].EntityTokenBuffer.ToUpper();
            int refernceIndex = IFCDataTransformation.GetReferenceIndex(tokenUpperCase);
            if (refernceIndex >= 0)
            {
                ++position;
                return new IfcSimpleValue(new IFCObjectReference(refernceIndex));
            }
            if (tokenUpperCase == "IFCINTEGER")
            {
                // Position is left to the inner generator, which consumes the type token and its
                // value. index is passed on to it. If the inner generator returns null, the
                // wrapper is still returned with that field empty, so GetValue gives null.
                obj.m_oIfcInteger = (IfcInteger)IfcInteger.GenerateIfcIntegerFromEntityTokenList(entityTokens, ref position, index);
                return obj;
            }
            if (tokenUpperCase == "IFCREAL")
            {
                obj.m_oIfcReal = (IfcReal)IfcReal.GenerateIfcRealFromEntityTokenList(entityTokens, ref position, index);
                return obj;
            }
            if (tokenUpperCase == "IFCBOOLEAN")
            {
                obj.m_oIfcBoolean = (IfcBoolean)IfcBoolean.GenerateIfcBooleanFromEntityTokenList(entityTokens, ref position, index);
                return obj;
            }
            if (tokenUpperCase == "IFCIDENTIFIER")
            {
                obj.m_oIfcIdentifier = (IfcIdentifier)IfcIdentifier.GenerateIfcIdentifierFromEntityTokenList(entityTokens, ref position, index);
                return obj;
            }
            if (tokenUpperCase == "IFCTEXT")
            {
                obj.m_oIfcText = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position, index);
                return obj;
            }
            if (tokenUpperCase == "IFCLABEL")
            {
                obj.m_oIfcLabel = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position, index);
                return obj;
            }
            if (tokenUpperCase == "IFCLOGICAL")
            {
                obj.m_oIfcLogical = (IfcLogical)IfcLogical.GenerateIfcLogicalFromEntityTokenList(entityTokens, ref position, index);
                return obj;
            }
            // An unknown token returns null without advancing position.
            return null;
        }

        #endregion

        #region Resolve References

        /// <summary>
        /// Nothing changes unless m_iIndex is a key. If it is, each reference field is replaced by
        /// its entry, or kept when its index is missing. Each empty field takes the entry at
        /// m_iIndex when the entry has that field's type, and inline values are kept. Example: for
        /// a wrapper with index 12 whose entry is an IfcReal, only the real field is filled, and
        /// GetValue then returns it.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;
            referenceIndex = m_iIndex;
            if (!objectDictionary.ContainsKey(referenceIndex))
            {
                return;
            }

            // The same step repeats for each kind: TryGetValue keeps an unresolved reference
            // unchanged, and a found entry of another type turns the field into null through the
            // as cast.
            if (m_oIfcInteger != null && m_oIfcInteger.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcInteger.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcInteger = resolved as IfcInteger;
            }
            else if (m_oIfcInteger == null)
            {
                // The as cast makes this a no-op for kinds other than the entry's, since a
                // mismatched cast stores null into a field that was already null.
                m_oIfcInteger = objectDictionary[referenceIndex] as IfcInteger;
            }
            if (m_oIfcReal != null && m_oIfcReal.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcReal.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcReal = resolved as IfcReal;
            }
            else if (m_oIfcReal == null)
            {
                m_oIfcReal = objectDictionary[referenceIndex] as IfcReal;
            }
            if (m_oIfcBoolean != null && m_oIfcBoolean.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcBoolean.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcBoolean = resolved as IfcBoolean;
            }
            else if (m_oIfcBoolean == null)
            {
                m_oIfcBoolean = objectDictionary[referenceIndex] as IfcBoolean;
            }
            if (m_oIfcIdentifier != null && m_oIfcIdentifier.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcIdentifier.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcIdentifier = resolved as IfcIdentifier;
            }
            else if (m_oIfcIdentifier == null)
            {
                m_oIfcIdentifier = objectDictionary[referenceIndex] as IfcIdentifier;
            }
            if (m_oIfcText != null && m_oIfcText.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcText.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcText = resolved as IfcText;
            }
            else if (m_oIfcText == null)
            {
                m_oIfcText = objectDictionary[referenceIndex] as IfcText;
            }
            if (m_oIfcLabel != null && m_oIfcLabel.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcLabel.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcLabel = resolved as IfcLabel;
            }
            else if (m_oIfcLabel == null)
            {
                m_oIfcLabel = objectDictionary[referenceIndex] as IfcLabel;
            }
            if (m_oIfcLogical != null && m_oIfcLogical.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcLogical.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcLogical = resolved as IfcLogical;
            }
            else if (m_oIfcLogical == null)
            {
                m_oIfcLogical = objectDictionary[referenceIndex] as IfcLogical;
            }
        }

        #endregion

        /// <summary>
        /// Every type test runs, so an object matching several tests fills each of those fields,
        /// and an object matching none leaves all fields as they were.
        /// </summary>
        public override void SetValue(IFCBasicObject obj)
        {
            if (obj is IfcInteger) { m_oIfcInteger = obj as IfcInteger; }
            if (obj is IfcReal) { m_oIfcReal = obj as IfcReal; }
            if (obj is IfcBoolean) { m_oIfcBoolean = obj as IfcBoolean; }
            if (obj is IfcIdentifier) { m_oIfcIdentifier = obj as IfcIdentifier; }
            if (obj is IfcText) { m_oIfcText = obj as IfcText; }
            if (obj is IfcLabel) { m_oIfcLabel = obj as IfcLabel; }
            if (obj is IfcLogical) { m_oIfcLogical = obj as IfcLogical; }
        }
        /// <summary>
        /// The order sets the priority: when several fields are set, the one tested first is
        /// returned.
        /// </summary>
        public override IFCBasicObject GetValue()
        {
            if (m_oIfcInteger != null) { return m_oIfcInteger; }
            if (m_oIfcReal != null) { return m_oIfcReal; }
            if (m_oIfcBoolean != null) { return m_oIfcBoolean; }
            if (m_oIfcIdentifier != null) { return m_oIfcIdentifier; }
            if (m_oIfcText != null) { return m_oIfcText; }
            if (m_oIfcLabel != null) { return m_oIfcLabel; }
            if (m_oIfcLogical != null) { return m_oIfcLogical; }

            return null;
        }

        /// <summary>
        /// Formats whichever value GetValue picks; the null-conditional call gives null when no
        /// field is set.
        /// </summary>
        public override string GetValueString()
        {
            return GetValue()?.GetValueString();
        }

        protected void Reset()
        {
            m_oIfcInteger = null;
            m_oIfcReal = null;
            m_oIfcBoolean = null;
            m_oIfcIdentifier = null;
            m_oIfcText = null;
            m_oIfcLabel = null;
            m_oIfcLogical = null;
        }
    }
}
