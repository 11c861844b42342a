using System;
using System.Collections.Generic;
using DradeZa.PDFTypes;
using DradeZa.AcroformsXFA.Fields;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.Properties;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.ColorSpace.Patterns;


namespace DradeZa.Annotations
{
    //*****************************************************************************
    // Class: PDFContentManager
    //
    /// <summary>
    /// The PDF content assocated with an annotation.  It maintains the different 
    /// graphics for various states of display 
    /// </summary>
    //
    //*****************************************************************************
    internal class PDFContentManager
    {
        /// <summary>
        /// Empty until SetASKeyName is given a non-null name; lookups then use the empty string as
        /// the state key.
        /// </summary>
        private System.String m_ASKeyName;
        /// <summary>
        /// Two levels: the outer key is the appearance state (N, R or D), the inner key is the AS
        /// state name.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, PDFContent>> m_ContentDicitionaries;

        public PDFContentManager()
        {
            m_ContentDicitionaries = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, PDFContent>>();
            m_ASKeyName = "";
        }

        // holds the AS key that tells us what the annot is currently set at, 
        // basically, its current appearance state
        public System.String ASKey
        {
            get { return m_ASKeyName; }
        }

        // method to initialize the ASKeyName.  The caller must make sure that
        // that the ApperanceStateKey is properly inserted into the annoation
        // dictionary
        public void SetASKeyName(PDFName pASKeyName)
        {
            // A null name leaves the previous key in place rather than clearing it.
            if (null != pASKeyName)
                m_ASKeyName = pASKeyName.Value;
        }


        //-------------------------------------------------------------------------
        /// <summary>
        ///  A method to add a PDFContent object to this object.  The PDF
        ///  obects is added to the content dictionary, keyed off of the appearance
        ///  state (ie., R, N, D) and the AS key.  
        /// </summary>
        /// <param name="pAppearanceState">(System.String) The appearance state to key off, (R, N or D)</param>
        /// <param name="pASKey">(System.String) the current state of the annot</param>
        /// <param name="pDefinition">(PDFContent) the PDF object that holds the PDF content dictionary and and PDF stream of PDF Operators</param>
        //
        //-------------------------------------------------------------------------
        internal void AddPDFContentObject(System.String pAppearanceState, System.String pASKey, PDFContent pDefinition)
        {
            // The inner dictionary is created on first use, so callers need not register an
            // appearance state before adding to it.
            if (!m_ContentDicitionaries.ContainsKey(pAppearanceState))
                m_ContentDicitionaries.Add(pAppearanceState, new System.Collections.Generic.Dictionary<string, PDFContent>());

            System.Collections.Generic.Dictionary<string, PDFContent> oASKeyContentDictionary = m_ContentDicitionaries[pAppearanceState];
            // The indexer replaces any existing content for the same state and key instead of
            // throwing as Add would.
            oASKeyContentDictionary[pASKey] = pDefinition;
        }

        //-------------------------------------------------------------------------
        /// <summary>
        ///  A method to remove the PDFContent definition keyed off pAppearanceState
        ///  and pASState.  If the dictionary of PDFContent objects for the 
        ///  pAppearanceState ends up empty after the pAppearanceStateyKey, then
        ///  the m_ContentDicitionaries is also cleared of the entry
        /// </summary>
        /// <param name="pAppearanceState">(System.String) key (R, N or D)</param>
        /// <param name="pStateKey">(System.String) key (the current state of the annot)</param>
        //
        //-------------------------------------------------------------------------
        internal void RemovePDFContentObject(System.String pAppearanceState, System.String pStateKey)
        {
            if (!m_ContentDicitionaries.ContainsKey(pAppearanceState))
                return;

            System.Collections.Generic.Dictionary<string, PDFContent> oASKeyContentDictionary = m_ContentDicitionaries[pAppearanceState];
            oASKeyContentDictionary.Remove(pStateKey);
            // Dropping the empty inner dictionary keeps HasNormalContent, HasRollOverContent and
            // HasDownContent false once their last entry is gone.
            if (0 == oASKeyContentDictionary.Count)
                m_ContentDicitionaries.Remove(pAppearanceState);
        }

        /// <summary>
        /// The argument is used as the appearance state and the current AS key as the state key,
        /// despite the parameter name.
        /// </summary>
        internal void RemovePDFContentObject(System.String pASKey)
        {
            RemovePDFContentObject(pASKey, m_ASKeyName);
        }




        internal void ClearPDFContentObjects()
        {
            m_ContentDicitionaries.Clear();
        }



        //-------------------------------------------------------------------------
        /// <summary>
        ///  A method to get the PDFContent definition keyed off pAppearanceState
        ///  and pStateKey.  If there is no entry for pAppearanceState, the
        ///  normal (N) appearance state is used instead
        /// </summary>
        /// <param name="pAppearanceState">(System.String) key (R, N or D)</param>
        /// <param name="pStateKey">(System.String) key (the current state of the annot)</param>
        /// <returns name="(PDFContent)">the Content, null if not found</returns>
        //
        //-------------------------------------------------------------------------
        internal PDFContent GetPDFContentObject(System.String pAppearanceState, System.String pStateKey)
        {
            // A missing R or D entry falls back to N once; N itself has no fallback, so the
            // recursion stops there.
            if (!m_ContentDicitionaries.ContainsKey(pAppearanceState))
            {
                if (pAppearanceState != "N")
                    return GetPDFContentObject("N", pStateKey);
                else
                    return null;
            }

            System.Collections.Generic.Dictionary<string, PDFContent> oASKeyContentDictionary = m_ContentDicitionaries[pAppearanceState];
            // Checked only after the appearance state is found, because Dictionary.ContainsKey
            // throws on a null key.
            if (null == pStateKey)
                return null;

            // A missing state key does not fall back to N; only a missing appearance state does.
            if (oASKeyContentDictionary.ContainsKey(pStateKey))
                return oASKeyContentDictionary[pStateKey];
            else
                return null;
        }

        internal PDFContent NormalContent
        {
            get
            {
                return GetPDFContentObject("N", m_ASKeyName);
            }
        }

        internal PDFContent DownContent
        {
            get
            {
                return GetPDFContentObject("D", m_ASKeyName);
            }
        }

        internal PDFContent RollOverContent
        {
            get
            {
                return GetPDFContentObject("R", m_ASKeyName);
            }
        }

        internal bool HasNormalContent
        {
            get
            {
                return m_ContentDicitionaries.ContainsKey("N");
            }
        }

        internal bool HasRollOverContent
        {
            get
            {
                return m_ContentDicitionaries.ContainsKey("R");
            }
        }

        internal bool HasDownContent
        {
            get
            {
                return m_ContentDicitionaries.ContainsKey("D");
            }
        }

        /// <summary>
        /// Returns null rather than an empty list when there is no normal appearance; the list is a
        /// copy of the keys.
        /// </summary>
        internal List<System.String> CurrentStates
        {
            get
            {
                if (m_ContentDicitionaries.ContainsKey("N"))
                {
                    Dictionary<string, PDFContent> oStateKeyContentDictionary = m_ContentDicitionaries["N"];
                    return new List<string>(oStateKeyContentDictionary.Keys);
                }

                return null;
            }
        }

    }
}
