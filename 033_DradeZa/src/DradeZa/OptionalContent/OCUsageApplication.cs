using System;
using System.Collections.Generic;
using System.Linq;

using DradeZa.PDFTypes;

namespace DradeZa.OptionalContent
{
    /// <summary>
    /// This class represents an application usage entry of the optional content properties.
    /// </summary>
    public class OCUsageApplication
    {
        private OCProperties mProperties;
        private Document mDocument;
        private PDFDictionary mDictionary;
        private OCEventTypeEnum mEventType;
        private List<OCGroup> mOCGs;
        private List<String> mCategories;

        /// <summary>
        /// This constructor creates an instance of OCAppUsage from a PDF dictionary.
        /// </summary>
        internal OCUsageApplication(OCProperties pProperties, Document pDoc, PDFDictionary pDict)
        {
            this.mProperties = pProperties;
            this.mDocument = pDoc;
            this.mDictionary = pDict;

            // Reads the event, OCGs and categories from the existing dictionary, so every field is
            // set before any property is read.
            this.Load();
        }

        /// <summary>
        /// This constructor creates a new instance of OCAppUsage.
        /// </summary>
        internal OCUsageApplication(OCProperties pProperties, Document pDoc
                                    , OCEventTypeEnum pEvent, String pCategory)
        {
            this.mProperties = pProperties;
            this.mDocument = pDoc;
            // A null dictionary marks this usage as new; Rebuild then creates the dictionary and
            // registers it with the document.
            this.mDictionary = null;
            this.mEventType = pEvent;
            this.mOCGs = new List<OCGroup>();
            this.mCategories = new List<String>();
            // A new usage starts with exactly one category and no OCGs; callers add groups through
            // the OCGs list afterwards.
            this.mCategories.Add(pCategory);
        }

        /// <summary>
        /// This constructor creates a new instance of OCAppUsage from an existing instance.
        /// </summary>
        private OCUsageApplication(OCUsageApplication pUsageApplication)
        {
            this.mProperties = pUsageApplication.mProperties;
            this.mDocument = pUsageApplication.mDocument;
            // The clone gets no dictionary, so its first Rebuild writes a new object instead of
            // overwriting the source's dictionary.
            this.mDictionary = null;

            this.mEventType = pUsageApplication.mEventType;
            // The lists are copied, so adding to or removing from the clone's lists leaves the
            // source unchanged; the OCGroup objects themselves are shared.
            this.mCategories = new List<String>(pUsageApplication.mCategories);
            this.mOCGs = new List<OCGroup>(pUsageApplication.mOCGs);
        }

        /// <summary>
        /// This method clones a OCUsageApplication.
        /// </summary>
        internal OCUsageApplication Clone()
        {
            return new OCUsageApplication(this);
        }

        #region Properties

        /// <summary>
        /// This property gets the event type to switch states.
        /// </summary>
        public OCEventTypeEnum EventType
        {
            get
            {
                return this.mEventType;
            }
        }

        /// <summary>
        /// This property gets the list of OCGs that are affected.
        /// </summary>
        public List<OCGroup> OCGs
        {
            get
            {
                return this.mOCGs;
            }
        }

        /// <summary>
        /// This property gets the list of application categories.
        /// </summary>
        public List<String> Category
        {
            get
            {
                return this.mCategories;
            }
        }

        /// <summary>
        /// This method returns the OCAppUsage PDF dictionary.
        /// </summary>
        internal PDFDictionary GetDictionary()
        {
            // Returns null for a usage that was created new or cloned and has not yet been
            // rebuilt.
            return this.mDictionary;
        }
        #endregion Properties

        private void Load()
        {
            //Get the event type.
            PDFName vEvent = this.mDocument.ovo(this.mDictionary["Event"]) as PDFName;
            // An Event value other than View, Print or Export leaves mEventType at its default; a
            // missing Event entry leaves vEvent null, and this switch then throws.
            switch (vEvent.Value)
            {
                case "View":
                    this.mEventType = OCEventTypeEnum.View;
                    break;
                case "Print":
                    this.mEventType = OCEventTypeEnum.Print;
                    break;
                case "Export":
                    this.mEventType = OCEventTypeEnum.Export;
                    break;
            }

            this.mOCGs = new List<OCGroup>();

            // Fill out the OCGS.
            PDFArray vOCGs = this.mDocument.ovo(this.mDictionary["OCGs"]) as PDFArray;
            if (vOCGs != null)
            {
                foreach (PDFObject vOCGObj in vOCGs)
                {
                    // Only indirect references are accepted, because groups are looked up by their
                    // reference; a direct dictionary in the array is skipped.
                    PDFXRefPtr vOCGPtr = vOCGObj as PDFXRefPtr;
                    if (vOCGPtr != null)
                    {
                        OCGroup vOCG = this.mProperties.ᐁ(vOCGPtr) as OCGroup;
                        // References that do not resolve to an OCGroup are dropped, so the list
                        // can be shorter than the PDF array.
                        if (vOCG != null)
                        {
                            this.mOCGs.Add(vOCG);
                        }
                    }
                }
            }

            //Get the categories.
            this.mCategories = new List<String>();

            PDFArray vCategories = this.mDocument.ovo(this.mDictionary["Category"]) as PDFArray;
            if (vCategories != null)
            {
                foreach (PDFObject vCat in vCategories)
                {
                    PDFName vCatName = vCat as PDFName;
                    // Category entries that are not names are skipped.
                    if (vCatName != null)
                    {
                        this.mCategories.Add(vCatName.Value);
                    }
                }
            }
        }

        /// <summary>
        /// This method rebuilds the OC usage application dictionary for writing
        /// </summary>
        internal void Rebuild()
        {
            Boolean vNewUsage = this.mDictionary == null;

            // An existing dictionary is passed to the document before it is edited; a new one is
            // registered only after it has been filled.
            if (vNewUsage == false)
            {
                if (this.mDictionary.ᐂ() != null)
                {
                    this.mDocument.ᐁ(this.mDictionary.ᐂ());
                }
            }
            else
            {
                this.mDictionary = new PDFDictionary();
            }

            switch (this.mEventType)
            {
                case OCEventTypeEnum.View:
                    this.mDictionary["Event"] = new PDFName("View");
                    break;

                case OCEventTypeEnum.Print:
                    this.mDictionary["Event"] = new PDFName("Print");
                    break;

                case OCEventTypeEnum.Export:
                    this.mDictionary["Event"] = new PDFName("Export");
                    break;
            }

            // Set OCGs 
            if (this.mOCGs.Count > 0)
            {
                PDFArray vArray = new PDFArray();
                foreach (OCGroup vGroup in this.mOCGs)
                {
                    vArray.Add(vGroup.ᐁ().ᐂ());
                }

                this.mDictionary["OCGs"] = vArray;
            }
            else
            {
                this.mDictionary.Remove("OCGs");
            }

            // Set Categories
            PDFArray vCategories = new PDFArray();
            foreach (String vString in this.mCategories)
            {
                vCategories.Add(new PDFName(vString));
            }

            this.mDictionary["Category"] = vCategories;

            if (vNewUsage)
            {
                this.mDocument.ᐂ(this.mDictionary);
            }
        }
    }
}
