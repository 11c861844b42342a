/*
 * Builds an IfcClassificationReference from parsed entity tokens and later replaces its
 * classification placeholder with the real object. The static generator handles three cases. It
 * returns a reference-only instance when the token is an index. Otherwise it steps into the
 * bracketed child list and fills the members: the inherited members first, then ReferencedSource,
 * all from one shared position counter. After every entity has been parsed, ResolveReferences
 * looks up the placeholder's index in the dictionary of parsed objects and either swaps in the
 * stored object or clears the field.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;
using System;

namespace Mirilix.IFC
{
    public class IfcClassificationReference : IfcExternalReference
    {
        public IfcClassificationReference(int index = INVALID_INDEX) : base(index)
        {
        }
        
        public IfcClassificationReference(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        ///<summary>
        ///Member of IfcClassificationReference
        ///Reference to the classification within which the classification notation is defined.
        ///</summary>
        public IfcClassification ReferencedSource { get; set; }

        /// <summary>
        /// Base members must be read first because ReferencedSource is read from whatever position
        /// the base call leaves behind. Reordering these calls would shift every field onto the
        /// wrong token.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null list leaves every member unset instead of throwing.
            if (null == entityTokens)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            
            #region * ReferencedSource = 8

            // The classification generator moves position past whatever it consumes, so any later
            // member would start at the next token.
            ReferencedSource = (IfcClassification)IfcClassification.GenerateIfcClassificationFromEntityTokenList(entityTokens, ref position);

            #endregion * ReferencedSource        
        }

        /// <summary>
        /// Returns null for a null list, an out-of-range position, an optional token or a missing
        /// child list. Returns a reference-only object for an index token, and a populated instance
        /// otherwise.
        /// </summary>
        public static IFCBasicObject GenerateIfcClassificationReferenceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = INVALID_INDEX)
        {
            #region * sanify check

            if (null == entityTokens || position >= entityTokens.Count)
            {
                return null;
            }

            // An optional token stands for an omitted value. It is consumed so that the caller's
            // next field starts at the following token.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }           

            #region * check type and jump
           
            var reference = entityTokens[position].EntityTokenBuffer;            
            var type = IFCDataTransformation.GetType(reference);
            // When the token names this type, the next token is expected to be the bracketed
            // member list.
            if (type == "IFCCLASSIFICATIONREFERENCE")
            {
                position++;
            }
            else
            { 
                // A non-negative index means the token points at another entity. The returned
                // placeholder is swapped for the real object in ResolveReferences.
                int indexValue = IFCDataTransformation.GetReferenceIndex(reference);
                if (indexValue >= 0)
                {
                    position++;
                    return new IfcClassificationReference(new IFCObjectReference(indexValue));
                }
            }

            #endregion * check is reference

            // jump to s with content
            var tokenList = entityTokens[position] as IFCEntityTokenList;
            if (null == tokenList)
            {
                return null;
            }
            

            // do the generation
            var rst = new IfcClassificationReference(index);
            // The child list counts as one token in the outer list, so the caller continues after
            // this entity while the children get their own counter starting at zero.
            position++; // from x tp ((xxx,yyy))
            int tempPosition = 0;
            rst.GenerateMembersFromEntityTokens(tokenList.Children, ref tempPosition);

            #endregion * sanify check

            return rst;
        }

        /// <summary>
        /// Must run only after every entity is in the dictionary, because it resolves by index
        /// lookup.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            int type_index = 0;

            #region * Member of IfcClassificationReference

            #region * ReferencedSource = 8
            // Only placeholders are looked up; a value that was built inline is kept as it is.
            if (ReferencedSource != null && ReferencedSource.IsReference())
            {
                type_index = ReferencedSource.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(type_index))
                {
                    if (!ReferencedSource.IsSelectType())
                    {
                        // The `as` cast yields null when the stored object is not an
                        // IfcClassification.
                        ReferencedSource = objectDictionary[type_index] as IfcClassification;
                    }
                    else
                    {
                        ReferencedSource = new IfcClassification(type_index);
                        ReferencedSource.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An index with no dictionary entry drops the reference rather than keeping an
                    // unresolved placeholder.
                    ReferencedSource = null;
                }
            }
            #endregion * ReferencedSource

            #endregion * Member of IfcClassificationReference
        }  
    }
}
