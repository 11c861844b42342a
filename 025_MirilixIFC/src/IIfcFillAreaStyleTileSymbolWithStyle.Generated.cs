/*
 * Models a tile symbol with style entity that adds one Symbol attribute to a geometric
 * representation item. The static generator recognises either the entity name or a reference
 * token. It then hands the nested attribute list to GenerateMembersFromEntityTokens, which lets
 * the base class consume the inherited attributes before Symbol is read. After all objects have
 * been parsed, ResolveReferences replaces a Symbol placeholder with the matching object from the
 * dictionary.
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
    public class IfcFillAreaStyleTileSymbolWithStyle : IfcGeometricRepresentationItem
    {
        public IfcFillAreaStyleTileSymbolWithStyle(int index = -1) : base(index) {}
        /// <summary>
        /// Builds a placeholder that carries only a reference until ResolveReferences swaps it out.
        /// </summary>
        public IfcFillAreaStyleTileSymbolWithStyle(IFCObjectReference objectReference) : base(objectReference) { }


        #region Property: Symbol
        /// <summary>
        /// 
        /// <para>IfcFillAreaStyleTileSymbolWithStyle#Symbol</para>
        /// </summary>
        private IfcAnnotationSymbolOccurrence m_oSymbol = null;

        /// <summary>
        /// 
        /// <para>IfcFillAreaStyleTileSymbolWithStyle#Symbol</para>
        /// </summary>
        public IfcAnnotationSymbolOccurrence Symbol
        {
            get { return m_oSymbol; }
            set { m_oSymbol = value;}
        }
        #endregion // Property: Symbol


        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, 
            ref int position)
        {
            if(entityTokens == null) { return; }
            // Base attributes are read first, so position reaches Symbol only after every
            // inherited attribute has been consumed; reversing this order would misalign every
            // field.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // An optional token makes the generator return null, which passes the cast and leaves
            // Symbol null.
            Symbol = (IfcAnnotationSymbolOccurrence)IfcAnnotationSymbolOccurrence.GenerateIfcAnnotationSymbolOccurrenceFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcFillAreaStyleTileSymbolWithStyleFromEntityTokenList(List<IFCEntityToken> entityTokens,
            ref int position,
            int index = -1)
        {
            // Returns null without moving position when the list is missing or exhausted.
            if(entityTokens == null || position >= entityTokens.Count) { return null; }

            // An optional token is consumed so that the caller stays aligned with the next
            // attribute.
            if(entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string sEntityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string sObjectType = IFCDataTransformation.GetType(sEntityTokenBuffer);

            // A name match advances past the name, so position now points at the attribute list
            // that follows it.
            if (sObjectType == "IFCFILLAREASTYLETILESYMBOLWITHSTYLE")
            {
                ++position;
            }
            else
            {
                // Otherwise a reference token becomes a placeholder holding only its index; for
                // example, index 12 gives ReferenceIndex 12, which is resolved later.
                int iObjectReferenceIndex = IFCDataTransformation.GetReferenceIndex(sEntityTokenBuffer);
                if (iObjectReferenceIndex >= 0)
                {
                    ++position;
                    return new IfcFillAreaStyleTileSymbolWithStyle(new IFCObjectReference(iObjectReferenceIndex));
                }
            }

            // Both a named entity and a bare list reach this point. Anything that is not a token
            // list returns null, even when a matched name has already advanced position.
            IFCEntityTokenList entityTokensList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokensList == null)
            {
                return null;
            }

            IfcFillAreaStyleTileSymbolWithStyle obj = new IfcFillAreaStyleTileSymbolWithStyle(index);
            // Position moves past the list exactly once, and the children are read with their own
            // counter starting at 0. For example, tokens [name, list] at position 0 leave position
            // at 2, however many attributes the list holds.
            ++position;

            int iNewPosition = 0;
            obj.GenerateMembersFromEntityTokens(entityTokensList.Children, ref iNewPosition);
            return obj;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }

            base.ResolveReferences(objectDictionary);

            int iReferenceIndex = 0;

            // Symbol
            if (Symbol != null && Symbol.IsReference())
            {
                iReferenceIndex = Symbol.ObjectReference.ReferenceIndex;
                // If the index is absent from the dictionary, Symbol becomes null instead of
                // keeping the placeholder.
                if(objectDictionary.ContainsKey(iReferenceIndex))
                {
                    // A non-select member is replaced by the dictionary object, or by null if that
                    // object has another type. A select member is rebuilt from the index and
                    // resolves its own contents.
                    if(!Symbol.IsSelectType())
                    {
                        Symbol = objectDictionary[iReferenceIndex] as IfcAnnotationSymbolOccurrence; ;
                    }
                    else
                    {
                        Symbol = new IfcAnnotationSymbolOccurrence(iReferenceIndex);
                        Symbol.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Symbol = null;
                }
            }
        }
    }
}
