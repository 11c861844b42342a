using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFTypes;

namespace DradeZa.Annotations.Status
{
    /// <summary>
    /// For each model/state pairing in BSIStatus there should be a corresponding
    /// UI element allowing the user to select a status for one of the known models.
    /// This class represents one of those UI elements.
    /// </summary>
    public class BSIStatusProperties
    {
        #region member data

        // The container object.
        private BSIStatus m_oStatus;

        // The underlying dictionary holding the properties data.
        private PDFDictionary m_oDict;

        // the dictionary keys
        private string KEY_M = "M";
        private string KEY_S = "S";
        private string KEY_C = "C"; // for PDFColorSpace.PDF_COLOR_SPACE_Device_RGB
        private string KEY_T = "T"; // comment

        #endregion
        #region construction

        /// <summary>
        /// Constructs a new object by fetching if from the underlying 
        /// properties dictionary.
        /// </summary>
        /// <param name="pStatus">containing status struct</param>
        /// <param name="pDict">dict holding this properties</param>
        internal BSIStatusProperties(BSIStatus pStatus, PDFDictionary pDict)
        {
            m_oStatus = pStatus;
            m_oDict = pDict;
        }

        /// <summary>
        /// Constructs entirely new an empty properties data.
        /// </summary>
        /// <param name="pStatus">containing status struct</param>
        internal BSIStatusProperties(BSIStatus pStatus, String pModelKey, String pStatusKey)
        {
            m_oStatus = pStatus;
            m_oDict = new PDFDictionary();
            // Keys are stored as encoded text strings. Model and Status decode them again on each
            // read.
            m_oDict[KEY_M] = new PDFTextString(pModelKey).Encode();
            m_oDict[KEY_S] = new PDFTextString(pStatusKey).Encode();
        }


        #endregion
        #region accessor

        /// <summary>
        /// Accessor.
        /// </summary>
        internal PDFDictionary Dict
        {
            get { return m_oDict; }
        }

        #endregion

        #region public properties

        /// <summary>
        /// Fetches the model key that these states correspond to.
        /// </summary>
        public string Model
        {
            get
            {
                // When the M entry is missing or not a string, this passes null to PDFTextString.
                PDFTextString oModel = new PDFTextString(m_oDict[KEY_M] as PDFString);
                return oModel.Value;
            }
        }

        /// <summary>
        /// Fetches the state key string that defines active states.
        /// </summary>
        public string Status
        {
            get
            {
                PDFTextString oStatus = new PDFTextString(m_oDict[KEY_S] as PDFString);
                return oStatus.Value;
            }
        }


        /// <summary>
        /// Fetch the BBColor. The color data is stored as a sequence of three numbers 
        /// (0-1). Absent any data, returns null.
        /// </summary>
        public BBColor? Color
        {
            get
            {
                BBColor? oColor = null;
                PDFArray oArray = m_oDict[KEY_C] as PDFArray;
                // Only a three-element array counts as a colour. Any other length reads as no
                // colour.
                if (oArray != null && oArray.Length == 3)
                {
                    float nRed = (oArray[0] as PDFNumber).ValueFloat;
                    float nGreen = (oArray[1] as PDFNumber).ValueFloat;
                    float nBlue = (oArray[2] as PDFNumber).ValueFloat;

                    // Components from 0 to 1 are scaled and rounded, then clamped to 0 to 255.
                    // For example, writing 128 stores 0.50196, which reads back as 128.
                    int nR = (int)Math.Round(nRed * 255f);
                    int nG = (int)Math.Round(nGreen * 255f);
                    int nB = (int)Math.Round(nBlue * 255f);

                    if (nR < 0)
                    {
                        nR = 0;
                    }
                    if (nR > 255)
                    {
                        nR = 255;
                    }

                    if (nG < 0)
                    {
                        nG = 0;
                    }
                    if (nG > 255)
                    {
                        nG = 255;
                    }

                    if (nB < 0)
                    {
                        nB = 0;
                    }
                    if (nB > 255)
                    {
                        nB = 255;
                    }

                    oColor = BBColor.FromArgb(nR, nG, nB);
                }
                return oColor;
            }
            set
            {
                // Edit comes before the dictionary is changed, on clear as well as on set.
                m_oStatus.Edit(); // need to edit shared data
                
                if (!value.HasValue)
                {
                    m_oDict.Remove(KEY_C);
                    return;
                }

                BBColor oColor = value.Value;

                PDFArray oArray = new PDFArray();
                // The alpha of the colour is not stored, so reading it back gives an opaque
                // colour.
                oArray.Add(new PDFNumberFloat((float)oColor.R / 255.0f));
                oArray.Add(new PDFNumberFloat((float)oColor.G / 255.0f));
                oArray.Add(new PDFNumberFloat((float)oColor.B / 255.0f));

                m_oDict[KEY_C] = oArray;
            }
        }

        /// <summary>
        /// Fetch the user defined comment associated with this status.
        /// </summary>
        public string Comment
        {
            get
            {
               PDFString oString = m_oDict[KEY_T] as PDFString;
               if (oString != null)
               {
                   return  new PDFTextString(oString).Value;
               }
               return null;
            }
            set
            {
               m_oStatus.Edit(); // need to edit shared data
               // Setting null removes the entry, and the getter then returns null.
               if (value == null)
               {
                   m_oDict.Remove(KEY_T);
               }
               else
               {
                   m_oDict[KEY_T] = new PDFTextString(value).Encode();
               }
            }

        }
    #endregion
    }
}
