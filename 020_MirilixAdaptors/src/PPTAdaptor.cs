/*
 * Exposes the active document's page setup and the plugin's global conversion settings through the
 * property set of APluginAdaptor, and defines PageSize with a table of named paper sizes in
 * inches. Page setup properties read and write string-keyed values on the active document's
 * APageSetup, and most setters wrap their writes between BeginPageSetup and EndPageSetup. The
 * three transfer flags read and write boolean keys on the plugin's GlobalConversionSettings and
 * call Update after each write. Most setters catch exceptions and log them under a CLASS_NAME
 * prefix instead of rethrowing. PageSize values come from the static table, from Find, from
 * CustomPageSize or from the printer-form lookup in the PageSize getter, and two of them compare
 * equal when both dimensions differ by less than 0.3.
 */
using System;
using System.Collections.Generic;
using System.Text;

using SelviDex;
using Mirilix.Core.Logger;

namespace Mirilix.Adaptors
{
    /// <summary>
    /// Every page setup accessor calls m_oPlugin.GetActiveDoc() on each access instead of holding a
    /// document, so it reads or writes whichever document is active at that moment.
    /// </summary>
    public class PPTAdaptor : APluginAdaptor
    {
        /// <summary>
        /// Prefix for log entries, combined with the accessor name, for example
        /// "Mirilix.Adaptors.PPTAdaptor.set_Orientation".
        /// </summary>
        private const string CLASS_NAME = "Mirilix.Adaptors.PPTAdaptor.";
        /// <summary>
        /// Keys into the plugin's GlobalConversionSettings; each Transfer property below reads and
        /// writes exactly one of these three.
        /// </summary>
        private const string TRANSFER_HYPERLINKS = "TransferHyperlinks";
        private const string TRANSFER_FILE_PROPERTIES = "TransferFileProperties";
        private const string TRANSFER_BOOKMARKS = "TransferBookmarks";

        /// <summary>
        /// Integer codes stored under PAGE_ORIENTATION; the Orientation getter maps only these two
        /// values and treats any other stored code as portrait.
        /// </summary>
        private const int ORIENTATION_PORTRAIT = 0;
        private const int ORIENTATION_LANDSCAPE = 2;

        /// <summary>
        /// Key names passed to APageSetup.GetInt, GetString and Set. The internal constructor keeps
        /// outside assemblies from creating instances, and the internal keys can only be named
        /// inside this assembly.
        /// </summary>
        public class PageSetupConst
        {
            public const string DRAWING_COLOR = "DrawingColor";
            public const string FRAME_SLIDES = "FrameSlides";
            public const string INCLUDE_COMMENTS = "IncludeComments";
            public const string OUTPUT_TYPE = "OutputType";
            public const string HANDOUT_ORDER = "HandoutOrder";

            /// <summary>
            /// FitToPage is stored as the string "0" or "1", not as an int, and the ScaleType
            /// accessors compare and write strings to match.
            /// </summary>
            internal const string FIT_TO_PAGE = "FitToPage";
            internal const string PAGE_ORIENTATION = "PageOrientation";
            /// <summary>
            /// The PageSize getter compares this stored name against printer form names, and the
            /// setter writes PageSize.Name here.
            /// </summary>
            internal const string MEDIA_NAME = "MediaName";

            /// <summary>
            /// The PageSize accessors use this key; a value of 1 is the only one under which the
            /// getter looks up MediaName.
            /// </summary>
            public const string PLOT_SIZE_TYPE = "PlotSizeType";
            public const string PAPER_WIDTH = "PaperWidth";
            public const string PAPER_HEIGHT = "PaperHeight";

            internal PageSetupConst()
            {
            }
        }

        /// <summary>
        /// Filter names for GetPages; the constructor uses ALL_SLIDES to set the starting plot
        /// range.
        /// </summary>
        public class PageFilterConst
        {
            public const string CURRENT_SLIDE = "*Current*";
            public const string ALL_SLIDES = "All Slides";
            public const string ALL_SLIDES_BY_NAME = "All Slides by Name";

            internal PageFilterConst()
            {
            }
        }

        //-------------------------------------------------------------------------
        // constructor
        //-------------------------------------------------------------------------
        public PPTAdaptor(APlugin pPlugin, ILogger pLog): base(pPlugin, pLog)
        {
            m_oLog.Log("Type: PPTAdaptor");
            m_oLog.End();
            // The adaptor starts with the range that GetPages returns for the "All Slides" filter,
            // set after the base constructor has stored the plugin and logger.
            this.PlotRange = this.GetPages(PageFilterConst.ALL_SLIDES);
        }

        //-------------------------------------------------------------------------
        // Size
        //-------------------------------------------------------------------------
        public override PageSize PageSize
        {
            // Builds the size from the printer form whose name equals the stored media name, so
            // the result depends on the forms GetPrinterForms returns at call time.
            get
            {
                this.BeginPageSetup();
                ANativeDoc activeDoc = m_oPlugin.GetActiveDoc();
                APageSetup pageSetup = activeDoc.PageSetup;
                int nPlotSizeType = pageSetup.GetInt(PageSetupConst.PLOT_SIZE_TYPE);
                //validate PlotSizeType is set, otherwise no PaperSize specified
                if (nPlotSizeType == 1 && pageSetup.GetInt(PageSetupConst.PLOT_SIZE_TYPE) == 1)
                {
                    string sPageSizeName = pageSetup.GetString(PageSetupConst.MEDIA_NAME);
                    // The match below uses string ==, which is exact and case-sensitive, and the
                    // loop returns the first match, so a duplicated form name yields the earlier
                    // form.
                    List<Media> mediaServices = PushbuttonPub.GetPrinterForms();
                    for (int i = 0; i < mediaServices.Count; ++i)
                    {
                        Media mediaService = mediaServices[i];
                        if (mediaService.MediaName == sPageSizeName)
                        {
                            // A new PageSize is built from the form's own width and height, not
                            // one of the static entries; it still compares equal with == to any
                            // static entry whose dimensions are both within 0.3.
                            return new PageSize(mediaService.MediaName, mediaService.Width, mediaService.Height);
                        }
                    }
                }

                // Reached when the plot size type is not 1, the printer form list is empty, or no
                // form name matches.
                return null;
            }

            set
            {
                // A null value throws NullReferenceException at pSize.Name after BeginPageSetup
                // has run; this setter has no catch, so the exception reaches the caller.
                PageSize pSize = value;
                this.BeginPageSetup();
                APageSetup pageSetup = base.m_oPlugin.GetActiveDoc().PageSetup;
                // The plot size type is set to 1 together with the name so that the getter, which
                // needs type 1, will look the name up. For ISO_A4 the stored name is
                // "ISO_A4_(210.00_x_297.00_MM)", and the getter returns a size only if a printer
                // form has exactly that name.
                pageSetup.Set(PageSetupConst.PLOT_SIZE_TYPE, (Int32) 1);
                pageSetup.Set(PageSetupConst.MEDIA_NAME, pSize.Name);
                // Don't set width and height because PPT 2012 likes to ignore them.
                this.EndPageSetup();
            }
        }

        //-------------------------------------------------------------------------
        // orientation
        //-------------------------------------------------------------------------
        public override BbOrientation Orientation
        {
            // Maps the stored code 0 to Portrait and 2 to Landscape; every other code also reads
            // as Portrait.
            get
            {
                BeginPageSetup();
                APageSetup pageSetup = base.m_oPlugin.GetActiveDoc().PageSetup;
                switch (pageSetup.GetInt(PageSetupConst.PAGE_ORIENTATION))
                {
                    case ORIENTATION_PORTRAIT:
                        return BbOrientation.Portrait;
                    case ORIENTATION_LANDSCAPE:
                        return BbOrientation.Landscape;
                    default:
                        return BbOrientation.Portrait;
                }
            }

            set
            {
                try
                {
                    this.BeginPageSetup();
                    APageSetup pPageSetup = base.m_oPlugin.GetActiveDoc().PageSetup;
                    BbOrientation pOrientation = value;

                    // An enum value other than Portrait or Landscape writes nothing, yet
                    // EndPageSetup still runs.
                    switch (pOrientation)
                    {
                        case BbOrientation.Portrait:
                            pPageSetup.Set(PageSetupConst.PAGE_ORIENTATION, ORIENTATION_PORTRAIT);
                            break;
                        case BbOrientation.Landscape:
                            pPageSetup.Set(PageSetupConst.PAGE_ORIENTATION, ORIENTATION_LANDSCAPE);
                            break;
                    }
                    this.EndPageSetup();
                }
                catch (Exception oEx)
                {
                    // The exception is logged and not rethrown, so the caller sees no failure; an
                    // exception raised before the EndPageSetup call skips that call.
                    m_oLog.Err(CLASS_NAME + "set_Orientation", null, oEx);
                }
            }
        }

        //-------------------------------------------------------------------------
        // scale type
        //-------------------------------------------------------------------------
        public override BbScaleType ScaleType
        {
            // Only the string "1" reads as ScaleToFit; "0", any other string, or null reads as
            // Percent100.
            get
            {
                BeginPageSetup();
                APageSetup pageSetup = base.m_oPlugin.GetActiveDoc().PageSetup;
                switch (pageSetup.GetString(PageSetupConst.FIT_TO_PAGE))
                {
                    case "0":
                        return BbScaleType.Percent100;
                    case "1":
                        return BbScaleType.ScaleToFit;
                    default:
                        return BbScaleType.Percent100;
                }
            }
            set
            {
                try
                {
                    this.BeginPageSetup();
                    APageSetup pPageSetup = base.m_oPlugin.GetActiveDoc().PageSetup;
                    BbScaleType pScaleType = (BbScaleType)value;
                    switch (pScaleType)
                    {
                        case BbScaleType.ScaleToFit:
                            pPageSetup.Set(PageSetupConst.FIT_TO_PAGE, "1");
                            break;
                        case BbScaleType.Percent100:
                            pPageSetup.Set(PageSetupConst.FIT_TO_PAGE, "0");
                            break;
                        // This exception is thrown inside the try, so the catch below logs it and
                        // the caller sees no error. The page setup stays unchanged, and
                        // EndPageSetup does not run for it.
                        default:
                            throw new ArgumentException("Valid arguments are Percent100 and ScaleToFit");
                    }
                    this.EndPageSetup();
                }
                catch (Exception oEx)
                {
                    m_oLog.Err(CLASS_NAME + "set_ScaleType", null, oEx);
                }
            }
        }

        //-------------------------------------------------------------------------
        // scaling
        //-------------------------------------------------------------------------
        public override double CustomScale
        {
            // This adaptor supports only a fixed scale of 1. The setter throws ArgumentException
            // for every value, and with no catch that exception reaches the caller, unlike the
            // ScaleType setter.
            get
            {
                return 1;
            }
            set
            {
                throw new System.ArgumentException();
            }
        }

        /// <summary>
        /// Read from the plugin's GlobalConversionSettings, not from the active document, so no
        /// BeginPageSetup or EndPageSetup is involved.
        /// </summary>
        public override bool TransferBookmarks
        {
            get
            {
                AConversionSettings conversionSettings = m_oPlugin.GlobalConversionSettings;
                return conversionSettings.GetBool(TRANSFER_BOOKMARKS);
            }
            set
            {
                try
                {
                    bool trans = (bool)value;
                    AConversionSettings conversionSettings = m_oPlugin.GlobalConversionSettings;
                    conversionSettings.Set(TRANSFER_BOOKMARKS, trans);
                    // Update runs after Set writes the flag; if Set or the settings lookup throws,
                    // Update is skipped and the error is only logged.
                    conversionSettings.Update();
                }
                catch (Exception ex)
                {
                    m_oLog.Err(CLASS_NAME + "set_TransferBookmarks", null, ex);
                }

            }
        }

        /// <summary>
        /// Same pattern as TransferBookmarks, using the TRANSFER_FILE_PROPERTIES key.
        /// </summary>
        public override bool TransferFileProperties
        {
            get
            {
                AConversionSettings conversionSettings = m_oPlugin.GlobalConversionSettings;
                return conversionSettings.GetBool(TRANSFER_FILE_PROPERTIES);
            }
            set
            {
                try
                {
                    bool trans = (bool)value;
                    AConversionSettings conversionSettings = m_oPlugin.GlobalConversionSettings;
                    conversionSettings.Set(TRANSFER_FILE_PROPERTIES, trans);
                    conversionSettings.Update();
                }
                catch (Exception ex)
                {
                    m_oLog.Err(CLASS_NAME + "set_TransferFileProperties", null, ex);
                }

            }
        }

        /// <summary>
        /// Same pattern as TransferBookmarks, using the TRANSFER_HYPERLINKS key.
        /// </summary>
        public override bool TransferHyperlinks
        {
            get
            {
                AConversionSettings conversionSettings = m_oPlugin.GlobalConversionSettings;
                return conversionSettings.GetBool(TRANSFER_HYPERLINKS);
            }
            set
            {
                try
                {
                    bool trans = (bool)value;
                    AConversionSettings conversionSettings = m_oPlugin.GlobalConversionSettings;
                    conversionSettings.Set(TRANSFER_HYPERLINKS, trans);
                    conversionSettings.Update();
                }
                catch (Exception ex)
                {
                    m_oLog.Err(CLASS_NAME + "set_TransferHyperlinks", null, ex);
                }

            }
        }
    }

    /// <summary>
    /// A named width and height in inches, with equality based only on dimensions within a
    /// tolerance, so differently named sizes can compare equal.
    /// </summary>
    [Serializable]
    public class PageSize
    {
        /// <summary>
        /// Internal, so code outside the assembly obtains instances only through the static
        /// entries, Find or CustomPageSize. The values are not validated, so zero or negative sizes
        /// are accepted.
        /// </summary>
        internal PageSize(string pName, double dWidth, double dHeight)
        {
            m_sName = pName;
            m_dWidth = dWidth;
            m_dHeight = dHeight;
        }


        #region sizes
        /// <summary>
        /// Width comes before height, in inches. These five entries are the only ones that Find
        /// matches by a single bare name.
        /// </summary>
        public static PageSize Letter = new PageSize("Letter", 8.5, 11);
        public static PageSize Tabloid = new PageSize("Tabloid", 11, 17);
        /// <summary>
        /// Ledger is Tabloid with its axes swapped. Because == compares width to width and height
        /// to height, Tabloid == Ledger is false: 11 against 17 differs by 6.
        /// </summary>
        public static PageSize Ledger = new PageSize("Ledger", 17, 11);
        public static PageSize Legal = new PageSize("Legal", 8.5, 14);
        public static PageSize Executive = new PageSize("Executive", 7.25, 10.5);

        /// <summary>
        /// Same dimensions as Letter, so PageSize.ANSI_A == PageSize.Letter is true even though the
        /// names differ.
        /// </summary>
        public static PageSize ANSI_A = new PageSize("ANSI_A_(8.50_x_11.00_Inches)", 8.5, 11);
        public static PageSize ANSI_B = new PageSize("ANSI_B_(11.00_x_17.00_Inches)", 11, 17);
        public static PageSize ANSI_C = new PageSize("ANSI_C_(17.00_x_22.00_Inches)", 17, 22);
        public static PageSize ANSI_D = new PageSize("ANSI_D_(22.00_x_34.00_Inches)", 22, 34);
        public static PageSize ANSI_E = new PageSize("ANSI_E_(34.00_x_44.00_Inches)", 34, 44);
        public static PageSize ANSI_J4 = new PageSize("ANSI_J4_(34.00_x_52.00_Inches)", 34, 52);
        public static PageSize ANSI_J6 = new PageSize("ANSI_J6_(34.00_x_74.00_Inches)", 34, 74);

        public static PageSize ARCH_C = new PageSize("ARCH_C_(18.00_x_24.00_Inches)", 18, 24);
        public static PageSize ARCH_D = new PageSize("ARCH_D_(24.00_x_36.00_Inches)", 24, 36);
        public static PageSize ARCH_E = new PageSize("ARCH_E_(36.00_x_48.00_Inches)", 36, 48);
        public static PageSize ARCH_E1 = new PageSize("ARCH_E1_(30.00_x_42.00_Inches)", 30, 42);

        /// <summary>
        /// ISO sizes are stored in inches although their names give millimetres: 841 mm / 25.4 is
        /// about 33.11 and 1189 mm / 25.4 is about 46.81, stored as 46.80.
        /// </summary>
        public static PageSize ISO_A0 = new PageSize("ISO_A0_(841.00_x_1189.00_MM)", 33.11, 46.80);
        public static PageSize ISO_A1 = new PageSize("ISO_A1_(594.00_x_841.00_MM)", 23.39, 33.11);
        public static PageSize ISO_A2 = new PageSize("ISO_A2_(420.00_x_594.00_MM)", 16.54, 23.39);
        public static PageSize ISO_A3 = new PageSize("ISO_A3_(297.00_x_420.00_MM)", 11.69, 16.54);
        public static PageSize ISO_A4 = new PageSize("ISO_A4_(210.00_x_297.00_MM)", 8.26, 11.69);

        public static PageSize BIND_ANSI_D = new PageSize("BIND_ANSI_D_(22_x_36_Inches)", 22, 36);
        public static PageSize BIND_ARCH_D = new PageSize("BIND_ARCH_D_(24_x_38_Inches)", 24, 38);
        public static PageSize BIND_ANSI_E = new PageSize("BIND_ANSI_E_(34_x_46_Inches)", 34, 46);
        public static PageSize BIND_ARCH_E = new PageSize("BIND_ARCH_E_(36_x_50_Inches)", 36, 50);
        public static PageSize ARCH_E1_H = new PageSize("ARCH_E1_H_(15.0_x_21.0_Inches)", 15, 21);

        /// <summary>
        /// These names have no underscore before the parenthesis, and Find's keys for them match
        /// this exact spelling.
        /// </summary>
        public static PageSize ISO_A0_24 = new PageSize("ISO_A0-24(1189.00_x1682.00_MM)", 46.80, 66.220);
        public static PageSize ISO_A0_26 = new PageSize("ISO_A0-26(1189.00_x2523.00_MM)", 46.80, 99.330);

        public static PageSize ISO_B0 = new PageSize("ISO_B0_(1000.00_x_1414.00_MM)", 39.37, 55.67);
        public static PageSize ISO_B1 = new PageSize("ISO_B1_(707.00_x_1000.00_MM)", 27.83, 39.37);
        public static PageSize ISO_B2 = new PageSize("ISO_B2_(500.00_x_707.00_MM)", 19.69, 27.83);
        public static PageSize ISO_B3 = new PageSize("ISO_B3_(353.00_x_500.00_MM)", 13.9, 19.68);
        public static PageSize ISO_B4 = new PageSize("ISO_B4_(250.00_x_353.00_MM)", 9.85, 13.9);

        public static PageSize ISO_C0 = new PageSize("ISO_C0_(917.00_x_1297.00_MM)", 36.09, 51.07);
        public static PageSize ISO_C1 = new PageSize("ISO_C1_(648.00_x_917.00_MM)", 25.51, 36.09);
        public static PageSize ISO_C2 = new PageSize("ISO_C2_(458.00_x_648.00_MM)", 18.03, 25.51);
        public static PageSize ISO_C3 = new PageSize("ISO_C3_(324.00_x_458.00_MM)", 12.75, 18.03);
        public static PageSize ISO_C4 = new PageSize("ISO_C4_(229.00_x_324.00_MM)", 9.01, 12.75);

        public static PageSize ARCH_A = new PageSize("ARCH_A_(9.00_x_12.00_Inches)", 9, 12);
        public static PageSize ARCH_B = new PageSize("ARCH_B_(12.00_x_18.00_Inches)", 12, 18);

        /// <summary>
        /// The only landscape entry besides Ledger. No Find case returns it, so it is reachable
        /// only as a field.
        /// </summary>
        public static PageSize SLIDE = new PageSize("SLIDE_(10.00_x_7.50_Inches)", 10, 7.5);

        /// <summary>
        /// The space-separated entries repeat the dimensions of the underscore entries, so each one
        /// compares equal with == to its counterpart. Find has no case for these names and returns
        /// null for them.
        /// </summary>
        public static PageSize HEIDI_ANSI_A = new PageSize("ANSI A (8.50 x 11.00 Inches)", 8.5, 11);
        public static PageSize HEIDI_ANSI_B = new PageSize("ANSI B (11.00 x 17.00 Inches)", 11, 17);
        public static PageSize HEIDI_ANSI_C = new PageSize("ANSI C (17.00 x 22.00 Inches)", 17, 22);
        public static PageSize HEIDI_ANSI_D = new PageSize("ANSI D (22.00 x 34.00 Inches)", 22, 34);
        public static PageSize HEIDI_ANSI_E = new PageSize("ANSI E (34.00 x 44.00 Inches)", 34, 44);
        public static PageSize HEIDI_ANSI_J4 = new PageSize("ANSI J4 (34.00 x 52.00 Inches)", 34, 52);
        public static PageSize HEIDI_ANSI_J6 = new PageSize("ANSI J6 (34.00 x 74.00 Inches)", 34, 74);

        public static PageSize HEIDI_ARCH_C = new PageSize("ARCH C (18.00 x 24.00 Inches)", 18, 24);
        public static PageSize HEIDI_ARCH_D = new PageSize("ARCH D (24.00 x 36.00 Inches)", 24, 36);
        public static PageSize HEIDI_ARCH_E = new PageSize("ARCH E (36.00 x 48.00 Inches)", 36, 48);
        public static PageSize HEIDI_ARCH_E1 = new PageSize("ARCH E1 (30.00 x 42.00 Inches)", 30, 42);

        public static PageSize HEIDI_ISO_A0 = new PageSize("ISO A0 (841.00 x 1189.00 MM)", 33.11, 46.80);
        public static PageSize HEIDI_ISO_A1 = new PageSize("ISO A1 (594.00 x 841.00 MM)", 23.39, 33.11);
        public static PageSize HEIDI_ISO_A2 = new PageSize("ISO A2 (420.00 x 594.00 MM)", 16.54, 23.39);
        public static PageSize HEIDI_ISO_A3 = new PageSize("ISO A3 (297.00 x 420.00 MM)", 11.69, 16.54);
        public static PageSize HEIDI_ISO_A4 = new PageSize("ISO A4 (210.00 x 297.00 MM)", 8.26, 11.69);

        public static PageSize HEIDI_BIND_ANSI_D = new PageSize("BIND ANSI D (22 x 36 Inches)", 22, 36);
        public static PageSize HEIDI_BIND_ARCH_D = new PageSize("BIND ARCH D (24 x 38 Inches)", 24, 38);
        public static PageSize HEIDI_BIND_ANSI_E = new PageSize("BIND ANSI E (34 x 46 Inches)", 34, 46);
        public static PageSize HEIDI_BIND_ARCH_E = new PageSize("BIND ARCH E (36 x 50 Inches)", 36, 50);
        public static PageSize HEIDI_ARCH_E1_H = new PageSize("ARCH E1 H (15.0 x 21.0 Inches)", 15, 21);

        public static PageSize HEIDI_ISO_A0_24 = new PageSize("ISO A0-24(1189.00 x1682.00 MM)", 46.80, 66.220);
        public static PageSize HEIDI_ISO_A0_26 = new PageSize("ISO A0-26(1189.00 x2523.00 MM)", 46.80, 99.330);

        public static PageSize HEIDI_ISO_B0 = new PageSize("ISO B0 (1000.00 x 1414.00 MM)", 39.37, 55.67);
        public static PageSize HEIDI_ISO_B1 = new PageSize("ISO B1 (707.00 x 1000.00 MM)", 27.83, 39.37);
        public static PageSize HEIDI_ISO_B2 = new PageSize("ISO B2 (500.00 x 707.00 MM)", 19.69, 27.83);
        public static PageSize HEIDI_ISO_B3 = new PageSize("ISO B3 (353.00 x 500.00 MM)", 13.9, 19.68);
        public static PageSize HEIDI_ISO_B4 = new PageSize("ISO B4 (250.00 x 353.00 MM)", 9.85, 13.9);

        public static PageSize HEIDI_ISO_C0 = new PageSize("ISO C0 (917.00 x 1297.00 MM)", 36.09, 51.07);
        public static PageSize HEIDI_ISO_C1 = new PageSize("ISO C1 (648.00 x 917.00 MM)", 25.51, 36.09);
        public static PageSize HEIDI_ISO_C2 = new PageSize("ISO C2 (458.00 x 648.00 MM)", 18.03, 25.51);
        public static PageSize HEIDI_ISO_C3 = new PageSize("ISO C3 (324.00 x 458.00 MM)", 12.75, 18.03);
        public static PageSize HEIDI_ISO_C4 = new PageSize("ISO C4 (229.00 x 324.00 MM)", 9.01, 12.75);

        public static PageSize HEIDI_ARCH_A = new PageSize("ARCH A (9.00 x 12.00 Inches)", 9, 12);
        public static PageSize HEIDI_ARCH_B = new PageSize("ARCH B (12.00 x 18.00 Inches)", 12, 18);

        #endregion
        /// <summary>
        /// Tolerance in inches used by Equals; a difference must be strictly below it. ISO_A4
        /// against Letter differs by 0.24 in width but 0.69 in height, so they are not equal.
        /// </summary>
        const double FUDGE_FACTOR = 0.3;
        /*===========================================================================
        |  Description: Returns the predefined page size
        |
        */
        public static PageSize Find(string pName)
        {
            // Matches names by exact, case-sensitive string comparison, and each size accepts
            // either its short key or its full underscore name. A null name falls through to
            // default.
            switch (pName)
            {
                // NOTE: For Paper size name like ANSI B (11 x 17) from Word and PPT, ANSI_B_(11.00_x_17.00_Inches) from
                // AutoCAD and  ANSI B (11.00 x 17.00 Inches) from Heidi
                //sLetter
                case "Letter":
                    return PageSize.Letter;
                //sTabloid
                case "Tabloid":
                    return PageSize.Tabloid;
                //sLedger
                case "Ledger":
                    return PageSize.Ledger;
                //sLegal
                case "Legal":
                    return PageSize.Legal;
                //sExecutive
                case "Executive":
                    return PageSize.Executive;

                //sANSI_A
                case "ANSI_A":
                // Both labels return the same static instance, so callers can compare the result
                // by reference as well as with ==.
                case "ANSI_A_(8.50_x_11.00_Inches)":
                    return PageSize.ANSI_A;

                //sANSI_B
                case "ANSI_B":
                case "ANSI_B_(11.00_x_17.00_Inches)":
                    return PageSize.ANSI_B;

                //sANSI_C
                case "ANSI_C":
                case "ANSI_C_(17.00_x_22.00_Inches)":
                    return PageSize.ANSI_C;

                //sANSI_D
                case "ANSI_D":
                case "ANSI_D_(22.00_x_34.00_Inches)":
                    return PageSize.ANSI_D;

                //sANSI_E
                case "ANSI_E":
                case "ANSI_E_(34.00_x_44.00_Inches)":
                    return PageSize.ANSI_E;

                //sANSI_J4
                case "ANSI_J4":
                case "ANSI_J4_(34.00_x_52.00_Inches)":
                    return PageSize.ANSI_J4;

                //sANSI_J6
                case "ANSI_J6":
                case "ANSI_J6_(34.00_x_74.00_Inches)":
                    return PageSize.ANSI_J6;

                //sARCH_C
                case "ARCH_C":
                case "ARCH_C_(18.00_x_24.00_Inches)":
                    return PageSize.ARCH_C;

                //sARCH_D
                case "ARCH_D":
                case "ARCH_D_(24.00_x_36.00_Inches)":
                    return PageSize.ARCH_D;

                //sARCH_E
                case "ARCH_E":
                case "ARCH_E_(36.00_x_48.00_Inches)":
                    return PageSize.ARCH_E;

                //sARCH_E1
                case "ARCH_E1":
                case "ARCH_E1_(30.00_x_42.00_Inches)":
                    return PageSize.ARCH_E1;

                //sISO_A0
                case "ISO_A0":
                case "ISO_A0_(841.00_x_1189.00_MM)":
                    return PageSize.ISO_A0;

                //sISO_A1
                case "ISO_A1":
                case "ISO_A1_(594.00_x_841.00_MM)":
                    return PageSize.ISO_A1;

                //sISO_A2
                case "ISO_A2":
                case "ISO_A2_(420.00_x_594.00_MM)":
                    return PageSize.ISO_A2;

                //sISO_A3
                case "ISO_A3":
                case "ISO_A3_(297.00_x_420.00_MM)":
                    return PageSize.ISO_A3;

                //sISO_A4
                case "ISO_A4":
                case "ISO_A4_(210.00_x_297.00_MM)":
                    return PageSize.ISO_A4;

                //sBIND_ANSI_D
                case "BIND_ANSI_D":
                case "BIND_ANSI_D_(22_x_36_Inches)":
                    return PageSize.BIND_ANSI_D;

                //sBIND_ARCH_D
                case "BIND_ARCH_D":
                case "BIND_ARCH_D_(24_x_38_Inches)":
                    return PageSize.BIND_ARCH_D;

                //sBIND_ANSI_E
                case "BIND_ANSI_E":
                case "BIND_ANSI_E_(34_x_46_Inches)":
                    return PageSize.BIND_ANSI_E;

                //sBIND_ARCH_E
                case "BIND_ARCH_E":
                case "BIND_ARCH_E_(36_x_50_Inches)":
                    return PageSize.BIND_ARCH_E;

                //sARCH_E1_H
                case "ARCH_E1_H":
                case "ARCH_E1_H_(15.0_x_21.0_Inches)":
                    return PageSize.ARCH_E1_H;

                //sISO_A0_24
                case "ISO_A0-24":
                // The short key keeps the hyphen of the full name, so "ISO_A0_24" with an
                // underscore is not matched.
                case "ISO_A0-24(1189.00_x1682.00_MM)":
                    return PageSize.ISO_A0_24;

                //sISO_A0_26
                case "ISO_A0-26":
                case "ISO_A0-26(1189.00_x2523.00_MM)":
                    return PageSize.ISO_A0_26;

                //sISO_B0
                case "ISO_B0":
                case "ISO_B0_(1000.00_x_1414.00_MM)":
                    return PageSize.ISO_B0;

                //sISO_B1
                case "ISO_B1":
                case "ISO_B1_(707.00_x_1000.00_MM)":
                    return PageSize.ISO_B1;

                //sISO_B2
                case "ISO_B2":
                case "ISO_B2_(500.00_x_707.00_MM)":
                    return PageSize.ISO_B2;

                //sISO_B3
                case "ISO_B3":
                case "ISO_B3_(353.00_x_500.00_MM)":
                    return PageSize.ISO_B3;

                //sISO_B4
                case "ISO_B4":
                case "ISO_B4_(250.00_x_353.00_MM)":
                    return PageSize.ISO_B4;

                //sISO_C0
                case "ISO_C0":
                case "ISO_C0_(917.00_x_1297.00_MM)":
                    return PageSize.ISO_C0;


                //sISO_C1
                case "ISO_C1":
                case "ISO_C1_(648.00_x_917.00_MM)":
                    return PageSize.ISO_C1;

                //sISO_C2
                case "ISO_C2":
                case "ISO_C2_(458.00_x_648.00_MM)":
                    return PageSize.ISO_C2;

                //sISO_C3
                case "ISO_C3":
                case "ISO_C3_(324.00_x_458.00_MM)":
                    return PageSize.ISO_C3;

                //sISO_C4
                case "ISO_C4":
                case "ISO_C4_(229.00_x_324.00_MM)":
                    return PageSize.ISO_C4;

                //sARCH_A
                case "ARCH_A":
                case "ARCH_A_(9.00_x_12.00_Inches)":
                    return PageSize.ARCH_A;

                //sARCH_B
                case "ARCH_B":
                case "ARCH_B_(12.00_x_18.00_Inches)":
                    return PageSize.ARCH_B;


                // Covers unknown names, different letter case, the space-separated names, and
                // SLIDE.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Public factory for sizes that are not in the table; the result compares equal with == to
        /// any table entry whose width and height are both within 0.3.
        /// </summary>
        public static PageSize CustomPageSize(string pName, double dWidth, double dHeight)
        {
            return new PageSize(pName, dWidth, dHeight);
        }

        #region Properties
        /// <summary>
        /// Read-only views of the values fixed in the constructor.
        /// </summary>
        public string Name { get { return m_sName; } }
        public double Width { get { return m_dWidth; } }
        public double Height { get { return m_dHeight; } }
        #endregion


        #region Overrides

        /*===========================================================================
        |  These fudge factors are used to make nearly equal pages equivalent
        |
        */
        public static bool operator ==(PageSize x, PageSize y)
        {
            // Two null operands are equal, and a null left operand never equals a non-null right
            // operand. A non-null left operand with a null right operand reaches Equals, which
            // returns false.
            if (Object.ReferenceEquals(x, null))
                return Object.ReferenceEquals(y, null);
            return x.Equals(y);
        }

        public static bool operator !=(PageSize x, PageSize y)
        {
            return !(x == y);
        }

        /// <summary>
        /// Name is ignored; only the dimensions decide. The tolerance is not transitive: widths 8.5
        /// and 8.75 are equal, 8.75 and 9.0 are equal, but 8.5 and 9.0 differ by 0.5 and are not.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (obj is PageSize)
            {
                PageSize page = (PageSize)obj;

                // Both axes must pass, and they are compared without swapping, so a portrait size
                // never equals its landscape form unless the width and height themselves are
                // within 0.3 of each other.
                if ((Math.Abs(this.Width - page.Width) < FUDGE_FACTOR) &&
                    (Math.Abs(this.Height - page.Height) < FUDGE_FACTOR))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Null and objects of other types are never equal to a PageSize.
                return false;
            }
        }

        /// <summary>
        /// The hash is a constant, because Equals uses a tolerance and any dimension-based hash
        /// could separate instances that Equals calls equal. Dictionary and hash set lookups stay
        /// correct but fall back to linear comparison.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }
        #endregion

        //-------------------------------------------------------------------
        // member variables
        //-------------------------------------------------------------------
        private string m_sName;
        /// <summary>
        /// Assigned only in the constructor, and no setter exists, so dimensions never change after
        /// a PageSize is created.
        /// </summary>
        private double m_dWidth;
        private double m_dHeight;
    }
}
