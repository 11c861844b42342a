using System;
using System.Collections.Generic;
using System.Linq;

using DradeZa;
using DradeZa.Util;

using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Types.Core;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.DMS;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Sets the page labels (numbering style, prefix and first number) of a page range, or clears
    /// them. It opens with the label of the active page.
    /// </summary>
    public class DialogPageNumberingViewModel : WindowViewModel
    {
        public const int StartMinimum = 1;
        public const int StartMaximum = 100000;

        private static readonly IEnumerable<SequenceStyle> _styleOptions =
            Enum.GetValues(typeof(SequenceStyle)).Cast<SequenceStyle>();

        private SequenceStyle _style;
        private string _prefix;
        private int _start;

        public DialogPageNumberingViewModel(Document pActiveDocument, int pActivePage, List<int> pSelectedPages, IWinDMSManager dmsManager)
        {
            CurrentPageRangeViewModel = new PageRangeViewModel(true, pActiveDocument, pActivePage, pSelectedPages, RangeGroups.Default, dmsManager);
            // The labels are written into the document, so it has to be saved.
            CurrentPageRangeViewModel.RequiresSave = true;
            ClearCommand = new RelayCommand<object>(e => Clear());

            // With no label for the active page the dialog starts on the first style, no prefix
            // and number 1.
            SequenceBuilder labelBuilder = pActiveDocument?.DocCatalog.GetPageLabelBuilder(pActivePage);
            if (labelBuilder != null)
            {
                _style = labelBuilder.Style;
                _prefix = labelBuilder.Prefix;
                _start = Math.Min(Math.Max(labelBuilder.Start, StartMinimum), StartMaximum);
            }
            else
            {
                _style = _styleOptions.First();
                _prefix = string.Empty;
                _start = StartMinimum;
            }
        }

        public override string Title => CoreLoc.Translated.StrPageNumberingAndLabeling;

        public PageRangeViewModel CurrentPageRangeViewModel { get; }

        public IBBCommand ClearCommand { get; }

        public IEnumerable<SequenceStyle> StyleOptions => _styleOptions;

        public SequenceStyle Style
        {
            get { return _style; }
            set
            {
                if (_style != value)
                {
                    _style = value;
                    RaisePropertyChanged(nameof(Style));
                }
            }
        }

        public string Prefix
        {
            get { return _prefix; }
            set
            {
                if (_prefix != value)
                {
                    _prefix = value ?? string.Empty;
                    RaisePropertyChanged(nameof(Prefix));
                }
            }
        }

        /// <summary>
        /// The number of the first page of the range, kept within 1 to 100000.
        /// </summary>
        public int Start
        {
            get { return _start; }
            set
            {
                _start = Math.Min(Math.Max(value, StartMinimum), StartMaximum);
                RaisePropertyChanged(nameof(Start));
            }
        }

        protected override void OnOkExecute(object arg)
        {
            ApplyToRange(CoreLoc.Translated.StrPageNumberingAndLabeling,
                doc => doc.DocCatalog.SetPageLabels(CurrentPageRangeViewModel.CurrentDocItem.Pages, _style, _prefix, _start, false));
            base.OnOkExecute(arg);
        }

        /// <summary>
        /// Removes the labels of the range and closes the dialog.
        /// </summary>
        private void Clear()
        {
            ApplyToRange(CoreLoc.Translated.StrClear, doc =>
            {
                doc.DocCatalog.ClearPageLabels(CurrentPageRangeViewModel.CurrentDocItem.Pages);
                return true;
            });
            RequestClose(BBDialogResult.Yes);
        }

        /// <summary>
        /// Runs the change on the document of the range in one transaction, which is ended when
        /// the change succeeds and cancelled when it fails or throws.
        /// </summary>
        private void ApplyToRange(string pTransactionText, Func<Document, bool> pChange)
        {
            Document document = CurrentPageRangeViewModel.CurrentDocItem?.Document;
            if (document == null)
            {
                return;
            }

            bool ok = false;
            document.TransactionStart(pTransactionText, DocTransRebuildEnum.outline, null);
            try
            {
                ok = pChange(document);
            }
            finally
            {
                if (ok)
                {
                    document.TransactionEnd();
                }
                else
                {
                    document.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
                }
            }
        }
    }
}
