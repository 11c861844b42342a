/*
 * Holds one choice of a select whose only handled option is a text style for a defined font, kept
 * in a protected field. The generator returns either an instance carrying only a reference or,
 * when the token names that style type, an instance holding what the style's own generator parsed.
 * ResolveReferences later replaces a held reference or, when the field is empty, fills it from the
 * dictionary entry at the instance's own index. SetValue and GetValue set and read that field.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcCharacterStyleSelect : IFCSelectType
    {
        protected IfcTextStyleForDefinedFont m_oIfcTextStyleForDefinedFont;

        public IfcCharacterStyleSelect(int index = -1) : base(index) { Reset(); }
        public IfcCharacterStyleSelect(IFCObjectReference objectReference) : base(objectReference) { Reset(); }
        public IfcCharacterStyleSelect(IFCBasicObject obj, int index = -1) : base(index) { Reset(); SetValue(obj); }

        /// <summary>
        /// The token is uppercased before both tests, so the type name matches in any letter case.
        /// Any other token gives null without moving the cursor.
        /// </summary>
        public static IFCBasicObject GenerateIfcCharacterStyleSelectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens is null || (position >= entityTokens.Count)) return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcCharacterStyleSelect objInstance = new IfcCharacterStyleSelect(index);
            string val = entityTokens[position].EntityTokenBuffer.ToUpper();
            int referenceIndex = IFCDataTransformation.GetReferenceIndex(val);
            if (referenceIndex >= 0)
            {
                position++;
                return new IfcCharacterStyleSelect(new IFCObjectReference(referenceIndex));
            }
            else if (val == "IFCTEXTSTYLEFORDEFINEDFONT")
            {
                // The cursor is passed on unchanged, so the style's own generator sees the type
                // name and consumes it itself.
                objInstance.m_oIfcTextStyleForDefinedFont = (IfcTextStyleForDefinedFont)IfcTextStyleForDefinedFont.GenerateIfcTextStyleForDefinedFontFromEntityTokenList(entityTokens, ref position, index);
                return objInstance;
            }

            return null;
        }

        /// <summary>
        /// Does nothing unless the dictionary holds an entry at this instance's own index. A held
        /// reference is replaced by the entry it points to, or by null when that entry is missing
        /// or of another type; an empty field is filled from the entry at the own index, as for an
        /// instance built with an index while another entity resolves.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary is null) return;

            base.ResolveReferences(objectDictionary);
            int index = 0;
            index = m_iIndex;
            if (objectDictionary.ContainsKey(index) == false) return;

            if ((m_oIfcTextStyleForDefinedFont != null) && m_oIfcTextStyleForDefinedFont.IsReference())
            {
                index = m_oIfcTextStyleForDefinedFont.ObjectReference.ReferenceIndex;
                objectDictionary.TryGetValue(index, out IFCBasicObject referenced);
                m_oIfcTextStyleForDefinedFont = referenced as IfcTextStyleForDefinedFont;
            }
            else if (m_oIfcTextStyleForDefinedFont == null) m_oIfcTextStyleForDefinedFont = objectDictionary[index] as IfcTextStyleForDefinedFont;
        }

        /// <summary>
        /// Objects of any other type are ignored and leave the current value in place.
        /// </summary>
        public override void SetValue(IFCBasicObject obj)
        {
            if (obj is IfcTextStyleForDefinedFont) m_oIfcTextStyleForDefinedFont = obj as IfcTextStyleForDefinedFont;
        }

        public override IFCBasicObject GetValue()
        {
            if (m_oIfcTextStyleForDefinedFont != null) return m_oIfcTextStyleForDefinedFont;
            return null;
        }

        /// <summary>
        /// Every constructor calls this before any value is set, so a new select starts empty.
        /// </summary>
        protected void Reset()
        {
            m_oIfcTextStyleForDefinedFont = null;
        }
    }
}
