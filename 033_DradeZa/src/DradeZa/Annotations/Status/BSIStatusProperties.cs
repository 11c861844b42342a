using System;
using System.Collections.Generic;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using System.Drawing;


namespace DradeZa.Annotations.Status
{
    public class BSIStatusProperties
    {
        BSIStatus m_BSIStatus;
        PDFDictionary m_PDFDict;

        /// <summary>
        /// These single letters are the dictionary keys written to the PDF. Renaming them breaks
        /// reading of existing documents.
        /// </summary>
        string m_ModelKey = "M";
        string m_StatusKey = "S";
        string m_ColorKey = "C";
        string m_CommentKey = "T";

        internal BSIStatusProperties(BSIStatus pStatus, PDFDictionary pDict)
        {
            this.m_BSIStatus = pStatus;
            this.m_PDFDict = pDict;
        }

        internal BSIStatusProperties(BSIStatus pStatus, string pModelKey, string pStatusKey)
        {
            this.m_BSIStatus = pStatus;
            m_PDFDict = new PDFDictionary();

            // Text is stored encoded as a PDF text string and decoded again by the getters.
            m_PDFDict[m_ModelKey] = new PDFTextString(pModelKey).Encode();
            m_PDFDict[m_StatusKey] = new PDFTextString(pStatusKey).Encode();
        }

        #region PDFDict
        /// <summary>
        /// The raw underlying PDFDictionary.
        /// </summary>
        internal PDFDictionary GetPDFDict()
        {
            return m_PDFDict;
        }
        #endregion

        /// <summary>
        /// Gets the key of the state model these properties belong to.
        /// </summary>
        public String Model
        {
            get
            {
                // If the key is missing or not a string, a null PDFString is passed on. What
                // happens then depends on PDFTextString.
                PDFString tmpString = m_PDFDict[m_ModelKey] as PDFString;
                PDFTextString tmpText = new PDFTextString(tmpString);
                return tmpText.Value;
            }
        }

        /// <summary>
        /// Gets the state (such as Accepted, Rejected, etc.) within the state model these properties belong to.
        /// </summary>
        public String Status
        {
            get
            {
                PDFString tmpString = m_PDFDict[m_StatusKey] as PDFString;
                PDFTextString tmpText = new PDFTextString(tmpString);
                return tmpText.Value;
            }
        }

        /// <summary>
        /// Gets the color that is associated with this BSIStatus for this BSIStatus status Model and StatusType
        /// </summary>
        /// <remarks>
        /// A null value means: these should be annotations that use the default, or, no specific, 
        /// color for display and highlighting
        /// </remarks>
        public Color? Color
        {
            get
            {
                Color? tmpReturn = null;
                PDFArray tmpArray = m_PDFDict[m_ColorKey] as PDFArray;
                // Only a three-component array is read as RGB in the 0 to 1 range. Any other
                // length reads as no color, and a non-numeric item throws.
                if (tmpArray != null && tmpArray.Length == 3)
                {
                    float tmpRF = (tmpArray[0] as PDFNumber).ValueFloat;
                    float tmpGF = (tmpArray[1] as PDFNumber).ValueFloat;
                    float tmpBF = (tmpArray[2] as PDFNumber).ValueFloat;

                    // The value is rounded, so a stored colour reads back unchanged. The clamp
                    // below keeps values that are out of range valid for FromArgb.
                    int tmpR = (int)Math.Round(tmpRF * 255);
                    int tmpG = (int)Math.Round(tmpGF * 255);
                    int tmpB = (int)Math.Round(tmpBF * 255);

                    if (tmpR < 0)
                        tmpR = 0;
                    else if (tmpR > 255)
                        tmpR = 255;

                    if (tmpG < 0)
                        tmpG = 0;
                    else if (tmpG > 255)
                        tmpG = 255;

                    if (tmpB < 0)
                        tmpB = 0;
                    else if (tmpB > 255)
                        tmpB = 255;

                    // Alpha is always 255 on read because the stored array has no alpha.
                    tmpReturn = System.Drawing.Color.FromArgb(tmpR, tmpG, tmpB);
                }
                return tmpReturn;
            }
            set
            {
                // Setting null removes the key, which the getter then reports as null, meaning the
                // default color.
                m_BSIStatus.BeginSetBSIStatus();

                if (value == null)
                {
                    m_PDFDict.Remove(m_ColorKey);
                    return;
                }

                Color tmpColor = value.Value;

                PDFArray tmpArray = new PDFArray();
                // Alpha is dropped here, so a translucent color comes back opaque and Equals may
                // then see a change.
                tmpArray.Add(new PDFNumber(((float)tmpColor.R) / 255f));
                tmpArray.Add(new PDFNumber(((float)tmpColor.G) / 255f));
                tmpArray.Add(new PDFNumber(((float)tmpColor.B) / 255f));
                m_PDFDict[m_ColorKey] = tmpArray;
            }
        }

        public string Comment
        {
            get
            {
                PDFString tmpString = m_PDFDict[m_CommentKey] as PDFString;
                if (tmpString != null)
                {
                    PDFTextString tmpText = new PDFTextString(tmpString as PDFString);
                    return tmpText.Value;
                }
                return null;
            }
            set
            {
                m_BSIStatus.BeginSetBSIStatus();

                if (value == null)
                {
                    m_PDFDict.Remove(m_CommentKey);
                    return;
                }

                m_PDFDict[m_CommentKey] = new PDFTextString(value).Encode();
            }
        }
    }
}
