using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Windows.Dialogs.BatchMatch;
using Mirilix.Windows.DMS;
using DradeZa;

namespace Mirilix.Windows.Dialogs.OverlayPages
{
    /// <summary>
    /// The second step of the batch overlay: the matched page pairs are overlaid in two colours,
    /// the current pages in the To colour (OverlayPagesColor1) and the new ones in the From colour
    /// (OverlayPagesColor2). A sets overlay of one pair starts at once.
    /// </summary>
    public class BatchOverlayStepTwoViewModel : BatchMatchStepTwoViewModel
    {
        private readonly OverlayPagesManager _overlayPagesManager;
        private readonly string _title;
        private BBColor _overlayToColor;
        private BBColor _overlayFromColor;

        public BatchOverlayStepTwoViewModel(BatchMatchManager pBatchMatchManager, BatchMatchTypeEnu pMatchType, bool pSetsMode,
                                            IWinDMSManager pDMSManager, DialogBatchPageMatchBaseViewModel pStepOneVM)
            : base(pBatchMatchManager, pMatchType, pSetsMode, pStepOneVM)
        {
            _title = CoreLoc.Translated.StrBatch + " " + CoreLoc.Translated.StrFeatureBatchOverlayPages;
            _overlayToColor = BBColor.FromArgb(APreferences.Keg.OverlayPagesColor1);
            _overlayFromColor = BBColor.FromArgb(APreferences.Keg.OverlayPagesColor2);

            bool autoStart = false;
            if (pSetsMode && pBatchMatchManager.PageMatchList.Count == 1)
            {
                _title = CoreLoc.Translated.StrFeatureBatchOverlayPages;
                autoStart = true;
            }

            _overlayPagesManager = new OverlayPagesManager(pBatchMatchManager, autoStart);
        }

        public override string Title => _title;

        /// <summary>
        /// The colour of the current pages
        /// </summary>
        public BBColor OverlayToColor
        {
            get { return _overlayToColor; }
            set
            {
                if (_overlayToColor != value)
                {
                    _overlayToColor = value;
                    RaisePropertyChanged(nameof(OverlayToColor));
                }
            }
        }

        /// <summary>
        /// The colour of the new pages
        /// </summary>
        public BBColor OverlayFromColor
        {
            get { return _overlayFromColor; }
            set
            {
                if (_overlayFromColor != value)
                {
                    _overlayFromColor = value;
                    RaisePropertyChanged(nameof(OverlayFromColor));
                }
            }
        }

        protected override bool DoBatchOperation()
        {
            _batchMatchManager.InitializeDocLayerItems(OverlayToColor.ToArgb(), OverlayFromColor.ToArgb());
            return _overlayPagesManager.DoBatchOverlay(this);
        }
    }
}
