/*
 * Presents the signature preferences held in APreferences.Keg as bindable properties, filling them
 * from the stored values when constructed. The two browse commands put a path chosen in an
 * open-file dialog into DigitalIDs or TrustedIdentities, which raise change notifications so the
 * view refreshes. ValidateSettings checks that any changed path points to an existing file and
 * shows an alert if not. UpdateSettings writes every value back. Validation must run before the
 * update, because it compares against the stored paths, and once they are written back any path
 * would pass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using static System.Environment;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    public class PreferencePanelSignatureViewModel : WindowViewModel
    {
        public const string KEY = "Signature";

        /// <summary>
        /// The same XML filter is used by both browse dialogs.
        /// </summary>
        private static readonly FileDialogFilter[] OPEN_FILE_FILTERS =
            FileDialogFilter.Create(CoreLoc.Translated.StrFilterXMLFiles1);

        private readonly List<DropDownItem<APreferences.AlgorithmEnum>> _algorithm =
            new List<DropDownItem<APreferences.AlgorithmEnum>>();

        private string _digitalIDs;
        private string _trustedIdentities;

        public PreferencePanelSignatureViewModel()
        {
            // SHA256 is offered only when the OS major version is 6 or more; otherwise SHA1 is the
            // only entry in the list.
            var isWin7OrHigher = OSVersion.Version.Major >= 6;
            _algorithm.Add(new DropDownItem<APreferences.AlgorithmEnum>(APreferences.AlgorithmEnum.SHA1,
                CoreLoc.Regional.StrSHA1));
            if (isWin7OrHigher)
                _algorithm.Add(new DropDownItem<APreferences.AlgorithmEnum>(APreferences.AlgorithmEnum.SHA256,
                    CoreLoc.Regional.StrSHA256));

            DigitalIDsBrowseCommand = new RelayCommand<object>(a => { DigitalIDsBrowse(); });

            TrustedIdentitiesBrowseCommand = new RelayCommand<object>(a => { TrustedIdentitiesBrowse(); });

            // LoadSettings must run after the algorithm list is filled, because it picks
            // SelectedAlgorithm from that list.
            LoadSettings();
        }

        public int PasswordTimeout { get; set; }

        public string DigitalIDs
        {
            get { return _digitalIDs; }
            set
            {
                if (_digitalIDs != value)
                {
                    _digitalIDs = value;
                    RaisePropertyChanged(nameof(DigitalIDs));
                }
            }
        }

        public string TrustedIdentities
        {
            get { return _trustedIdentities; }
            set
            {
                if (_trustedIdentities != value)
                {
                    _trustedIdentities = value;
                    RaisePropertyChanged(nameof(TrustedIdentities));
                }
            }
        }

        public bool RestrictEditsToEnsureNoSignatureInvalidation { get; set; }

        public DropDownItem<APreferences.AlgorithmEnum> SelectedAlgorithm { get; set; }

        public List<DropDownItem<APreferences.AlgorithmEnum>> Algorithm => _algorithm;

        public RelayCommand<object> DigitalIDsBrowseCommand { get; }
        public RelayCommand<object> TrustedIdentitiesBrowseCommand { get; }

        private void LoadSettings()
        {
            PasswordTimeout = APreferences.Keg.SignaturePasswordTimeout;

            DigitalIDs = APreferences.Keg.SignatureDigitalIDsPath;
            TrustedIdentities = APreferences.Keg.SignatureTrustedIdentitiesPath;

            // If the stored algorithm is not offered, for example SHA256 on an OS where only SHA1
            // was added, the lookup returns null.
            SelectedAlgorithm =
                Algorithm.FirstOrDefault(al => al.Value == APreferences.Keg.SignatureAlgorithm);

            // In that case the first entry, SHA1, is used, so SelectedAlgorithm is never null once
            // loading finishes.
            if (SelectedAlgorithm == null)
                SelectedAlgorithm = Algorithm.ElementAt(0);

            // The panel shows the opposite of the stored flag: allowing edits is stored as true
            // and shown as the restriction being off.
            RestrictEditsToEnsureNoSignatureInvalidation = !APreferences.Keg.AllowEditsToSignedFiles;
        }

        private void DigitalIDsBrowse()
        {
            var result = DialogService.ShowOpenFile(null, null, OPEN_FILE_FILTERS, false);

            // Multi-select is off, so only the first path is read; cancelling the dialog leaves
            // the current value unchanged.
            if (result.Result == BBDialogResult.OK)
                DigitalIDs = result.Paths[0];
        }

        private void TrustedIdentitiesBrowse()
        {
            var result = DialogService.ShowOpenFile(null, null, OPEN_FILE_FILTERS, false);

            if (result.Result == BBDialogResult.OK)
                TrustedIdentities = result.Paths[0];
        }

        public void UpdateSettings()
        {
            APreferences.Keg.SignaturePasswordTimeout = PasswordTimeout;
            APreferences.Keg.SignatureDigitalIDsPath = DigitalIDs;
            APreferences.Keg.SignatureTrustedIdentitiesPath = TrustedIdentities;
            // This relies on LoadSettings having set SelectedAlgorithm, which it always does
            // because the list has at least SHA1.
            APreferences.Keg.SignatureAlgorithm = SelectedAlgorithm.Value;
            APreferences.Keg.AllowEditsToSignedFiles = !RestrictEditsToEnsureNoSignatureInvalidation;
        }

        public bool ValidateSettings()
        {
            // A path equal to the stored one is not checked, so a stored file that has since been
            // removed still passes; only a changed path must exist.
            if (DigitalIDs != APreferences.Keg.SignatureDigitalIDsPath && !File.Exists(DigitalIDs))
            {
                DialogService.ShowAlert(CoreLoc.Translated.StrMirilixRevu,
                    CoreLoc.Translated.ErrStrErrorLoadingDigitalIDs, AlertButtons.Ok, AlertIcons.Error);
                return false;
            }

            if (TrustedIdentities != APreferences.Keg.SignatureTrustedIdentitiesPath &&
                !File.Exists(TrustedIdentities))
            {
                DialogService.ShowAlert(CoreLoc.Translated.StrMirilixRevu,
                    CoreLoc.Translated.ErrStrErrorLoadingTrustedIDs, AlertButtons.Ok, AlertIcons.Error);
                return false;
            }

            return true;
        }
    }
}
