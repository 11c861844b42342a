/*
 * Wraps an ICC-based color space dictionary by choosing a device or CIE alternate color space at
 * construction and forwarding all color parsing and conversion to it. Parse prefers the Alternate
 * entry: a plain name picks DeviceRGB, DeviceCMYK or DeviceGray, and an array picks CalRGB,
 * CalGray or Lab from its parameter dictionary. When an array names no handled family, or
 * Alternate is absent, the N component count decides instead (1 gray, 3 RGB, 4 CMYK). No ICC
 * profile data is read, so colors come out exactly as the chosen alternate produces them.
 */
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.ColorSpace
{
    internal class ICCBased : AColorSpace
    {
        /// <summary>
        /// Null when no alternate was chosen, because the null-conditional passes the missing
        /// alternate straight through.
        /// </summary>
        public override float[] DEFAULT_DECODE_ARRAY => m_oAlternateColorSpace?.DEFAULT_DECODE_ARRAY;

        // These are the keys in the ICC Stream's Dictionary
        private const string KEY_N = "N";
        private const string KEY_ALTERNATE = "Alternate";
        private const string KEY_RANGE = "Range";
        private const string KEY_METADATA = "Metadata";

        /// <summary>
        /// The stream dictionary passed to the constructor; only its N and Alternate entries are
        /// read.
        /// </summary>
        private PDFDictionary m_oDict;
        protected AColorSpace m_oAlternateColorSpace;

        public ICCBased(IXRefPtrResolver pPtrResolver, PDFDictionary pDict)
        {
            m_oDict = pDict;
            // Parse reads m_oDict, so the dictionary has to be stored before it runs.
            Parse(pPtrResolver);
        }

        /// <summary>
        /// Check whether the colorspace can be represented directly by the pdfcore rendering pipeline.
        /// </summary>
        public override bool CanBeSimple => false;

        public override string Name => CS_CIE_ICCBASED;

        private void Parse(IXRefPtrResolver pPtrResolver)
        {
            var csFactory = PDFFactory.Internal.GetColorSpaceFactory();
            // N gives the component count that the fallback switch at the end of Parse uses.
            var nNumber = m_oDict["N"] as PDFNumber; // the 1-4 number of comps
            // Alternate may be an indirect reference, so it is resolved before the type tests
            // below.
            var oAlternate = pPtrResolver.GetXRefItem(m_oDict[KEY_ALTERNATE]);
            var iComponents = nNumber.ValueInt;

            if (oAlternate != null && oAlternate is PDFName)
            {
                var sTypeString = (oAlternate as PDFName).Value;
                switch (sTypeString)
                {
                    // Check for special cases.
                    case CS_DEVICE_RGB:
                        m_oAlternateColorSpace = csFactory.CreateDeviceRGB();
                        break;
                    case CS_DEVICE_CMYK:
                        m_oAlternateColorSpace = csFactory.CreateDeviceCMYK();
                        break;
                    case CS_DEVICE_GRAY:
                        m_oAlternateColorSpace = csFactory.CreateDeviceGray();
                        break;
                }
                // A name alternate always ends parsing here, so an unlisted name leaves the
                // alternate null and the N fallback is not consulted.
                return;
            }
            if (oAlternate != null && oAlternate is PDFArray)
            {
                var oColorSpaceArray = oAlternate as PDFArray;
                // An empty array also returns early, without the N fallback.
                if (oColorSpaceArray.Length < 1)
                    return;

                // Element 0 names the family; the CIE families take their parameter dictionary
                // from element 1.
                var sTypeString = (oColorSpaceArray[0] as PDFName).Value;

                PDFUtil.Report.Msg("ColorSpace\\ICCBased", "Alternate: " + sTypeString);

                switch (sTypeString)
                {
                    case CS_CIE_CALRGB:
                        var oDictRGB = pPtrResolver.GetXRefItem(oColorSpaceArray[1]) as PDFDictionary;
                        m_oAlternateColorSpace = csFactory.CreateCIECalRGB(oDictRGB);
                        return;
                    case CS_CIE_CALGRAY:
                        var oDictGray = pPtrResolver.GetXRefItem(oColorSpaceArray[1]) as PDFDictionary;
                        m_oAlternateColorSpace = csFactory.CreateCIECalGray(oDictGray);
                        return;
                    case CS_CIE_LAB:
                        var oDictLAB = pPtrResolver.GetXRefItem(oColorSpaceArray[1]) as PDFDictionary;
                        m_oAlternateColorSpace = csFactory.CreateCIELab(oDictLAB);
                        return;
                    case CS_CIE_ICCBASED:
                        // A nested ICC alternate is resolved from the component count below.
                        break;
                    default:
                        break;
                }
            }

            // Reached when an array names an unhandled or ICCBased family, or when Alternate is
            // absent or of another type. Any N other than 1, 3 or 4, for example N = 2, leaves the
            // alternate null.
            switch (iComponents)
            {
                case 1:
                    m_oAlternateColorSpace = csFactory.CreateDeviceGray();
                    break;
                case 3:
                    m_oAlternateColorSpace = csFactory.CreateDeviceRGB();
                    break;
                case 4:
                    m_oAlternateColorSpace = csFactory.CreateDeviceCMYK();
                    break;
            }
        }

        /// <summary>
        /// Returns null when no alternate exists, rather than throwing.
        /// </summary>
        public override IColorConverter GetConverter(ComponentInterpolator interpolator, MaskData maskData, bool premultipliedAlpha = false)
        {
            return m_oAlternateColorSpace?.GetConverter(interpolator, maskData, premultipliedAlpha);
        }

        /// <summary>
        /// The ParseColor overloads call the alternate directly, so one must have been chosen
        /// during Parse.
        /// </summary>
        public override BBColor ParseColor(params string[] pComponents)
        {
            return m_oAlternateColorSpace.ParseColor(pComponents);
        }

        public override BBColor ParseColor(params float[] pComponents)
        {
            return m_oAlternateColorSpace.ParseColor(pComponents);
        }

        public override int ParseColorInt(params float[] pComponents)
        {
            return m_oAlternateColorSpace.ParseColorInt(pComponents);
        }

        public override int ParseColorSimpleInt(params int[] pComponents)
        {
            return m_oAlternateColorSpace.ParseColorSimpleInt(pComponents);
        }

        /// <summary>
        /// Default to the alternate colorspace's component count,
        /// otherwise the base component count.
        /// </summary>
        public override int ComponentCount => m_oAlternateColorSpace != null ? m_oAlternateColorSpace.ComponentCount : m_iComponentCount;

        public AColorSpace AlternateColorSpace => m_oAlternateColorSpace;

        /// <summary>
        /// Four 0-to-1 ranges, one pair per component for up to four components.
        /// </summary>
        public static float[] DEFAULT_DECODEARRAY = new float[] { 0, 1, 0, 1, 0, 1, 0, 1 };
    }
}
