/*
 * Wraps a PDF extended graphics state dictionary and exposes its stroke alpha (CA), fill alpha
 * (ca) and blend mode (BM) entries as typed properties that read and write the dictionary
 * directly. A state is either built fresh with /Type /ExtGState or wrapped around an existing
 * dictionary. It is then registered with a DocObject through AddToResource, which returns the name
 * that content refers to it by. MaskData is a plain holder for an image's soft mask, image mask or
 * color key mask.
 */
using System;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using DradeZa.PDFTypes;
using Mirilix.Core.Graphics;
using Mirilix.Core.Logger;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.PDFGraphics
{
    // ISO 32000-1:2008 8.4.5 /Extended Graphics State
    public class PDFExtendedGraphicsState
    {
        #region Constantss

        private const string KEY_TYPE = "Type";
        private const string KEY_ALPHA_STROKE = "CA";
        private const string KEY_ALPHA_FILL = "ca";
        internal const string KEY_BLENDMODE = "BM";

        private const string VAL_EXTGSTATE = "ExtGState";
        #endregion
        #region Members

        /// <summary>
        /// Stays null until AddToResource runs; the dictionary constructor does not set it either.
        /// </summary>
        private PDFName m_oResourceName;
        private PDFDictionary m_oDict;

        #endregion
        #region Constructors

        internal PDFExtendedGraphicsState()
        {
            m_oResourceName = null;
            m_oDict = new PDFDictionary();
            m_oDict[KEY_TYPE] = new PDFName(VAL_EXTGSTATE, false);
        }
        /// <summary>
        /// Keeps the given dictionary as it is, with no /Type entry added, so the property setters
        /// write into that same dictionary.
        /// </summary>
        internal PDFExtendedGraphicsState(PDFDictionary pDict)
        {
            m_oDict = pDict;
        }

        #endregion
        #region Public Methods

        internal PDFName AddToResource(DocObject pDocObj)
        {
            // The name is generated for the ExtGState resource category with a gs prefix, and the
            // dictionary is stored under it; the returned name is also kept for ResourceName.
            var name = pDocObj.GenerateUniqueResourceName(VAL_EXTGSTATE, "gs");
            pDocObj.AddResource(VAL_EXTGSTATE, name, m_oDict); 
            m_oResourceName = new PDFName(name, false);

            return m_oResourceName;
           
        }
        #endregion
        #region Properties

        internal PDFName ResourceName { get { return m_oResourceName; } }
        internal PDFDictionary Dict { get { return m_oDict; } }

        public float AlphaStroke
        {
            get
            {
                // A missing or non-numeric CA entry falls back to 1.0, which is fully opaque; the
                // fill alpha getter below uses the same rule for ca.
                PDFNumber number = m_oDict[KEY_ALPHA_STROKE] as PDFNumber;
                if (number != null)
                {
                    return number.ValueFloat;
                }

                return 1.0f;
            }
            set
            {

                m_oDict[KEY_ALPHA_STROKE] = new PDFNumberFloat(value);
            }
        }

        public float AlphaFill
        {
            get
            {
                PDFNumber number = m_oDict[KEY_ALPHA_FILL] as PDFNumber;
                if (number != null)
                {
                    return number.ValueFloat;
                }

                return 1.0f;
            }
            set
            {

                m_oDict[KEY_ALPHA_FILL] = new PDFNumberFloat(value);
            }
        }

        public Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum BlendMode
        {
            get
            {
                // An entry that is not a single name, such as an array, reads as Normal.
                PDFName pdfName = m_oDict[KEY_BLENDMODE] as PDFName;
                if (pdfName != null)
                {
                    // The name must match a BlendModeEnum member name exactly, because this
                    // Enum.Parse overload is case-sensitive and throws for an unknown name.
                    return (Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum)Enum.Parse(typeof(Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum), pdfName.Value);
                }

                return Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;
            }
            set
            {
                m_oDict[KEY_BLENDMODE] = new PDFName(Enum.GetName(typeof(Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum), value), false);
            }
        }
        #endregion

    }
    // ISO 32000-1:2008 11.6.3 Soft Mask Dictionaries
    public class MaskData
    {
        public IBitmapSource SMask;         public BBColor? MatteColor;
        public IBitmapSource ImageMask;     public int[] ColorMask;

        /// <summary>
        /// MatteColor alone does not count as a mask.
        /// </summary>
        public bool HasMask => SMask != null || ImageMask != null || ColorMask != null;
    }
}
