/*
 * Backs a window that exposes a column list model and a reset command. The command is created on
 * first access and can always execute. It shows a Yes/No warning before calling Reset on the list.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.MarkupColumns
{
    public class ManageDisplayOrderViewModel : WindowViewModel
    {
        private IBBCommand _resetCommand;

        public ManageDisplayOrderViewModel(ColumnListModel pColumnListModel)
        {
            ColumnListModel = pColumnListModel;
        }
        public string Header => CoreLoc.Translated.StrDisplayOrder;

        public ColumnListModel ColumnListModel { get; }

        public IBBCommand ResetCommand => _resetCommand ?? (_resetCommand = new RelayCommand<object>
        (
            OnResetExecute, 
            arg => true
        ));

        private void OnResetExecute(object arg)
        {
            BBDialogResult messageResult = DialogService.ShowAlert(
                CoreLoc.Translated.StrResetColumnDisplayOrder,
                CoreLoc.Translated.WarnStrResetColumnsBackToDefaultOrder,
                AlertButtons.YesNo,
                AlertIcons.Warning);

            // Only an explicit No cancels; any other result returned by ShowAlert goes on to reset
            // the order.
            if (messageResult == BBDialogResult.No)
            {
                return;
            }

            ColumnListModel.Reset();
        }
    }
}
