/*
 * Holds one value chosen from thirteen entity types, with one field per type, and reads, resolves,
 * stores and returns that value. Parsing enters through the static generator. It either returns a
 * placeholder that carries a reference index, or it matches the upper-cased type-name token and
 * passes the token list to that type's own generator, storing the result in the matching field.
 * After every object has been read, ResolveReferences swaps placeholder fields for the objects in
 * the index dictionary and fills null fields from the entry at the select's own index. The
 * constructors and SetValue write fields, Reset clears them, and GetValue returns the first
 * non-null field.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    /// <summary>
    /// Its whole state is the typed fields below. Nothing else records which choice is active, so
    /// the active choice is whichever field GetValue reaches first.
    /// </summary>
    public class IfcObjectReferenceSelect : IFCSelectType
    {
        /// <summary>
        /// GetValue checks these fields in this same order and returns the first non-null one. If
        /// more than one is set, the earlier field wins.
        /// </summary>
        protected IfcMaterial m_oIfcMaterial;
        protected IfcPerson m_oIfcPerson;
        protected IfcDateAndTime m_oIfcDateAndTime;
        protected IfcMaterialList m_oIfcMaterialList;
        protected IfcOrganization m_oIfcOrganization;
        protected IfcCalendarDate m_oIfcCalendarDate;
        protected IfcLocalTime m_oIfcLocalTime;
        protected IfcPersonAndOrganization m_oIfcPersonAndOrganization;
        protected IfcMaterialLayer m_oIfcMaterialLayer;
        protected IfcExternalReference m_oIfcExternalReference;
        protected IfcTimeSeries m_oIfcTimeSeries;
        protected IfcAddress m_oIfcAddress;
        protected IfcAppliedValue m_oIfcAppliedValue;

        public IfcObjectReferenceSelect(int index = -1)
            : base(index)
        {
            Reset();
        }

        /// <summary>
        /// Builds a select that carries only an object reference; every field stays null until
        /// ResolveReferences fills one.
        /// </summary>
        public IfcObjectReferenceSelect(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Reset();
        }

        /// <summary>
        /// Reset runs before SetValue, so only the fields whose type obj matches end up set. A null
        /// obj, or one of no listed type, leaves all fields null.
        /// </summary>
        public IfcObjectReferenceSelect(IFCBasicObject obj,
                                        int index = -1)
            : base(index)
        {
            Reset();
            SetValue(obj);
        }

        /// <summary>
        /// Reads one select value starting at position and moves position past whatever it
        /// consumed. It returns a reference placeholder, or a select with one field filled by that
        /// element's generator, or null for a missing or exhausted list, an optional token or an
        /// unrecognised type name.
        /// </summary>
        public static IFCBasicObject GenerateIfcObjectReferenceSelectFromEntityTokenList(List<IFCEntityToken> entityTokens,
                                                                                         ref int position,
                                                                                         int index = -1)
        {
            // No list, or nothing left to read: null is returned and position does not move.
            if ((null == entityTokens) || (position >= entityTokens.Count))
            {
                return null;
            }

            //resolve optional entity token
            if (entityTokens[position].IsOptional() == true)
            {
                // The optional token is consumed so the caller's next read starts on the following
                // token, but no value is produced.
                ++position;
                return null;
            }

            // Created before the type tests so that each type branch below fills the same
            // instance; the reference branch builds its own select instead.
            var theIfcObjectReferenceSelect = new IfcObjectReferenceSelect(index);


            // Upper-casing the token text makes the type-name comparisons below case-insensitive.
            // Only the local copy changes; the token list passed on is untouched.
            var valString = entityTokens[position].EntityTokenBuffer.ToUpper();
            //try to pass reference first
            var referenceIndex = IFCDataTransformation.GetReferenceIndex(valString);
            // References are tried before type names. Any non-negative index yields a placeholder
            // select and consumes exactly one token.
            if (referenceIndex >= 0)
            {
                ++position;
                return new IfcObjectReferenceSelect(new IFCObjectReference(referenceIndex));
            }


            //try to pass entity tokens
            if (valString == "IFCMATERIAL")
            {
                // Position is not advanced here. The element generator receives the list still
                // pointing at the type-name token and consumes that token and the following
                // attribute list itself. If it returns null or another type, the as cast leaves
                // the field null, and GetValue on the returned select gives null.
                theIfcObjectReferenceSelect.m_oIfcMaterial = IfcMaterial.GenerateIfcMaterialFromEntityTokenList(entityTokens,
                                                                                                                  ref position,
                                                                                                                  index) as IfcMaterial;
                return theIfcObjectReferenceSelect;
            }

            if (valString == "IFCPERSON")
            {
                theIfcObjectReferenceSelect.m_oIfcPerson = IfcPerson.GenerateIfcPersonFromEntityTokenList(entityTokens,
                                                                                                          ref position,
                                                                                                          index) as IfcPerson;
                return theIfcObjectReferenceSelect;
            }

            if (valString == "IFCDATEANDTIME")
            {
                theIfcObjectReferenceSelect.m_oIfcDateAndTime = IfcDateAndTime.GenerateIfcDateAndTimeFromEntityTokenList(entityTokens,
                                                                                                                          ref position,
                                                                                                                          index) as IfcDateAndTime;
                return theIfcObjectReferenceSelect;
            }

            // Each test is a whole-string equality, so IFCMATERIALLIST and IFCMATERIALLAYER never
            // fall into the IFCMATERIAL branch above. The order of these branches therefore does
            // not change which one runs.
            if (valString == "IFCMATERIALLIST")
            {
                theIfcObjectReferenceSelect.m_oIfcMaterialList = IfcMaterialList.GenerateIfcMaterialListFromEntityTokenList(entityTokens,
                                                                                                                            ref position,
                                                                                                                            index) as IfcMaterialList;
                return theIfcObjectReferenceSelect;
            }

            if (valString == "IFCORGANIZATION")
            {
                theIfcObjectReferenceSelect.m_oIfcOrganization = IfcOrganization.GenerateIfcOrganizationFromEntityTokenList(entityTokens,
                                                                                                                            ref position,
                                                                                                                            index) as IfcOrganization;
                return theIfcObjectReferenceSelect;
            }

            if (valString == "IFCCALENDARDATE")
            {
                theIfcObjectReferenceSelect.m_oIfcCalendarDate = IfcCalendarDate.GenerateIfcCalendarDateFromEntityTokenList(entityTokens,
                                                                                                                            ref position,
                                                                                                                            index) as IfcCalendarDate;
                return theIfcObjectReferenceSelect;
            }

            if (valString == "IFCLOCALTIME")
            {
                theIfcObjectReferenceSelect.m_oIfcLocalTime = IfcLocalTime.GenerateIfcLocalTimeFromEntityTokenList(entityTokens,
                                                                                                                    ref position,
                                                                                                                    index) as IfcLocalTime;
                return theIfcObjectReferenceSelect;
            }

            // IFCPERSONANDORGANIZATION reaches only this branch; the IFCPERSON and IFCORGANIZATION
            // tests above compare whole strings and so do not catch it.
            if (valString == "IFCPERSONANDORGANIZATION")
            {
                theIfcObjectReferenceSelect.m_oIfcPersonAndOrganization = IfcPersonAndOrganization.GenerateIfcPersonAndOrganizationFromEntityTokenList(entityTokens,
                                                                                                                                                        ref position,
                                                                                                                                                        index) as IfcPersonAndOrganization;
                return theIfcObjectReferenceSelect;
            }

            if (valString == "IFCMATERIALLAYER")
            {
                theIfcObjectReferenceSelect.m_oIfcMaterialLayer = IfcMaterialLayer.GenerateIfcMaterialLayerFromEntityTokenList(entityTokens,
                                                                                                                              ref position,
                                                                                                                              index) as IfcMaterialLayer;
                return theIfcObjectReferenceSelect;
            }

            if (valString == "IFCEXTERNALREFERENCE")
            {
                theIfcObjectReferenceSelect.m_oIfcExternalReference = IfcExternalReference.GenerateIfcExternalReferenceFromEntityTokenList(entityTokens,
                                                                                                                              ref position,
                                                                                                                              index) as IfcExternalReference;
                return theIfcObjectReferenceSelect;
            }

            if (valString == "IFCTIMESERIES")
            {
                theIfcObjectReferenceSelect.m_oIfcTimeSeries = IfcTimeSeries.GenerateIfcTimeSeriesFromEntityTokenList(entityTokens,
                                                                                                                              ref position,
                                                                                                                              index) as IfcTimeSeries;
                return theIfcObjectReferenceSelect;
            }

            if (valString == "IFCADDRESS")
            {
                theIfcObjectReferenceSelect.m_oIfcAddress = IfcAddress.GenerateIfcAddressFromEntityTokenList(entityTokens,
                                                                                                              ref position,
                                                                                                              index) as IfcAddress;
                return theIfcObjectReferenceSelect;
            }

            if (valString == "IFCAPPLIEDVALUE")
            {
                theIfcObjectReferenceSelect.m_oIfcAppliedValue = IfcAppliedValue.GenerateIfcAppliedValueFromEntityTokenList(entityTokens,
                                                                                                                            ref position,
                                                                                                                            index) as IfcAppliedValue;
                return theIfcObjectReferenceSelect;
            }

           // No listed type name matched: null is returned and position stays on the unrecognised
           // token, so to the caller nothing was consumed.
           return null;
        }

        /// <summary>
        /// Meant to run once every object has been entered in objectDictionary. The base class
        /// resolves its own part first. Then, only if the select's own index is a key, each field
        /// is handled in turn: a placeholder is looked up by its own reference index, a null field
        /// is filled from the entry at the select's own index, and a field holding a real object is
        /// left as it is.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            // Note that m_iIndex is used as the lookup key for the null-field branches. A field
            // that is a placeholder is looked up by its own index, leaving referenceIndex as is.
            var referenceIndex = 0;
            referenceIndex = this.m_iIndex;
            // The null-field branches below read objectDictionary[referenceIndex] through the
            // indexer, which throws KeyNotFoundException on a missing key; this check is what
            // keeps those reads valid. Returning here also leaves every placeholder field
            // unresolved.
            if (false == objectDictionary.ContainsKey(referenceIndex))
            {
                return;
            }

            if ((null != this.m_oIfcMaterial) &&
                (true == this.m_oIfcMaterial.IsReference()))
            {
                // The placeholder is kept when its index is absent, because only m_iIndex was
                // checked above.
                IFCBasicObject resolved;
                // Example: a placeholder with ReferenceIndex 42 becomes the IfcMaterial stored
                // under 42. If key 42 holds an object that is not an IfcMaterial, the as cast sets
                // the field to null, so a placeholder can end up cleared.
                if (objectDictionary.TryGetValue(this.m_oIfcMaterial.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcMaterial = resolved as IfcMaterial;
            }
            else if (null == this.m_oIfcMaterial)
            {
                // Every null field receives the same dictionary entry, cast to its own type, so
                // only the fields whose type that entry actually has become non-null. Example: if
                // the entry at m_iIndex is an IfcPerson, m_oIfcPerson is set, and the fields of
                // unrelated types stay null.
                this.m_oIfcMaterial = objectDictionary[referenceIndex] as IfcMaterial;
            }

            // Each remaining field repeats the three cases used for the material field: a
            // placeholder by its own index, a null field from m_iIndex, and a real object left
            // unchanged.
            if ((null != this.m_oIfcPerson) &&
                (true == this.m_oIfcPerson.IsReference()))
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcPerson.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcPerson = resolved as IfcPerson;
            }
            else if (null == this.m_oIfcPerson)
            {
                this.m_oIfcPerson = objectDictionary[referenceIndex] as IfcPerson;
            }

            if ((null != this.m_oIfcDateAndTime) &&
                (true == this.m_oIfcDateAndTime.IsReference()))
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcDateAndTime.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcDateAndTime = resolved as IfcDateAndTime;
            }
            else if (null == this.m_oIfcDateAndTime)
            {
                this.m_oIfcDateAndTime = objectDictionary[referenceIndex] as IfcDateAndTime;
            }

            if ((null != this.m_oIfcMaterialList) &&
                (true == this.m_oIfcMaterialList.IsReference()))
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcMaterialList.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcMaterialList = resolved as IfcMaterialList;
            }
            else if (null == this.m_oIfcMaterialList)
            {
                this.m_oIfcMaterialList = objectDictionary[referenceIndex] as IfcMaterialList;
            }

            if ((null != this.m_oIfcOrganization) &&
                (true == this.m_oIfcOrganization.IsReference()))
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcOrganization.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcOrganization = resolved as IfcOrganization;
            }
            else if (null == this.m_oIfcOrganization)
            {
                this.m_oIfcOrganization = objectDictionary[referenceIndex] as IfcOrganization;
            }

            if ((null != this.m_oIfcCalendarDate) &&
                (true == this.m_oIfcCalendarDate.IsReference()))
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcCalendarDate.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcCalendarDate = resolved as IfcCalendarDate;
            }
            else if (null == this.m_oIfcCalendarDate)
            {
                this.m_oIfcCalendarDate = objectDictionary[referenceIndex] as IfcCalendarDate;
            }

            if ((null != this.m_oIfcLocalTime) &&
                (true == this.m_oIfcLocalTime.IsReference()))
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcLocalTime.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcLocalTime = resolved as IfcLocalTime;
            }
            else if (null == this.m_oIfcLocalTime)
            {
                this.m_oIfcLocalTime = objectDictionary[referenceIndex] as IfcLocalTime;
            }

            if ((null != this.m_oIfcPersonAndOrganization) &&
                (true == this.m_oIfcPersonAndOrganization.IsReference()))
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcPersonAndOrganization.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcPersonAndOrganization = resolved as IfcPersonAndOrganization;
            }
            else if (null == this.m_oIfcPersonAndOrganization)
            {
                this.m_oIfcPersonAndOrganization = objectDictionary[referenceIndex] as IfcPersonAndOrganization;
            }

            if ((null != this.m_oIfcMaterialLayer) &&
                (true == this.m_oIfcMaterialLayer.IsReference()))
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcMaterialLayer.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcMaterialLayer = resolved as IfcMaterialLayer;
            }
            else if (null == this.m_oIfcMaterialLayer)
            {
                this.m_oIfcMaterialLayer = objectDictionary[referenceIndex] as IfcMaterialLayer;
            }

            if ((null != this.m_oIfcExternalReference) &&
               (true == this.m_oIfcExternalReference.IsReference()))
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcExternalReference.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcExternalReference = resolved as IfcExternalReference;
            }
            else if (null == this.m_oIfcExternalReference)
            {
                this.m_oIfcExternalReference = objectDictionary[referenceIndex] as IfcExternalReference;
            }

            if ((null != this.m_oIfcTimeSeries) &&
               (true == this.m_oIfcTimeSeries.IsReference()))
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcTimeSeries.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcTimeSeries = resolved as IfcTimeSeries;
            }
            else if (null == this.m_oIfcTimeSeries)
            {
                this.m_oIfcTimeSeries = objectDictionary[referenceIndex] as IfcTimeSeries;
            }

            if ((null != this.m_oIfcAddress) &&
               (true == this.m_oIfcAddress.IsReference()))
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcAddress.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcAddress = resolved as IfcAddress;
            }
            else if (null == this.m_oIfcAddress)
            {
                this.m_oIfcAddress = objectDictionary[referenceIndex] as IfcAddress;
            }

            if ((null != this.m_oIfcAppliedValue) &&
               (true == this.m_oIfcAppliedValue.IsReference()))
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcAppliedValue.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcAppliedValue = resolved as IfcAppliedValue;
            }
            else if (null == this.m_oIfcAppliedValue)
            {
                // Nothing in this method clears a field once it is set. An entry whose type
                // matches several field types therefore leaves several fields filled, and GetValue
                // then returns the earliest of them.
                this.m_oIfcAppliedValue = objectDictionary[referenceIndex] as IfcAppliedValue;
            }
        }

        /// <summary>
        /// The checks are separate ifs, not else-ifs, so an object matching more than one type
        /// fills every matching field. Fields it does not match keep their previous values; the obj
        /// constructor calls Reset first so that only the matches end up set. A null obj passes no
        /// is test and changes nothing.
        /// </summary>
        public override void SetValue(IFCBasicObject obj)
        {
            if (obj is IfcMaterial)
            {
                this.m_oIfcMaterial = obj as IfcMaterial;
            }

            if (obj is IfcPerson)
            {
                this.m_oIfcPerson = obj as IfcPerson;
            }

            if (obj is IfcDateAndTime)
            {
                this.m_oIfcDateAndTime = obj as IfcDateAndTime;
            }

            if (obj is IfcMaterialList)
            {
                this.m_oIfcMaterialList = obj as IfcMaterialList;
            }

            if (obj is IfcOrganization)
            {
                this.m_oIfcOrganization = obj as IfcOrganization;
            }

            if (obj is IfcCalendarDate)
            {
                this.m_oIfcCalendarDate = obj as IfcCalendarDate;
            }

            if (obj is IfcLocalTime)
            {
                this.m_oIfcLocalTime = obj as IfcLocalTime;
            }

            if (obj is IfcPersonAndOrganization)
            {
                this.m_oIfcPersonAndOrganization = obj as IfcPersonAndOrganization;
            }

            if (obj is IfcMaterialLayer)
            {
                this.m_oIfcMaterialLayer = obj as IfcMaterialLayer;
            }

            if (obj is IfcExternalReference)
            {
                this.m_oIfcExternalReference = obj as IfcExternalReference;
            }

            if (obj is IfcTimeSeries)
            {
                this.m_oIfcTimeSeries = obj as IfcTimeSeries;
            }

            if (obj is IfcAddress)
            {
                this.m_oIfcAddress = obj as IfcAddress;
            }

            if (obj is IfcAppliedValue)
            {
                this.m_oIfcAppliedValue = obj as IfcAppliedValue;
            }

        }

        /// <summary>
        /// Scans the fields in declaration order and returns the first non-null one. The result is
        /// null when every field is null, which is the state right after Reset.
        /// </summary>
        public override IFCBasicObject GetValue()
        {
            if (null != m_oIfcMaterial)
            {
                return m_oIfcMaterial;
            }

            if (null != m_oIfcPerson)
            {
                return m_oIfcPerson;
            }

            if (null != m_oIfcDateAndTime)
            {
                return m_oIfcDateAndTime;
            }

            if (null != m_oIfcMaterialList)
            {
                return m_oIfcMaterialList;
            }

            if (null != m_oIfcOrganization)
            {
                return m_oIfcOrganization;
            }

            if (null != m_oIfcCalendarDate)
            {
                return m_oIfcCalendarDate;
            }

            if (null != m_oIfcLocalTime)
            {
                return m_oIfcLocalTime;
            }

            if (null != m_oIfcPersonAndOrganization)
            {
                return m_oIfcPersonAndOrganization;
            }

            if (null != m_oIfcMaterialLayer)
            {
                return m_oIfcMaterialLayer;
            }

            if (null != m_oIfcExternalReference)
            {
                return m_oIfcExternalReference;
            }

            if (null != m_oIfcTimeSeries)
            {
                return m_oIfcTimeSeries;
            }

            if (null != m_oIfcAddress)
            {
                return m_oIfcAddress;
            }

            if (null != m_oIfcAppliedValue)
            {
                return m_oIfcAppliedValue;
            }

            // Reached when all fields are null, for example on a reference placeholder before
            // resolution or on a select whose element generator returned nothing usable.
            return null;
        }

        //helper function
        protected void Reset()
        {
            // Sets every field to null so that GetValue returns null. Each constructor calls this
            // before any field is written.
            this.m_oIfcMaterial = null;
            this.m_oIfcPerson = null;
            this.m_oIfcDateAndTime = null;
            this.m_oIfcMaterialList = null;
            this.m_oIfcOrganization = null;
            this.m_oIfcCalendarDate = null;
            this.m_oIfcLocalTime = null;
            this.m_oIfcPersonAndOrganization = null;
            this.m_oIfcMaterialLayer = null;
            this.m_oIfcExternalReference = null;
            this.m_oIfcTimeSeries = null;
            this.m_oIfcAddress = null;
            this.m_oIfcAppliedValue = null;
        }
    }
}
