/*
 * Wraps a choice slot whose only possible content is a fill-area tile symbol with style, so that
 * it can be parsed from tokens and later tied to the parsed object table. The static generator
 * returns either a placeholder carrying a reference index or a wrapper whose member is filled by
 * the symbol's own generator. ResolveReferences then swaps placeholders for real objects, and
 * GetValue and SetValue read and write the one member. Every constructor calls Reset first, so the
 * member starts null.
 */
#region USING DIRECTIVES
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;
#endregion // USING DIRECTIVES

namespace Mirilix.IFC
{
    public class IfcFillAreaStyleTileShapeSelect : IFCSelectType
    {
        /// <summary>
        /// Holds the chosen value; it stays null until parsing, SetValue or reference resolution
        /// fills it.
        /// </summary>
        protected IfcFillAreaStyleTileSymbolWithStyle m_oIfcFillAreaStyleTileSymbolWithStyle;

        public IfcFillAreaStyleTileShapeSelect(int index = -1) : base(index) { Reset(); }
        public IfcFillAreaStyleTileShapeSelect(IFCObjectReference objectReference) : base(objectReference) { Reset(); }
        /// <summary>
        /// Reset runs before SetValue, so an object of any other type leaves the member null.
        /// </summary>
        public IfcFillAreaStyleTileShapeSelect(IFCBasicObject obj, int index = -1) : base(index) { Reset(); SetValue(obj); }

        public static IFCBasicObject GenerateIfcFillAreaStyleTileShapeSelectFromEntityTokenList(List<IFCEntityToken> entityTokens,
            ref int position,
            int index = -1)
        {
            // Returns null without moving position when the list is missing or already exhausted.
            if(entityTokens == null || position >= entityTokens.Count) { return null; }

            // An optional token is consumed and yields null, which keeps the caller's position
            // aligned with the next attribute.
            if(entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            IfcFillAreaStyleTileShapeSelect obj = new IfcFillAreaStyleTileShapeSelect(index);       
            // The buffer is uppercased here, so the name comparison below ignores case.
            string sEntityTokenBuffer = entityTokens[position].EntityTokenBuffer.ToUpper();
            var iReferenceIndex = IFCDataTransformation.GetReferenceIndex(sEntityTokenBuffer);
            // A reference token is consumed and answered with a placeholder that holds only the
            // index; the obj built above is dropped in that case.
            if (iReferenceIndex >= 0)
            {
                ++position;
                return new IfcFillAreaStyleTileShapeSelect(new IFCObjectReference(iReferenceIndex));
            }
            // The whole uppercased buffer must equal the entity name. Position is not advanced
            // here because the symbol generator consumes the name and its attribute list itself.
            if (sEntityTokenBuffer == "IFCFILLAREASTYLETILESYMBOLWITHSTYLE")
            {
                obj.m_oIfcFillAreaStyleTileSymbolWithStyle = (IfcFillAreaStyleTileSymbolWithStyle)IfcFillAreaStyleTileSymbolWithStyle.GenerateIfcFillAreaStyleTileSymbolWithStyleFromEntityTokenList(entityTokens, ref position, index);
                return obj;
            }
            // Any other token returns null with position unchanged.
            return null;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary) 
        {
            if (objectDictionary == null) { return; }

            base.ResolveReferences(objectDictionary);

            int iReferenceIndex = 0;

            iReferenceIndex = this.m_iIndex;
            // Nothing is resolved unless the select's own index is a key of the dictionary.
            if (!objectDictionary.ContainsKey(iReferenceIndex))
            {
                return;
            }
        
            // A placeholder member is swapped for the stored object, and the as cast turns an
            // object of another type into null.
            if (m_oIfcFillAreaStyleTileSymbolWithStyle != null && m_oIfcFillAreaStyleTileSymbolWithStyle.IsReference())
            {
                // A reference number missing from the dictionary leaves the member as it is.
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcFillAreaStyleTileSymbolWithStyle.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcFillAreaStyleTileSymbolWithStyle = resolved as IfcFillAreaStyleTileSymbolWithStyle;
                return;
            }

            // An empty member is filled from the entry at the select's own index when that entry
            // is a tile symbol with style. The key check above keeps this indexer from throwing.
            if (m_oIfcFillAreaStyleTileSymbolWithStyle == null)
            {
                m_oIfcFillAreaStyleTileSymbolWithStyle = objectDictionary[iReferenceIndex] as IfcFillAreaStyleTileSymbolWithStyle;
            }
        }
        /// <summary>
        /// Sets the contents of the current attribute from an object
        /// </summary>
        /// <param name="obj">Object whose contents will be contained by the attribute</param>
        public override void SetValue(IFCBasicObject obj)  
        {
            // Objects of any other type are ignored, and the current member is kept.
            if (obj is IfcFillAreaStyleTileSymbolWithStyle) { m_oIfcFillAreaStyleTileSymbolWithStyle = obj as IfcFillAreaStyleTileSymbolWithStyle; return; }
        }

        public override IFCBasicObject GetValue()
        {
            if (m_oIfcFillAreaStyleTileSymbolWithStyle != null) { return m_oIfcFillAreaStyleTileSymbolWithStyle; } 
            return null;
        }

        protected void Reset()
        {
            m_oIfcFillAreaStyleTileSymbolWithStyle = null;
        }
    }
}
