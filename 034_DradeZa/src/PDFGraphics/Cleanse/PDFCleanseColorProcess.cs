/*
 * Sets up color cleansing for either a page's content streams or a stamp annotation's appearance
 * stream. Both constructors create a color dictionary keyed by packed color, seed it with an
 * opaque-black item, and pass it to a PDFContentCleanseColor. The same dictionary is exposed as
 * ColorDictionary. RunProcessBegin and RunProcess forward to that object's begin and end stages.
 * When no content object was created, every forwarder does nothing and the run methods return
 * false.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.Core.SharedUtilities;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics.Cleanse
{
    public class PDFCleanseColorProcess
    {
        private PDFContentCleanseColor m_oPDFContentCleanseColor;
        /// <summary>
        /// Shared by reference with the content object, so changes made through ColorDictionary are
        /// visible to it.
        /// </summary>
        private Dictionary<int, CleanseColorItem> m_oCleanseColorDict;

        private int m_iPageIndex;

        internal PDFCleanseColorProcess(Page pPage, int pProgressID)
        {
            // A null page still yields an empty process with index -1 and no content object.
            m_iPageIndex = pPage != null ? pPage.Index : -1;
            m_oCleanseColorDict = new Dictionary<int, CleanseColorItem>();
            // Seeding the opaque-black key means the dictionary is never empty.
            m_oCleanseColorDict.Add(unchecked((int)0xff000000), new CleanseColorItem());

            if(pPage != null)
                m_oPDFContentCleanseColor = new PDFContentCleanseColor(pPage, pPage.ContentStreamList, m_oCleanseColorDict, pProgressID);
        }

        internal PDFCleanseColorProcess(AnnotationBRXStamp pAnnotStamp, int pProgressID)
        {
            m_iPageIndex = -1;
            m_oCleanseColorDict = new Dictionary<int, CleanseColorItem>();
            m_oCleanseColorDict.Add(unchecked((int)0xff000000), new CleanseColorItem());

            var oStreamList = pAnnotStamp.GetAPStreams();

            // Only a stamp with exactly one non-null appearance stream is processed; none or
            // several leave the content object null.
            if (oStreamList != null && oStreamList.Count == 1 && oStreamList[0] != null)
            { 
                // The stream is trimmed before it is wrapped in a FormObject, so the content
                // object receives the trimmed stream.
                oStreamList[0].TrimToLength(pAnnotStamp.Document, false);

                var oFormObjectt = new FormObject(pAnnotStamp, oStreamList[0]);

                m_oPDFContentCleanseColor = new PDFContentCleanseColor(oFormObjectt, oFormObjectt.StreamList, m_oCleanseColorDict, pProgressID);
            }
        }

        /// <summary>
        /// Starts the content run with the identity matrix, so no extra transform is applied to the
        /// page or form content.
        /// </summary>
        internal bool RunProcessBegin()
        {
            if(m_oPDFContentCleanseColor != null)
                return m_oPDFContentCleanseColor.RunProcessBegin(BBMatrix.Identity, true);

            return false;
        }

        /// <summary>
        /// Ends the content run and returns its result, or false when there is nothing to process.
        /// </summary>
        public bool RunProcess()
        {
            if (m_oPDFContentCleanseColor != null)
                return m_oPDFContentCleanseColor.RunProcessEnd(true, true);

            return false;
        }

        public int PageIndex
        {
            get { return m_iPageIndex; }
        }

        public Dictionary<int, CleanseColorItem> ColorDictionary
        {
            get { return m_oCleanseColorDict; }
        }

        public void CancelProcess()
        {
            if (m_oPDFContentCleanseColor != null)
                m_oPDFContentCleanseColor.CancelProcess();
        }

        /// <summary>
        /// Each image setting is forwarded unchanged and is silently dropped when no content object
        /// exists.
        /// </summary>
        public void SetColorScaleImage(ColorInterpolation pColorInterp, bool pMonchrome = false)
        {
            if (m_oPDFContentCleanseColor != null)
                m_oPDFContentCleanseColor.SetColorScaleImage(pColorInterp, pMonchrome);
        }

        public void SetLuminositySaturationImage(float pHue, float pLuminosity, float pSaturation)
        {
            if (m_oPDFContentCleanseColor != null)
                m_oPDFContentCleanseColor.SetLuminositySaturationImage(pHue, pLuminosity, pSaturation);
        }

        public void SetImageMaskColor(BBColor pMaskColor, int pImageMaskTolerance)
        {
            if (m_oPDFContentCleanseColor != null)
                m_oPDFContentCleanseColor.SetImageMaskColor(pMaskColor, pImageMaskTolerance);
        }

        public void SetBackgrounColor(BBColor pBackgroundColor)
        {
            if (m_oPDFContentCleanseColor != null)
                m_oPDFContentCleanseColor.SetBackgroundColor(pBackgroundColor);
        }

    }
}
