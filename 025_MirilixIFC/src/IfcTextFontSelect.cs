/*
 * Holds one of two text-font alternatives, a predefined font or an externally defined font, behind
 * the select-type interface. The generator either returns a reference placeholder or dispatches on
 * the uppercased token text to the matching entity generator and stores that generator's result.
 * SetValue, and the constructor that takes an object, fill a slot according to the runtime type,
 * and GetValue reads the slot back. ResolveReferences later swaps placeholder slots for dictionary
 * entries, so it needs the dictionary of parsed objects to be filled first.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcTextFontSelect : IFCSelectType
    {
        /// <summary>
        /// GetValue checks the predefined slot first, so if both slots are set, the externally
        /// defined font is not returned.
        /// </summary>
        protected IfcPreDefinedTextFont m_oIfcPreDefinedTextFont;
        protected IfcExternallyDefinedTextFont m_oIfcExternallyDefinedTextFont;

        /// <summary>
        /// Each constructor calls Reset so that both slots start null before any SetValue.
        /// </summary>
        public IfcTextFontSelect(int index = -1) : base(index) { Reset(); }

        public IfcTextFontSelect(IFCObjectReference objectReference) : base(objectReference) { Reset(); }

        public IfcTextFontSelect(IFCBasicObject obj, int index = -1) : base(index) { Reset(); SetValue(obj); }

        public static IFCBasicObject GenerateIfcTextFontSelectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (null == entityTokens || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcTextFontSelect embededObject = new IfcTextFontSelect(index);
            // Uppercasing lets the comparisons below match the whole token text regardless of
            // case. These comparisons use the token text, not GetType.
            string temp = entityTokens[position].EntityTokenBuffer.ToUpper();

            // References are checked before the type names, so a reference token never reaches the
            // dispatch.
            int reference = IFCDataTransformation.GetReferenceIndex(temp);
            if (reference >= 0)
            {
                position++;
                return new IfcTextFontSelect(new IFCObjectReference(reference));
            }

            // position is passed on unchanged, so the called generator starts at this same token.
            if (temp == "IFCPREDEFINEDTEXTFONT")
            {
                embededObject.m_oIfcPreDefinedTextFont = (IfcPreDefinedTextFont)IfcPreDefinedTextFont.GenerateIfcPreDefinedTextFontFromEntityTokenList(entityTokens, ref position, index);
                return embededObject;
            }
            else if (temp == "IFCEXTERNALLYDEFINEDTEXTFONT")
            {
                embededObject.m_oIfcExternallyDefinedTextFont = (IfcExternallyDefinedTextFont)IfcExternallyDefinedTextFont.GenerateIfcExternallyDefinedTextFontFromEntityTokenList(entityTokens, ref position, index);
                return embededObject;
            }

            // An unrecognized token returns null without moving the cursor.
            return null;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
                return;
            base.ResolveReferences(objectDictionary);
            int objectIndex = 0;
            objectIndex = this.m_iIndex;
            // Nothing changes unless this object's own index is a key in the dictionary.
            if (!objectDictionary.ContainsKey(objectIndex))
            {
                return;
            }
            // A placeholder slot is replaced by the entry at its reference index. If that entry is
            // another type, the 'as' cast gives null. A missing key leaves the placeholder in
            // place.
            if (null != m_oIfcPreDefinedTextFont && m_oIfcPreDefinedTextFont.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcPreDefinedTextFont.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcPreDefinedTextFont = resolved as IfcPreDefinedTextFont;
            }
            else if (null == m_oIfcPreDefinedTextFont)
            {
                // An empty slot is filled from this object's own entry. For example, if index 12
                // maps to an IfcPreDefinedTextFont, this slot receives it and the externally
                // defined slot's cast yields null.
                m_oIfcPreDefinedTextFont = objectDictionary[objectIndex] as IfcPreDefinedTextFont;
            }
            if (null != m_oIfcExternallyDefinedTextFont && m_oIfcExternallyDefinedTextFont.IsReference())
            {
                // This lookup uses this field's own reference index; objectIndex is left unchanged.
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcExternallyDefinedTextFont.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcExternallyDefinedTextFont = resolved as IfcExternallyDefinedTextFont;
            }
            else if (null == m_oIfcExternallyDefinedTextFont)
            {
                // This uses this object's own index, which the branches above leave unchanged.
                m_oIfcExternallyDefinedTextFont = objectDictionary[objectIndex] as IfcExternallyDefinedTextFont;
            }
        }

        public override void SetValue(IFCBasicObject obj)
        {
            // Both type checks run independently. An object of neither type leaves both slots as
            // they were.
            if (obj is IfcPreDefinedTextFont) m_oIfcPreDefinedTextFont = obj as IfcPreDefinedTextFont;
            if (obj is IfcExternallyDefinedTextFont) m_oIfcExternallyDefinedTextFont = obj as IfcExternallyDefinedTextFont;
        }

        public override IFCBasicObject GetValue()
        {
            if (null != m_oIfcPreDefinedTextFont) return m_oIfcPreDefinedTextFont;
            if (null != m_oIfcExternallyDefinedTextFont) return m_oIfcExternallyDefinedTextFont;
            return null;
        }

        protected void Reset()
        {
            m_oIfcPreDefinedTextFont = null;
            m_oIfcExternallyDefinedTextFont = null;
        }
    }
}
