using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core;
using DradeZa;

namespace Mirilix.Revu.ViewModel.Core.CompareDocuments
{
    /// <summary>
    /// The PDF options of the batch compare report: page size, orientation, hyperlinks and time
    /// and date stamps, read from and saved to the preferences.
    /// </summary>
    public class DialogCompareReportPDFViewModel : WindowViewModel
    {
        private readonly APreferences _keg;

        public DialogCompareReportPDFViewModel(APreferences pKeg)
        {
            _keg = pKeg;

            // The stored page size is a position in this list, in CompareReportPageSize order.
            PageSizes = new List<string>
            {
                CoreLoc.Regional.StrLetter,
                CoreLoc.Regional.StrTabloid,
                CoreLoc.Regional.StrLegal,
                CoreLoc.Regional.StrExecutive,
                CoreLoc.Regional.StrA4,
                CoreLoc.Regional.StrA3
            };

            PageSize = pKeg.CompareReportPageSize;
            OrientationLandscape = pKeg.CompareReportOrientation;
            CreateHyperlinks = pKeg.CompareReportCreateHyperlinks;
            CreateTimestamps = pKeg.CompareReportCreateTimestamps;
            CreateDatestamps = pKeg.CompareReportCreateDatestamps;
        }

        public override string Title => CoreLoc.Translated.StrCompareReportTitle;

        public List<string> PageSizes { get; }

        public int PageSize { get; set; }

        public bool OrientationLandscape { get; set; }

        public bool CreateHyperlinks { get; set; }

        public bool CreateTimestamps { get; set; }

        public bool CreateDatestamps { get; set; }

        protected override void OnOkExecute(object arg)
        {
            _keg.CompareReportPageSize = PageSize;
            _keg.CompareReportOrientation = OrientationLandscape;
            _keg.CompareReportCreateHyperlinks = CreateHyperlinks;
            _keg.CompareReportCreateTimestamps = CreateTimestamps;
            _keg.CompareReportCreateDatestamps = CreateDatestamps;
            base.OnOkExecute(arg);
        }

        /// <summary>
        /// The report page's size in points (72 per inch); landscape swaps width and height. An
        /// unknown size is Letter.
        /// </summary>
        public static void GetWidthAndHeight(int pPageSize, bool pLandscape, out float pWidth, out float pHeight)
        {
            switch ((CompareReportPageSize)pPageSize)
            {
                case CompareReportPageSize.Tabloid:
                    pWidth = 792.0f;
                    pHeight = 1224.0f;
                    break;
                case CompareReportPageSize.Legal:
                    pWidth = 612.0f;
                    pHeight = 1008.0f;
                    break;
                case CompareReportPageSize.Executive:
                    pWidth = 522.0f;
                    pHeight = 756.0f;
                    break;
                case CompareReportPageSize.A4:
                    pWidth = 595.0f;
                    pHeight = 842.0f;
                    break;
                case CompareReportPageSize.A3:
                    pWidth = 842.0f;
                    pHeight = 1191.0f;
                    break;
                default:
                    pWidth = 612.0f;
                    pHeight = 792.0f;
                    break;
            }

            if (pLandscape)
            {
                float temp = pWidth;
                pWidth = pHeight;
                pHeight = temp;
            }
        }
    }
}
