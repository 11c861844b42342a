/*
 * Wraps a fill-style choice that can hold a hatching, tiles, a colour or an externally defined
 * hatch style. The static generator tests the token in a fixed order and stores the result in the
 * matching member, or it returns a placeholder for a reference token. ResolveReferences later
 * replaces placeholder members and fills empty members from the object stored under the select's
 * own index. GetValue returns the first non-null member in declaration order.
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
    public class IfcFillStyleSelect : IFCSelectType
    {
        /// <summary>
        /// Parsing sets at most one of these four members, but SetValue and ResolveReferences can
        /// leave more than one of them non-null.
        /// </summary>
        protected IfcFillAreaStyleHatching m_oIfcFillAreaStyleHatching;
        protected IfcFillAreaStyleTiles m_oIfcFillAreaStyleTiles;
        protected IfcColour m_oIfcColour;
        protected IfcExternallyDefinedHatchStyle m_oIfcExternallyDefinedHatchStyle;

        public IfcFillStyleSelect(int index = -1) : base(index) { Reset(); }
        public IfcFillStyleSelect(IFCObjectReference objectReference) : base(objectReference) { Reset(); }
        /// <summary>
        /// Reset runs before SetValue, so only the members that match obj's type end up set.
        /// </summary>
        public IfcFillStyleSelect(IFCBasicObject obj, int index = -1) : base(index) { Reset(); SetValue(obj); }

        public static IFCBasicObject GenerateIfcFillStyleSelectFromEntityTokenList(List<IFCEntityToken> entityTokens,
            ref int position,
            int index = -1)
        {
            // Returns null without moving position when the list is missing or exhausted.
            if(entityTokens == null || position >= entityTokens.Count) { return null; }

            // An optional token is consumed and yields null, which keeps the caller aligned with
            // the next attribute.
            if(entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            IfcFillStyleSelect obj = new IfcFillStyleSelect(index);       
            // Uppercasing makes the name comparisons below ignore case.
            string sEntityTokenBuffer = entityTokens[position].EntityTokenBuffer.ToUpper();
            var iReferenceIndex = IFCDataTransformation.GetReferenceIndex(sEntityTokenBuffer);
            // A reference token is consumed and becomes a placeholder holding only the index; the
            // obj built above is discarded.
            if (iReferenceIndex >= 0)
            {
                ++position;
                return new IfcFillStyleSelect(new IFCObjectReference(iReferenceIndex));
            }
            // The whole buffer is compared with each entity name. The matching generator then
            // consumes the name and its attribute list, starting from the current position.
            if (sEntityTokenBuffer == "IFCFILLAREASTYLEHATCHING")
            {
                obj.m_oIfcFillAreaStyleHatching = (IfcFillAreaStyleHatching)IfcFillAreaStyleHatching.GenerateIfcFillAreaStyleHatchingFromEntityTokenList(entityTokens, ref position, index);
                return obj;
            }
            if (sEntityTokenBuffer == "IFCFILLAREASTYLETILES")
            {
                obj.m_oIfcFillAreaStyleTiles = (IfcFillAreaStyleTiles)IfcFillAreaStyleTiles.GenerateIfcFillAreaStyleTilesFromEntityTokenList(entityTokens, ref position, index);
                return obj;
            }
            // Colour has no name test. Its generator is tried directly on the token, and the
            // externally defined hatch style is tried only when that call returns null.
            obj.m_oIfcColour = (IfcColour)IfcColour.GenerateIfcColourFromEntityTokenList(entityTokens, ref position, index); ;
            if (obj.m_oIfcColour != null) { return obj; } 
            if (sEntityTokenBuffer == "IFCEXTERNALLYDEFINEDHATCHSTYLE")
            {
                obj.m_oIfcExternallyDefinedHatchStyle = (IfcExternallyDefinedHatchStyle)IfcExternallyDefinedHatchStyle.GenerateIfcExternallyDefinedHatchStyleFromEntityTokenList(entityTokens, ref position, index);
                return obj;
            }
            // None of the four branches matched, so null is returned.
            return null;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary) 
        {
            if (objectDictionary == null) { return; }

            base.ResolveReferences(objectDictionary);

            int iReferenceIndex = 0;
            IFCBasicObject oReferenced = null;

            iReferenceIndex = this.m_iIndex;
            // Nothing is resolved unless the select's own index is present in the dictionary.
            if (!objectDictionary.ContainsKey(iReferenceIndex))
            {
                return;
            }
        
            // Each member is resolved independently and cleared when its number is absent. Every empty
            // member is also filled from this select's own index whenever the stored object
            // matches that member's type.
            if (m_oIfcFillAreaStyleHatching != null && m_oIfcFillAreaStyleHatching.IsReference())
            {
                // The member's number is looked up directly, so iReferenceIndex keeps the
                // select's own index for every later "fill empty member" branch.
                objectDictionary.TryGetValue(m_oIfcFillAreaStyleHatching.ObjectReference.ReferenceIndex, out oReferenced);
                // oReferenced is reused for every member. TryGetValue resets it to null on a miss,
                // so an object found for an earlier member is never carried over.
                m_oIfcFillAreaStyleHatching = oReferenced as IfcFillAreaStyleHatching;
            }
            else if (m_oIfcFillAreaStyleHatching == null)
            {
                // The key check above keeps this indexer from throwing. A stored object of another
                // type leaves the member null.
                m_oIfcFillAreaStyleHatching = objectDictionary[iReferenceIndex] as IfcFillAreaStyleHatching;
            }

            if (m_oIfcFillAreaStyleTiles != null && m_oIfcFillAreaStyleTiles.IsReference())
            {
                objectDictionary.TryGetValue(m_oIfcFillAreaStyleTiles.ObjectReference.ReferenceIndex, out oReferenced);
                m_oIfcFillAreaStyleTiles = oReferenced as IfcFillAreaStyleTiles;
            }
            else if (m_oIfcFillAreaStyleTiles == null)
            {
                m_oIfcFillAreaStyleTiles = objectDictionary[iReferenceIndex] as IfcFillAreaStyleTiles;
            }

            if (m_oIfcColour != null && m_oIfcColour.IsReference())
            {
                objectDictionary.TryGetValue(m_oIfcColour.ObjectReference.ReferenceIndex, out oReferenced);
                m_oIfcColour = oReferenced as IfcColour;
            }
            else if (m_oIfcColour == null)
            {
                m_oIfcColour = objectDictionary[iReferenceIndex] as IfcColour;
            }

            if (m_oIfcExternallyDefinedHatchStyle != null && m_oIfcExternallyDefinedHatchStyle.IsReference())
            {
                objectDictionary.TryGetValue(m_oIfcExternallyDefinedHatchStyle.ObjectReference.ReferenceIndex, out oReferenced);
                m_oIfcExternallyDefinedHatchStyle = oReferenced as IfcExternallyDefinedHatchStyle;
                // This is the last member, so the early return only skips the empty-member fill
                // below, which a member that was already set does not need.
                return;
            }

            if (m_oIfcExternallyDefinedHatchStyle == null)
            {
                m_oIfcExternallyDefinedHatchStyle = objectDictionary[iReferenceIndex] as IfcExternallyDefinedHatchStyle;
            }
        }
        /// <summary>
        /// Sets the contents of the current attribute from an object
        /// </summary>
        /// <param name="obj">Object whose contents will be contained by the attribute</param>
        public override void SetValue(IFCBasicObject obj)  
        {
            // Each test runs independently, so an object that matches several member types is
            // stored in all of them. Members that do not match are not cleared.
            if (obj is IfcFillAreaStyleHatching) { m_oIfcFillAreaStyleHatching = obj as IfcFillAreaStyleHatching; }
            if (obj is IfcFillAreaStyleTiles) { m_oIfcFillAreaStyleTiles = obj as IfcFillAreaStyleTiles; }
            if (obj is IfcColour) { m_oIfcColour = obj as IfcColour; }
            if (obj is IfcExternallyDefinedHatchStyle) { m_oIfcExternallyDefinedHatchStyle = obj as IfcExternallyDefinedHatchStyle; }
        }

        public override IFCBasicObject GetValue()
        {
            // The priority order is hatching, tiles, colour, then the external hatch style; for
            // example, if tiles and colour are both set, tiles is returned.
            if (m_oIfcFillAreaStyleHatching != null) { return m_oIfcFillAreaStyleHatching; } 
            if (m_oIfcFillAreaStyleTiles != null) { return m_oIfcFillAreaStyleTiles; } 
            if (m_oIfcColour != null) { return m_oIfcColour; } 
            if (m_oIfcExternallyDefinedHatchStyle != null) { return m_oIfcExternallyDefinedHatchStyle; } 
            return null;
        }

        protected void Reset()
        {
            // Clears all four members so that a new instance holds no choice.
            m_oIfcFillAreaStyleHatching = null;
            m_oIfcFillAreaStyleTiles = null;
            m_oIfcColour = null;
            m_oIfcExternallyDefinedHatchStyle = null;
        }
    }
}
