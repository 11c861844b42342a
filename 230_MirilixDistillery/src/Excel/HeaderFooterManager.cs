/*
 * Tidies a worksheet's header and footer before conversion. For each of the three sections it
 * splits the text into lines, merges line i across all sections, and keeps a line after the first
 * only if merged line i or the line before it has text in some section. Each header or footer
 * picture is narrowed to fit between the left and right margins.
 */
using Aspose.Cells;


using System;
using System.Collections.Generic;

namespace Mirilix.Distillery.Excel
{
    internal class HeaderFooterManager
    {
        /// <summary>
        /// 72 points per inch divided by 2.54 cm per inch.
        /// </summary>
        private const double POINTS_IN_CM = 28.3464567;
        private const string NEW_LINE = "\n";

        internal void AdjustHeaderFooter(Worksheet pSheet)
        {
            PageSetup pageSetup = pSheet.PageSetup;
            var headerLines = GetAllSections(pageSetup, true);
            var footerLines = GetAllSections(pageSetup, false);

            for (int i = 0; i < 3; i++)
            {
                var newHeader = AdjustSectionScript(pageSetup.GetHeader(i), headerLines);
                if (newHeader != null)
                {
                    pageSetup.SetHeader(i, newHeader);
                }

                AdjustPicture(pSheet, pageSetup.GetPicture(true, i));

                var newFooter = AdjustSectionScript(pageSetup.GetFooter(i), footerLines);
                if (newFooter != null)
                {
                    pageSetup.SetFooter(i, newFooter);
                }

                AdjustPicture(pSheet, pageSetup.GetPicture(false, i));
            }
        }

        private string[] GetAllSections(PageSetup pPageSetup, bool pIsHeader)
        {
            List<string> allParts = new List<string>();
            for (int i = 0; i < 3; i++)
            {
                var headerFooter = pIsHeader ? pPageSetup.GetHeader(i) : pPageSetup.GetFooter(i);
                if (headerFooter != null)
                {
                    // Merges line j of every section, so left "A\n" and center "\nB" give ["A",
                    // "B"]; an empty merged line means that line is blank in all sections.
                    var parts = headerFooter.Split(NEW_LINE[0]);
                    for (int j = 0; j < parts.Length; j++)
                    {
                        if (allParts.Count <= j)
                        {
                            allParts.Add(parts[j]);
                        }
                        else
                        {
                            allParts[j] += parts[j];
                        }
                    }
                }
            }

            return allParts.ToArray();
        }

        private string AdjustSectionScript(string pSection, string[] pAllSections)
        {
            // Returns null for a missing or empty section, and the caller then leaves that section
            // untouched.
            if (string.IsNullOrEmpty(pSection))
            {
                return null;
            }

            List<string> adjustedSection = new List<string>();
            var lines = pSection.Split(NEW_LINE[0]);
            adjustedSection.Add(lines[0]); //First line is always OK
            for (int i = 1; i < lines.Length; i++)
            {
                // In a run of blank lines, only the first is kept: lines X, "", "", "" become X
                // and one empty line.
                if (pAllSections[i] + pAllSections[i - 1] != string.Empty)
                {
                    adjustedSection.Add(lines[i]);
                }
            }

            return string.Join(NEW_LINE, adjustedSection);
        }

        private void AdjustPicture(Worksheet pSheet, Aspose.Cells.Drawing.Picture pPicture)
        {
            if (pPicture != null)
            {
                PageSetup pageSetup = pSheet.PageSetup;
                OfficePageSettings.GetExcelPaperSizeInPoints(pageSetup.PaperSize, out double paperWidth, out double paperHeigth);
                double availableWidth = paperWidth;
                if (pageSetup.Orientation == PageOrientationType.Landscape)
                {
                    availableWidth = paperHeigth;
                }
                // Margins are multiplied by points per centimetre: 2 cm on each side removes about
                // 113.4 pt. Landscape pages use the paper height as the width.
                availableWidth -= (pageSetup.LeftMargin + pageSetup.RightMargin) * POINTS_IN_CM;
                pPicture.WidthPt = Math.Min(pPicture.WidthPt, availableWidth); //Places the picture inside the margins
            }
        }
    }
}
