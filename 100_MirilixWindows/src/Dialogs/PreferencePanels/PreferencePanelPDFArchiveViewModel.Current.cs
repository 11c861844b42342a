/*
 * Maps four PDF/A conversion choices and a read-only lock between stored integer preferences and
 * bindable dropdown selections. Each choice has a static list pairing an enum value with a
 * localized label. LoadSettings finds the item whose numeric value equals the stored integer, and
 * UpdateSettings stores the selected item's value cast back to int. The enum numbers are therefore
 * what is persisted, so renumbering a member changes the meaning of settings already stored.
 */
#region Namespaces

using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Core.Utilities.UI;
using DradeZa;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Windows.Dialogs.PreferencePanels;

#endregion

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    public class PreferencePanelPDFArchiveViewModel : WindowViewModel
    {
        #region Fields
        public const string KEY = "PDFA";
        #endregion
        #region Constructor
        public PreferencePanelPDFArchiveViewModel()
        {
            LoadSettings();
        }
        #endregion
        #region Properties

        #region Lock For Readonly
        public bool LockReadonly { get; set; }
        #endregion


        #region Unsuported Annotations
        /// <summary>
        /// Static initializers read the localized labels once, when the class is first initialized.
        /// </summary>
        private static readonly IEnumerable<DropDownItem<UnsuportedAnnotationsEnum>> _unsuportedAnnotations = new List<DropDownItem<UnsuportedAnnotationsEnum>>()
        {
            new DropDownItem<UnsuportedAnnotationsEnum> (UnsuportedAnnotationsEnum.Flatten, CoreLoc.Translated.StrFeatureFlatten),
            new DropDownItem<UnsuportedAnnotationsEnum>(UnsuportedAnnotationsEnum.Delete, CoreLoc.Translated.StrDelete),
            new DropDownItem<UnsuportedAnnotationsEnum>(UnsuportedAnnotationsEnum.Error, CoreLoc.Translated.strError),
        };

        /// <summary>
        /// Null until LoadSettings assigns it; UpdateSettings dereferences it, so LoadSettings must
        /// run first, as the constructor ensures.
        /// </summary>
        public DropDownItem<UnsuportedAnnotationsEnum> SelectedUnsuportedAnnotations { get; set; }
        public IEnumerable<DropDownItem<UnsuportedAnnotationsEnum>> UnsuportedAnnotations => _unsuportedAnnotations;
        #endregion

        #region 3D
        private static readonly IEnumerable<DropDownItem<Content3DEnum>> _content3D = new List<DropDownItem<Content3DEnum>>()
        {
            new DropDownItem<Content3DEnum>(Content3DEnum.Delete, CoreLoc.Translated.StrDelete),
            new DropDownItem<Content3DEnum>(Content3DEnum.Error, CoreLoc.Translated.strError),
        };

        public DropDownItem<Content3DEnum> SelectedContent3D { get; set; }
        public IEnumerable<DropDownItem<Content3DEnum>> Content3D => _content3D;
        #endregion

        #region Transparency
        private static readonly IEnumerable<DropDownItem<TransparencyEnum>> _transparency = new List<DropDownItem<TransparencyEnum>>()
        {
            new DropDownItem<TransparencyEnum>(TransparencyEnum.Opaque, CoreLoc.Translated.StrOpaque),
            new DropDownItem<TransparencyEnum>(TransparencyEnum.Error, CoreLoc.Translated.strError),
        };

        public DropDownItem<TransparencyEnum> SelectedTransparency { get; set; }
        public IEnumerable<DropDownItem<TransparencyEnum>> Transparency => _transparency;
        #endregion

        #region Embedded Files
        private static readonly IEnumerable<DropDownItem<EmbeddedFilesEnum>> _embeddedFiles = new List<DropDownItem<EmbeddedFilesEnum>>()
        {
            new DropDownItem<EmbeddedFilesEnum>(EmbeddedFilesEnum.Delete, CoreLoc.Translated.StrDelete),
            new DropDownItem<EmbeddedFilesEnum>(EmbeddedFilesEnum.Error, CoreLoc.Translated.strError),
        };

        public DropDownItem<EmbeddedFilesEnum> SelectedEmbeddedFiles { get; set; }
        public IEnumerable<DropDownItem<EmbeddedFilesEnum>> EmbeddedFiles => _embeddedFiles;
        #endregion
        #endregion
        #region Public Methods
        public void LoadSettings()
        {
            LockReadonly = APreferences.Keg.PDFALockReadonly;
            // Single needs exactly one item whose value matches. A stored number outside the
            // listed values, such as 3 here or 2 for the other three lists, throws
            // InvalidOperationException.
            SelectedUnsuportedAnnotations = UnsuportedAnnotations.Single(re => (int)re.Value == APreferences.Keg.PDFAUnsuportedAnnotations);
            SelectedContent3D = Content3D.Single(re => (int)re.Value == APreferences.Keg.PDFA3DContent);
            SelectedTransparency = Transparency.Single(re => (int)re.Value == APreferences.Keg.PDFATransparence);
            SelectedEmbeddedFiles = EmbeddedFiles.Single(re => (int)re.Value == APreferences.Keg.PDFAEmbeddedFiles);
        }

        public void UpdateSettings()
        {
            APreferences.Keg.PDFALockReadonly = LockReadonly;
            // For example, choosing Delete stores 1 here, while Delete in the 3D or embedded files
            // list stores 0.
            APreferences.Keg.PDFAUnsuportedAnnotations = (int)SelectedUnsuportedAnnotations.Value;
            APreferences.Keg.PDFA3DContent = (int)SelectedContent3D.Value;
            APreferences.Keg.PDFATransparence = (int)SelectedTransparency.Value;
            APreferences.Keg.PDFAEmbeddedFiles = (int)SelectedEmbeddedFiles.Value;
        }

        /// <summary>
        /// Each member of these four enums has an item in its list above, so any stored value
        /// within an enum's range resolves when loading.
        /// </summary>
        public enum UnsuportedAnnotationsEnum
        {
            Flatten = 0,
            Delete = 1,
            Error = 2
        }

        public enum Content3DEnum
        {
            Delete = 0,
            Error = 1
        }

        public enum TransparencyEnum
        {
            Opaque = 0,
            Error = 1
        }

        public enum EmbeddedFilesEnum
        {
            Delete = 0,
            Error = 1
        }
        #endregion
    }
}
