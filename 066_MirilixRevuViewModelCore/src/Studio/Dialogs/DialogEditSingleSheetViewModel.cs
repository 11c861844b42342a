/*
 * Edits one sheet, adding drawing number and title to the shared discipline, revision and date
 * fields. Both start from the sheet's values with null read as empty, and the setters cut them to
 * their length limits. The base update object is extended with number and title changes, OK is
 * enabled only while that object would be non-null, and OK validates the drawing number before
 * handing over to the base save.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Studio.Client.SDK.Providers;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.FilingCabinet;
using Mirilix.Studio.Services.FilingCabinet.DtoModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Revu.ViewModel.Core.Studio.Dialogs
{
    public class DialogEditSingleSheetViewModel :
        ADialogEditSheetViewModel
    {
        private string _drawingNumber;
        private string _drawingTitle;
        /// <summary>
        /// Characters OnOkExecute rejects in a drawing number; the alert lists them joined by ", ".
        /// </summary>
        private readonly char[] _drawingNumberInvalidChars = { '|', '"', '<', '>', ':', '*', '?', '\\', '/' };

        public DialogEditSingleSheetViewModel(IFilingCabinetProvider cabinetProvider, IServicesUpdater servicesUpdater, DrawingItemViewModel sheetVM)
#pragma warning disable CS0618 // Type or member is obsolete
            : base(cabinetProvider, servicesUpdater, new List<DrawingItemViewModel>() { sheetVM })
#pragma warning restore CS0618 // Type or member is obsolete
        {
            // Null becomes empty; an empty number is never sent and an empty title over a null one
            // is not a change, so an untouched dialog produces no number or title update.
            DrawingNumber = sheetVM.VersionInfo.DrawingNumber ?? string.Empty;
            DrawingTitle = sheetVM.VersionInfo.Title ?? string.Empty;
        }

        public string DrawingNumber
        {
            get { return _drawingNumber; }
            set
            {
                if (_drawingNumber != value)
                {
                    _drawingNumber = value?.Substring(0, Math.Min(value.Length, NUMREV_MAXCHARS));
                    RaisePropertyChanged(nameof(DrawingNumber));
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string DrawingTitle
        {
            get { return _drawingTitle; }
            set
            {
                if (_drawingTitle != value)
                {
                    _drawingTitle = value?.Substring(0, Math.Min(value.Length, TITLE_MAXCHARS));
                    RaisePropertyChanged(nameof(DrawingTitle));
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        protected override bool TryCreateUpdateObject(DrawingItemViewModel item, out UpdateSheetVersionInfoObject update)
        {
            // The base result is ignored because update may already hold discipline, revision or
            // date changes, and it is extended here.
            base.TryCreateUpdateObject(item, out update);
            // An empty number is never sent; OnOkExecute rejects it before anything is saved.
            if (!string.IsNullOrEmpty(DrawingNumber) && DrawingNumber != item.DrawingNumber)
            {
                (update ?? (update = new UpdateSheetVersionInfoObject(item.VersionInfo))).DrawingNumber = DrawingNumber;
            }

            // Unlike the number, the title may be emptied, but switching between null and empty is
            // not a change.
            if (DrawingTitle != null && DrawingTitle != item.VersionInfo.Title
                && !AllNullOrEmpty(DrawingTitle, item.VersionInfo.Title)
                /* Allow replacing non-null values with null, but not allowing replacing errorneous null with null */)
            {
                (update ?? (update = new UpdateSheetVersionInfoObject(item.VersionInfo))).Name = DrawingTitle;
            }
            return update != null;
        }

        protected override bool OnOkCanExecute(object arg)
        {
            // Builds a throwaway update for the only sheet just to learn whether anything differs.
            return
                base.OnOkCanExecute(arg) &&
                TryCreateUpdateObject(_selectedSheets.First(), out _);
        }

        protected override void OnOkExecute(object arg)
        {
            // Validation runs before the base guard and save, so an empty or invalid number shows
            // an alert and sends nothing, even when other fields changed.
            if (string.IsNullOrEmpty(DrawingNumber))
            {
                DialogService.ShowAlert(Title, CoreLoc.Translated.StrDrawingNumberIsRequired, AlertButtons.Ok, AlertIcons.Error);
                return;
            }
            if (DrawingNumber.IndexOfAny(_drawingNumberInvalidChars) >= 0)
            {
                DialogService.ShowAlert(Title, string.Format(CoreLoc.Translated.StrDrawingNumberCannotContain, string.Join(", ", _drawingNumberInvalidChars)), AlertButtons.Ok, AlertIcons.Error);
                return;
            }
            base.OnOkExecute(arg);
        }
    }
}
