/*
 * Parses IfcColourSpecification, the colour base entity that IfcColourRgb derives from, whose only
 * own member is a Name label. The static generator returns a placeholder for a reference token.
 * Otherwise it reads the bracketed child list with a fresh counter: inherited members first, then
 * Name. ResolveReferences replaces a Name placeholder with the dictionary entry at its index, or
 * clears Name when the index is unknown.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;
using System;

namespace Mirilix.IFC
{
    public class IfcColourSpecification : IFCBasicObject
    {
        public IfcColourSpecification(int index = INVALID_INDEX) : base(index)
        {
        }
        
        public IfcColourSpecification(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        ///<summary>
        ///Member of IfcColourSpecification
        ///SELF
        ///</summary>
        public IfcLabel Name { get; set; }

        /// <summary>
        /// Subclasses call this before reading their own members, so Name comes before their fields
        /// in the child list.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            
            #region * Name = 11

            // The label generator advances position past what it reads, which is where subclass
            // members begin.
            Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);

            #endregion * Name        
        }

        /// <summary>
        /// Returns null for a null list, an out-of-range position, an optional token or a missing
        /// child list; otherwise it returns a placeholder or a populated instance.
        /// </summary>
        public static IFCBasicObject GenerateIfcColourSpecificationFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = INVALID_INDEX)
        {
            #region * sanify check

            if (null == entityTokens || position >= entityTokens.Count)
            {
                return null;
            }

            // An omitted value is consumed and yields null.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }           

            #region * check type and jump
           
            var reference = entityTokens[position].EntityTokenBuffer;            
            var type = IFCDataTransformation.GetType(reference);
            if (type == "IFCCOLOURSPECIFICATION")
            {
                position++;
            }
            else
            { 
                // A non-negative index produces a placeholder that is resolved once all entities
                // are known.
                int indexValue = IFCDataTransformation.GetReferenceIndex(reference);
                if (indexValue >= 0)
                {
                    position++;
                    return new IfcColourSpecification(new IFCObjectReference(indexValue));
                }
            }

            #endregion * check is reference

            // jump to s with content
            var tokenList = entityTokens[position] as IFCEntityTokenList;
            // Without a following child list, no members can be read.
            if (null == tokenList)
            {
                return null;
            }
            

            // do the generation
            var rst = new IfcColourSpecification(index);
            // Only the child list is skipped in the outer list; the members are parsed from the
            // children starting at zero.
            position++; // from x tp ((xxx,yyy))
            int tempPosition = 0;
            rst.GenerateMembersFromEntityTokens(tokenList.Children, ref tempPosition);

            #endregion * sanify check

            return rst;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            int type_index = 0;

            #region * Member of IfcColourSpecification

            #region * Name = 11
            // Only a Name that is still a placeholder is looked up.
            if (Name != null && Name.IsReference())
            {
                type_index = Name.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(type_index))
                {
                    if (!Name.IsSelectType())
                    {
                        // The cast gives null when the stored object is not an IfcLabel.
                        Name = objectDictionary[type_index] as IfcLabel;
                    }
                    else
                    {
                        // For a select type, a new label carrying the index is created and
                        // resolves itself against the same dictionary.
                        Name = new IfcLabel(type_index);
                        Name.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An unknown index clears Name.
                    Name = null;
                }
            }
            #endregion * Name

            #endregion * Member of IfcColourSpecification
        }  
    }
}
