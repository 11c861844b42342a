/*
 * Edits several sheets at once through the shared base logic, adding the names and count of the
 * selected drawings for display. OK is enabled only while some field differs from the value shared
 * when the dialog opened.
 */
using Mirilix.Studio.Client.SDK.Providers;
using Mirilix.Studio.Services;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Revu.ViewModel.Core.Studio.Dialogs
{
    public class DialogEditMultiSheetViewModel :
        ADialogEditSheetViewModel
    {
        public DialogEditMultiSheetViewModel(IFilingCabinetProvider cabinetProvider, IServicesUpdater servicesUpdater, IEnumerable<DrawingItemViewModel> items)
#pragma warning disable CS0618 // Type or member is obsolete
            : base(cabinetProvider, servicesUpdater, new List<DrawingItemViewModel>(items))
#pragma warning restore CS0618 // Type or member is obsolete
        {
        }

        public List<string> SelectedItemNames
        {
            get
            {
#pragma warning disable CS0618 // Type or member is obsolete
                // Each entry is the drawing number and title joined by a single space.
                return _selectedSheets.Select(x => x.VersionInfo.DrawingNumber + " " + x.VersionInfo.Title).ToList();
#pragma warning restore CS0618 // Type or member is obsolete
            }
        }

        public int SelectedItemCount
        {
            get { return _selectedSheets.Length; }
        }

        /// <summary>
        /// Mixed fields start as null, so a field left untouched never counts as a change; a date
        /// counts only once all three parts are set, or when a clear would remove an existing date.
        /// </summary>
        protected override bool OnOkCanExecute(object arg)
        {
            if (base.OnOkCanExecute(arg)
                && (InitialDiscipline != SelectedDiscipline
                || (Issued != null && Issued != InitialIssuedDate) || WillClearDate
                || InitialRevision != Revision))
            {
                return true;
            }
            return false;
        }
    }
}
