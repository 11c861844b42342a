/*
 * Backs the PDF/A preference panel by mapping a checkbox and four integer settings in
 * APreferences.Keg to drop-down choices, then writing them back in UpdateSettings. Each drop-down
 * is a static list of DropDownItem pairs built from a nested enum and a localized label. A stored
 * integer is matched to an item by casting the item's enum value to int. Each enum is numbered
 * from zero in declaration order, so the same label can stand for different numbers: Delete is 1
 * for annotations but 0 for 3D content and embedded files.
 */
using Mirilix.Core.Localization;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    public class PreferencePanelPDFArchiveViewModel : WindowViewModel
    {
        /// <summary>
        /// Enum values are persisted as their int, so reordering or inserting members changes what
        /// already stored numbers select.
        /// </summary>
        public enum UnsuportedAnnotationsEnum { Flatten, Delete, Error };
        public enum Content3DEnum { Delete, Error };
        public enum TransparencyEnum { Opaque, Error };
        public enum EmbeddedFilesEnum { Delete, Error };

        /// <summary>
        /// Item lists shared by every instance of the panel; the properties below expose them only
        /// as IEnumerable.
        /// </summary>
        private static readonly IEnumerable<DropDownItem<UnsuportedAnnotationsEnum>> _unsuportedAnnotations = new List<DropDownItem<UnsuportedAnnotationsEnum>>()
        {
            new DropDownItem<UnsuportedAnnotationsEnum>(UnsuportedAnnotationsEnum.Flatten, CoreLoc.Translated.StrFeatureFlatten),
            new DropDownItem<UnsuportedAnnotationsEnum>(UnsuportedAnnotationsEnum.Delete, CoreLoc.Translated.StrDelete),
            new DropDownItem<UnsuportedAnnotationsEnum>(UnsuportedAnnotationsEnum.Error, CoreLoc.Translated.strError)
        };
        private static readonly IEnumerable<DropDownItem<Content3DEnum>> _content3D = new List<DropDownItem<Content3DEnum>>()
        {
            new DropDownItem<Content3DEnum>(Content3DEnum.Delete, CoreLoc.Translated.StrDelete),
            new DropDownItem<Content3DEnum>(Content3DEnum.Error, CoreLoc.Translated.strError)
        };
        private static readonly IEnumerable<DropDownItem<TransparencyEnum>> _transparency = new List<DropDownItem<TransparencyEnum>>()
        {
            new DropDownItem<TransparencyEnum>(TransparencyEnum.Opaque, CoreLoc.Translated.StrOpaque),
            new DropDownItem<TransparencyEnum>(TransparencyEnum.Error, CoreLoc.Translated.strError)
        };
        private static readonly IEnumerable<DropDownItem<EmbeddedFilesEnum>> _embeddedFiles = new List<DropDownItem<EmbeddedFilesEnum>>()
        {
            new DropDownItem<EmbeddedFilesEnum>(EmbeddedFilesEnum.Delete, CoreLoc.Translated.StrDelete),
            new DropDownItem<EmbeddedFilesEnum>(EmbeddedFilesEnum.Error, CoreLoc.Translated.strError)
        };

        public const string KEY = "PDFA";

        public bool                                                                         LockReadonly {get;set;}

        /// <summary>
        /// The selection properties are plain auto-properties with no change notification;
        /// LoadSettings assigns them and UpdateSettings reads their Value.
        /// </summary>
        public DropDownItem<UnsuportedAnnotationsEnum>                                      SelectedUnsuportedAnnotations { get; set; }
        public IEnumerable<DropDownItem<UnsuportedAnnotationsEnum>>                         UnsuportedAnnotations => _unsuportedAnnotations;

        public DropDownItem<Content3DEnum>                                                  SelectedContent3D { get; set; }
        public IEnumerable<DropDownItem<Content3DEnum>>                                     Content3D => _content3D;

        public DropDownItem<TransparencyEnum>                                               SelectedTransparency { get; set; }
        public IEnumerable<DropDownItem<TransparencyEnum>>                                  Transparency => _transparency;

        public DropDownItem<EmbeddedFilesEnum>                                              SelectedEmbeddedFiles { get; set; }
        public IEnumerable<DropDownItem<EmbeddedFilesEnum>>                                 EmbeddedFiles => _embeddedFiles;

        public PreferencePanelPDFArchiveViewModel()
        {
            LoadSettings();
        }

        /// <summary>
        /// Single needs exactly one item whose enum value as int equals the stored number. A stored
        /// PDFAUnsuportedAnnotations of 1 selects the Delete item. A stored PDFA3DContent of 2
        /// matches nothing in Content3D, where Delete is 0 and Error is 1, so Single throws
        /// InvalidOperationException and the constructor throws with it.
        /// </summary>
        public void LoadSettings()
        {
            LockReadonly = APreferences.Keg.PDFALockReadonly;
            SelectedUnsuportedAnnotations = UnsuportedAnnotations.Single(re => (int)re.Value == APreferences.Keg.PDFAUnsuportedAnnotations);
            SelectedContent3D = Content3D.Single(re => (int)re.Value == APreferences.Keg.PDFA3DContent);
            SelectedTransparency = Transparency.Single(re => (int)re.Value == APreferences.Keg.PDFATransparence);
            SelectedEmbeddedFiles = EmbeddedFiles.Single(re => (int)re.Value == APreferences.Keg.PDFAEmbeddedFiles);
        }

        /// <summary>
        /// Casts each selected item's enum back to int, the inverse of the lookup in LoadSettings;
        /// each Selected property is dereferenced here, so all four must be non-null.
        /// </summary>
        public void UpdateSettings()
        {
            APreferences.Keg.PDFALockReadonly = LockReadonly;

            APreferences.Keg.PDFAUnsuportedAnnotations = (int)this.SelectedUnsuportedAnnotations.Value;
            APreferences.Keg.PDFA3DContent = (int)this.SelectedContent3D.Value;
            APreferences.Keg.PDFATransparence = (int)this.SelectedTransparency.Value;
            APreferences.Keg.PDFAEmbeddedFiles = (int)this.SelectedEmbeddedFiles.Value;
        }

    }
}
