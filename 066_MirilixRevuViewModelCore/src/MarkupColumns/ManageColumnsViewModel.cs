/*
 * Hosts the manage-columns window as two child pages, display order and custom columns, which
 * share one ColumnListModel built from the current and default columns so edits on either page act
 * on the same list. OK saves the custom-column changes before the base OK handling, asking the
 * user first when the custom-columns page reports conflicted items.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.MarkupColumns.CustomColumns;

namespace Mirilix.Revu.ViewModel.Core.MarkupColumns
{
    public class ManageColumnsViewModel : WindowViewModel
    {
        private readonly ManageDisplayOrderViewModel _displayOrderVM;
        private readonly ManageCustomColumnsViewModel _customColumnsVM;

        private readonly ColumnListModel _columnListModel;

        /// <summary>
        /// Builds a new list of the visible columns from the shared model on each read.
        /// </summary>
        public List<ColumnListItem2> CheckedColumns
        {
            get { return _columnListModel.Where(col => col.Visible).ToList(); }
        }

        public ManageColumnsViewModel(IEnumerable<ColumnListItem2> pCurrentColumns,
            IEnumerable<IColumnItem> pDefaultColumns,
            IEnumerable<ColumnFormulaTermData> pDefaultColumnsFormulaTerms,
            IDocumentModel pDocumentModel,
            IDocumentModel pTempDocumentModel,
            IBatchDataManager pBam,
            IAutoCompleteManager pAutoCompleteManager)
        {
            _columnListModel = new ColumnListModel(pCurrentColumns, pDefaultColumns, pDocumentModel);
            _displayOrderVM = new ManageDisplayOrderViewModel(_columnListModel);
            _customColumnsVM = new ManageCustomColumnsViewModel(_columnListModel, pDefaultColumnsFormulaTerms, pDocumentModel, pTempDocumentModel, pBam, pAutoCompleteManager);
            // Reading ChildViewModels builds and caches its list, so this must come after both
            // children exist; the display-order page is shown first.
            SelectedViewModel = ChildViewModels[0];
        }

        public ViewModel SelectedViewModel { get; set; }

        private List<ViewModel> _childViewModels;

        /// <summary>
        /// The list order sets the page order: display order first, custom columns second.
        /// </summary>
        public List<ViewModel> ChildViewModels
        {
            get
            {
                if (_childViewModels == null)
                {
                    _childViewModels = new List<ViewModel>
                    {
                        _displayOrderVM,
                        _customColumnsVM,
                    };
                }
                return _childViewModels;
            }
        }


        /// <summary>
        /// With conflicts, changes are saved and the base OK handling runs only on Yes. On No,
        /// nothing is saved and the base handling is skipped.
        /// </summary>
        protected override void OnOkExecute(object arg)
        {
            if (_customColumnsVM.GetConflictedItems().Count > 0)
            {
                var result = DialogService.ShowAlert(
                    CoreLoc.Translated.StrErrorCaptionColumnCalculationOrder,
                    CoreLoc.Translated.StrErrorColumnCalculationOrder,
                    AlertButtons.YesNo,
                    AlertIcons.Information);
                if (BBDialogResult.Yes == result)
                {
                    _customColumnsVM.SaveChanges();
                    base.OnOkExecute(arg);
                }
            }
            else
            {
                _customColumnsVM.SaveChanges();
                base.OnOkExecute(arg);
            }
        }
    }
}
