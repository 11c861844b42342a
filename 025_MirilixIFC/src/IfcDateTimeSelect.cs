/*
 * Holds one of three alternatives, a calendar date, a local time or a combined date and time, each
 * in its own field. The generator picks the alternative by comparing the whole upper-cased token
 * text with each entity name and hands the token list to that alternative's generator, or returns
 * a reference placeholder. ResolveReferences later fills the fields from the dictionary, and
 * SetValue and GetValue store and read whichever alternative is present.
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
    // SELECT Type for IfcDateTimeSelect Defined Type
    //============================================================
    
    public class IfcDateTimeSelect : IFCSelectType
    {
        /// <summary>
        /// GetValue checks these fields in declaration order, so if more than one were set the
        /// calendar date would be returned.
        /// </summary>
        protected IfcCalendarDate m_oIfcCalendarDate;
        protected IfcLocalTime m_oIfcLocalTime;
        protected IfcDateAndTime m_oIfcDateAndTime;

        #region Constructor/Destructor
        /// <summary>
        /// Every constructor calls Reset, so each field starts null.
        /// </summary>
        public IfcDateTimeSelect(int index = -1) : base(index)
        {
            Reset();
        }

        public IfcDateTimeSelect(IFCObjectReference objectReference) : base(objectReference)
        {
            Reset();
        }

        /// <summary>
        /// Wraps an existing object: one of the three types fills its matching field, and any other
        /// type leaves all fields null.
        /// </summary>
        public IfcDateTimeSelect(IFCBasicObject obj, int index = -1) : base(index)
        {
            Reset();
            this.SetValue(obj);
        }
        #endregion

        public static IFCBasicObject GenerateIfcDateTimeSelectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // Built before the reference check; on the reference path it is dropped and a separate
            // placeholder is returned instead.
            IfcDateTimeSelect selectObject = new IfcDateTimeSelect(index);
            string entityToken = entityTokens[position].EntityTokenBuffer.ToUpper();
            int iReferenceIndex = IFCDataTransformation.GetReferenceIndex(entityToken);
            if (iReferenceIndex >= 0)
            {
                position++;
                return new IfcDateTimeSelect(new IFCObjectReference(iReferenceIndex));

            }
            // The match is on the whole token text, not on a type extracted from it; the chosen
            // generator gets the same position, reads the type token itself and advances position.
            if (entityToken == "IFCCALENDARDATE")
            {
                selectObject.m_oIfcCalendarDate = (IfcCalendarDate)IfcCalendarDate.GenerateIfcCalendarDateFromEntityTokenList(entityTokens, ref position, index);
                return selectObject;
            }
            else if (entityToken == "IFCLOCALTIME")
            {
                selectObject.m_oIfcLocalTime = (IfcLocalTime)IfcLocalTime.GenerateIfcLocalTimeFromEntityTokenList(entityTokens, ref position, index);
                return selectObject;
            }
            else if (entityToken == "IFCDATEANDTIME")
            {
                selectObject.m_oIfcDateAndTime = (IfcDateAndTime)IfcDateAndTime.GenerateIfcDateAndTimeFromEntityTokenList(entityTokens, ref position, index);
                return selectObject;
            }
            // An unrecognised token gives null and leaves position untouched, so the caller still
            // sees that token next.
            return null;
        }

        /// <summary>
        /// Does nothing unless the dictionary has an entry at this object's own index. A field
        /// holding a reference placeholder is replaced by the entry at that reference, cast to the
        /// field type, and kept as it is when the reference is absent. An empty field is filled
        /// from the own-index entry cast to its type, so only the field whose type matches becomes
        /// non-null; for example, an own-index entry that is an IfcLocalTime sets just
        /// m_oIfcLocalTime.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int ii = 0;
            ii = this.m_iIndex;
            if (!objectDictionary.ContainsKey(ii))
                return;

            if (m_oIfcCalendarDate != null && m_oIfcCalendarDate.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcCalendarDate.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcCalendarDate = resolved as IfcCalendarDate;
            }
            else if(m_oIfcCalendarDate == null)
                m_oIfcCalendarDate = objectDictionary[ii] as IfcCalendarDate;

            if (m_oIfcLocalTime != null && m_oIfcLocalTime.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcLocalTime.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcLocalTime = resolved as IfcLocalTime;
            }
            else if(m_oIfcLocalTime == null)
                m_oIfcLocalTime = objectDictionary[ii] as IfcLocalTime;

            if (m_oIfcDateAndTime != null && m_oIfcDateAndTime.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcDateAndTime.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcDateAndTime = resolved as IfcDateAndTime;
            }
            else if(m_oIfcDateAndTime == null)
                m_oIfcDateAndTime = objectDictionary[ii] as IfcDateAndTime;

        }

        /// <summary>
        /// The three tests are independent and none clears a field, so an object of none of these
        /// types leaves every earlier value in place.
        /// </summary>
        public override void SetValue(IFCBasicObject obj)
        {
            if (obj as IfcCalendarDate != null)
                m_oIfcCalendarDate = obj as IfcCalendarDate;
            if (obj as IfcLocalTime != null)
                m_oIfcLocalTime = obj as IfcLocalTime;
            if (obj as IfcDateAndTime != null)
                m_oIfcDateAndTime = obj as IfcDateAndTime;
        }
        public override IFCBasicObject GetValue()
        {
            if (m_oIfcCalendarDate != null)
                return m_oIfcCalendarDate;
            if (m_oIfcLocalTime != null)
                return m_oIfcLocalTime;
            if (m_oIfcDateAndTime != null)
                return m_oIfcDateAndTime;

            return null;
        }

        protected void Reset()
        {
            this.m_oIfcCalendarDate = null;
            this.m_oIfcLocalTime = null;
            this.m_oIfcDateAndTime = null;
        }

    }
    
}
