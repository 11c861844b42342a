// vim: sw=3 ts=3 noet

using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.PDFTypes;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Studio.Client;
using static DradeZa.APreferences;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
   /// <summary>
   /// Each instance copies the markup preferences from APreferences.Keg into its properties in the
   /// constructor, through LoadSettings. It writes them back only when UpdateSettings is called.
   /// Nothing is stored while the panel is being edited. The three drop-downs are static lists
   /// shared by every instance. The selected entries are references to items in those lists.
   /// </summary>
   public class PreferencePanelMarkupViewModel : WindowViewModel
   {
      /// <summary>
      /// Holds an entry from _dragBehaviorForShapes chosen by LoadSettings. It is null when the
      /// stored preference matches no entry. The same applies to the image-encoding field below.
      /// </summary>
      private        DropDownItem<DragBehaviorForShapesEnum>              _selectedDragBehaviorForShapes;
      private        DropDownItem<ImageTypeEnum>                          _selectedDefaultImageEncoding;
      /// <summary>
      /// These backing fields belong to the properties below that raise PropertyChanged. Most other
      /// properties in this class are plain auto-properties with no notification.
      /// </summary>
      private bool                                       _printPopUps;
      private bool                                       _takeVectorSnapshots;
      private bool                                       _includeMarkupsInSnapshots;
      private bool                                       _includeMarkupsInSnapshotsFromSpaces;
      private bool                                       _alwaysShowReplyIndicators;

      // Preference Labels
      private static           string                                   _screenOptionText      = CoreLoc.Translated.StrBlendModeScreen;
      /// <summary>
      /// LoadSettings picks an entry with SingleOrDefault, so each enum value may appear only once
      /// in this list.
      /// </summary>
      private static readonly IEnumerable<DropDownItem<DragBehaviorForShapesEnum>> _dragBehaviorForShapes = new List<DropDownItem<DragBehaviorForShapesEnum>>
      {
         new DropDownItem<DragBehaviorForShapesEnum>(DragBehaviorForShapesEnum.DragRectangle, CoreLoc.Translated.StrDragRectangle),
         new DropDownItem<DragBehaviorForShapesEnum>(DragBehaviorForShapesEnum.DragCurves,    CoreLoc.Translated.StrDragCurves)
      };
      /// <summary>
      /// ImageTypeEnum.None is the value behind the auto-select label.
      /// </summary>
      private static readonly IEnumerable<DropDownItem<ImageTypeEnum>>  _defaultImageEncoding = new List<DropDownItem<ImageTypeEnum>>
      {
         new DropDownItem<ImageTypeEnum>(ImageTypeEnum.None, CoreLoc.Translated.StrAutoSelect),
         new DropDownItem<ImageTypeEnum>(ImageTypeEnum.Bitmap_ZIP, CoreLoc.Regional.StrFieldZip),
         new DropDownItem<ImageTypeEnum>(ImageTypeEnum.JPEG, CoreLoc.Regional.StrJpeg),
         new DropDownItem<ImageTypeEnum>(ImageTypeEnum.JPEG2000, CoreLoc.Regional.StrJpeg2000),
         new DropDownItem<ImageTypeEnum>(ImageTypeEnum.BitmapMono, CoreLoc.Regional.StrCCITTG41)
      };
      /// <summary>
      /// Each entry's Value is compared as text. A stored resolution of 150 becomes "150" through
      /// ToString() and matches the entry built from "150".
      /// </summary>
      private static readonly IEnumerable<DropDownItem<string>>         _snapshotResolution    = new List<DropDownItem<string>>
      {
         new DropDownItem<string>(_screenOptionText),
         new DropDownItem<string>("72"),
         new DropDownItem<string>("96"),
         new DropDownItem<string>("120"),
         new DropDownItem<string>("150"),
         new DropDownItem<string>("200"),
         new DropDownItem<string>("250"),
         new DropDownItem<string>("300"),
         new DropDownItem<string>("350"),
         new DropDownItem<string>("400"),
         new DropDownItem<string>("450"),
         new DropDownItem<string>("600")
      };

      /// <summary>
      /// These auto-properties raise no change notification. Within this code they are assigned
      /// only by LoadSettings during construction.
      /// </summary>
      public bool DynamicallySetDefaultProperties { get; set; }
      public bool ReuseTools { get; set; }
      public bool AutosizeTextBoxAndCalloutMarkups { get; set; }
      public bool ScaleAppearancePropertiesForGroupedMarkups { get; set; }
      public bool RetainLayerInformationWhenCopyingMarkups   { get; set; }
      public bool EmbedFonts { get; set; }
      public bool ShowAuthorAndDateInPopUps { get; set; }

      /// <summary>
      /// Notification fires only on a real change, so assigning the same value again, as
      /// LoadSettings may, raises nothing.
      /// </summary>
      public bool PrintPopUps
      {
         get => _printPopUps;
         set
         {
            if(_printPopUps != value)
            {
               _printPopUps = value;
               RaisePropertyChanged(nameof(PrintPopUps));
            }
         }
      }

      public bool TakeVectorSnapshots
      {
         get => _takeVectorSnapshots;
         set
         {
            if (_takeVectorSnapshots != value)
            {
               _takeVectorSnapshots = value;
               RaisePropertyChanged(nameof(TakeVectorSnapshots));
            }
         }
      }

      public bool IncludeMarkupsInSnapshots
      {
         get => _includeMarkupsInSnapshots;
         set
         {
            if (_includeMarkupsInSnapshots != value)
            {
               _includeMarkupsInSnapshots = value;
               RaisePropertyChanged(nameof(IncludeMarkupsInSnapshots));
            }
         }
      }

      public bool IncludeMarkupsInSnapshotsFromSpaces
      {
         get => _includeMarkupsInSnapshotsFromSpaces;
         set
         {
            if(_includeMarkupsInSnapshotsFromSpaces != value)
            {
               _includeMarkupsInSnapshotsFromSpaces = value;
               RaisePropertyChanged(nameof(IncludeMarkupsInSnapshotsFromSpaces));
            }
         }
      }

      public bool AlwaysShowReplyIndicators
      {
         get => _alwaysShowReplyIndicators;
         set
         {
            if (_alwaysShowReplyIndicators != value)
            {
               _alwaysShowReplyIndicators = value;
               RaisePropertyChanged(nameof(AlwaysShowReplyIndicators));
            }
         }
      }
      public bool CopySelectedTextIntoTextMarkups            { get; set; }

      /// <summary>
      /// The value is passed to PrintPopupsOpacity unchanged, with no range check here.
      /// </summary>
      public int  PopUpOpacity { get; set; }

      public IEnumerable<DropDownItem<ImageTypeEnum>>   DefaultImageEncoding  => _defaultImageEncoding;
      /// <summary>
      /// This setter stores the item without raising PropertyChanged. The view is not told when the
      /// code changes the selection.
      /// </summary>
      public DropDownItem<ImageTypeEnum> SelectedDefaultImageEncoding
      {
         get => _selectedDefaultImageEncoding;
         set => _selectedDefaultImageEncoding = value;
      }

      public IEnumerable<DropDownItem<DragBehaviorForShapesEnum>> DragBehaviorForShapes            => _dragBehaviorForShapes;
      public DropDownItem<DragBehaviorForShapesEnum> SelectedDragBehaviorForShapes
      {
         get => _selectedDragBehaviorForShapes;
         set => _selectedDragBehaviorForShapes = value;
      }


      /// <summary>
      /// The same static list is exposed to every panel instance.
      /// </summary>
      public IEnumerable<DropDownItem<string>> SnapshotResolution => _snapshotResolution;
      /// <summary>
      /// This holds an entry from SnapshotResolution. UpdateSettings reads its Value as either the
      /// screen marker or a number in text form.
      /// </summary>
      public DropDownItem<string>              SelectedSnapshotResolution { get; set; }
      

      /// <summary>
      /// Each preference is copied into its matching property. Drop-down selections are found by
      /// matching the stored value against the static lists. SingleOrDefault yields null when
      /// nothing matches and throws if a value appears twice.
      /// </summary>
      private void LoadSettings()
      {
         ReuseTools                                   =  APreferences.Keg.Reuse;
         DynamicallySetDefaultProperties              =  APreferences.Keg.DynamicDefault;
         AutosizeTextBoxAndCalloutMarkups             =  APreferences.Keg.AutoSizeFreeText;
         ScaleAppearancePropertiesForGroupedMarkups   =  APreferences.Keg.ScaleGroupProperties;
         RetainLayerInformationWhenCopyingMarkups     =  APreferences.Keg.MarkupRetainLayerInfoOnCopy;
         EmbedFonts                                   =  APreferences.Keg.MarkupEmbedFonts;
         ShowAuthorAndDateInPopUps                    =  APreferences.Keg.ShowAuthorAndDateInPopups;
         PrintPopUps                                  =  APreferences.Keg.PrintPopups;
         PopUpOpacity                                 =  APreferences.Keg.PrintPopupsOpacity;
         CopySelectedTextIntoTextMarkups              =  APreferences.Keg.CopyTextIntoTextMarkups;
         SelectedDragBehaviorForShapes                =  DragBehaviorForShapes.SingleOrDefault(x => x.Value == APreferences.Keg.DragBehaviorForShapes);
         SelectedDefaultImageEncoding                 =  DefaultImageEncoding.SingleOrDefault(x => x.Value == APreferences.Keg.DefaultImageEncoding);

         // A negative stored resolution selects the screen entry. Single would throw if that entry
         // were absent, but the list always starts with it.
         if(APreferences.Keg.SnapshotResolution < 0)
            SelectedSnapshotResolution  =  SnapshotResolution.Single(sr => sr.Value == _screenOptionText);
         else
         {  
            // If the stored resolution is not offered, say 175, the entry for
            // SnapshotResolution_Default is used instead. If that is missing too, the selection
            // becomes null.
            var snapshotResolutionDefault = SnapshotResolution.SingleOrDefault(sr => sr.Value == APreferences.Keg.SnapshotResolution_Default.ToString());
            SelectedSnapshotResolution    = SnapshotResolution.SingleOrDefault(sr => sr.Value == APreferences.Keg.SnapshotResolution.ToString()) ?? snapshotResolutionDefault;
         }

         // These go through the notifying setters, so any bound view sees the loaded snapshot
         // flags.
         TakeVectorSnapshots                          =  APreferences.Keg.SnapshotTakeVector;
         IncludeMarkupsInSnapshots                    =  APreferences.Keg.SnapshotIncludeMarkups;
         IncludeMarkupsInSnapshotsFromSpaces          =  APreferences.Keg.SnapshotIncludeMarkupsFromSpaces;
         AlwaysShowReplyIndicators                    =  APreferences.Keg.MarkupAlwaysShowReplyIndicator;

      }

      /// <summary>
      /// Settings load at construction, so the panel starts out showing the stored preferences.
      /// </summary>
      public PreferencePanelMarkupViewModel()
      {
         LoadSettings();
      }

      /// <summary>
      /// This writes every property back to APreferences.Keg, mirroring LoadSettings field for
      /// field. It reads .Value from each selected drop-down item directly.
      /// </summary>
      public void UpdateSettings()
      {
         APreferences.Keg.Reuse                         = ReuseTools;
         APreferences.Keg.DynamicDefault                = DynamicallySetDefaultProperties;
         APreferences.Keg.AutoSizeFreeText              = AutosizeTextBoxAndCalloutMarkups;
         APreferences.Keg.ScaleGroupProperties          = ScaleAppearancePropertiesForGroupedMarkups;
         APreferences.Keg.MarkupRetainLayerInfoOnCopy   = RetainLayerInformationWhenCopyingMarkups;
         APreferences.Keg.MarkupEmbedFonts              = EmbedFonts;
         APreferences.Keg.ShowAuthorAndDateInPopups     = ShowAuthorAndDateInPopUps;
         APreferences.Keg.PrintPopups                   = PrintPopUps;
         APreferences.Keg.PrintPopupsOpacity            = PopUpOpacity;
         APreferences.Keg.CopyTextIntoTextMarkups       = CopySelectedTextIntoTextMarkups;
         APreferences.Keg.DragBehaviorForShapes         = SelectedDragBehaviorForShapes.Value;
         APreferences.Keg.DefaultImageEncoding          = SelectedDefaultImageEncoding.Value;
         // The screen entry is saved as -1, which LoadSettings reads back through its negative
         // check. Any other entry is parsed from text, so "300" is stored as 300.
         if(SelectedSnapshotResolution.Value == _screenOptionText)
         {
            APreferences.Keg.SnapshotResolution = -1;
         }
         else
         {
            int snapshotResolution = -1;
            int.TryParse(SelectedSnapshotResolution.Value, out snapshotResolution);
            APreferences.Keg.SnapshotResolution = snapshotResolution;
         }

         // The snapshot flags are written last, in the same order LoadSettings reads them.
         APreferences.Keg.SnapshotTakeVector                   = TakeVectorSnapshots;
         APreferences.Keg.SnapshotIncludeMarkups               = IncludeMarkupsInSnapshots;
         APreferences.Keg.SnapshotIncludeMarkupsFromSpaces     = IncludeMarkupsInSnapshotsFromSpaces;
         APreferences.Keg.MarkupAlwaysShowReplyIndicator       = AlwaysShowReplyIndicators;

      }
   }
}
