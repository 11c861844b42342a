/*
 * Parses an entity made of a calendar date followed by a local time from a token list, and later
 * swaps placeholder references for the objects they point to. The static generator either returns
 * a reference placeholder or builds a new object and fills its members from the children of a
 * nested token list. It calls the component generators one after another on a shared position
 * counter, so the date is read before the time. ResolveReferences is meant to run once the
 * dictionary holds the parsed objects keyed by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    //============================================================
    // Entity IfcDateAndTime
    //============================================================
    public class IfcDateAndTime : IFCBasicObject
    {
        #region Constructor/Destructor
        public IfcDateAndTime(int index = -1) : base(index)
        {
        }
        public IfcDateAndTime(IFCObjectReference objectReference) : base(objectReference)
        {
        }
        #endregion
        #region Properties
        public IfcCalendarDate DateComponent { get; set; }
        public IfcLocalTime TimeComponent { get; set; }
        #endregion
        #region Other methods
        /// <summary>
        /// Members are read in a fixed order from one shared position: base members, then the date,
        /// then the time; each generator moves position past what it consumed, so swapping these
        /// calls would shift every later field.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            DateComponent = (IfcCalendarDate)IfcCalendarDate.GenerateIfcCalendarDateFromEntityTokenList(entityTokens, ref position, -1);
            TimeComponent = (IfcLocalTime)IfcLocalTime.GenerateIfcLocalTimeFromEntityTokenList(entityTokens, ref position, -1);
        }

        /// <summary>
        /// A null list, a position past the end or an optional marker returns null, and the marker
        /// is also skipped. A reference token yields a placeholder carrying only the reference
        /// index. Otherwise the attribute list is read: with a type token first, as in
        /// IFCDATEANDTIME(...), position steps past the type and then past the list, ending two
        /// tokens on, while a bare list moves it one token on.
        /// </summary>
        public static IFCBasicObject GenerateIfcDateAndTimeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            // If it is a member of a select type, the type with be attached,
            // otherwise, it starts at the list, so we need to enter the list
            string entityToken = entityTokens[position].EntityTokenBuffer;
            string typeToken = IFCDataTransformation.GetType(entityToken);
            if (typeToken == "IFCDATEANDTIME")
                position++;
            else
            {
                // Check whether it is a reference.
                int iReferenceIndex = IFCDataTransformation.GetReferenceIndex(entityToken);
                if (iReferenceIndex >= 0)
                {
                    position++;
                    return new IfcDateAndTime(new IFCObjectReference(iReferenceIndex));
                }
            }
            IFCEntityTokenList listToken = entityTokens[position] as IFCEntityTokenList;
            // When the expected slot is not a list, null comes back with position already past any
            // type token that preceded it.
            if (listToken == null)
                return null;
            IfcDateAndTime obj = new IfcDateAndTime(index);
            position++;
            int iPos = 0;
            // Children are parsed with their own counter starting at zero, so the outer position
            // moves only by the one list token.
            obj.GenerateMembersFromEntityTokens(listToken.Children, ref iPos);
            return obj;
        }

        /// <summary>
        /// A component still holding a reference placeholder is replaced by the dictionary entry at
        /// its index; a missing entry, or an entry of another type rejected by the as cast, leaves
        /// that component null.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int ii = 0;
            if (DateComponent != null && DateComponent.IsReference())
            {
                ii = DateComponent.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(ii))
                {
                    // A placeholder that reports itself as a select type is rebuilt as a new
                    // object whose own index is the reference index, then resolved recursively
                    // instead of being taken straight from the dictionary.
                    if (DateComponent.IsSelectType())
                    {
                        DateComponent = new IfcCalendarDate(ii);
                        DateComponent.ResolveReferences(objectDictionary);
                    }
                    else
                        DateComponent = objectDictionary[ii] as IfcCalendarDate;
                }
                else
                    DateComponent = null;
            }

            if (TimeComponent != null && TimeComponent.IsReference())
            {
                ii = TimeComponent.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(ii))
                {
                    if (TimeComponent.IsSelectType())
                    {
                        TimeComponent = new IfcLocalTime(ii);
                        TimeComponent.ResolveReferences(objectDictionary);
                    }
                    else
                        TimeComponent = objectDictionary[ii] as IfcLocalTime;
                }
                else
                    TimeComponent = null;
            }
        }
        #endregion
    }
}
