/*
 * Collects the settings for an annotation stress run in a test dialog and passes them to
 * BombardmentProcess. Each UseAnnotation* boolean reads or flips one bit of AnnotationBombFlags
 * through TrySetBombFlags, so a checkbox and the flag set cannot drift apart. ImageFilePath also
 * drives the Image bit, setting it only while the path names an existing file.
 * StartBombardmentProcess copies every setting into a BombardmentParams and passes it to
 * BombardmentProcess.Start. It passes OnClose as the completion callback, so the file selector's
 * temporary documents are closed once the run reports completion.
 */
using System;
using System.IO;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.DMS;
using Document = DradeZa.Document;

namespace Mirilix.Windows.Dialogs.TestDialogs
{
    public class AnnotationBombardmentViewModel : WindowViewModel
    {
        /// <summary>
        /// Backing field for ImageFilePath; it holds null whenever the last assigned path did not
        /// name an existing file.
        /// </summary>
        private string _imageFilePath;
        /// <summary>
        /// Created once in the constructor; its FilesViewModel supplies the document items and
        /// temporary documents for a run, and OnClose closes those documents.
        /// </summary>
        public DialogAnnotationBombardmentFileSelectorViewModel AnnotationBombardmentFileSelectorVM { get; }

        public AnnotationBombardmentViewModel(IWinDMSManager dmsManager)
        {
            AnnotationBombardmentFileSelectorVM = new DialogAnnotationBombardmentFileSelectorViewModel(dmsManager);
            // Only Rectangle is selected at first, so UseAnnotationRectangle reads true and every
            // other UseAnnotation* property reads false until changed.
            AnnotationBombFlags = BombardmentProcess.BombFlags.Rectangle;
            _imageFilePath = null;
        }
        
        /// <summary>
        /// The private setter means the bits change only through TrySetBombFlags, which the
        /// UseAnnotation* setters and ImageFilePath call.
        /// </summary>
        internal BombardmentProcess.BombFlags AnnotationBombFlags { get; private set; }

        /// <summary>
        /// Returns false without touching the flags when the bit already matches pValue; otherwise
        /// it flips the bit and returns true. For example, with only Rectangle set, asking for
        /// Circle true gives Rectangle|Circle and true, and asking again gives false with no
        /// change. With a value of several bits, HasFlag is true only when all of them are set,
        /// while the XOR flips each bit separately.
        /// </summary>
        private bool TrySetBombFlags(BombardmentProcess.BombFlags pBombFlags, bool pValue)
        {
            bool hasFlagSet = AnnotationBombFlags.HasFlag(pBombFlags);
            // This check is what lets the property setters raise change notification only on a
            // real change, so a repeated write from a binding is a no-op.
            if (hasFlagSet == pValue) return false;

            // XOR can stand in for both setting and clearing because the check above ensures the
            // bit currently differs from pValue.
            AnnotationBombFlags ^= pBombFlags;
            return true;
        }

        /// <summary>
        /// Each UseAnnotation* property below follows this pattern: the getter tests one bit, and
        /// the setter notifies only its own name and only when TrySetBombFlags reports a change.
        /// </summary>
        public bool UseAnnotationRectangle
        {
            get => AnnotationBombFlags.HasFlag(BombardmentProcess.BombFlags.Rectangle);
            set
            {
                if (TrySetBombFlags(BombardmentProcess.BombFlags.Rectangle, value)) RaisePropertyChanged(nameof(UseAnnotationRectangle));
            }
        }

        public bool UseAnnotationCircle
        {
            get => AnnotationBombFlags.HasFlag(BombardmentProcess.BombFlags.Circle);
            set
            {
                if (TrySetBombFlags(BombardmentProcess.BombFlags.Circle, value)) RaisePropertyChanged(nameof(UseAnnotationCircle));
            }
        }

        public bool UseAnnotationLine
        {
            get => AnnotationBombFlags.HasFlag(BombardmentProcess.BombFlags.Line);
            set
            {
                if (TrySetBombFlags(BombardmentProcess.BombFlags.Line, value)) RaisePropertyChanged(nameof(UseAnnotationLine));
            }
        }

        public bool UseAnnotationArrow
        {
            get => AnnotationBombFlags.HasFlag(BombardmentProcess.BombFlags.Arrow);
            set
            {
                if (TrySetBombFlags(BombardmentProcess.BombFlags.Arrow, value)) RaisePropertyChanged(nameof(UseAnnotationArrow));
            }
        }

        public bool UseAnnotationPolyline
        {
            get => AnnotationBombFlags.HasFlag(BombardmentProcess.BombFlags.Polyline);
            set
            {
                if (TrySetBombFlags(BombardmentProcess.BombFlags.Polyline, value)) RaisePropertyChanged(nameof(UseAnnotationPolyline));
            }
        }

        public bool UseAnnotationPolygon
        {
            get => AnnotationBombFlags.HasFlag(BombardmentProcess.BombFlags.Polygon);
            set
            {
                if (TrySetBombFlags(BombardmentProcess.BombFlags.Polygon, value)) RaisePropertyChanged(nameof(UseAnnotationPolygon));
            }
        }

        public bool UseAnnotationPen
        {
            get => AnnotationBombFlags.HasFlag(BombardmentProcess.BombFlags.Pen);
            set
            {
                if (TrySetBombFlags(BombardmentProcess.BombFlags.Pen, value)) RaisePropertyChanged(nameof(UseAnnotationPen));
            }
        }

        public bool UseAnnotationHighlight
        {
            get => AnnotationBombFlags.HasFlag(BombardmentProcess.BombFlags.Highlight);
            set
            {
                if (TrySetBombFlags(BombardmentProcess.BombFlags.Highlight, value)) RaisePropertyChanged(nameof(UseAnnotationHighlight));
            }
        }

        public bool UseAnnotationCloud
        {
            get => AnnotationBombFlags.HasFlag(BombardmentProcess.BombFlags.Cloud);
            set
            {
                if (TrySetBombFlags(BombardmentProcess.BombFlags.Cloud, value)) RaisePropertyChanged(nameof(UseAnnotationCloud));
            }
        }

        public bool UseAnnotationTextBox
        {
            get => AnnotationBombFlags.HasFlag(BombardmentProcess.BombFlags.TextBox);
            set
            {
                if (TrySetBombFlags(BombardmentProcess.BombFlags.TextBox, value)) RaisePropertyChanged(nameof(UseAnnotationTextBox));
            }
        }

        public bool UseAnnotationTypewriter
        {
            get => AnnotationBombFlags.HasFlag(BombardmentProcess.BombFlags.Typewriter);
            set
            {
                if (TrySetBombFlags(BombardmentProcess.BombFlags.Typewriter, value)) RaisePropertyChanged(nameof(UseAnnotationTypewriter));
            }
        }

        public bool UseAnnotationNote
        {
            get => AnnotationBombFlags.HasFlag(BombardmentProcess.BombFlags.Note);
            set
            {
                if (TrySetBombFlags(BombardmentProcess.BombFlags.Note, value)) RaisePropertyChanged(nameof(UseAnnotationNote));
            }
        }

        public bool UseAnnotationFlag
        {
            get => AnnotationBombFlags.HasFlag(BombardmentProcess.BombFlags.Flag);
            set
            {
                if (TrySetBombFlags(BombardmentProcess.BombFlags.Flag, value)) RaisePropertyChanged(nameof(UseAnnotationFlag));
            }
        }

        public bool UseAnnotationCallout
        {
            get => AnnotationBombFlags.HasFlag(BombardmentProcess.BombFlags.Callout);
            set
            {
                if (TrySetBombFlags(BombardmentProcess.BombFlags.Callout, value)) RaisePropertyChanged(nameof(UseAnnotationCallout));
            }
        }

        public bool UseAnnotationStamp
        {
            get => AnnotationBombFlags.HasFlag(BombardmentProcess.BombFlags.Stamp);
            set
            {
                if (TrySetBombFlags(BombardmentProcess.BombFlags.Stamp, value)) RaisePropertyChanged(nameof(UseAnnotationStamp));
            }
        }

        /// <summary>
        /// The binding name is UseAnnotationCloudPlug while the bit it controls is
        /// BombFlags.CloudPlus, so views must bind to the property name as written.
        /// </summary>
        public bool UseAnnotationCloudPlug
        {
            get => AnnotationBombFlags.HasFlag(BombardmentProcess.BombFlags.CloudPlus);
            set
            {
                if (TrySetBombFlags(BombardmentProcess.BombFlags.CloudPlus, value)) RaisePropertyChanged(nameof(UseAnnotationCloudPlug));
            }
        }

        public bool UseAnnotationMeasureArea
        {
            get => AnnotationBombFlags.HasFlag(BombardmentProcess.BombFlags.MeasureArea);
            set
            {
                if (TrySetBombFlags(BombardmentProcess.BombFlags.MeasureArea, value)) RaisePropertyChanged(nameof(UseAnnotationMeasureArea));
            }
        }

        public bool UseAnnotationMeasureLength
        {
            get => AnnotationBombFlags.HasFlag(BombardmentProcess.BombFlags.MeasureLength);
            set
            {
                if (TrySetBombFlags(BombardmentProcess.BombFlags.MeasureLength, value)) RaisePropertyChanged(nameof(UseAnnotationMeasureLength));
            }
        }

        public bool UseAnnotationMeasurePerimeter
        {
            get => AnnotationBombFlags.HasFlag(BombardmentProcess.BombFlags.MeasurePerimeter);
            set
            {
                if (TrySetBombFlags(BombardmentProcess.BombFlags.MeasurePerimeter, value)) RaisePropertyChanged(nameof(UseAnnotationMeasurePerimeter));
            }
        }

        public bool UseAnnotationMeasureDiameter
        {
            get => AnnotationBombFlags.HasFlag(BombardmentProcess.BombFlags.MeasureDiameter);
            set
            {
                if (TrySetBombFlags(BombardmentProcess.BombFlags.MeasureDiameter, value)) RaisePropertyChanged(nameof(UseAnnotationMeasureDiameter));
            }
        }

        public bool UseAnnotationMeasureRadius
        {
            get => AnnotationBombFlags.HasFlag(BombardmentProcess.BombFlags.MeasureRadius);
            set
            {
                if (TrySetBombFlags(BombardmentProcess.BombFlags.MeasureRadius, value)) RaisePropertyChanged(nameof(UseAnnotationMeasureRadius));
            }
        }

        public bool UseAnnotationMeasureAngle
        {
            get => AnnotationBombFlags.HasFlag(BombardmentProcess.BombFlags.MeasureAngle);
            set
            {
                if (TrySetBombFlags(BombardmentProcess.BombFlags.MeasureAngle, value)) RaisePropertyChanged(nameof(UseAnnotationMeasureAngle));
            }
        }

        public bool UseAnnotationMeasureCount
        {
            get => AnnotationBombFlags.HasFlag(BombardmentProcess.BombFlags.MeasureCount);
            set
            {
                if (TrySetBombFlags(BombardmentProcess.BombFlags.MeasureCount, value)) RaisePropertyChanged(nameof(UseAnnotationMeasureCount));
            }
        }

        /// <summary>
        /// This setter changes only the Image bit and leaves ImageFilePath as it is; the
        /// ImageFilePath setter also writes this bit.
        /// </summary>
        public bool UseAnnotationImage
        {
            get => AnnotationBombFlags.HasFlag(BombardmentProcess.BombFlags.Image);
            set
            {
                if (TrySetBombFlags(BombardmentProcess.BombFlags.Image, value)) RaisePropertyChanged(nameof(UseAnnotationImage));
            }
        }

        public string ImageFilePath
        {
            get => _imageFilePath;
            set
            {
                // The comparison ignores case, so a path that differs only in letter case changes
                // nothing and File.Exists is not checked again; null compared with null is equal,
                // so clearing an already empty path raises no notification.
                if (string.Compare(_imageFilePath, value, true) != 0)
                {
                    // File.Exists returns false for null or empty strings instead of throwing, so
                    // clearing the path takes the else branch.
                    if (File.Exists(value))
                    {
                        _imageFilePath = value;
                        // The return value is ignored: when a second existing file replaces the
                        // first, the Image bit is already set and stays set.
                        TrySetBombFlags(BombardmentProcess.BombFlags.Image, true);
                    }
                    else
                    {
                        TrySetBombFlags(BombardmentProcess.BombFlags.Image, false);
                        // The rejected value is not kept. With "a.png" selected, assigning a
                        // missing "b.png" clears the Image bit and leaves ImageFilePath null, not
                        // "b.png".
                        _imageFilePath = null;
                    }

                    // UseAnnotationImage is notified even when its bit did not change, such as
                    // when one existing file replaces another.
                    RaisePropertyChanged(nameof(UseAnnotationImage));
                    RaisePropertyChanged(nameof(ImageFilePath));
                }
            }
        }

        /// <summary>
        /// These plain auto-properties raise no change notification and are not range-checked;
        /// AnnotationsPerColumn is passed on as XCount and AnnotationsPerRow as YCount.
        /// </summary>
        public int AnnotationsPerColumn { get; set; }
        public int AnnotationsPerRow { get; set; }

        /// <summary>
        /// The undo and redo settings are copied unchanged into BombardmentParams, with
        /// BeforeUndoRedoCount becoming its BeforeUndoRedo field.
        /// </summary>
        public bool DeleteBeforeUndo { get; set; }
        public bool DeleteAfterUndo { get; set; }
        public int BeforeUndoRedoCount { get; set; }
        public int UndoCount { get; set; }
        public int RedoCount { get; set; }
        
        /// <summary>
        /// Passed on as BombardmentParams.ReducePageCollection.
        /// </summary>
        public bool UseFastPageCollection { get; set; }

        /// <summary>
        /// Only code in this assembly can assign these two options; until it does, they hold the
        /// enum's default value.
        /// </summary>
        public BombardmentSaveOptionEnum SaveOption { get; internal set; }
        public BombardmentCloseOptionEnum CloseOption { get; internal set; }
        /// <summary>
        /// Also handed to the run as OnProcessComplete, so it can be called both when the dialog
        /// closes and when the run finishes.
        /// </summary>
        public void OnClose()
        {
            AnnotationBombardmentFileSelectorVM.FilesViewModel.Close(false);      // Close Temp Documents
        }

        /// <summary>
        /// Takes a snapshot of the current settings. DocItems is copied into a new list, so adding
        /// or removing items in the selector afterwards does not change the list the run received.
        /// </summary>
        internal void StartBombardmentProcess()
        {
            var bombardmentParams = new BombardmentParams
            {
                PageRangeDocItems = new System.Collections.Generic.List<IPageRangeDocItem>(AnnotationBombardmentFileSelectorVM.FilesViewModel.DocItems),
                XCount = AnnotationsPerColumn,
                YCount = AnnotationsPerRow,
                BeforeUndoRedo = BeforeUndoRedoCount,
                DeleteBeforeUndo = DeleteBeforeUndo,
                UndoCount = UndoCount,
                RedoCount = RedoCount,
                DeleteAfterUndo = DeleteAfterUndo,
                Bombflags = AnnotationBombFlags,
                ImageFileName = ImageFilePath,
                ReducePageCollection = UseFastPageCollection,
                SaveOption = SaveOption,
                CloseOption = CloseOption,
                OnProcessComplete = OnClose,
                TempDocuments = AnnotationBombardmentFileSelectorVM.FilesViewModel.TempDocuments
            };

            // This method does not close the temporary documents itself; that is left to the
            // OnProcessComplete callback set above.
            BombardmentProcess.Start(bombardmentParams);
        }
    }

    /// <summary>
    /// A plain field bag with no defaults or validation; StartBombardmentProcess fills every field.
    /// </summary>
    internal class BombardmentParams
    {
        public Documents TempDocuments;
        public System.Collections.Generic.List<IPageRangeDocItem> PageRangeDocItems;
        /// <summary>
        /// XCount receives AnnotationsPerColumn and YCount receives AnnotationsPerRow.
        /// </summary>
        public int XCount;
        public int YCount;
        public BombardmentProcess.BombFlags Bombflags;
        public string ImageFileName;
        public int BeforeUndoRedo;
        public int UndoCount;
        public int RedoCount;
        public bool DeleteBeforeUndo;
        public bool DeleteAfterUndo;
        public bool ReducePageCollection;
        /// <summary>
        /// Set to the view model's OnClose, which closes the file selector's temporary documents.
        /// </summary>
        public Action OnProcessComplete;
        public BombardmentSaveOptionEnum SaveOption;
        public BombardmentCloseOptionEnum CloseOption;
    }
}
