/*
 * Supplies page-setup data for Word, Excel and PowerPoint conversion: three catalogs of Media
 * paper sizes, a lookup that turns an Aspose.Cells PaperSizeType into a width and height in
 * points, and a set of string constants that name page settings. Each catalog property checks its
 * private static list. On the first read it fills the list with Media entries. Every later read
 * returns that same list instance, so all callers share one mutable list per application. The
 * point lookup stands alone and reads none of the catalogs or constants.
 */
using System.Collections.Generic;
using Aspose.Cells;
using SelviDex;
using CoreLocT=Mirilix.Plugin.Localization.Properties.Translated.Resources;

namespace Mirilix.Distillery
{
    /// <summary>
    /// Every member is static or a nested type, so nothing here depends on an instance, and the
    /// three catalogs are shared across all callers in the process.
    /// </summary>
    public class OfficePageSettings
    {
        /// <summary>A page's orientation as the PDF post-processing reads it (0 portrait).</summary>
        public enum Orientation
        {
            /// <summary>
            /// Portrait is 0, so an Orientation left at its default value reads as portrait.
            /// </summary>
            Portrait = 0,
            Landscape = 1
        }

        /// <summary>The stored DrawingColor of an Excel page setup (Excel's black-and-white flag).</summary>
        public enum DrawingColor
        {
            /// <summary>
            /// Only the black-and-white value has a name, so any other stored number casts to an
            /// unnamed value of this enum rather than failing.
            /// </summary>
            BlackAndWhite = 1
        }

        /// <summary>Where cell comments print, as Excel numbers it.</summary>
        public enum PrintCommentsType
        {
            /// <summary>
            /// The values are neither consecutive nor all positive, so convert between them and int
            /// only with a cast, never by position or index. Each member must keep its exact number
            /// to match Excel's numbering.
            /// </summary>
            DoNotPrint = -4142,
            AtEndOfSheet = 1,
            AsDisplayed = 16
        }

        /// <summary>How cell errors print, as Excel numbers it.</summary>
        public enum PrintErrorType
        {
            /// <summary>
            /// These run from 0 to 3 in order, so a stored int in that range casts directly to a
            /// member.
            /// </summary>
            AsDisplayed = 0,
            Blank = 1,
            Dash = 2,
            NotAvailable = 3
        }

        /// <summary>
        /// Word catalog, built on first read. Each entry carries its own unit: inches for the US
        /// and ARCH sizes, millimetres for the ISO, JIS and Quarto sizes. Two entries' dimensions
        /// can only be compared after converting by that unit. Callers see the entries in the order
        /// of the Add calls.
        /// </summary>
        public static List<Media> WordPaperSizes
        {
            get {
                // A null field means the list has not been built yet. Only this getter assigns the
                // field, so the list is filled once. The display names are read from the resources
                // at that moment and kept for every later read.
                if (_wordPaperSizes == null) {
                    _wordPaperSizes = new List<Media>();
                    // The final number differs between catalogs for the same sheet. Letter gets 9
                    // here, 1 in the Excel list and 1 in the PowerPoint list, so a number taken
                    // from one catalog cannot be looked up in another.
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperLetter, 8.5, 11.0, true, MediaUnits.Inches, 9));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperTabloid, 11.0, 17.0, true, MediaUnits.Inches, 13));
                    // Ledger is given as 17 by 11, the larger number first, while Tabloid above is
                    // 11 by 17. Both orders occur in these catalogs, as with ARCH_B and Slide
                    // below, so the order of the two numbers does not follow one rule.
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperLedger, 17.0, 11.0, true, MediaUnits.Inches, 7));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperLegal, 8.5, 14.0, true, MediaUnits.Inches, 8));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperStatement, 5.5, 8.5, true, MediaUnits.Inches, 12));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperExecutive, 7.5, 10.5, true, MediaUnits.Inches, 5));
                    // ISO A3 is the first millimetre entry. Its numbers, 297 by 420, are read
                    // together with MediaUnits.Millimeters, not as inches.
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperISO_A3, 297, 420, true, MediaUnits.Millimeters, 0));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperISO_A4, 210, 297, true, MediaUnits.Millimeters, 1));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperISO_A5, 148, 210, true, MediaUnits.Millimeters, 2));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperJIS_B4, 257, 364, true, MediaUnits.Millimeters, 3));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperFolio, 8.5, 13.0, true, MediaUnits.Inches, 6));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperQuarto, 215, 275, true, MediaUnits.Millimeters, 11));
                    // From here to the end of the list, every entry shares the final number 17, so
                    // that number alone cannot tell these sizes apart. ANSI_A_H also has the same
                    // 5.5 by 8.5 inches as Statement, so telling those two apart needs the name.
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperANSI_A_H, 5.5, 8.5, true, MediaUnits.Inches, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperANSI_C, 17.0, 22.0, true, MediaUnits.Inches, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperANSI_D, 22.0, 34.0, true, MediaUnits.Inches, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperANSI_E, 34.0, 44.0, true, MediaUnits.Inches, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperANSI_J4, 34.0, 52.0, true, MediaUnits.Inches, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperANSI_J6, 34.0, 74.0, true, MediaUnits.Inches, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperARCH_A, 9.0, 12.0, true, MediaUnits.Inches, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperARCH_B, 12.0, 8.0, true, MediaUnits.Inches, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperARCH_C, 18.0, 24.0, true, MediaUnits.Inches, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperARCH_D, 24.0, 36.0, true, MediaUnits.Inches, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperARCH_E, 36.0, 48.0, true, MediaUnits.Inches, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperARCH_E1, 30.0, 42.0, true, MediaUnits.Inches, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperARCH_E1_H, 15, 21, true, MediaUnits.Inches, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperBIND_ANSI_D, 22.0, 36.0, true, MediaUnits.Inches, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperBIND_ANSI_E, 24.0, 38.0, true, MediaUnits.Inches, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperBIND_ARCH_D, 24.0, 38.0, true, MediaUnits.Inches, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperBIND_ARCH_E, 36.0, 50.0, true, MediaUnits.Inches, 17));
                    // The ISO A, B and C series from here on are whole millimetres. For example,
                    // A0 is 841 by 1189 and A1 is 594 by 841, its width becoming the next size's
                    // height.
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperISO_A0, 841, 1189, true, MediaUnits.Millimeters, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperISO_A0_24, 1189, 1682, true, MediaUnits.Millimeters, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperISO_A0_26, 1189, 2523, true, MediaUnits.Millimeters, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperISO_A1, 594, 841, true, MediaUnits.Millimeters, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperISO_A2, 420, 594, true, MediaUnits.Millimeters, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperISO_B0, 1000, 1414, true, MediaUnits.Millimeters, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperISO_B1, 707, 1000, true, MediaUnits.Millimeters, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperISO_B2, 500, 707, true, MediaUnits.Millimeters, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperISO_B3, 353, 500, true, MediaUnits.Millimeters, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperISO_B4, 250, 353, true, MediaUnits.Millimeters, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperISO_C0, 917, 1297, true, MediaUnits.Millimeters, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperISO_C1, 648, 917, true, MediaUnits.Millimeters, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperISO_C2, 458, 648, true, MediaUnits.Millimeters, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperISO_C3, 324, 458, true, MediaUnits.Millimeters, 17));
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperISO_C4, 229, 324, true, MediaUnits.Millimeters, 17));
                    // Slide, 10 by 7.5 inches, lists the larger number first, unlike most of the
                    // paper sizes around it.
                    _wordPaperSizes.Add(new Media("Word", CoreLocT.PaperSlide, 10, 7.5, true, MediaUnits.Inches, 17));
                }
                // Returns the cached list itself, so an Add or Remove by any caller changes what
                // every later reader of WordPaperSizes gets.
                return _wordPaperSizes;
            }
        }

        /// <summary>
        /// Excel catalog, cached the same way as the Word one. Here every entry has its own final
        /// number, with no repeats across the 47 entries. A number therefore picks out exactly one
        /// Excel entry, unlike the repeated 17 in the Word list.
        /// </summary>
        public static List<Media> ExcelPaperSizes
        {
            get {
                if (_excelPaperSizes == null) {
                    _excelPaperSizes = new List<Media>();
                    // The first four entries' names come from their inch dimensions, for example 9
                    // by 11 and 10 by 14.
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.Paper9x11, 9.0, 11.0, true, MediaUnits.Inches, 44));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.Paper10x11, 10.0, 11.0, true, MediaUnits.Inches, 45));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.Paper10x14, 10.0, 14.0, true, MediaUnits.Inches, 16));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.Paper15x11, 15.0, 11.0, true, MediaUnits.Inches, 46));
                    // The three ANSI sheet entries list the larger number first: 22 by 17, 34 by
                    // 22 and 44 by 34. The matching CSheet, DSheet and ESheet cases in
                    // GetExcelPaperSizeInPoints give the smaller number as the width.
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperANSI_C_Sheet, 22.0, 17.0, true, MediaUnits.Inches, 24));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperANSI_D_Sheet, 34.0, 22.0, true, MediaUnits.Inches, 25));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperANSI_E_Sheet, 44.0, 34.0, true, MediaUnits.Inches, 26));
                    // The envelope entries use fractional inches in eighths, for example 3.625 and
                    // 8.875, so their point values come out exact when multiplied by 72.
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperEnvelopePersonal, 3.625, 6.5, true, MediaUnits.Inches, 38));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperEnvelope9, 3.875, 8.875, true, MediaUnits.Inches, 19));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperEnvelope10, 4.125, 9.5, true, MediaUnits.Inches, 20));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperEnvelope11, 4.5, 10.375, true, MediaUnits.Inches, 21));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperEnvelope12, 4.5, 11.0, true, MediaUnits.Inches, 22));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperEnvelope14, 5.0, 11.5, true, MediaUnits.Inches, 23));
                    // Envelope B4 and the ISO B4 entry further down both have 250 by 353
                    // millimetres but carry the different final numbers 33 and 42. The number, not
                    // the size, tells them apart.
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperEnvelopeB4, 250, 353, true, MediaUnits.Millimeters, 33));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperEnvelopeB5, 176, 250, true, MediaUnits.Millimeters, 34));
                    // B6 is 176 by 125 millimetres, the only envelope entry that lists the larger
                    // number first.
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperEnvelopeB6, 176, 125, true, MediaUnits.Millimeters, 35));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperEnvelopeC3, 324, 458, true, MediaUnits.Millimeters, 29));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperEnvelopeC4, 229, 324, true, MediaUnits.Millimeters, 30));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperEnvelopeC5, 162, 229, true, MediaUnits.Millimeters, 28));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperEnvelopeC6, 114, 162, true, MediaUnits.Millimeters, 31));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperEnvelopeC65, 114, 229, true, MediaUnits.Millimeters, 32));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperEnvelopeDL, 110, 220, true, MediaUnits.Millimeters, 27));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperEnvelopeItaly, 110, 230, true, MediaUnits.Millimeters, 36));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperEnvelopeMonarch, 3.875, 7.5, true, MediaUnits.Inches, 37));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperExecutive, 7.5, 10.5, true, MediaUnits.Inches, 7));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperFanfoldLegalGerman, 8.5, 13.0, true, MediaUnits.Inches, 41));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperFanfoldStdGerman, 8.5, 12.0, true, MediaUnits.Inches, 40));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperFanfoldUS, 14.875, 11.0, true, MediaUnits.Inches, 39));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperFolio, 8.5, 13.0, true, MediaUnits.Inches, 14));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperISO_A2, 420, 594, true, MediaUnits.Millimeters, 66));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperISO_A3, 297, 420, true, MediaUnits.Millimeters, 8));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperISO_A4, 210, 297, true, MediaUnits.Millimeters, 9));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperISO_A4_Extra, 236, 322, true, MediaUnits.Millimeters, 53));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperISO_A5, 148, 210, true, MediaUnits.Millimeters, 11));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperISO_A6, 105, 148, true, MediaUnits.Millimeters, 70));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperISO_B4, 250, 353, true, MediaUnits.Millimeters, 42));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperJIS_B4, 257, 364, true, MediaUnits.Millimeters, 12));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperLegal, 8.5, 14.0, true, MediaUnits.Inches, 5));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperLegalExtra, 9.5, 15.0, true, MediaUnits.Inches, 51));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperLedger, 17.0, 11.0, true, MediaUnits.Inches, 4));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperLetter, 8.5, 11.0, true, MediaUnits.Inches, 1));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperLetterExtra, 9.5, 12.0, true, MediaUnits.Inches, 50));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperQuarto, 215, 275, true, MediaUnits.Millimeters, 15));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperStatement, 5.5, 8.5, true, MediaUnits.Inches, 6));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperSuperB, 305, 487, true, MediaUnits.Millimeters, 58));
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperTabloid, 11.0, 17.0, true, MediaUnits.Inches, 3));
                    // 11.66 inches is not a whole number of eighths, so its point width, 11.66 ×
                    // 72 = 839.52, is not a whole number.
                    _excelPaperSizes.Add(new Media("Excel", CoreLocT.PaperTabloidExtra, 11.66, 18.0, true, MediaUnits.Inches, 52));
                }
                // Returns the one shared instance, as the Word property does.
                return _excelPaperSizes;
            }
        }
        
        /// <summary>
        /// PowerPoint catalog, cached the same way. Its final numbers run from 1 to 15 in Add
        /// order, with 6 not used.
        /// </summary>
        public static List<Media> PowerPointPaperSizes
        {
            get {
                if (_pptPaperSizes == null) {
                    _pptPaperSizes = new List<Media>();
                    _pptPaperSizes.Add(new Media("PowerPoint", CoreLocT.PaperLetter, 8.5, 11.0, true, MediaUnits.Inches, 1));
                    _pptPaperSizes.Add(new Media("PowerPoint", CoreLocT.PaperISO_A4, 210, 297, true, MediaUnits.Millimeters, 2));
                    // The 35mm slide is 35 by 22 millimetres, wider than tall. The overhead slide
                    // on the next line is 10 by 7.5 inches.
                    _pptPaperSizes.Add(new Media("PowerPoint", CoreLocT.Paper35mmSlide, 35, 22, true, MediaUnits.Millimeters, 3));
                    _pptPaperSizes.Add(new Media("PowerPoint", CoreLocT.PaperOverheadSlide, 10, 7.5, true, MediaUnits.Inches, 4));
                    // Banner is 8 by 1 inch, the narrowest height in any of the three catalogs.
                    _pptPaperSizes.Add(new Media("PowerPoint", CoreLocT.PaperBanner, 8, 1, true, MediaUnits.Inches, 5));
                    _pptPaperSizes.Add(new Media("PowerPoint", CoreLocT.PaperLedger, 17, 11, true, MediaUnits.Inches, 7));
                    _pptPaperSizes.Add(new Media("PowerPoint", CoreLocT.PaperISO_A3, 297, 420, true, MediaUnits.Millimeters, 8));
                    _pptPaperSizes.Add(new Media("PowerPoint", CoreLocT.PaperISO_B4, 250, 353, true, MediaUnits.Millimeters, 9));
                    _pptPaperSizes.Add(new Media("PowerPoint", CoreLocT.PaperISO_B5, 176, 250, true, MediaUnits.Millimeters, 10));
                    _pptPaperSizes.Add(new Media("PowerPoint", CoreLocT.PaperJIS_B4, 257, 364, true, MediaUnits.Millimeters, 11));
                    _pptPaperSizes.Add(new Media("PowerPoint", CoreLocT.PaperJIS_B5, 182, 257, true, MediaUnits.Millimeters, 12));
                    _pptPaperSizes.Add(new Media("PowerPoint", CoreLocT.PaperHagakiCard, 100, 148, true, MediaUnits.Millimeters, 13));
                    // These two display names are plain literals, not resource strings, so they
                    // stay the same in every language. Their inch dimensions, 16 by 9 and 16 by
                    // 10, match the names.
                    _pptPaperSizes.Add(new Media("PowerPoint", "16x9", 16.0, 9.0, true, MediaUnits.Inches, 14));
                    _pptPaperSizes.Add(new Media("PowerPoint", "16x10", 16.0, 10.0, true, MediaUnits.Inches, 15));
                }
                return _pptPaperSizes;
            }
        }

        /// <summary>
        /// Converts an Excel paper size to portrait-style width and height in points. It multiplies
        /// inch sizes by 72 and millimetre sizes by 2.83464567. Every branch, including the
        /// default, assigns both out parameters, as C# requires before returning. For example, A4
        /// gives 210 × 2.83464567 ≈ 595.28 by 297 × 2.83464567 ≈ 841.89.
        /// </summary>
        public static void GetExcelPaperSizeInPoints(PaperSizeType paperSize, out double width, out double height)
        {
            // Points per inch. A product of two integers, such as 10 * dpc = 720, is computed as
            // int and then widened to double on assignment, which is exact at these sizes.
            int dpc = 72;
            // Points per millimetre: 72 divided by 25.4, rounded to eight decimal places. Every
            // millimetre-based case below multiplies by this value.
            double cmpp = 2.83464567;
            switch (paperSize)
            {
                // Paper10x14 gives 720 by 1008 points.
                case PaperSizeType.Paper10x14:
                    width = 10 * dpc;
                    height = 14 * dpc;
                    break;
                // Paper11x17 and PaperTabloid give the same result, 792 by 1224 points.
                case PaperSizeType.Paper11x17:
                    width = 11 * dpc;
                    height = 17 * dpc;
                    break;
                case PaperSizeType.PaperA3:
                    width = 297* cmpp;
                    height = 420* cmpp;
                    break;
                case PaperSizeType.PaperA4:
                    width = 210* cmpp;
                    height = 297* cmpp;
                    break;
                // A4Small returns exactly the A4 values. LetterSmall and Note return exactly the
                // Letter values. The output therefore cannot tell these variants from their base
                // size.
                case PaperSizeType.PaperA4Small:
                    width = 210* cmpp;
                    height = 297* cmpp;
                    break;
                case PaperSizeType.PaperA5:
                    width = 148* cmpp;
                    height = 210* cmpp;
                    break;
                case PaperSizeType.PaperB4:
                    width = 250* cmpp;
                    height = 354* cmpp;
                    break;
                case PaperSizeType.PaperB5:
                    width = 176* cmpp;
                    height = 250* cmpp;
                    break;
                // The C, D and E sheets give the smaller dimension as width. CSheet gives 1224 by
                // 1584 points.
                case PaperSizeType.PaperCSheet:
                    width = 17 * dpc;
                    height = 22 * dpc;
                    break;
                case PaperSizeType.PaperDSheet:
                    width = 22 * dpc;
                    height = 34 * dpc;
                    break;
                // Envelope10 gives 4.125 × 72 = 297 by 9.5 × 72 = 684 points.
                case PaperSizeType.PaperEnvelope10:
                    width = 4.125 * dpc;
                    height = 9.5 * dpc;
                    break;
                case PaperSizeType.PaperEnvelope11:
                    width = 4.5 * dpc;
                    height = 10.375 * dpc;
                    break;
                case PaperSizeType.PaperEnvelope12:
                    width = 4.5 * dpc;
                    height = 11 * dpc;
                    break;
                case PaperSizeType.PaperEnvelope14:
                    width = 5 * dpc;
                    height = 11.5 * dpc;
                    break;
                case PaperSizeType.PaperEnvelope9:
                    width = 3.875 * dpc;
                    height = 8.875 * dpc;
                    break;
                case PaperSizeType.PaperEnvelopeB4:
                    width = 250* cmpp;
                    height = 353* cmpp;
                    break;
                case PaperSizeType.PaperEnvelopeB5:
                    width = 176* cmpp;
                    height = 250* cmpp;
                    break;
                case PaperSizeType.PaperEnvelopeB6:
                    width = 176* cmpp;
                    height = 125* cmpp;
                    break;
                case PaperSizeType.PaperEnvelopeC3:
                    width = 324* cmpp;
                    height = 458* cmpp;
                    break;
                case PaperSizeType.PaperEnvelopeC4:
                    width = 229* cmpp;
                    height = 324* cmpp;
                    break;
                case PaperSizeType.PaperEnvelopeC5:
                    width = 162* cmpp;
                    height = 229* cmpp;
                    break;
                case PaperSizeType.PaperEnvelopeC6:
                    width = 114* cmpp;
                    height = 162* cmpp;
                    break;
                case PaperSizeType.PaperEnvelopeC65:
                    width = 114* cmpp;
                    height = 229* cmpp;
                    break;
                // DL gives about 311.81 by 623.62 points, from 110 and 220 millimetres.
                case PaperSizeType.PaperEnvelopeDL:
                    width = 110* cmpp;
                    height = 220* cmpp;
                    break;
                case PaperSizeType.PaperEnvelopeItaly:
                    width = 110* cmpp;
                    height = 230* cmpp;
                    break;
                case PaperSizeType.PaperEnvelopeMonarch:
                    width = 3.875 * dpc;
                    height = 7.5 * dpc;
                    break;
                case PaperSizeType.PaperEnvelopePersonal:
                    width = 3.625 * dpc;
                    height = 6.5 * dpc;
                    break;
                case PaperSizeType.PaperESheet:
                    width = 34 * dpc;
                    height = 44 * dpc;
                    break;
                case PaperSizeType.PaperExecutive:
                    width = 7.5 * dpc;
                    height = 10.5 * dpc;
                    break;
                case PaperSizeType.PaperFanfoldLegalGerman:
                    width = 8.5 * dpc;
                    height = 13 * dpc;
                    break;
                case PaperSizeType.PaperFanfoldStdGerman:
                    width = 8.5 * dpc;
                    height = 12 * dpc;
                    break;
                // FanfoldUS gives 1071 by 792 points. Like Ledger and EnvelopeB6, it is a case
                // where the width exceeds the height.
                case PaperSizeType.PaperFanfoldUS:
                    width = 14.875 * dpc;
                    height = 11 * dpc;
                    break;
                case PaperSizeType.PaperFolio:
                    width = 8.5 * dpc;
                    height = 13 * dpc;
                    break;
                case PaperSizeType.PaperLedger:
                    width = 17 * dpc;
                    height = 11 * dpc;
                    break;
                case PaperSizeType.PaperLegal:
                    width = 8.5 * dpc;
                    height = 14 * dpc;
                    break;
                // Letter gives 612 by 792 points, the same pair the default branch returns.
                case PaperSizeType.PaperLetter:
                    width = 8.5 * dpc;
                    height = 11 * dpc;
                    break;
                case PaperSizeType.PaperLetterSmall:
                    width = 8.5 * dpc;
                    height = 11 * dpc;
                    break;
                case PaperSizeType.PaperNote:
                    width = 8.5 * dpc;
                    height = 11 * dpc;
                    break;
                case PaperSizeType.PaperQuarto:
                    width = 215* cmpp;
                    height = 275* cmpp;
                    break;
                case PaperSizeType.PaperStatement:
                    width = 5.5 * dpc;
                    height = 8.5 * dpc;
                    break;
                case PaperSizeType.PaperTabloid:
                    width = 11 * dpc;
                    height = 17 * dpc;
                    break;
                // Any PaperSizeType not listed above gets 612 by 792, the Letter size, and raises
                // no error. An unlisted size is therefore indistinguishable from Letter in the
                // output.
                default:
                    height = 792;
                    width = 612;
                    break;
            }
        }

        /// <summary>
        /// Each constant's value is the exact text of a page-setting name. Renaming the identifier
        /// only changes C# references, but editing the text changes the name itself. As public
        /// const values, they are copied into other assemblies when those compile, so a changed
        /// value needs those assemblies rebuilt.
        /// </summary>
        public const string PAPER_MARGIN_TOP = "PaperMarginTop";

        public const string PAPER_MARGIN_BOTTOM = "PaperMarginBottom";

        public const string PAPER_MARGIN_LEFT = "PaperMarginLeft";

        public const string PAPER_MARGIN_RIGHT = "PaperMarginRight";

        public const string PAPER_MARGIN_HEADER = "PaperMarginHeader";

        public const string PAPER_MARGIN_FOOTER = "PaperMarginFooter";

        /// <summary>
        /// The text matches the constant name apart from casing and underscores, the same pattern
        /// as the margin constants above.
        /// </summary>
        public const string USE_STANDARD_MARGINS = "UseStandardMargins";

        /// <summary>
        /// gets or sets the size (in hundredths of an inch) of binding space added to print position
        /// </summary>
        public const string PAPER_GUTTER = "PaperGutter";

        public const string PAPER_GUTTER_POSITION = "PaperGutterPosition";

        /// <summary>
        /// gets or sets a value indicating whether a page is printed in draft.
        /// </summary>
        public const string DRAFT_QUALITY = "DraftQuality";

        /// <summary>
        /// gets or sets a value indicating whether to print comments; applies just to Excel documents
        /// </summary>
        public const string PRINT_COMMENTS = "PrintComments";

        /// <summary>
        /// gets or sets a value indicating whether to print cell errors; applies just to excel docs
        /// </summary>
        public const string PRINT_CELL_ERRORS = "PrintCellErrors";

        /// <summary>
        /// indicates whether gridlines in Excel should be printed
        /// </summary>
        public const string PRINT_GRIDLINES = "PrintGridlines";

        /// <summary>
        /// indicates whether chart size should be full page
        /// </summary>
        public const string CHART_SIZE = "ChartSize";

        /// <summary>
        /// indicates whether plot size is user defined (false) or default (true)
        /// </summary>
        public const string PLOT_SIZE_TYPE = "PlotSizeType";

        public const string MEDIA_NAME = "MediaName";

        public const string MEDIAS = "Medias";

        public const string UNDEFINED_PAPER_SIZE = "UndefinedPaperSize";

        public const string PAPER_WIDTH = "PaperWidth";

        public const string PAPER_HEIGHT = "PaperHeight";

        /// <summary>
        /// The text is "PageOrientation", which differs from the constant's name. Anything matching
        /// settings by string must use that text, not NATIVE_PAGE_ORIENTATION.
        /// </summary>
        public const string NATIVE_PAGE_ORIENTATION = "PageOrientation";

        public const string PAPER_SCALE_TYPE = "PaperScaleType";

        /// <summary>
        /// page setting for excel drawing colors
        /// </summary>
        public const string DRAWING_COLOR = "DrawingColor";

        /// <summary>
        /// user specified units setting
        /// </summary>
        public const string UNITS = "Units";

        /// <summary>
        /// native units for converting word tables and page breaks
        /// </summary>
        public const string NATIVE_UNIT = "NativeUnit";

        public const string USE_ZOOM = "UseZoom";

        public const string ZOOM = "Zoom";

        public const string FIT_TO_PAGES_TALL = "FitToPagesTall";

        public const string FIT_TO_PAGES_WIDE = "FitToPagesWide";

        /// <summary>
        /// Excel page breaks
        /// </summary>
        public const string HPAGE_BREAKS = "HorizonatalBreaks";

        /// <summary>
        /// Excel page breaks
        /// </summary>
        public const string VPAGE_BREAKS = "VerticalBreaks";

        /// <summary>
        /// Word doc page count
        /// </summary>
        public const string WORD_DOC_PAGE_COUNT = "WordDocPageCount";

        /// <summary>
        /// Hyperlink name prefix that identifies hyperlinks as word bookmarks
        /// </summary>
        public const string BOOKMARK_NAME_PREFIX = "BookMarkNamePrefix";

        /// <summary>
        /// Holds the Word catalog. It stays null until WordPaperSizes is first read. Only that
        /// getter assigns it, and nothing clears it, so one list serves the class for as long as it
        /// is loaded.
        /// </summary>
        private static List<Media> _wordPaperSizes;
        /// <summary>
        /// Holds the Excel catalog. It is filled and kept by ExcelPaperSizes in the same way.
        /// </summary>
        private static List<Media> _excelPaperSizes;
        /// <summary>
        /// Holds the PowerPoint catalog. It is filled and kept by PowerPointPaperSizes in the same
        /// way.
        /// </summary>
        private static List<Media> _pptPaperSizes;
    }
}
