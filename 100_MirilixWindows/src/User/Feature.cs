/*
 * Wraps one application command as a Feature. It holds the command's handler and keyboard
 * shortcuts, builds the toolbar buttons, split buttons and menu items that invoke it, and keeps
 * those items' enabled, checked, tooltip and image state in step with the base AFeature state.
 * Each toolbar or split button it builds is recorded in a per-instance list, so the Set*
 * overrides, RefreshFeatureState and Free can reach it later; menu items are left to the base
 * class. Every click path ends in Execute, which checks IsEnabled, moves to the main thread if
 * needed, logs and tracks the ID, then calls the handler. A static table, filled once by the
 * static constructor, maps a feature ID to an icon handle and a FeatureGroups value, and also
 * decides whether a keyboard shortcut may be assigned.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa.Util;
using Mirilix.Types.Core;
using Mirilix.Windows.UI.WinForms.Controls;

#endregion

namespace Mirilix.Windows.User
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Encapsulation of a Revu command.
    /// </summary>
    public class Feature : AFeature
    {
        #region Delegates

        /// <summary>
        /// Callback shape used by AddSetupCallback. It receives the newly built item as object: a
        /// toolbar button, a split button or a menu item. By the time it is called, this class has
        /// already wired that item's click handler and applied its enabled state, so the callback
        /// can add UI-type-specific setup on top.
        /// </summary>
        public delegate void HandlerObject(object pUIObject);

        #endregion

        #region Constants

        /// <summary>
        /// Modifier prefixes for ShortcutString are read from the localization tables once, during
        /// type initialization, and each ends in '+'. The text is fixed for the life of the
        /// process, so a later change of language does not change these prefixes.
        /// </summary>
        private static string CTRL_PLUS = CoreLoc.Translated.StrShortcutCtrl + '+';
        /// <summary>
        /// Shift prefix, following the same rule as CTRL_PLUS. BuildShortcutString appends it after
        /// the Ctrl prefix and before the Alt prefix.
        /// </summary>
        private static string SHIFT_PLUS = CoreLoc.Translated.StrShift + '+';
        /// <summary>
        /// Alt prefix. Unlike the other two, it is read from the Regional table rather than
        /// Translated. It always comes last among the modifiers in a built string.
        /// </summary>
        private static string ALT_PLUS = CoreLoc.Regional.StrShortcutAlt + '+';

        /// <summary>
        /// A single KeysConverter shared by all instances. ShortcutString uses it for any key that
        /// has no localized name in its switch; for example, Keys.F2 becomes "F2".
        /// </summary>
        private static System.Windows.Forms.KeysConverter s_oKeysConverter = new System.Windows.Forms.KeysConverter();

        #endregion
        #region Members

        #region Control States

        /// <summary>
        /// Bit flags packed into m_eState. Each named value is a separate bit, so GetState and
        /// SetState can test or change one without touching the other.
        /// </summary>
        [Flags]
        private enum FeatureStateEnu
        {
            /// <summary>
            /// The state right after construction: no bits set.
            /// </summary>
            None            = 0,
            /// <summary>
            /// Set and read only through the ClearInputFlags property; nothing else in this class
            /// acts on it.
            /// </summary>
            ClearInputFlags = 1 << 0,
            /// <summary>
            /// Set by tsb_Click for the duration of one Execute call, so that a nested Click on a
            /// toolbar button is ignored.
            /// </summary>
            InClick         = 1 << 1,
        };

        #endregion

        /// <summary>
        /// Key combinations, each a key code OR-ed with modifier bits. Only element 0 is formatted
        /// by ShortcutString. The field may be null or empty, and HasShorctuts reports both as no
        /// shortcut. UpdateShortcuts replaces it wholesale.
        /// </summary>
        private Keys[] m_oShortcuts;
        /// <summary>
        /// Command body run by Execute. When it is null, Execute performs only its enabled and
        /// thread checks and does nothing else.
        /// </summary>
        private System.EventHandler m_oHandler;
        /// <summary>
        /// Flag word behind the ClearInputFlags and InClick properties; it changes only through
        /// SetState.
        /// </summary>
        private FeatureStateEnu m_eState;

        /// <summary>
        /// Toolbar and split buttons built by this instance, created lazily on the first build;
        /// menu items are not kept here. The Set* overrides, RefreshFeatureState,
        /// GetToolStripSplitButtons and Free all walk this list. Once created it is never set back
        /// to null, even after Free removes the last item.
        /// </summary>
        private List<ToolStripItem> m_oToolStripItems;
        /// <summary>
        /// Multicast delegate built up by AddSetupCallback. It is invoked once for each item built
        /// afterwards, as the last step of each build method.
        /// </summary>
        private HandlerObject m_oSetupCallback;
        /// <summary>
        /// Shared table keyed by feature ID, compared as exact, case-sensitive strings. Each value
        /// holds an icon handle (Item1) and a FeatureGroups value (Item2). Only the static
        /// constructor fills it; ThemedIconHandle, Group and CanAssignKeyboardShortcut read it.
        /// Whether an ID has an entry matters more than its values, because that alone allows a
        /// shortcut to be assigned.
        /// </summary>
        readonly static private Dictionary<string, Tuple<string, Enums.FeatureGroups>> _shortcutInfoDictionary = new Dictionary<string, Tuple<string, Enums.FeatureGroups>>();
       
        
        #endregion

        #region Constructors
        /// <summary>
        /// Runs once, before the first use of Feature, and fills the lookup table in blocks grouped
        /// by FeatureGroups value. Every write goes through the indexer, so a key written twice
        /// keeps its last value instead of throwing. The order of the blocks therefore decides the
        /// result for any ID that appears in more than one.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        static Feature()
        {
            // Drawing tool IDs, all in the Drawing3D group. Different IDs may share one icon
            // handle: Markup.Image and Markup.ImageFromScanner both map to the same handle below.
            _shortcutInfoDictionary["Markup.Arc"] = new Tuple<string, Enums.FeatureGroups>("ArcAnnotation", Enums.FeatureGroups.Drawing3D);
            _shortcutInfoDictionary["Markup.Arrow"] = new Tuple<string, Enums.FeatureGroups>("ArrowAnnotation", Enums.FeatureGroups.Drawing3D);
            _shortcutInfoDictionary["Markup.Callout"] = new Tuple<string, Enums.FeatureGroups>("CalloutAnnotation", Enums.FeatureGroups.Drawing3D);
            _shortcutInfoDictionary["Markup.Cloud"] = new Tuple<string, Enums.FeatureGroups>("CloudAnnotation", Enums.FeatureGroups.Drawing3D);
            _shortcutInfoDictionary["Markup.Ellipse"] = new Tuple<string, Enums.FeatureGroups>("EllipseAnnotation", Enums.FeatureGroups.Drawing3D);
            _shortcutInfoDictionary["Markup.Highlight"] = new Tuple<string, Enums.FeatureGroups>("HighlighterAnnotation", Enums.FeatureGroups.Drawing3D);
            _shortcutInfoDictionary["Markup.Image"] = new Tuple<string, Enums.FeatureGroups>("ImageAnnotation", Enums.FeatureGroups.Drawing3D);
            _shortcutInfoDictionary["Markup.Line"] = new Tuple<string, Enums.FeatureGroups>("LineAnnotation", Enums.FeatureGroups.Drawing3D);
            _shortcutInfoDictionary["Markup.Note"] = new Tuple<string, Enums.FeatureGroups>("NoteAnnotation", Enums.FeatureGroups.Drawing3D);
            _shortcutInfoDictionary["Markup.Rectangle"] = new Tuple<string, Enums.FeatureGroups>("RectangleAnnotation", Enums.FeatureGroups.Drawing3D);
            // The key is matched against ID exactly, so this entry applies only to a feature whose
            // ID is "Eraser" with no prefix.
            _shortcutInfoDictionary["Eraser"] = new Tuple<string, Enums.FeatureGroups>("Eraser", Enums.FeatureGroups.Drawing3D);
            _shortcutInfoDictionary["Markup.TextBox"] = new Tuple<string, Enums.FeatureGroups>("TextBoxAnnotation", Enums.FeatureGroups.Drawing3D);
            _shortcutInfoDictionary["Markup.DigitalSignature"] = new Tuple<string, Enums.FeatureGroups>("AddSignature", Enums.FeatureGroups.Drawing3D);
            _shortcutInfoDictionary["Markup.FileAttachment"] = new Tuple<string, Enums.FeatureGroups>("FileAttachment", Enums.FeatureGroups.Drawing3D);
            _shortcutInfoDictionary["Markup.ImageFromCamera"] = new Tuple<string, Enums.FeatureGroups>("CaptureAnnotation", Enums.FeatureGroups.Drawing3D);
            _shortcutInfoDictionary["Markup.Cloud9"] = new Tuple<string, Enums.FeatureGroups>("CloudPlusAnnotation", Enums.FeatureGroups.Drawing3D);
            _shortcutInfoDictionary["Markup.Dimension"] = new Tuple<string, Enums.FeatureGroups>("DimensionAnnotation", Enums.FeatureGroups.Drawing3D);
            _shortcutInfoDictionary["Markup.Flag"] = new Tuple<string, Enums.FeatureGroups>("Flag", Enums.FeatureGroups.Drawing3D);
            _shortcutInfoDictionary["Markup.Hyperlink"] = new Tuple<string, Enums.FeatureGroups>("HyperlinkAnnotation", Enums.FeatureGroups.Drawing3D);
            _shortcutInfoDictionary["Markup.ImageFromScanner"] = new Tuple<string, Enums.FeatureGroups>("ImageAnnotation", Enums.FeatureGroups.Drawing3D);
            _shortcutInfoDictionary["Markup.Pen"] = new Tuple<string, Enums.FeatureGroups>("PenAnnotation", Enums.FeatureGroups.Drawing3D);
            _shortcutInfoDictionary["Markup.Polyline"] = new Tuple<string, Enums.FeatureGroups>("PolylineAnnotation", Enums.FeatureGroups.Drawing3D);
            _shortcutInfoDictionary["Markup.Polygon"] = new Tuple<string, Enums.FeatureGroups>("PolygonAnnotation", Enums.FeatureGroups.Drawing3D);
            _shortcutInfoDictionary["Markup.Stamp"] = new Tuple<string, Enums.FeatureGroups>("StampAnnotation", Enums.FeatureGroups.Drawing3D);
            _shortcutInfoDictionary["Markup.Typewriter"] = new Tuple<string, Enums.FeatureGroups>("TypewriterAnnotation", Enums.FeatureGroups.Drawing3D);
            // Markup.FileAttachment was already written above with an equal tuple. This second
            // write replaces it with the same values, so the table ends up unchanged.
            _shortcutInfoDictionary["Markup.FileAttachment"] = new Tuple<string, Enums.FeatureGroups>("FileAttachment", Enums.FeatureGroups.Drawing3D);

            // IDs in the Markups group: arranging, aligning, control points, leaders and other
            // operations on existing markups.
            _shortcutInfoDictionary["Markup.BringForward"] = new Tuple<string, Enums.FeatureGroups>("ArrangeBringForward", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Markup.BringToFront"] = new Tuple<string, Enums.FeatureGroups>("ArrangeBringToFront", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Markup.Import"] = new Tuple<string, Enums.FeatureGroups>("ImportMarkups", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Markup.ReviewText"] = new Tuple<string, Enums.FeatureGroups>("TextReview", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Markup.SendBackward"] = new Tuple<string, Enums.FeatureGroups>("ArrangeSendBackward", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Markup.SendToBack"] = new Tuple<string, Enums.FeatureGroups>("ArrangeSendToBack", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["SpellCheck"] = new Tuple<string, Enums.FeatureGroups>("SpellCheck", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Align.Bottom"] = new Tuple<string, Enums.FeatureGroups>("AlignBottom", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Align.Center"] = new Tuple<string, Enums.FeatureGroups>("AlignCenter", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Align.Left"] = new Tuple<string, Enums.FeatureGroups>("AlignLeft", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Align.Middle"] = new Tuple<string, Enums.FeatureGroups>("AlignMiddle", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Align.Right"] = new Tuple<string, Enums.FeatureGroups>("AlignRight", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Align.Top"] = new Tuple<string, Enums.FeatureGroups>("AlignTop", Enums.FeatureGroups.Markups);
            // Values are used only as opaque handles passed back through ThemedIconHandle; they
            // are not checked against anything here.
            _shortcutInfoDictionary["Align.FlipHorizontal"] = new Tuple<string, Enums.FeatureGroups>("FlipHorizonal", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Align.FlipVertical"] = new Tuple<string, Enums.FeatureGroups>("FlipVertical", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Align.Height"] = new Tuple<string, Enums.FeatureGroups>("AlignHeight", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Align.Size"] = new Tuple<string, Enums.FeatureGroups>("AlignSize", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Align.Width"] = new Tuple<string, Enums.FeatureGroups>("AlignWidth", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Align.CenterDocument"] = new Tuple<string, Enums.FeatureGroups>("AlignCenterDocument", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Align.SpacingHorizontal"] = new Tuple<string, Enums.FeatureGroups>("DistributeHorizontally", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Align.SpacingVertical"] = new Tuple<string, Enums.FeatureGroups>("DistributeVertically", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["ControlPoint.Convert"] = new Tuple<string, Enums.FeatureGroups>("ControlPointConvert", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["ControlPoint.Add"] = new Tuple<string, Enums.FeatureGroups>("ControlPointAdd", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["ControlPoint.Subtract"] = new Tuple<string, Enums.FeatureGroups>("ControlPointSubtract", Enums.FeatureGroups.Markups);
            // ConvertToArc shares its handle with Markup.Arc but lands in the Markups group rather
            // than Drawing3D, because Group is looked up by ID, not by handle.
            _shortcutInfoDictionary["ConvertToArc"] = new Tuple<string, Enums.FeatureGroups>("ArcAnnotation", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Leader.Delete"] = new Tuple<string, Enums.FeatureGroups>("LeaderDelete", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Toggle.Reuse"] = new Tuple<string, Enums.FeatureGroups>("Reuse", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Document.TranslateMarkups"] = new Tuple<string, Enums.FeatureGroups>("TranslateMarkups", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Markup.SnapshotLegend"] = new Tuple<string, Enums.FeatureGroups>("Snapshot", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Markup.Reply"] = new Tuple<string, Enums.FeatureGroups>("MarkupReply", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["AutosizeTextBox"] = new Tuple<string, Enums.FeatureGroups>("AutosizeTextBox", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Markup.ToggleLock"] = new Tuple<string, Enums.FeatureGroups>("Lock", Enums.FeatureGroups.Markups);
            // An entry with a String.Empty handle still counts as an entry. For such IDs,
            // CanAssignKeyboardShortcut returns true and Group returns this block's group, while
            // ThemedIconHandle returns the empty string rather than null.
            _shortcutInfoDictionary["Markup.Group"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Markup.UnGroup"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Markup.RemoveFromGroup"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["ApplyToAllPages"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Markup.EditAction"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Markup.DeleteAction"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Markup.Export"] = new Tuple<string, Enums.FeatureGroups>("Export", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Leader.Add"] = new Tuple<string, Enums.FeatureGroups>("LeaderAdd", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["Markup.Flatten"] = new Tuple<string, Enums.FeatureGroups>("Flatten", Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["SplitCount"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["SplitPoly"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["SplitPolyAll"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Markups);
            _shortcutInfoDictionary["View.Hide"] = new Tuple<string, Enums.FeatureGroups>("HideMarkups", Enums.FeatureGroups.Markups);

            // Measurement tools.
            _shortcutInfoDictionary["Measure.Angle"] = new Tuple<string, Enums.FeatureGroups>("MeasureAngle", Enums.FeatureGroups.Measurement);
            _shortcutInfoDictionary["Measure.Area"] = new Tuple<string, Enums.FeatureGroups>("MeasureArea", Enums.FeatureGroups.Measurement);
            _shortcutInfoDictionary["Measure.Count"] = new Tuple<string, Enums.FeatureGroups>("MeasureCount", Enums.FeatureGroups.Measurement);
            _shortcutInfoDictionary["Measure.Diameter"] = new Tuple<string, Enums.FeatureGroups>("MeasureDiameter", Enums.FeatureGroups.Measurement);
            _shortcutInfoDictionary["Measure.Tool"] = new Tuple<string, Enums.FeatureGroups>("MeasureTool", Enums.FeatureGroups.Measurement);
            _shortcutInfoDictionary["Measure.DynamicFill"] = new Tuple<string, Enums.FeatureGroups>("DynamicFill", Enums.FeatureGroups.Measurement);
            _shortcutInfoDictionary["Measure.Length"] = new Tuple<string, Enums.FeatureGroups>("MeasureLength", Enums.FeatureGroups.Measurement);
            _shortcutInfoDictionary["Measure.Perimeter"] = new Tuple<string, Enums.FeatureGroups>("MeasurePerimeter", Enums.FeatureGroups.Measurement);
            _shortcutInfoDictionary["Measure.Polylength"] = new Tuple<string, Enums.FeatureGroups>("MeasurePolylength", Enums.FeatureGroups.Measurement);
            _shortcutInfoDictionary["Measure.Radius"] = new Tuple<string, Enums.FeatureGroups>("MeasureRadius", Enums.FeatureGroups.Measurement);
            _shortcutInfoDictionary["Measure.Volume"] = new Tuple<string, Enums.FeatureGroups>("MeasureVolume", Enums.FeatureGroups.Measurement);
            // Space.CreateAreaMeasurement reuses the handle of Measure.Area under a different ID.
            _shortcutInfoDictionary["Space.CreateAreaMeasurement"] = new Tuple<string, Enums.FeatureGroups>("MeasureArea", Enums.FeatureGroups.Measurement);
            _shortcutInfoDictionary["Measure.Calibrate"] = new Tuple<string, Enums.FeatureGroups>("Calibrate", Enums.FeatureGroups.Measurement);
            _shortcutInfoDictionary["Features.Measure3PointRadius"] = new Tuple<string, Enums.FeatureGroups>("Measure3PointRadius", Enums.FeatureGroups.Measurement);
            _shortcutInfoDictionary["Measure.AreaEllipseCutout"] = new Tuple<string, Enums.FeatureGroups>("MeasureCutoutEllipse", Enums.FeatureGroups.Measurement);
            _shortcutInfoDictionary["Measure.AreaCutout"] = new Tuple<string, Enums.FeatureGroups>("MeasureCutoutPolygon", Enums.FeatureGroups.Measurement);
            // Edit group: clipboard, undo/redo and text editing. The block ends with entries that
            // have empty handles but are still shortcut-assignable.
            _shortcutInfoDictionary["Edit.Copy"] = new Tuple<string, Enums.FeatureGroups>("EditCopy", Enums.FeatureGroups.Edit);
            _shortcutInfoDictionary["Delete"] = new Tuple<string, Enums.FeatureGroups>("EditDelete", Enums.FeatureGroups.Edit);
            _shortcutInfoDictionary["Edit.Paste"] = new Tuple<string, Enums.FeatureGroups>("EditPaste", Enums.FeatureGroups.Edit);
            _shortcutInfoDictionary["Edit.Redo"] = new Tuple<string, Enums.FeatureGroups>("EditRedo", Enums.FeatureGroups.Edit);
            _shortcutInfoDictionary["Edit.Undo"] = new Tuple<string, Enums.FeatureGroups>("EditUndo", Enums.FeatureGroups.Edit);
            _shortcutInfoDictionary["Edit.Cut"] = new Tuple<string, Enums.FeatureGroups>("EditCut", Enums.FeatureGroups.Edit);
            _shortcutInfoDictionary["Edit.PasteInPlace"] = new Tuple<string, Enums.FeatureGroups>("EditPasteInPlace", Enums.FeatureGroups.Edit);
            _shortcutInfoDictionary["Edit.Multiply"] = new Tuple<string, Enums.FeatureGroups>("EditOffset", Enums.FeatureGroups.Edit);
            _shortcutInfoDictionary["Snapshot"] = new Tuple<string, Enums.FeatureGroups>("Snapshot", Enums.FeatureGroups.Edit);
            _shortcutInfoDictionary["Markup.FormatPainter"] = new Tuple<string, Enums.FeatureGroups>("FormatPainter", Enums.FeatureGroups.Edit);
            _shortcutInfoDictionary["Edit.CutContent"] = new Tuple<string, Enums.FeatureGroups>("CutContent", Enums.FeatureGroups.Edit);
            _shortcutInfoDictionary["Edit.Text"] = new Tuple<string, Enums.FeatureGroups>("EditText", Enums.FeatureGroups.Edit);
            _shortcutInfoDictionary["Edit.EraseContent"] = new Tuple<string, Enums.FeatureGroups>("EraseContent", Enums.FeatureGroups.Edit);
            // Markup.Paint and Markup.FormatPainter are separate keys that map to equal tuples.
            _shortcutInfoDictionary["Markup.Paint"] = new Tuple<string, Enums.FeatureGroups>("FormatPainter", Enums.FeatureGroups.Edit);
            _shortcutInfoDictionary["Document.CopyPageToSnapShot"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Edit);
            _shortcutInfoDictionary["Edit.DeselectAllText"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Edit);
            _shortcutInfoDictionary["Edit.SelectAllText"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Edit);
            _shortcutInfoDictionary["SelectAll"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Edit);

            // EditPages group, starting with redaction and OCR.
            _shortcutInfoDictionary["Document.ApplyRedactions"] = new Tuple<string, Enums.FeatureGroups>("ApplyRedactions", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["SelectedText.MarkForRedaction"] = new Tuple<string, Enums.FeatureGroups>("MarkForRedaction", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.OCR"] = new Tuple<string, Enums.FeatureGroups>("OCR", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Markup.Redaction"] = new Tuple<string, Enums.FeatureGroups>("RedactionMark", Enums.FeatureGroups.EditPages);

            // The EditPages group continues with page and document operations.
            _shortcutInfoDictionary["Document.DeletePages"] = new Tuple<string, Enums.FeatureGroups>("DeletePages", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.Properties"] = new Tuple<string, Enums.FeatureGroups>("DocumentProperties", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.Email"] = new Tuple<string, Enums.FeatureGroups>("Email", Enums.FeatureGroups.EditPages);
            // Document.Flatten shares the Flatten handle with Markup.Flatten and
            // Document.BatchFlatten, yet each ID reports its own group.
            _shortcutInfoDictionary["Document.Flatten"] = new Tuple<string, Enums.FeatureGroups>("Flatten", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.InsertPages"] = new Tuple<string, Enums.FeatureGroups>("InsertPages", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.RotatePages"] = new Tuple<string, Enums.FeatureGroups>("RotatePages", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["AddBookmark"] = new Tuple<string, Enums.FeatureGroups>("AddBookmark", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.CropPages"] = new Tuple<string, Enums.FeatureGroups>("CropPages", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.Deskew"] = new Tuple<string, Enums.FeatureGroups>("Deskew", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.ExtractPages"] = new Tuple<string, Enums.FeatureGroups>("ExtractPages", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.ReplacePages"] = new Tuple<string, Enums.FeatureGroups>("ReplacePages", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.RotateClockwise"] = new Tuple<string, Enums.FeatureGroups>("RotateCW", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.RotateCounterclockwise"] = new Tuple<string, Enums.FeatureGroups>("RotateCCW", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.Security"] = new Tuple<string, Enums.FeatureGroups>("DocumentSecurity", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.InsertBlankPage"] = new Tuple<string, Enums.FeatureGroups>("InsertBlankPage", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.UnFlatten"] = new Tuple<string, Enums.FeatureGroups>("UnFlatten", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Markup.Underline"] = new Tuple<string, Enums.FeatureGroups>("TextUnderline", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Markup.3D"] = new Tuple<string, Enums.FeatureGroups>("3DAdd", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Markup.Squiggly"] = new Tuple<string, Enums.FeatureGroups>("TextSquiggly", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Markup.Strikethrough"] = new Tuple<string, Enums.FeatureGroups>("TextStrikethrough", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["SelectedText.Hyperlink"] = new Tuple<string, Enums.FeatureGroups>("Hyperlink", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Destination.Add"] = new Tuple<string, Enums.FeatureGroups>("Add", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Space.Add"] = new Tuple<string, Enums.FeatureGroups>("SpacesAdd", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.SignatureCertify"] = new Tuple<string, Enums.FeatureGroups>("SignaturesCertify", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.DMSCheckIn"] = new Tuple<string, Enums.FeatureGroups>("DMSCheckIn", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.DMSCheckOut"] = new Tuple<string, Enums.FeatureGroups>("DMSCheckOut", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.Compare"] = new Tuple<string, Enums.FeatureGroups>("CompareDocuments", Enums.FeatureGroups.EditPages);
            // The flag is read only once, when the static constructor runs. If it is off at that
            // moment, Document.CompareClassic gets no entry for the rest of the process. Its
            // ThemedIconHandle is then null, its Group falls back to StudioDMS and
            // CanAssignKeyboardShortcut is false, even if the flag is turned on later.
            if (FeatureFlags.Core.FeatureFlagsCollection.Current[FeatureFlags.Core.FeatureFlagDefinition.CanCompareClassicDocuments])
                _shortcutInfoDictionary["Document.CompareClassic"] = new Tuple<string, Enums.FeatureGroups>("CompareDocumentsClassic", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.ColorProcessing"] = new Tuple<string, Enums.FeatureGroups>("ColorProcessing", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.CreateBookmarks"] = new Tuple<string, Enums.FeatureGroups>("CreateBookmarks", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.CreateHyperlinksFromURLs"] = new Tuple<string, Enums.FeatureGroups>("HyperlinkAnnotation", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["CropImage"] = new Tuple<string, Enums.FeatureGroups>("CropImageImage", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.TemplateDelete"] = new Tuple<string, Enums.FeatureGroups>("TemplateDelete", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Space.Edit"] = new Tuple<string, Enums.FeatureGroups>("EditSpace", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.DMSFree"] = new Tuple<string, Enums.FeatureGroups>("DMSCheckOutUndo", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.MarkupSpellingMistakes"] = new Tuple<string, Enums.FeatureGroups>("SpellCheck", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.NumberPages"] = new Tuple<string, Enums.FeatureGroups>("NumberPages", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.PageSetup"] = new Tuple<string, Enums.FeatureGroups>("PageSetup", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.NewPackage"] = new Tuple<string, Enums.FeatureGroups>("PDFPackage", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.PDFArchive"] = new Tuple<string, Enums.FeatureGroups>("PDFA", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.TemplateSaveAs"] = new Tuple<string, Enums.FeatureGroups>("FileSaveAs", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.Sign"] = new Tuple<string, Enums.FeatureGroups>("SignaturesSign", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["SelectedText.Strikethrough"] = new Tuple<string, Enums.FeatureGroups>("TextStrikethrough", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["SelectedText.Underline"] = new Tuple<string, Enums.FeatureGroups>("TextUnderline", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Signature.ValidateAll"] = new Tuple<string, Enums.FeatureGroups>("ValidateSignatures", Enums.FeatureGroups.EditPages);
            // View.DocumentPrevious is written again in the Preview block below, and that later
            // write is the one that remains. Group therefore reports Preview for it, not
            // EditPages.
            _shortcutInfoDictionary["View.DocumentPrevious"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.OverlayPages"] = new Tuple<string, Enums.FeatureGroups>("OverlayPages", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.Refresh"] = new Tuple<string, Enums.FeatureGroups>("RefreshDocument", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.HeadersAndFooters"] = new Tuple<string, Enums.FeatureGroups>("HeadersFooters", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["SnapshotContent"] = new Tuple<string, Enums.FeatureGroups>("SnapshotContent", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Document.ReduceFileSize"] = new Tuple<string, Enums.FeatureGroups>("ReduceFileSize", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Signature.Clear"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Space.Highlight"] = new Tuple<string, Enums.FeatureGroups>("HighlightSpaces", Enums.FeatureGroups.EditPages);
            _shortcutInfoDictionary["Space.Properties"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.EditPages);

            // File group: opening, creating, saving and closing documents.
            _shortcutInfoDictionary["File.Open"] = new Tuple<string, Enums.FeatureGroups>("FileOpen", Enums.FeatureGroups.File);
            _shortcutInfoDictionary["File.CreatePDF"] = new Tuple<string, Enums.FeatureGroups>("CreatePDF", Enums.FeatureGroups.File);
            _shortcutInfoDictionary["File.CombinePDFs"] = new Tuple<string, Enums.FeatureGroups>("CombinePDF", Enums.FeatureGroups.File);
            _shortcutInfoDictionary["File.Scan"] = new Tuple<string, Enums.FeatureGroups>("Scanner", Enums.FeatureGroups.File);
            _shortcutInfoDictionary["Document.New"] = new Tuple<string, Enums.FeatureGroups>("NewPDF", Enums.FeatureGroups.File);
            _shortcutInfoDictionary["Document.Print"] = new Tuple<string, Enums.FeatureGroups>("Print", Enums.FeatureGroups.File);
            _shortcutInfoDictionary["Document.Save"] = new Tuple<string, Enums.FeatureGroups>("FileSave", Enums.FeatureGroups.File);
            _shortcutInfoDictionary["Document.SaveAs"] = new Tuple<string, Enums.FeatureGroups>("FileSaveAs", Enums.FeatureGroups.File);
            _shortcutInfoDictionary["Document.SaveAll"] = new Tuple<string, Enums.FeatureGroups>("FileSaveAll", Enums.FeatureGroups.File);
            // Document.TemplateChangeFolder borrows the FileOpen handle used by File.Open.
            _shortcutInfoDictionary["Document.TemplateChangeFolder"] = new Tuple<string, Enums.FeatureGroups>("FileOpen", Enums.FeatureGroups.File);
            _shortcutInfoDictionary["Document.FlattenAs"] = new Tuple<string, Enums.FeatureGroups>("FlattenAs", Enums.FeatureGroups.File);
            _shortcutInfoDictionary["Document.PublishCompressed_15"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.File);
            _shortcutInfoDictionary["Document.PublishCompressed_16"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.File);
            _shortcutInfoDictionary["Document.PublishCompressed_17"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.File);
            _shortcutInfoDictionary["Document.PublishUncompressed"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.File);
            _shortcutInfoDictionary["File.CloseDocument"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.File);

            // View group: page layout, navigation, rotation, split and snap toggles.
            _shortcutInfoDictionary["Toggle.Grid"] = new Tuple<string, Enums.FeatureGroups>("ShowGrid", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["View.WebTabNew"] = new Tuple<string, Enums.FeatureGroups>("WebTab", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["View.ActualSize"] = new Tuple<string, Enums.FeatureGroups>("ViewActualSize", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["View.Continuous"] = new Tuple<string, Enums.FeatureGroups>("ViewContinous", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["View.SideBySideContinuous"] = new Tuple<string, Enums.FeatureGroups>("ViewContinuousSideBySide", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["View.FitPage"] = new Tuple<string, Enums.FeatureGroups>("ViewFitPage", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["View.FitWidth"] = new Tuple<string, Enums.FeatureGroups>("ViewFitWidth", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["View.PageNext"] = new Tuple<string, Enums.FeatureGroups>("ViewPageNext", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["View.NextView"] = new Tuple<string, Enums.FeatureGroups>("ViewNext", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["View.RotateClockwise"] = new Tuple<string, Enums.FeatureGroups>("ViewRotateCW", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["View.RotateCounterclockwise"] = new Tuple<string, Enums.FeatureGroups>("ViewRotateCCW", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["View.PreviousView"] = new Tuple<string, Enums.FeatureGroups>("ViewPrevious", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["View.PagePrevious"] = new Tuple<string, Enums.FeatureGroups>("ViewPagePrevious", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["ShowBfxTab"] = new Tuple<string, Enums.FeatureGroups>("BFX", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["View.Single"] = new Tuple<string, Enums.FeatureGroups>("ViewSingle", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["Toggle.ContentSnap"] = new Tuple<string, Enums.FeatureGroups>("SnapToContent", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["Toggle.GridSnap"] = new Tuple<string, Enums.FeatureGroups>("SnapToGrid", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["Toggle.MarkupSnap"] = new Tuple<string, Enums.FeatureGroups>("SnapToMarkup", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["View.SplitHorizontal"] = new Tuple<string, Enums.FeatureGroups>("SplitHorizontal", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["View.Split"] = new Tuple<string, Enums.FeatureGroups>("SplitVertical", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["View.UnSplit"] = new Tuple<string, Enums.FeatureGroups>("UnSplit", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["View.DisableLineWeights"] = new Tuple<string, Enums.FeatureGroups>("DisableLineWeights", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["View.InvertColors"] = new Tuple<string, Enums.FeatureGroups>("InvertColors", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["View.OneFullPage"] = new Tuple<string, Enums.FeatureGroups>("ViewFullPage", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["Toggle.Crosshair"] = new Tuple<string, Enums.FeatureGroups>("Crosshair", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["Toggle.Sync"] = new Tuple<string, Enums.FeatureGroups>("SynchronizeViews", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["View.Switch"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.View);
            _shortcutInfoDictionary["View.Balance"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.View);
            // View.CloseAll is written again in the Window block, which replaces this View entry.
            // Group returns Window for it.
            _shortcutInfoDictionary["View.CloseAll"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.View);
            _shortcutInfoDictionary["Refresh"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.View);
            _shortcutInfoDictionary["ShowMarkupsTab"] = new Tuple<string, Enums.FeatureGroups>("Markups", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["Toggle.Dimmer"] = new Tuple<string, Enums.FeatureGroups>("Dimmer", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["View.ScrollingPages"] = new Tuple<string, Enums.FeatureGroups>("ScrollingPages", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["View.SyncDoc"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.View);
            _shortcutInfoDictionary["Toggle.Rulers"] = new Tuple<string, Enums.FeatureGroups>("Rulers", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["View.SideBySide"] = new Tuple<string, Enums.FeatureGroups>("ViewSideBySide", Enums.FeatureGroups.View);
            _shortcutInfoDictionary["View.SplitToggle"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.View);
            _shortcutInfoDictionary["View.SyncPage"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.View);
            _shortcutInfoDictionary["View.GoToPage"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.View);

            // ViewTools group: interactive tools and zoom. Toggle.Zoom and Zoom share one handle.
            _shortcutInfoDictionary["Zoom"] = new Tuple<string, Enums.FeatureGroups>("Zoom", Enums.FeatureGroups.ViewTools);
            _shortcutInfoDictionary["Lasso"] = new Tuple<string, Enums.FeatureGroups>("Lasso", Enums.FeatureGroups.ViewTools);
            _shortcutInfoDictionary["Pan"] = new Tuple<string, Enums.FeatureGroups>("Pan", Enums.FeatureGroups.ViewTools);
            _shortcutInfoDictionary["Select"] = new Tuple<string, Enums.FeatureGroups>("Select", Enums.FeatureGroups.ViewTools);
            _shortcutInfoDictionary["Edit.SelectText"] = new Tuple<string, Enums.FeatureGroups>("SelectText", Enums.FeatureGroups.ViewTools);
            _shortcutInfoDictionary["Zoom.In"] = new Tuple<string, Enums.FeatureGroups>("ZoomIn", Enums.FeatureGroups.ViewTools);
            _shortcutInfoDictionary["Zoom.Out"] = new Tuple<string, Enums.FeatureGroups>("ZoomOut", Enums.FeatureGroups.ViewTools);
            _shortcutInfoDictionary["SelectedText.Highlight"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.ViewTools);
            _shortcutInfoDictionary["SelectedText.Replace"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.ViewTools);
            _shortcutInfoDictionary["SelectedText.Squiggly"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.ViewTools);
            _shortcutInfoDictionary["Toggle.Zoom"] = new Tuple<string, Enums.FeatureGroups>("Zoom", Enums.FeatureGroups.ViewTools);

            // AcroForms group: the form editor, form field tools, and form data import and export.
            _shortcutInfoDictionary["Form.Editor"] = new Tuple<string, Enums.FeatureGroups>("Forms", Enums.FeatureGroups.AcroForms);
            _shortcutInfoDictionary["AutoCreate"] = new Tuple<string, Enums.FeatureGroups>("FormsAutoCreate", Enums.FeatureGroups.AcroForms);
            _shortcutInfoDictionary["Form.Button"] = new Tuple<string, Enums.FeatureGroups>("FormsButton", Enums.FeatureGroups.AcroForms);
            _shortcutInfoDictionary["Form.CheckBox"] = new Tuple<string, Enums.FeatureGroups>("FormsCheckBox", Enums.FeatureGroups.AcroForms);
            _shortcutInfoDictionary["Form.DigitalSignature"] = new Tuple<string, Enums.FeatureGroups>("Signatures", Enums.FeatureGroups.AcroForms);
            _shortcutInfoDictionary["Form.ComboBox"] = new Tuple<string, Enums.FeatureGroups>("FormsComboBox", Enums.FeatureGroups.AcroForms);
            _shortcutInfoDictionary["Form.ListBox"] = new Tuple<string, Enums.FeatureGroups>("FormsListBox", Enums.FeatureGroups.AcroForms);
            _shortcutInfoDictionary["Form.RadioButton"] = new Tuple<string, Enums.FeatureGroups>("FormsRadioButton", Enums.FeatureGroups.AcroForms);
            _shortcutInfoDictionary["Form.TextField"] = new Tuple<string, Enums.FeatureGroups>("FormsTextField", Enums.FeatureGroups.AcroForms);
            _shortcutInfoDictionary["Document.FormImportData"] = new Tuple<string, Enums.FeatureGroups>("Import", Enums.FeatureGroups.AcroForms);
            _shortcutInfoDictionary["Document.FormExportData"] = new Tuple<string, Enums.FeatureGroups>("Export", Enums.FeatureGroups.AcroForms);

            // Window group: full screen, bars, panels and the tab IDs. Tab keys contain spaces,
            // such as "Tab.Tool Chest", and lookups need the feature ID to match them character
            // for character.
            _shortcutInfoDictionary["Toggle.FullScreen"] = new Tuple<string, Enums.FeatureGroups>("ViewFullScreen", Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["Presentation"] = new Tuple<string, Enums.FeatureGroups>("Presentation", Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["Toggle.NavBar"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["Toggle.StatusBar"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["ContextMenu"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["View.CloseTab"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["View.CloseOtherTabs"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Window);
            // Overwrites the View entry written earlier for this key, so Window is the group that
            // remains.
            _shortcutInfoDictionary["View.CloseAll"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["Tab.Markups"] = new Tuple<string, Enums.FeatureGroups>("Markups", Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["Tab.3D Model tree"] = new Tuple<string, Enums.FeatureGroups>("3D", Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["Tab.Bookmarks"] = new Tuple<string, Enums.FeatureGroups>("Bookmarks", Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["Tab.File Manager"] = new Tuple<string, Enums.FeatureGroups>("FileAccess", Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["Tab.JavaScript Console"] = new Tuple<string, Enums.FeatureGroups>("Javascript", Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["Tab.Layers"] = new Tuple<string, Enums.FeatureGroups>("Layers", Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["Tab.Hyperlinks"] = new Tuple<string, Enums.FeatureGroups>("Hyperlinks", Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["Tab.Measurements"] = new Tuple<string, Enums.FeatureGroups>("Measurements", Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["Tab.Sets"] = new Tuple<string, Enums.FeatureGroups>("Sets", Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["Tab.Signatures"] = new Tuple<string, Enums.FeatureGroups>("Signatures", Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["Tab.Spaces"] = new Tuple<string, Enums.FeatureGroups>("Spaces", Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["Tab.Studio"] = new Tuple<string, Enums.FeatureGroups>("Studio", Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["Tab.Thumbnails"] = new Tuple<string, Enums.FeatureGroups>("Thumbnails", Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["Tab.Tool Chest"] = new Tuple<string, Enums.FeatureGroups>("ToolChest", Enums.FeatureGroups.Window);
            // Markup.Hide and View.Hide share the HideMarkups handle but report different groups.
            _shortcutInfoDictionary["Markup.Hide"] = new Tuple<string, Enums.FeatureGroups>("HideMarkups", Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["Tab.Properties"] = new Tuple<string, Enums.FeatureGroups>("Properties", Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["Tab.Search"] = new Tuple<string, Enums.FeatureGroups>("Search", Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["Toggle.Panels"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["Tab.Acroforms"] = new Tuple<string, Enums.FeatureGroups>("Forms", Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["Tab.Flags"] = new Tuple<string, Enums.FeatureGroups>("Flag", Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["Toggle.AutoHideTabs"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["Toggle.DynamicProperties"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["Toggle.MenuBar"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Window);
            _shortcutInfoDictionary["Toggle.StayOnTop"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Window);

            // Search group.
            _shortcutInfoDictionary["Search.Next"] = new Tuple<string, Enums.FeatureGroups>("SearchNext", Enums.FeatureGroups.Search);
            _shortcutInfoDictionary["Search.Previous"] = new Tuple<string, Enums.FeatureGroups>("SearchPrevious", Enums.FeatureGroups.Search);
            _shortcutInfoDictionary["Search"] = new Tuple<string, Enums.FeatureGroups>("Search", Enums.FeatureGroups.Search);
            // The Help group starts here.
            _shortcutInfoDictionary["Edit.Preferences"] = new Tuple<string, Enums.FeatureGroups>("Settings", Enums.FeatureGroups.Help);
            
            // Edit.Preferences and Edit.Preferences.Old are distinct keys with equal tuples, so
            // both are shortcut-assignable.
            _shortcutInfoDictionary["Edit.Preferences.Old"] = new Tuple<string, Enums.FeatureGroups>("Settings", Enums.FeatureGroups.Help);
            _shortcutInfoDictionary["About"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Help);
            _shortcutInfoDictionary["KeyboardShortcuts"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Help);
            _shortcutInfoDictionary["Administrator"] = new Tuple<string, Enums.FeatureGroups>("Administrator", Enums.FeatureGroups.Help);

            // Batch group: operations applied across several files. Several handles are reused
            // from single-document entries above.
            _shortcutInfoDictionary["Document.BatchHeadersAndFooters"] = new Tuple<string, Enums.FeatureGroups>("HeadersFooters", Enums.FeatureGroups.Batch);
            _shortcutInfoDictionary["Document.BatchApplyStamp"] = new Tuple<string, Enums.FeatureGroups>("Stamp", Enums.FeatureGroups.Batch);
            _shortcutInfoDictionary["File.BatchCreatePDF"] = new Tuple<string, Enums.FeatureGroups>("CreateMultipls", Enums.FeatureGroups.Batch);
            _shortcutInfoDictionary["Document.BatchFlatten"] = new Tuple<string, Enums.FeatureGroups>("Flatten", Enums.FeatureGroups.Batch);
            _shortcutInfoDictionary["DocumentBatch.OCR"] = new Tuple<string, Enums.FeatureGroups>("OCR", Enums.FeatureGroups.Batch);
            _shortcutInfoDictionary["Document.BatchOverlayPages"] = new Tuple<string, Enums.FeatureGroups>("OverlayPages", Enums.FeatureGroups.Batch);
            _shortcutInfoDictionary["Document.BatchPrint"] = new Tuple<string, Enums.FeatureGroups>("Print", Enums.FeatureGroups.Batch);
            _shortcutInfoDictionary["Document.BatchReduceFileSize"] = new Tuple<string, Enums.FeatureGroups>("ReduceFileSize", Enums.FeatureGroups.Batch);
            _shortcutInfoDictionary["Document.BatchRotatePages"] = new Tuple<string, Enums.FeatureGroups>("RotatePages", Enums.FeatureGroups.Batch);
            _shortcutInfoDictionary["Batch.Script"] = new Tuple<string, Enums.FeatureGroups>("Script", Enums.FeatureGroups.Batch);
            _shortcutInfoDictionary["Document.BatchSecurity"] = new Tuple<string, Enums.FeatureGroups>("DocumentSecurity", Enums.FeatureGroups.Batch);
            _shortcutInfoDictionary["Document.BatchSlipsheetPages"] = new Tuple<string, Enums.FeatureGroups>("SlipSheet", Enums.FeatureGroups.Batch);
            _shortcutInfoDictionary["Document.BatchSummary"] = new Tuple<string, Enums.FeatureGroups>("Summary", Enums.FeatureGroups.Batch);

            // SketchToScale group.
            _shortcutInfoDictionary["Markup.EllipseSketchToScale"] = new Tuple<string, Enums.FeatureGroups>("EllipseSketchToScale", Enums.FeatureGroups.SketchToScale);
            _shortcutInfoDictionary["Markup.PolygonSketchToScale"] = new Tuple<string, Enums.FeatureGroups>("PolygonSketchToScale", Enums.FeatureGroups.SketchToScale);
            _shortcutInfoDictionary["Markup.PolylineSketchToScale"] = new Tuple<string, Enums.FeatureGroups>("PolylineSketchToScale", Enums.FeatureGroups.SketchToScale);
            _shortcutInfoDictionary["Markup.RectangleSketchToScale"] = new Tuple<string, Enums.FeatureGroups>("RectangleSketchToScale", Enums.FeatureGroups.SketchToScale);

            // Set group. The last two entries reuse handles from File.CombinePDFs and
            // Document.NewPackage.
            _shortcutInfoDictionary["Set.AddFiles"] = new Tuple<string, Enums.FeatureGroups>("SetsAdd", Enums.FeatureGroups.Set);
            _shortcutInfoDictionary["Set.Close"] = new Tuple<string, Enums.FeatureGroups>("SetsClose", Enums.FeatureGroups.Set);
            _shortcutInfoDictionary["Set.EditTags"] = new Tuple<string, Enums.FeatureGroups>("Tags", Enums.FeatureGroups.Set);
            _shortcutInfoDictionary["Set.Modify"] = new Tuple<string, Enums.FeatureGroups>("SetsModify", Enums.FeatureGroups.Set);
            _shortcutInfoDictionary["Set.New"] = new Tuple<string, Enums.FeatureGroups>("SetsNew", Enums.FeatureGroups.Set);
            _shortcutInfoDictionary["Set.Open"] = new Tuple<string, Enums.FeatureGroups>("SetsOpen", Enums.FeatureGroups.Set);
            _shortcutInfoDictionary["Set.Print"] = new Tuple<string, Enums.FeatureGroups>("SetsPrint", Enums.FeatureGroups.Set);
            _shortcutInfoDictionary["Set.Save"] = new Tuple<string, Enums.FeatureGroups>("SetsSave", Enums.FeatureGroups.Set);
            _shortcutInfoDictionary["Set.Search"] = new Tuple<string, Enums.FeatureGroups>("SetsSearch", Enums.FeatureGroups.Set);
            _shortcutInfoDictionary["Set.ToggleThumbnails"] = new Tuple<string, Enums.FeatureGroups>("SetsToggleView", Enums.FeatureGroups.Set);
            _shortcutInfoDictionary["Set.CreateDrawingLog"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Set);
            _shortcutInfoDictionary["Set.RemoveFiles"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Set);
            _shortcutInfoDictionary["Set.SaveAs"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Set);
            _shortcutInfoDictionary["Set.ArchiveCombine"] = new Tuple<string, Enums.FeatureGroups>("CombinePDF", Enums.FeatureGroups.Set);
            _shortcutInfoDictionary["Set.ArchivePackage"] = new Tuple<string, Enums.FeatureGroups>("PDFPackage", Enums.FeatureGroups.Set);

            // Preview group. This line overwrites the EditPages entry written earlier for
            // View.DocumentPrevious.
            _shortcutInfoDictionary["View.DocumentPrevious"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Preview);
            _shortcutInfoDictionary["View.DocumentNext"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Preview);
            _shortcutInfoDictionary["View.PageFirst"] = new Tuple<string, Enums.FeatureGroups>("ViewPageFirst", Enums.FeatureGroups.Preview);
            _shortcutInfoDictionary["View.PageLast"] = new Tuple<string, Enums.FeatureGroups>("ViewPageLast", Enums.FeatureGroups.Preview);

            // ExtendedHelp group. All four entries have empty handles, so they are assignable but
            // report an empty icon handle.
            _shortcutInfoDictionary["Help"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.ExtendedHelp);
            _shortcutInfoDictionary["Revu.ShowWelcomePage"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.ExtendedHelp);
            _shortcutInfoDictionary["Suggestion"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.ExtendedHelp);
            _shortcutInfoDictionary["Help.HelpMakeRevuBetter"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.ExtendedHelp);

            // StudioDMS group. StudioDMS is also the value Group falls back to for an ID missing
            // from the table. Listed and unlisted IDs can therefore report the same group, and
            // only CanAssignKeyboardShortcut tells them apart.
            _shortcutInfoDictionary["DMS.Login"] = new Tuple<string, Enums.FeatureGroups>("Disconnected", Enums.FeatureGroups.StudioDMS);
            _shortcutInfoDictionary["DMS.Open"] = new Tuple<string, Enums.FeatureGroups>("DMSOpen", Enums.FeatureGroups.StudioDMS);
            _shortcutInfoDictionary["DMS.SaveAs"] = new Tuple<string, Enums.FeatureGroups>("DMSSave", Enums.FeatureGroups.StudioDMS);
            _shortcutInfoDictionary["View.StudioDashboard"] = new Tuple<string, Enums.FeatureGroups>("StudioProjectOpen", Enums.FeatureGroups.StudioDMS);
            _shortcutInfoDictionary["Document.DMSUpdateServerCopy"] = new Tuple<string, Enums.FeatureGroups>("DMSUpdateServerCopy", Enums.FeatureGroups.StudioDMS);
        }
        /// <summary>
        /// Build internal string as well as assign event handler
        /// </summary>
        /// <param name="pID">internal string id, should always be classname.methodname</param>
        /// <param name="pDisplayString">display string</param>
        /// <param name="isLockedInViewMode">Disable  this Feature when in a PDF View Mode </param>
        /// <param name="canExecute">predicate deciding whether the feature can run</param>
        /// <param name="pImageName">image name</param>
        /// <param name="pHandler">event handler</param>
        /// <param name="pShortCuts">array of system key combinations</param>
        internal Feature(string pID, string pDisplayString, bool isLockedInViewMode, Func<bool> canExecute, string pImageName, System.EventHandler pHandler, params Keys[] pShortCuts)
            : base(pID, pDisplayString, isLockedInViewMode, canExecute, pImageName)
        {
            // Stored by reference. When the caller passes an array, it is that array. With no keys
            // given, the params array is empty, and an explicit null is kept as null; HasShorctuts
            // treats both as no shortcut.
            m_oShortcuts = pShortCuts;
            // A null handler is accepted; Execute then stops after its checks.
            m_oHandler = pHandler;

            // set initial state            
            m_eState = FeatureStateEnu.None;
            
        }

        /// <summary>
        /// Callbacks are combined, so several may be registered. They run in registration order on
        /// each item built afterwards; adding the same delegate twice makes it run twice. Items
        /// that were already built do not receive a newly added callback, so registration must come
        /// before the build calls. A null argument is ignored.
        /// </summary>
        public void AddSetupCallback(HandlerObject pSetupCallback)
        {
            if (pSetupCallback != null)
                m_oSetupCallback += pSetupCallback;
        }

        #endregion
        #region Public Methods

        #region UI Builds
        /// <summary>
        /// Create a toolbar button representing this Command.
        /// </summary>
        /// <returns></returns>
        public NorraReltripButton BuildToolbarButton()
        {
            // The short overloads default to no Tag, an image shown, text hidden, and
            // MenuDisplayString as the button text. With the text hidden, ToolbarString becomes
            // the tooltip.
            return BuildToolbarButton(null, false, true, MenuDisplayString);
        }
        /// <summary>
        /// Same defaults, except that the given parameter goes into the button's Tag.
        /// </summary>
        public NorraReltripButton BuildToolbarButton(object pParameter)
        {
            return BuildToolbarButton(pParameter, false, true, MenuDisplayString);
        }
        /// <summary>
        /// Same defaults, but the caller chooses whether text is shown.
        /// </summary>
        public NorraReltripButton BuildToolbarButton(object pParameter, bool pTextVisible)
        {
            return BuildToolbarButton(pParameter, pTextVisible, true, MenuDisplayString);
        }
        /// <summary>
        /// Main toolbar builder. It creates the button, routes Click through tsb_Click, records the
        /// button for later state updates, copies the current enabled and check state, then runs
        /// the setup callbacks. pText goes to the button's constructor in both modes. pTextVisible
        /// only decides whether Text is set explicitly, or the tooltip is filled from ToolbarString
        /// instead.
        /// </summary>
        public NorraReltripButton BuildToolbarButton(object pParameter, bool pTextVisible, bool pImageVisible, string pText)
        {
            // Created lazily on the first build of any toolbar or split button. From then on,
            // Attached is true.
            if (m_oToolStripItems == null)
            {
                m_oToolStripItems = new List<ToolStripItem>();
            }

            // With pImageVisible false, the button gets an empty image name instead of this
            // feature's image.
            string imageName = pImageVisible ? _imageName : String.Empty;

            NorraReltripButton tsb = new NorraReltripButton(pText, imageName, String.Empty);
            // Tag carries the caller's parameter, null by default. Nothing in this class reads it
            // back.
            tsb.Tag = pParameter;
            if (pTextVisible)
            {
                // With visible text, the automatic tooltip is switched off and no ToolTipText is
                // set here. With hidden text, the tooltip gets the cleaned display string plus the
                // shortcut and locked notes.
                tsb.Text = pText;
                tsb.AutoToolTip = false;
            }
            else
            {
                tsb.ToolTipText = ToolbarString;
            }
            // Clicks go through tsb_Click rather than straight to Execute, so repeated clicks
            // during one execution are dropped. Free later removes this same handler by value.
            tsb.Click += new System.EventHandler(tsb_Click);

            // Recorded before the state copies and callbacks, so later SetEnabled, SetChecked and
            // SetCheckState calls reach it.
            m_oToolStripItems.Add(tsb);

            // if the default state for this command is disabled - tell the tsb
            if (!IsEnabled())
                tsb.Enabled = false;

            // set the checkbox state for this guy
            if (_checkState != CheckState.Unchecked)
                tsb.CheckState = _checkState;

            // callback specific to ui type
            if (m_oSetupCallback != null)
                m_oSetupCallback(tsb);

            // The button belongs to the caller's tool strip. Passing it to Free detaches its
            // handler and drops it from this feature's list.
            return tsb;
        }
        /// <summary>
        /// Releases one UI item. The base class is asked first; if it claims the item, the Execute
        /// handler wired by BuildMenuItem is detached from menu items. Otherwise, if the item is in
        /// this feature's list, the handler that matches its kind is detached and the item is
        /// removed. Returns false for an item neither knows, leaving it untouched.
        /// </summary>
        public override bool Free(ToolStripItem pItem)
        {
            if (base.Free(pItem))
            {
                // free the event handler on menuitems
                ToolStripMenuItem oTsmi = pItem as ToolStripMenuItem;
                // Only menu items had Execute attached through BuildMenuItem; other items the base
                // claims need no detaching here.
                if (oTsmi != null)
                {
                    // Removing a newly created delegate works because delegate equality compares
                    // target and method, so this matches the handler added in BuildMenuItem.
                    oTsmi.Click -= new System.EventHandler(Execute);
                }

                return true;
            }

            // Reached only when the base class did not claim the item.
            if (m_oToolStripItems != null && m_oToolStripItems.Contains(pItem))
            {

                // free the event handler on toolbar buttons
                ToolStripButton oTsb = pItem as ToolStripButton;
                // Buttons built by BuildToolbarButton are wired through tsb_Click, so that is the
                // handler removed for a ToolStripButton.
                if (oTsb != null)
                {
                    oTsb.Click -= new System.EventHandler(tsb_Click);
                }

                // free the event handler on toolsplitbuttons
                ToolStripSplitButton oTssb = pItem as ToolStripSplitButton;
                // Split buttons were wired on ButtonClick directly to Execute in
                // BuildToolStripSplitButton, so that handler is removed here.
                if (oTssb != null)
                {
                    oTssb.ButtonClick -= new System.EventHandler(Execute);
                }

                // The list itself stays allocated even when this removes its last item.
                m_oToolStripItems.Remove(pItem);

                return true;
            }

            // Unknown item: nothing is detached and nothing changes.
            return false;
        }

        /// <summary>
        /// Binding for the Feature and ToolStripButton.Click event.  Checks for repeated Click events.
        /// </summary>
        /// <param name="sender">ToolStripButton</param>
        /// <param name="e">EventArgs</param>
        private void tsb_Click(object sender, EventArgs e)
        {
            // check for repeated clicks mainly with old Windows dropdowns
            if (InClick) return;

            // InClick is set around Execute. A second Click that arrives while the first is still
            // running, for instance from a nested message loop, returns at the guard above.
            // finally clears the flag even when Execute throws; otherwise the button would ignore
            // every later click. Split buttons and menu items call Execute directly and do not
            // pass through this guard.
            try
            {
                InClick = true;

                Execute(sender, e);
            }
            finally
            {
                InClick = false;
            }
        }

        public ToolStripSplitButton BuildToolStripSplitButton()
        {
            // Defaults to a non-checkable split button with no dropdown items.
            return BuildToolStripSplitButton(false);
        }

        public ToolStripSplitButton BuildToolStripSplitButton(System.Windows.Forms.ToolStripMenuItem[] pMenuItems)
        {
            // Non-checkable split button pre-filled with the given dropdown items.
            return BuildToolStripSplitButton(false, pMenuItems);
        }

        public ToolStripSplitButton BuildToolStripSplitButton(bool pCheckable, System.Windows.Forms.ToolStripMenuItem[] pMenuItems)
        {
            ToolStripSplitButton ret = BuildToolStripSplitButton(pCheckable);

            // The dropdown items are added after the setup callbacks have already run on the bare
            // split button. A null array adds none.
            if (pMenuItems != null)
                ret.DropDownItems.AddRange(pMenuItems);

            // Only the split button is recorded in this feature's list. The dropdown menu items
            // are not, so their enabled state and handlers remain the caller's responsibility.
            return ret;
        }

        /// <summary>
        /// Creates a split button captioned with _displayString as it is, and wires ButtonClick
        /// straight to Execute. Unlike BuildToolbarButton, it sets no Tag, tooltip or check state
        /// here. Clicks on the dropdown arrow are not wired by this method.
        /// </summary>
        public ToolStripSplitButton BuildToolStripSplitButton(bool pCheckable)
        {
            if (m_oToolStripItems == null)
            {
                m_oToolStripItems = new List<ToolStripItem>();
            }

            ToolStripSplitButton tssb;

            // Only the toggle variant is matched by the casts in SetChecked and SetCheckState. A
            // plain split button keeps whatever check state its own code gives it.
            if (pCheckable)
            {
                // The toggle variant is what lets SetChecked and SetCheckState reach this split
                // button later.
                tssb = new NorraReltripSplitToggleButton(_displayString, _imageName, String.Empty);
            }
            else
            {
                tssb = new NorraReltripSplitButton(_displayString, _imageName, String.Empty);
            }

            // No re-entrancy guard here, unlike toolbar buttons routed through tsb_Click.
            tssb.ButtonClick += new System.EventHandler(Execute);

            // Recorded so that SetEnabled, RefreshFeatureState and Free can reach it, and so that
            // GetToolStripSplitButtons can return it.
            m_oToolStripItems.Add(tssb);

            // if the default state for this command is disabled - tell the tsb
            if (!IsEnabled())
                tssb.Enabled = false;

            // callback specific to ui type
            if (m_oSetupCallback != null)
                m_oSetupCallback(tssb);

            // Returned before any dropdown items are added by the array overload.
            return tssb;
        }

        /// <summary>
        /// Returns the split buttons, plain or toggle, among this feature's recorded items, in
        /// build order. Returns null, never an empty list, when nothing has been built or when only
        /// toolbar buttons exist, so callers must check for null.
        /// </summary>
        public System.Collections.Generic.List<System.Windows.Forms.ToolStripSplitButton> GetToolStripSplitButtons()
        {
            if (m_oToolStripItems == null)
                return null;

            // Allocated only on the first match, which is why no match yields null rather than an
            // empty list.
            System.Collections.Generic.List<System.Windows.Forms.ToolStripSplitButton> ret = null;

            foreach (System.Windows.Forms.ToolStripItem tsi in m_oToolStripItems)
            {
                System.Windows.Forms.ToolStripSplitButton tssb = tsi as System.Windows.Forms.ToolStripSplitButton;
                if (tssb != null)
                {
                    if (ret == null)
                        ret = new System.Collections.Generic.List<System.Windows.Forms.ToolStripSplitButton>();

                    ret.Add(tssb);
                }
            }
            return ret;
        }

        /// <summary>
        /// The base builds the menu item; this override wires Click straight to Execute and runs
        /// the setup callbacks. The item is not added to this feature's list, so the Set* overrides
        /// here do not touch it beyond what the base does. Free detaches it only when base.Free
        /// accepts it.
        /// </summary>
        public override ToolStripMenuItem BuildMenuItem(string pDisplayString, object pParameter, bool pAllowInvisible)
        {
            ToolStripMenuItem ret = base.BuildMenuItem(pDisplayString, pParameter, pAllowInvisible);
            ret.Click += new System.EventHandler(Execute);

            // callback specific to ui type
            if (m_oSetupCallback != null)
                m_oSetupCallback(ret);

            return ret;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the stored array itself, not a copy, so changing its elements changes this
        /// feature's shortcuts. It may be null.
        /// </summary>
        public Keys[] Shortcuts
        {
            get { return m_oShortcuts; }
        }

        /// <summary>
        /// True only for a non-null array with at least one element. ShortcutString and
        /// ToolbarString use it to decide whether to show any shortcut text.
        /// </summary>
        public bool HasShorctuts
        {
            get
            {
                return ((m_oShortcuts != null) && (m_oShortcuts.Length > 0));
            }
        }

        /// <summary>
        /// Replaces the array reference without touching built items. Tooltips keep the old text
        /// until SetDisplayString or RefreshFeatureState rebuilds them. Passing null or an empty
        /// array clears the shortcut display from then on.
        /// </summary>
        public void UpdateShortcuts(Keys[] pShorcuts)
        {
            m_oShortcuts = pShorcuts;
        }

        /// <summary>
        /// Formats only the first shortcut as localized text. Modifier bits are tested, then
        /// removed with XOR, which clears a bit already known to be set. The remaining key code
        /// selects a localized name, a bracket character, or KeysConverter text. Example:
        /// Keys.Control | Keys.Shift | Keys.S sets control and shift, leaves Keys.S, and returns
        /// CTRL_PLUS + SHIFT_PLUS + "S". With no shortcut the result is empty.
        /// </summary>
        public override string ShortcutString
        {
            get
            {
                if (HasShorctuts)
                {
                    // Any further elements of the array are never shown; only the first
                    // combination is formatted.
                    Keys k1 = m_oShortcuts[0];
                    Keys key = k1;

                    // find the modifiers
                    bool control = ((k1 & Keys.Control) == Keys.Control);
                    bool shift = ((k1 & Keys.Shift) == Keys.Shift);
                    bool alt = ((k1 & Keys.Alt) == Keys.Alt);                    

                    // remove the modifiers					
                    if (control) key = key ^ Keys.Control;
                    // XOR is applied only after the flag test, so it always clears and never sets
                    // a bit. For Keys.Shift | Keys.Tab, key becomes Keys.Tab.
                    if (shift) key = key ^ Keys.Shift;
                    if (alt) key = key ^ Keys.Alt;
                   
                    // Keys with a localized name are listed explicitly. Add and Subtract are the
                    // numeric keypad plus and minus. OemOpenBrackets and OemCloseBrackets are
                    // shown as literal bracket characters.
                    switch (key)
                    {
                        case Keys.Tab:
                            return BuildShortcutString(control, shift, alt, CoreLoc.Translated.StrTab);

                        case Keys.End:
                            return BuildShortcutString(control, shift, alt, CoreLoc.Translated.StrEnd);

                        case Keys.Home:
                            return BuildShortcutString(control, shift, alt, CoreLoc.Translated.StrHome);

                        case Keys.Left:
                            return BuildShortcutString(control, shift, alt, CoreLoc.Translated.StrDirectionLeft);

                        case Keys.Up:
                            return BuildShortcutString(control, shift, alt, CoreLoc.Translated.StrDirectionUp);

                        case Keys.Right:
                            return BuildShortcutString(control, shift, alt, CoreLoc.Translated.StrDirectionRight);

                        case Keys.Down:
                            return BuildShortcutString(control, shift, alt, CoreLoc.Translated.StrDirectionDown);

                        case Keys.Add:
                            return BuildShortcutString(control, shift, alt, CoreLoc.Translated.StrPlus);

                        case Keys.Subtract:
                            return BuildShortcutString(control, shift, alt, CoreLoc.Translated.StrMinus);

                        case Keys.OemOpenBrackets:
                            return BuildShortcutString(control, shift, alt, "[");

                        case Keys.OemCloseBrackets:
                            return BuildShortcutString(control, shift, alt, "]");

                        // Any other key is passed to the shared KeysConverter with its modifiers
                        // already removed, so the converter sees a bare key code.
                        default:
                            return BuildShortcutString(control, shift, alt, s_oKeysConverter.ConvertToString(key));
                    }
                }

                // Reached only when HasShorctuts is false.
                return string.Empty;
            }
        }

        /// <summary>
        /// Joins the modifier prefixes in the fixed order Ctrl, Shift, Alt, then appends the key
        /// text; each prefix already ends with '+'. With no modifiers the key text is returned
        /// alone. For example, Keys.Tab by itself gives the localized Tab name with no '+'.
        /// </summary>
        private string BuildShortcutString(bool pControl, bool pShift, bool pAlt, string pKey)
        {
            if (!pControl && !pShift && !pAlt)
                return pKey;

            var builder = new System.Text.StringBuilder();

            if (pControl)
                builder.Append(CTRL_PLUS);

            if (pShift)
                builder.Append(SHIFT_PLUS);

            if (pAlt)
                builder.Append(ALT_PLUS);

            builder.Append(pKey);

            return builder.ToString();
        }

        /// <summary>
        /// Removes menu punctuation from the display string for use in tooltips. Every '.' is
        /// dropped, a lone '&amp;' mnemonic marker is dropped, and a bracketed mnemonic such as
        /// "(&amp;O)" is removed whole. bApe is true between a "(&amp;" opening and the next ')'.
        /// Example: "Open (&amp;O)..." gives "Open ", keeping the space before the bracket; "Save
        /// &amp;As..." gives "Save As".
        /// </summary>
        public override string CleanString
        {
            get
            {
                System.Text.StringBuilder oRet = new System.Text.StringBuilder();
                int nLen = _displayString.Length;

                bool bApe = false;

                // Single pass over the characters with only bApe as state, so each character's
                // fate depends at most on itself, the next character and whether a group is open.
                for (int i = 0; i < nLen; i++)
                {
                    char c = _displayString[i];

                    switch (c)
                    {
                        case '.':
                            break;

                        // A '&' outside a bracketed group is kept only when the next character is
                        // a space or another '&'. So "&&x" becomes "&x": the first is kept and the
                        // second dropped. A '&' at the very end, or inside an open group, is
                        // always dropped.
                        case '&':
                            if (!bApe)
                                if (i < nLen - 1)
                                    if ((_displayString[i + 1] == ' ') || (_displayString[i + 1] == '&'))
                                        oRet.Append(c);
                            break;

                        // A '(' followed by '&' opens a mnemonic group and is itself dropped. Any
                        // other '(' is kept, including one at the very end and, because this
                        // branch does not test bApe, one inside an open group.
                        case '(':
                            if (i < nLen - 1)
                                if (_displayString[i + 1] == '&')
                                    bApe = true;
                                else
                                    oRet.Append(c);
                            else
                                oRet.Append(c);

                            break;

                        // Closes an open group and drops the ')'. A ')' with no open group is
                        // kept.
                        case ')':
                            if (bApe)
                                bApe = false;
                            else
                                oRet.Append(c);

                            break;

                        // Apostrophes get no special handling and fall into the default rule.
                        // While a group is open, ordinary characters are skipped until its ')'.
                        case '\'':
                        default:
                            if (!bApe)
                                oRet.Append(c);
                            break;
                    }
                }

                return oRet.ToString();
            }
        }

        /// <summary>
        /// Strips only periods from the display string and leaves '&amp;' and brackets as they are.
        /// "Save &amp;As..." gives "Save &amp;As". Unlike CleanString, it keeps mnemonic markers
        /// for the caller to interpret.
        /// </summary>
        public string ButtonBarString
        {
            get
            {
                System.Text.StringBuilder oRet = new System.Text.StringBuilder();
                int nLen = _displayString.Length;

                for (int i = 0; i < nLen; i++)
                {
                    char c = _displayString[i];

                    switch (c)
                    {
                        case '.':
                            break;
                        default:
                            oRet.Append(c);
                            break;
                    }
                }

                return oRet.ToString();
            }
        }

        /// <summary>
        /// Tooltip text: CleanString, then " (shortcut)" when a shortcut exists, then " (disabled
        /// text)" when IsLocked. Example: a display string "Save &amp;As..." with Keys.Control |
        /// Keys.Shift | Keys.S, unlocked, gives "Save As (" + CTRL_PLUS + SHIFT_PLUS + "S)". The
        /// text is rebuilt on every read, so items that store it keep a snapshot until it is
        /// assigned again.
        /// </summary>
        public string ToolbarString
        {
            get
            {
                System.Text.StringBuilder oRet = new System.Text.StringBuilder();
                oRet.Append(CleanString);

                // add short cut info if exists
                if (HasShorctuts)
                {
                    oRet.Append(" (");
                    oRet.Append(ShortcutString);
                    oRet.Append(')');
                }

                // The locked note is appended after the shortcut note, so both can appear
                // together.
                if (IsLocked)
                {
                    oRet.Append(" (");
                    oRet.Append(CoreLoc.Translated.StrDisabled);
                    oRet.Append(')');
                }

                return oRet.ToString();
            }
        }

        #endregion
        #region UI Updates

        /// <summary>
        /// Sets the enabled state of the menuitems this command is attached to.
        /// </summary>
        /// <param name="pEnabled">bool</param>
        protected internal override void SetEnabled(bool pEnabled)
        {
            // Base state is set first, then every recorded toolbar and split button gets the same
            // value. Menu items are left to the base.
            base.SetEnabled(pEnabled);

            if (m_oToolStripItems != null)
            {
                foreach (ToolStripItem oTsi in m_oToolStripItems)
                    oTsi.Enabled = pEnabled;
            }
        }

        protected override void SetChecked(bool pChecked)
        {
            // Checked is pushed to ToolStripButton items and to the toggle split type. An item
            // that matches neither cast is left unchanged.
            base.SetChecked(pChecked);

            if (m_oToolStripItems != null)
            {
                foreach (ToolStripItem oTsi in m_oToolStripItems)
                {
                    ToolStripButton oTsb = oTsi as ToolStripButton;
                    if (oTsb != null)
                        oTsb.Checked = pChecked;

                    // Checked separately from the ToolStripButton cast, because the toggle split
                    // button is built as a ToolStripSplitButton.
                    var bbTssb = oTsi as NorraReltripSplitToggleButton;
                    if (bbTssb != null)
                        bbTssb.Checked = pChecked;
                }
            }
        }

        protected override void SetCheckState(CheckState pCheckState)
        {
            // Same targeting as SetChecked, but with the three-valued CheckState, so Indeterminate
            // also reaches toolbar buttons and toggle split buttons.
            base.SetCheckState(pCheckState);

            if (m_oToolStripItems != null)
            {
                foreach (ToolStripItem oTsi in m_oToolStripItems)
                {
                    ToolStripButton oTsb = oTsi as ToolStripButton;
                    if (oTsb != null)
                        oTsb.CheckState = pCheckState;

                    var bbTssb = oTsi as NorraReltripSplitToggleButton;
                    if (bbTssb != null)
                        bbTssb.CheckState = pCheckState;
                }
            }
        }

        protected override void SetDisplayString()
        {
            // After the base updates the display string, the tooltip is computed once and shared
            // by each ToolStripButton in the list. Split buttons get no tooltip update here,
            // though RefreshFeatureState sets one on every recorded item.
            base.SetDisplayString();

            if (m_oToolStripItems != null)
            {
                string sTip = ToolbarString;
                foreach (ToolStripItem oTsi in m_oToolStripItems)
                {
                    ToolStripButton oTsb = oTsi as ToolStripButton;
                    if (oTsb != null)
                        oTsb.ToolTipText = sTip;
                }
            }
        }

        #endregion

        #region Execution

        /// <summary>
        /// Runs the command with a null sender and null EventArgs. It goes through the same enabled
        /// and thread checks as a click.
        /// </summary>
        public void Execute()
        {
            Execute(null, null);
        }

        /// <summary>
        /// Every click path ends here. A disabled feature returns at once, without error. Off the
        /// main thread, the method passes itself to the invoker with the same arguments and
        /// returns; when the invoker calls it on the main thread, the enabled check runs again. On
        /// the main thread, the ID is logged and sent to analytics before the handler runs, so the
        /// event is recorded even if the handler throws.
        /// </summary>
        public void Execute(object sender, EventArgs e)
        {
            if (!IsEnabled())
                return;

            Mirilix.Core.Utilities.IMainThreadInvoker oInvoker = Redline.Core.GetInvoker();
            // The invoker decides whether marshalling is needed; this method only acts on its
            // InvokeRequired answer.
            if (oInvoker.InvokeRequired)
            {
                oInvoker.Invoke(new EventHandler(Execute), new object[] { sender, e });
                return;
            }
            else
            {
                // Logging and tracking happen only when a handler exists.
                if (m_oHandler != null)
                {
                    PDFUtil.Report.DebugExtended("Feature", ID);
                    // The null-conditional skips tracking when no Worker is available, instead of
                    // throwing.
                    UtilitiesFactory.Worker?.GetAnalytics().EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.Features, ID);
                    // The original sender and EventArgs are passed through unchanged, including
                    // nulls from the parameterless Execute.
                    m_oHandler(sender, e);
                }
            }
        }

        #endregion

        #endregion
        #region Properties

        /// <summary>
        /// True once the base reports attachment, or once any toolbar or split button has been
        /// built. Because the list is never reset to null, Free removing every button does not make
        /// this false again.
        /// </summary>
        public override bool Attached
        {
            get
            {
                if (base.Attached)
                    return true;

                if (m_oToolStripItems != null)
                    return true;

                return false;
            }
        }

        #endregion

        #region Control States

        /// <summary>
        /// This bit indicates that we can safely clear the input flags.  This gets around a set of
        /// buggy ToolGroup buttons that get repeated clicks.
        /// </summary>
        public bool ClearInputFlags
        {
            // Stored as one bit of m_eState and only read back here. Setting it does not affect
            // InClick.
            get { return GetState(FeatureStateEnu.ClearInputFlags); }
            set { SetState(FeatureStateEnu.ClearInputFlags, value); }
        }

        /// <summary>
        /// Re-entrancy guard used by tsb_Click. It is true only while a toolbar button click is
        /// inside Execute.
        /// </summary>
        public bool InClick
        {
            get { return GetState(FeatureStateEnu.InClick); }
            set { SetState(FeatureStateEnu.InClick, value); }
        }

        /// <summary>
        /// HasFlag on the whole word. With a single-bit argument, it is true exactly when that bit
        /// is set; passing None would always return true.
        /// </summary>
        private bool GetState(FeatureStateEnu pEnum)
        {
            return m_eState.HasFlag(pEnum);
        }

        /// <summary>
        /// Sets or clears one bit and leaves the others as they are. For example, a state of
        /// InClick | ClearInputFlags with (InClick, false) becomes ClearInputFlags.
        /// </summary>
        private void SetState(FeatureStateEnu pEnum, bool pValue)
        {
            if (pValue)
                m_eState |= pEnum;
            else
                m_eState &= ~pEnum;
        }

        #endregion
        #region Helpers

        /// <summary>
        /// After the base refresh, rewrites the tooltip and image on every recorded toolbar and
        /// split button. Layout of the first item's parent is suspended around the loop; items on
        /// other parents are updated without suspension. finally resumes layout even if an
        /// assignment throws, so the strip is not left suspended.
        /// </summary>
        protected internal override void RefreshFeatureState()
        {
            base.RefreshFeatureState();

            // An empty list is skipped entirely, which avoids indexing element 0 after Free has
            // removed every item.
            if (m_oToolStripItems != null && m_oToolStripItems.Count > 0)
            {
                Control ctrl = null;
                try
                {
                    // GetCurrentParent returns null for an item not yet placed on a strip. In that
                    // case no layout is suspended, and the loop still runs.
                    ctrl = (m_oToolStripItems[0].GetCurrentParent() ?? null);
                    if (ctrl != null)
                        ctrl.SuspendLayout();

                    foreach (ToolStripItem tsi in m_oToolStripItems)
                    {
                        // ToolbarString is rebuilt on each iteration, so every item receives
                        // current text for the display string, shortcut and locked state.
                        tsi.ToolTipText = this.ToolbarString;
                        tsi.Image = this.Image;
                    }
                }
                finally
                {
                    if (ctrl != null)
                        ctrl.ResumeLayout();
                }
            }
        }

        #endregion

        #region Ribbon Properties

        /// <summary>
        /// Icon handle from the static table for this ID. It is null when the ID has no entry, and
        /// the empty string for entries registered with String.Empty.
        /// </summary>
        public override string ThemedIconHandle
        {
            get
            {
                // TryGetValue leaves info null on a miss, and the return value is not needed
                // because the null-conditional below handles that case.
                _shortcutInfoDictionary.TryGetValue(ID, out var info);

                return info?.Item1;
            }
        }

        /// <summary>
        /// Group from the static table. An ID with no entry falls back to StudioDMS. info?.Item2 is
        /// a nullable enum, so ?? supplies the fallback only when the lookup failed.
        /// </summary>
        public override Enums.FeatureGroups Group 
        { 
            get
            {
                _shortcutInfoDictionary.TryGetValue(ID, out var info);

                return info?.Item2 ?? Enums.FeatureGroups.StudioDMS;
            }
        }

        /// <summary>
        /// True exactly when the ID has an entry, whatever its icon handle. For example,
        /// Markup.Group, whose handle is empty, gives true, while Document.CompareClassic gives
        /// false if its flag was off when the table was built.
        /// </summary>
        public override bool CanAssignKeyboardShortcut
        {
            get
            {
                _shortcutInfoDictionary.TryGetValue(ID, out var info);

                return info != null;
            }
        }

        #endregion
    }
}
