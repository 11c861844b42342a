/*
 * Tidies an Excel worksheet's headers and footers before rendering. Blank lines that are blank in
 * all three sections are collapsed, and header or footer pictures are narrowed to fit the
 * printable page width. AdjustHeaderFooter first merges the lines of the three header sections,
 * and separately of the three footer sections, using GetAllSections. It then passes each section
 * with that merged view to AdjustSectionScript and each section's picture to AdjustPicture.
 */
using Aspose.Cells;
using System;
using System.Collections.Generic;

namespace Mirilix.Distillery.Excel
{
    internal class HeaderFooterManager
    {
        /// <summary>
        /// Points per centimetre (72 / 2.54); AdjustPicture multiplies the page margins by it to
        /// subtract them from a width in points.
        /// </summary>
        private const double POINTS_IN_CM = 28.3464567;
        private const string NEW_LINE = "\n";

        internal void AdjustHeaderFooter(Aspose.Cells.Worksheet pSheet)
        {
            PageSetup lPageSetup = pSheet.PageSetup;
            string[] lAllHeaders = GetAllSections(lPageSetup, true);
            string[] lAllFooters = GetAllSections(lPageSetup, false);

            for (int i = 0; i < 3; i++)
            {
                string lNewHeader = AdjustSectionScript(lPageSetup.GetHeader(i), lAllHeaders);
                if (lNewHeader != null)
                {
                    lPageSetup.SetHeader(i, lNewHeader);
                }
                AdjustPicture(pSheet, lPageSetup.GetPicture(true, i));

                string lNewFooter = AdjustSectionScript(lPageSetup.GetFooter(i), lAllFooters);
                if (lNewFooter != null)
                {
                    lPageSetup.SetFooter(i, lNewFooter);
                }
                AdjustPicture(pSheet, lPageSetup.GetPicture(false, i));
            }
            
        }

        /// <summary>
        /// Entry j joins line j of every section, so it is empty only when no section has text on
        /// that line. Example: sections "A\n\nB", "X" and null give ["AX", "", "B"]. The array is
        /// as long as the longest section, which keeps the pAllSections[i] lookups in
        /// AdjustSectionScript in range.
        /// </summary>
        private string[] GetAllSections(PageSetup pPageSetup, bool pIsHeader)
        {
            List<string> lAllSections = new List<string>();
            for (int i = 0; i < 3; i++)
            {
                string lSection = pIsHeader ? pPageSetup.GetHeader(i) : pPageSetup.GetFooter(i);
                if (lSection != null)
                {
                    string[] lSplitSection = lSection.Split(NEW_LINE[0]);
                    for (int j = 0; j < lSplitSection.Length; j++)
                    {
                        if (lAllSections.Count <= j)
                        {
                            lAllSections.Add(lSplitSection[j]);
                        }
                        else
                        {
                            lAllSections[j] += lSplitSection[j];
                        }
                    }
                }
            }
            return lAllSections.ToArray();
        }

        private string AdjustSectionScript(string pSection, string[] pAllSections)
        {
            //no adjustment shall be done when there is no pSection
            if (string.IsNullOrEmpty(pSection))
            {
                // Null tells AdjustHeaderFooter to leave the section unchanged.
                return null;
            }

            //first line shall allways stay as it is
            List<string> lCorrectedSection = new List<string>();
            string[] lSplitSection = pSection.Split(NEW_LINE[0]);
            lCorrectedSection.Add(lSplitSection[0]);

            //check all other lines, whether there all empty or not
            for (int i = 1; i < lSplitSection.Length; i++)
            {
                if (pAllSections[i] + pAllSections[i - 1] != string.Empty)
                {
                    //the caption for all lines after must stay as it is
                    //(because lines between this line and the previous line could have been empty
                    //and the distance between these two lines is gone
                    //but they are left blank instead of beeing deleted
                    lCorrectedSection.Add(lSplitSection[i]);
                }
            }
            return string.Join(NEW_LINE, lCorrectedSection);
        }

        private void AdjustPicture(Worksheet pSheet, Aspose.Cells.Drawing.Picture pPicture)
        {
            if (pPicture != null)
            {
                PageSetup lPageSetup = pSheet.PageSetup;
                double lWidth;
                double lHeight;

                //Get paper size in points
                OfficePageSettings.GetExcelPaperSizeInPoints(lPageSetup.PaperSize, out lWidth, out lHeight);
                double lPageWidth = lWidth;

                if (lPageSetup.Orientation == Aspose.Cells.PageOrientationType.Landscape)
                {
                    // In landscape the reported paper height is used as the page width.
                    lPageWidth = lHeight;
                }
                // Margins are multiplied by POINTS_IN_CM, so they are read as centimetres.
                // Example: 600 pt paper with 2 cm margins on each side leaves 600 - 4 × 28.35 ≈
                // 486.6 pt.
                lPageWidth -= (lPageSetup.LeftMargin + lPageSetup.RightMargin) * POINTS_IN_CM;

                // Only narrows: a 700 pt picture becomes the printable width, while a 300 pt one
                // stays as it is.
                pPicture.WidthPt = Math.Min(pPicture.WidthPt, lPageWidth);
            }
        }
    }
}
