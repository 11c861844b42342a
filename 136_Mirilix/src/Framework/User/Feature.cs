/*
 * Maps each feature ID to an icon handle and a group through one static table. It also turns a
 * feature's display string and first keyboard shortcut into the text used for toolbar tooltips and
 * ribbon labels. Every toolbar button, split button, menu item and ribbon button built from a
 * Feature is wired back to Execute. Execute skips a disabled feature, moves the call onto the main
 * thread when needed and then runs the one handler given to the constructor. Toolbar items and
 * ribbon buttons are kept in two lazily created lists, so later enabled, checked, display string
 * and icon changes can be pushed to each item already built. Free unhooks a toolbar or menu item
 * again, and callbacks added through AddSetupCallback see each toolbar and menu item as it is
 * built.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Web.Services;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities;
using Enums = Mirilix.Types.Core.Enums;
using Mirilix.Fonts;
using DradeZa;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Bar;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.PDF;
using Microsoft.Ink;

namespace Mirilix.Framework.User
{
  /// <summary>Represents a basic <see cref="Feature"/> that contains shortcuts and can be directly executed.</summary>
  public class Feature : AFeature
  {
    /// <summary>
    /// The single action run by Execute. Only the constructor sets it, so a feature built with a
    /// null handler does nothing when executed beyond the enabled check and the thread hop.
    /// </summary>
    private EventHandler m_aClicked;
    /// <summary>
    /// Bit set of FeatureStateEnu values behind ClearInputFlags and InClick; it starts as None.
    /// </summary>
    private FeatureStateEnu m_eState;
    /// <summary>
    /// Holds the toolbar buttons and split buttons built by this feature and nothing else, because
    /// only BuildToolbarButton and BuildToolStripSplitButton add to it. It stays null until the
    /// first such build and is never set back to null afterwards, which Attached relies on.
    /// </summary>
    private List<ToolStripItem> m_aElements;
    /// <summary>
    /// Holds the ribbon buttons built by this feature: ButtonNormal and ButtonSplit, which the Add
    /// call shows is a ButtonNormal. It stays null until the first ribbon build, and Free never
    /// removes entries from it.
    /// </summary>
    private List<ButtonNormal> m_aRibbonElems;
    /// <summary>
    /// Shared by every Feature: maps a feature ID to a pair of icon handle (Item1) and group
    /// (Item2). It is filled only in the static constructor, before any instance exists, and only
    /// read afterwards.
    /// </summary>
    readonly static private Dictionary<string, Tuple<string, Enums.FeatureGroups>> _shortcutInfoDictionary = new Dictionary<string, Tuple<string, Enums.FeatureGroups>>();

    /// <summary>
    /// Runs once, the first time the Feature type is used, after the static field initializers have
    /// run. The indexer assignment replaces an existing entry instead of throwing, so an ID written
    /// twice keeps its last pair. For example, View.CloseAll is written first with the View group
    /// and later with the Window group, so Group reports Window for it.
    /// </summary>
    static Feature()
    {
      // Each key is the ID a Feature is constructed with, and ThemedIconHandle and Group look up
      // this table by that ID. An ID spelled differently here gets no handle and the StudioDMS
      // fallback group. This first block assigns the Drawing3D group.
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
      _shortcutInfoDictionary["Eraser"] = new Tuple<string, Enums.FeatureGroups>("Eraser", Enums.FeatureGroups.Drawing3D);
      _shortcutInfoDictionary["Markup.TextBox"] = new Tuple<string, Enums.FeatureGroups>("TextBoxAnnotation", Enums.FeatureGroups.Drawing3D);
      _shortcutInfoDictionary["Markup.DigitalSignature"] = new Tuple<string, Enums.FeatureGroups>("AddSignature", Enums.FeatureGroups.Drawing3D);
      // Markup.FileAttachment is assigned again a few lines below with the same pair, so the
      // second write leaves the entry as it is.
      _shortcutInfoDictionary["Markup.FileAttachment"] = new Tuple<string, Enums.FeatureGroups>("FileAttachment", Enums.FeatureGroups.Drawing3D);
      _shortcutInfoDictionary["Markup.ImageFromCamera"] = new Tuple<string, Enums.FeatureGroups>("CaptureAnnotation", Enums.FeatureGroups.Drawing3D);
      _shortcutInfoDictionary["Markup.Cloud9"] = new Tuple<string, Enums.FeatureGroups>("CloudPlusAnnotation", Enums.FeatureGroups.Drawing3D);
      _shortcutInfoDictionary["Markup.Dimension"] = new Tuple<string, Enums.FeatureGroups>("DimensionAnnotation", Enums.FeatureGroups.Drawing3D);
      _shortcutInfoDictionary["Markup.Flag"] = new Tuple<string, Enums.FeatureGroups>("Flag", Enums.FeatureGroups.Drawing3D);
      _shortcutInfoDictionary["Markup.Hyperlink"] = new Tuple<string, Enums.FeatureGroups>("HyperlinkAnnotation", Enums.FeatureGroups.Drawing3D);
      // Handles can repeat across IDs: Markup.ImageFromScanner and Markup.Image share one handle,
      // as do several other pairs below, so a handle does not identify a single feature.
      _shortcutInfoDictionary["Markup.ImageFromScanner"] = new Tuple<string, Enums.FeatureGroups>("ImageAnnotation", Enums.FeatureGroups.Drawing3D);
      _shortcutInfoDictionary["Markup.Pen"] = new Tuple<string, Enums.FeatureGroups>("PenAnnotation", Enums.FeatureGroups.Drawing3D);
      _shortcutInfoDictionary["Markup.Polyline"] = new Tuple<string, Enums.FeatureGroups>("PolylineAnnotation", Enums.FeatureGroups.Drawing3D);
      _shortcutInfoDictionary["Markup.Polygon"] = new Tuple<string, Enums.FeatureGroups>("PolygonAnnotation", Enums.FeatureGroups.Drawing3D);
      _shortcutInfoDictionary["Markup.Stamp"] = new Tuple<string, Enums.FeatureGroups>("StampAnnotation", Enums.FeatureGroups.Drawing3D);
      _shortcutInfoDictionary["Markup.Typewriter"] = new Tuple<string, Enums.FeatureGroups>("TypewriterAnnotation", Enums.FeatureGroups.Drawing3D);
      _shortcutInfoDictionary["Markup.FileAttachment"] = new Tuple<string, Enums.FeatureGroups>("FileAttachment", Enums.FeatureGroups.Drawing3D);

      // From here the group is Markups. A handle name may appear in more than one group, as
      // ArcAnnotation does for Markup.Arc above and ConvertToArc below.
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
      _shortcutInfoDictionary["ConvertToArc"] = new Tuple<string, Enums.FeatureGroups>("ArcAnnotation", Enums.FeatureGroups.Markups);
      _shortcutInfoDictionary["Leader.Delete"] = new Tuple<string, Enums.FeatureGroups>("LeaderDelete", Enums.FeatureGroups.Markups);
      _shortcutInfoDictionary["Toggle.Reuse"] = new Tuple<string, Enums.FeatureGroups>("Reuse", Enums.FeatureGroups.Markups);
      _shortcutInfoDictionary["Document.TranslateMarkups"] = new Tuple<string, Enums.FeatureGroups>("TranslateMarkups", Enums.FeatureGroups.Markups);
      _shortcutInfoDictionary["Markup.SnapshotLegend"] = new Tuple<string, Enums.FeatureGroups>("Snapshot", Enums.FeatureGroups.Markups);
      _shortcutInfoDictionary["Markup.Reply"] = new Tuple<string, Enums.FeatureGroups>("MarkupReply", Enums.FeatureGroups.Markups);
      _shortcutInfoDictionary["AutosizeTextBox"] = new Tuple<string, Enums.FeatureGroups>("AutosizeTextBox", Enums.FeatureGroups.Markups);
      _shortcutInfoDictionary["Markup.ToggleLock"] = new Tuple<string, Enums.FeatureGroups>("Lock", Enums.FeatureGroups.Markups);
      // An entry with String.Empty keeps the ID in the table with a group but no handle name.
      // ThemedIconHandle then returns that empty string, not the null returned for an ID missing
      // from the table.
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

      // Measurement block; Space.CreateAreaMeasurement reuses the MeasureArea handle of
      // Measure.Area.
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
      _shortcutInfoDictionary["Space.CreateAreaMeasurement"] = new Tuple<string, Enums.FeatureGroups>("MeasureArea", Enums.FeatureGroups.Measurement);
      _shortcutInfoDictionary["Measure.Calibrate"] = new Tuple<string, Enums.FeatureGroups>("Calibrate", Enums.FeatureGroups.Measurement);
      _shortcutInfoDictionary["Features.Measure3PointRadius"] = new Tuple<string, Enums.FeatureGroups>("Measure3PointRadius", Enums.FeatureGroups.Measurement);
      _shortcutInfoDictionary["Measure.AreaEllipseCutout"] = new Tuple<string, Enums.FeatureGroups>("MeasureCutoutEllipse", Enums.FeatureGroups.Measurement);
      _shortcutInfoDictionary["Measure.AreaCutout"] = new Tuple<string, Enums.FeatureGroups>("MeasureCutoutPolygon", Enums.FeatureGroups.Measurement);
      // The Edit entries start here with no blank line before them. The group argument on each
      // line decides which group an ID belongs to, not the way the lines are grouped.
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
      _shortcutInfoDictionary["Markup.Paint"] = new Tuple<string, Enums.FeatureGroups>("FormatPainter", Enums.FeatureGroups.Edit);
      _shortcutInfoDictionary["Document.CopyPageToSnapShot"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Edit);
      _shortcutInfoDictionary["Edit.DeselectAllText"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Edit);
      _shortcutInfoDictionary["Edit.SelectAllText"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Edit);
      _shortcutInfoDictionary["SelectAll"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Edit);

      // EditPages block. Text mark-up IDs such as Markup.Underline belong here, not to Markups,
      // because of their group argument.
      _shortcutInfoDictionary["Document.ApplyRedactions"] = new Tuple<string, Enums.FeatureGroups>("ApplyRedactions", Enums.FeatureGroups.EditPages);
      _shortcutInfoDictionary["SelectedText.MarkForRedaction"] = new Tuple<string, Enums.FeatureGroups>("MarkForRedaction", Enums.FeatureGroups.EditPages);
      _shortcutInfoDictionary["Document.OCR"] = new Tuple<string, Enums.FeatureGroups>("OCR", Enums.FeatureGroups.EditPages);
      _shortcutInfoDictionary["Markup.Redaction"] = new Tuple<string, Enums.FeatureGroups>("RedactionMark", Enums.FeatureGroups.EditPages);

      _shortcutInfoDictionary["Document.DeletePages"] = new Tuple<string, Enums.FeatureGroups>("DeletePages", Enums.FeatureGroups.EditPages);
      _shortcutInfoDictionary["Document.Properties"] = new Tuple<string, Enums.FeatureGroups>("DocumentProperties", Enums.FeatureGroups.EditPages);
      _shortcutInfoDictionary["Document.Email"] = new Tuple<string, Enums.FeatureGroups>("Email", Enums.FeatureGroups.EditPages);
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
      // The CompareClassic entry exists only when this feature flag is on at the moment the static
      // constructor runs. When the flag is off the ID is absent, so ThemedIconHandle returns null
      // and Group returns StudioDMS for it. The flag is read only this once, so a later change to
      // it does not alter the table.
      if (FeatureFlags.Core.FeatureFlagsCollection.Current[FeatureFlags.Core.FeatureFlagDefinition.CompareDocumentsClassic])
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
      // View.DocumentPrevious is written here with EditPages and again in the Preview block below.
      // The later write wins, so its group is Preview.
      _shortcutInfoDictionary["View.DocumentPrevious"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.EditPages);
      _shortcutInfoDictionary["Document.OverlayPages"] = new Tuple<string, Enums.FeatureGroups>("OverlayPages", Enums.FeatureGroups.EditPages);
      _shortcutInfoDictionary["Document.Refresh"] = new Tuple<string, Enums.FeatureGroups>("RefreshDocument", Enums.FeatureGroups.EditPages);
      _shortcutInfoDictionary["Document.HeadersAndFooters"] = new Tuple<string, Enums.FeatureGroups>("HeadersFooters", Enums.FeatureGroups.EditPages);
      _shortcutInfoDictionary["SnapshotContent"] = new Tuple<string, Enums.FeatureGroups>("SnapshotContent", Enums.FeatureGroups.EditPages);
      _shortcutInfoDictionary["Document.ReduceFileSize"] = new Tuple<string, Enums.FeatureGroups>("ReduceFileSize", Enums.FeatureGroups.EditPages);
      _shortcutInfoDictionary["Signature.Clear"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.EditPages);
      _shortcutInfoDictionary["Space.Highlight"] = new Tuple<string, Enums.FeatureGroups>("HighlightSpaces", Enums.FeatureGroups.EditPages);
      _shortcutInfoDictionary["Space.Properties"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.EditPages);

      // File block; Document.TemplateChangeFolder reuses the FileOpen handle of File.Open.
      _shortcutInfoDictionary["File.Open"] = new Tuple<string, Enums.FeatureGroups>("FileOpen", Enums.FeatureGroups.File);
      _shortcutInfoDictionary["File.CreatePDF"] = new Tuple<string, Enums.FeatureGroups>("CreatePDF", Enums.FeatureGroups.File);
      _shortcutInfoDictionary["File.CombinePDFs"] = new Tuple<string, Enums.FeatureGroups>("CombinePDF", Enums.FeatureGroups.File);
      _shortcutInfoDictionary["File.Scan"] = new Tuple<string, Enums.FeatureGroups>("Scanner", Enums.FeatureGroups.File);
      _shortcutInfoDictionary["Document.New"] = new Tuple<string, Enums.FeatureGroups>("NewPDF", Enums.FeatureGroups.File);
      _shortcutInfoDictionary["Document.Print"] = new Tuple<string, Enums.FeatureGroups>("Print", Enums.FeatureGroups.File);
      _shortcutInfoDictionary["Document.Save"] = new Tuple<string, Enums.FeatureGroups>("FileSave", Enums.FeatureGroups.File);
      _shortcutInfoDictionary["Document.SaveAs"] = new Tuple<string, Enums.FeatureGroups>("FileSaveAs", Enums.FeatureGroups.File);
      _shortcutInfoDictionary["Document.SaveAll"] = new Tuple<string, Enums.FeatureGroups>("FileSaveAll", Enums.FeatureGroups.File);
      _shortcutInfoDictionary["Document.TemplateChangeFolder"] = new Tuple<string, Enums.FeatureGroups>("FileOpen", Enums.FeatureGroups.File);
      _shortcutInfoDictionary["Document.FlattenAs"] = new Tuple<string, Enums.FeatureGroups>("FlattenAs", Enums.FeatureGroups.File);
      // The three PublishCompressed IDs differ only by their suffix, and each maps to an empty
      // handle in the File group.
      _shortcutInfoDictionary["Document.PublishCompressed_15"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.File);
      _shortcutInfoDictionary["Document.PublishCompressed_16"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.File);
      _shortcutInfoDictionary["Document.PublishCompressed_17"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.File);
      _shortcutInfoDictionary["Document.PublishUncompressed"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.File);
      _shortcutInfoDictionary["File.CloseDocument"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.File);

      // View block, covering view-mode, snapping and toggle IDs.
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
      // View.CloseAll is written again in the Window block, and that later write decides its
      // group.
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

      // ViewTools block; Toggle.Zoom shares the Zoom handle with Zoom.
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

      // AcroForms block; Form.DigitalSignature and Tab.Signatures share the Signatures handle
      // across different groups.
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

      // Window block, mostly panel tab IDs prefixed with Tab.
      _shortcutInfoDictionary["Toggle.FullScreen"] = new Tuple<string, Enums.FeatureGroups>("ViewFullScreen", Enums.FeatureGroups.Window);
      _shortcutInfoDictionary["Presentation"] = new Tuple<string, Enums.FeatureGroups>("Presentation", Enums.FeatureGroups.Window);
      _shortcutInfoDictionary["Toggle.NavBar"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Window);
      _shortcutInfoDictionary["Toggle.StatusBar"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Window);
      _shortcutInfoDictionary["ContextMenu"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Window);
      _shortcutInfoDictionary["View.CloseTab"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Window);
      _shortcutInfoDictionary["View.CloseOtherTabs"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Window);
      _shortcutInfoDictionary["View.CloseAll"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Window);
      _shortcutInfoDictionary["Tab.Markups"] = new Tuple<string, Enums.FeatureGroups>("Markups", Enums.FeatureGroups.Window);
      // A key may contain spaces, as Tab.3D Model tree does. The lookup is an exact,
      // case-sensitive ordinal match, because the dictionary uses the default string comparer.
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

      // Search block.
      _shortcutInfoDictionary["Search.Next"] = new Tuple<string, Enums.FeatureGroups>("SearchNext", Enums.FeatureGroups.Search);
      _shortcutInfoDictionary["Search.Previous"] = new Tuple<string, Enums.FeatureGroups>("SearchPrevious", Enums.FeatureGroups.Search);
      _shortcutInfoDictionary["Search"] = new Tuple<string, Enums.FeatureGroups>("Search", Enums.FeatureGroups.Search);
      // Edit.Preferences belongs to Help, not Edit, because of its group argument. The
      // Edit.Preferences.Old entry below holds the same pair.
      _shortcutInfoDictionary["Edit.Preferences"] = new Tuple<string, Enums.FeatureGroups>("Settings", Enums.FeatureGroups.Help);

      _shortcutInfoDictionary["Edit.Preferences.Old"] = new Tuple<string, Enums.FeatureGroups>("Settings", Enums.FeatureGroups.Help);
      _shortcutInfoDictionary["About"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Help);
      _shortcutInfoDictionary["KeyboardShortcuts"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Help);
      _shortcutInfoDictionary["Administrator"] = new Tuple<string, Enums.FeatureGroups>("Administrator", Enums.FeatureGroups.Help);

      // Batch block; several entries reuse the handles of their single-document counterparts, such
      // as Flatten, OCR and Print.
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

      // SketchToScale block.
      _shortcutInfoDictionary["Markup.EllipseSketchToScale"] = new Tuple<string, Enums.FeatureGroups>("EllipseSketchToScale", Enums.FeatureGroups.SketchToScale);
      _shortcutInfoDictionary["Markup.PolygonSketchToScale"] = new Tuple<string, Enums.FeatureGroups>("PolygonSketchToScale", Enums.FeatureGroups.SketchToScale);
      _shortcutInfoDictionary["Markup.PolylineSketchToScale"] = new Tuple<string, Enums.FeatureGroups>("PolylineSketchToScale", Enums.FeatureGroups.SketchToScale);
      _shortcutInfoDictionary["Markup.RectangleSketchToScale"] = new Tuple<string, Enums.FeatureGroups>("RectangleSketchToScale", Enums.FeatureGroups.SketchToScale);

      // Set block; Set.ArchiveCombine and Set.ArchivePackage reuse the CombinePDF and PDFPackage
      // handles from the File and EditPages blocks.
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

      // Preview block. Its View.DocumentPrevious write replaces the EditPages entry made earlier.
      _shortcutInfoDictionary["View.DocumentPrevious"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Preview);
      _shortcutInfoDictionary["View.DocumentNext"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.Preview);
      _shortcutInfoDictionary["View.PageFirst"] = new Tuple<string, Enums.FeatureGroups>("ViewPageFirst", Enums.FeatureGroups.Preview);
      _shortcutInfoDictionary["View.PageLast"] = new Tuple<string, Enums.FeatureGroups>("ViewPageLast", Enums.FeatureGroups.Preview);

      // Every ExtendedHelp entry has an empty handle.
      _shortcutInfoDictionary["Help"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.ExtendedHelp);
      _shortcutInfoDictionary["Revu.ShowWelcomePage"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.ExtendedHelp);
      _shortcutInfoDictionary["Suggestion"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.ExtendedHelp);
      _shortcutInfoDictionary["Help.HelpMakeRevuBetter"] = new Tuple<string, Enums.FeatureGroups>(String.Empty, Enums.FeatureGroups.ExtendedHelp);

      // StudioDMS is also the value Group falls back to for an unknown ID, so an unlisted ID
      // cannot be told apart from these entries by its group alone.
      _shortcutInfoDictionary["DMS.Login"] = new Tuple<string, Enums.FeatureGroups>("Disconnected", Enums.FeatureGroups.StudioDMS);
      _shortcutInfoDictionary["DMS.Open"] = new Tuple<string, Enums.FeatureGroups>("DMSOpen", Enums.FeatureGroups.StudioDMS);
      _shortcutInfoDictionary["DMS.SaveAs"] = new Tuple<string, Enums.FeatureGroups>("DMSSave", Enums.FeatureGroups.StudioDMS);
      _shortcutInfoDictionary["View.StudioDashboard"] = new Tuple<string, Enums.FeatureGroups>("StudioProjectOpen", Enums.FeatureGroups.StudioDMS);
      _shortcutInfoDictionary["Document.DMSUpdateServerCopy"] = new Tuple<string, Enums.FeatureGroups>("DMSUpdateServerCopy", Enums.FeatureGroups.StudioDMS);
    }

    /// <summary>
    /// Icon handle for this feature's ID from the static table. It is null when the ID is not in
    /// the table, and otherwise the stored name, which may be String.Empty.
    /// </summary>
    public override string ThemedIconHandle
    {
      get
      {
        // TryGetValue sets info to null on a miss, so the null-conditional below returns null
        // without throwing. A null ID makes TryGetValue throw ArgumentNullException.
        _shortcutInfoDictionary.TryGetValue(ID, out var info);

        return info?.Item1;
      }
    }

    public override Enums.FeatureGroups Group
    {
      get
      {
        _shortcutInfoDictionary.TryGetValue(ID, out var info);

        // An ID missing from the table reports StudioDMS. For example, Document.CompareClassic
        // with its flag off gets StudioDMS here.
        return info?.Item2 ?? Enums.FeatureGroups.StudioDMS;
      }
    }

    #region Shortcut

    /// <summary>
    /// Keyboard shortcuts from the constructor or UpdateShortcuts. The array may be null or empty,
    /// and HasShorctuts treats both as no shortcuts. Only element 0 is ever turned into text.
    /// </summary>
    private Keys[] m_eShortCuts;
    /// <summary>
    /// The modifier prefixes are built from resources once, when the type is first used, each with
    /// a trailing plus sign. A later change of UI culture does not change them.
    /// </summary>
    private static string strCtrl = Resources.StrShortcutCtrl + "+";
    private static string strShift = Resources.StrShortcutShift + "+";
    private static string strAlt = Resources.StrShortcutAlt + "+";
    /// <summary>
    /// One shared converter turns a bare key into its name in the default case of ShortcutString.
    /// </summary>
    private static KeysConverter keysConverter = new KeysConverter();

    /// <summary>Returns an array of keyboard shortcuts, used to execute this <see cref="Feature"/>.</summary>
    public Keys[] Shortcuts
    {
      get { return m_eShortCuts; }
    }

    /// <summary>Determines whether this <see cref="Feature"/> contains any keyboard shortcuts.</summary>
    public bool HasShorctuts
    {
      // False for both a null and a zero-length array, so the members that call it need no
      // separate null check.
      get { return m_eShortCuts != null && m_eShortCuts.Length > 0; }
    }

    /// <summary>Allows you to change the shortcuts assigned to this <see cref="Feature"/>.</summary>
    /// <param name="pShorcuts">An array of keyboard shortcuts.</param>
    public void UpdateShortcuts(Keys[] pShorcuts)
    {
      // Stores the array reference as given, and null clears the shortcuts. Toolbar tooltips pick
      // up the change only when RefreshFeatureState or SetDisplayString rewrites them. A ribbon
      // button's ShortcutString is set only when that button is built.
      m_eShortCuts = pShorcuts;
    }

    /// <summary>
    /// Returns a human-readable <see cref="string"/> representing the keyboard shortcuts assigned to this <see
    /// cref="Feature"/>.
    /// </summary>
    public override string ShortcutString
    {
      get
      {
        // Only the first shortcut is described; when there are no shortcuts the result is
        // String.Empty.
        if (HasShorctuts)
        {
          Keys eKeys = m_eShortCuts[0];
          Keys temp = eKeys;
          // Each modifier is tested before it is removed, so KeyStr can print the modifiers in a
          // fixed Ctrl, Shift, Alt order whatever order they were combined in.
          bool bCtrl = (eKeys & Keys.Control) == Keys.Control;
          bool bShift = (eKeys & Keys.Shift) == Keys.Shift;
          bool bAlt = (eKeys & Keys.Alt) == Keys.Alt;
          // XOR clears a modifier bit here only because that bit was just found set; applied to an
          // unset bit, XOR would add it. For Keys.Control | Keys.Shift | Keys.S, temp ends as
          // Keys.S.
          if (bCtrl)
            temp ^= Keys.Control;
          if (bShift)
            temp ^= Keys.Shift;
          if (bAlt)
            temp ^= Keys.Alt;
          // These four keys get fixed text instead of the converter's name for them: keypad Add
          // and Subtract use resource strings, and the bracket keys print as brackets.
          switch (temp)
          {
            case Keys.Add:
              return KeyStr(bCtrl, bShift, bAlt, Resources.StrPlus);
            case Keys.Subtract:
              return KeyStr(bCtrl, bShift, bAlt, Resources.StrMinus);
            case Keys.OemOpenBrackets:
              return KeyStr(bCtrl, bShift, bAlt, "[");
            case Keys.OemCloseBrackets:
              return KeyStr(bCtrl, bShift, bAlt, "]");
            default:
              // Any other key goes through KeysConverter. For Ctrl+Shift+S this yields strCtrl,
              // then strShift, then the converter's text for Keys.S. A shortcut made only of
              // modifiers leaves temp as Keys.None, which is also passed to the converter.
              return KeyStr(bCtrl, bShift, bAlt, KeyStr((object)temp));
          }
        }
        return String.Empty;
      }
    }

    /// <summary>
    /// Puts the prefixes of the modifiers that are set, always in Ctrl, Shift, Alt order, in front
    /// of the key text. With no modifiers the key text comes back unchanged and no StringBuilder is
    /// made.
    /// </summary>
    private string KeyStr(bool pbCtrl, bool pbShift, bool pbAlt, string pKeyString)
    {
      if (!pbCtrl && !pbShift && !pbAlt)
        return pKeyString;
      StringBuilder stringBuilder = new StringBuilder();
      if (pbCtrl)
        stringBuilder.Append(strCtrl);
      if (pbShift)
        stringBuilder.Append(strShift);
      if (pbAlt)
        stringBuilder.Append(strAlt);
      stringBuilder.Append(pKeyString);
      return stringBuilder.ToString();
    }

    /// <summary>
    /// The object parameter keeps this overload apart from the four-argument one; the (object) cast
    /// in ShortcutString is what selects it.
    /// </summary>
    private string KeyStr(object pKey)
    {
      return keysConverter.ConvertToString(pKey);
    }

    #endregion

    /// <summary>
    /// Returns a human-readable <see cref="string"/> where all extraneous metacharacters have been removed from the
    /// <see cref="AFeature.DisplayString"/>.
    /// </summary>
    public string CleanString
    {
      get
      {
        // Walks the display string once and drops every period, every ampersand not followed by a
        // space, and each group that opens with a parenthesis directly followed by an ampersand,
        // up to its closing parenthesis. For example, "Save &As..." gives "Save As", "Print
        // (&P)..." gives "Print " with its trailing space, and "Fit & Finish" keeps its ampersand.
        // A null display string makes the Length read throw.
        StringBuilder sb = new StringBuilder();
        int count = m_sDisplayString.Length;
        // True between an opening "(&" and the next ")". While it is set, ordinary characters and
        // ampersands are dropped, but an opening parenthesis not followed by an ampersand is still
        // appended by the '(' case. An opening "(&" with no closing parenthesis drops the rest of
        // the string.
        bool inAccelerator = false;
        for (int i = 0; i < count; i++)
        {
          char c = m_sDisplayString[i];
          switch (c)
          {
            // Every period is removed, not only a trailing ellipsis, so "v1.0" becomes "v10".
            case '.':
              continue;
            case '&':
              // An ampersand survives only outside an accelerator group and only when the next
              // character is a space. The i < count - 1 test keeps the look-ahead inside the
              // string, so a final ampersand is always dropped.
              if (!inAccelerator && i < count - 1 && m_sDisplayString[i + 1] == ' ')
                sb.Append(c);
              continue;
            case '(':
              // Starts a hidden group. The ampersand right after it is then skipped by the
              // ampersand case, because inAccelerator is already true.
              if (i < count - 1 && m_sDisplayString[i + 1] == '&')
              {
                inAccelerator = true;
                continue;
              }
              sb.Append(c);
              continue;
            case ')':
              // Closes a hidden group without output; a closing parenthesis outside a group is
              // kept.
              if (inAccelerator)
              {
                inAccelerator = false;
                continue;
              }
              sb.Append(c);
              continue;
            default:
              // Outside a group, any other character is copied as is; inside one it is dropped.
              if (!inAccelerator)
              {
                sb.Append(c);
                continue;
              }
              continue;
          }
        }
        return sb.ToString();
      }
    }

    /// <summary>
    /// Returns a human-readable <see cref="string"/> where all characters that are not appropriate in button bounds
    /// have been removed from the <see cref="AFeature.DisplayString"/>.
    /// </summary>
    public string ButtonBarString
    {
      get
      {
        // Removes only periods, so ampersands and bracketed accelerators stay: "Print (&P)..."
        // gives "Print (&P)". Ribbon button text and ribbon relabelling both use it.
        StringBuilder sb = new StringBuilder();
        int count = m_sDisplayString.Length;
        for (int i = 0; i < count; i++)
        {
          char c = m_sDisplayString[i];
          switch (c)
          {
            case '.':
              continue;
            default:
              sb.Append(c);
              continue;
          }
        }
        return sb.ToString();
      }
    }

    /// <summary>
    /// Returns a human-readable <see cref="string"/> with formatting and potentially shortcut information appropriate
    /// for use in a <see cref="ToolStripButton"/> tool tip.
    /// </summary>
    public string ToolbarString
    {
      get
      {
        // Builds the tooltip from the cleaned display string, then the first shortcut in
        // parentheses if there is one, then the disabled resource text in parentheses when Locked.
        // For "Save &As..." with Ctrl+S on a locked feature, the result is "Save As (" + strCtrl +
        // "S) (" + StrDisabled + ")".
        StringBuilder sb = new StringBuilder();
        sb.Append(CleanString);
        if (HasShorctuts)
        {
          sb.Append(" (");
          sb.Append(ShortcutString);
          sb.Append(')');
        }
        if (Locked)
        {
          sb.Append(" (");
          sb.Append(Resources.StrDisabled);
          sb.Append(')');
        }
        return sb.ToString();
      }
    }

    /// <summary>
    /// Internal, so features are created only inside this assembly. Called with no shortcut
    /// arguments, params supplies an empty array, which HasShorctuts reads as no shortcuts. The
    /// handler becomes the only action Execute runs, and the state starts with no flags set.
    /// </summary>
    internal Feature(
      string pID,
      string pDisplayString,
      bool pLocked,
      Bitmap pIcon,
      Bitmap pIconDark,
      EventHandler pHandler,
      params Keys[] pShortCuts)
      : base(pID, pDisplayString, pLocked, pIcon, pIconDark)
    {
      m_eShortCuts = pShortCuts;
      m_aClicked = pHandler;
      m_eState = FeatureStateEnu.None;
    }

    /// <summary>
    /// Returns a <see cref="ToolStripButton"/> preconfigured for use in an application's toolbar and added to this
    /// <see cref="Feature"/>'s element list.
    /// </summary>
    public ToolStripButton BuildToolbarButton()
    {
      // Default toolbar button: no tag, icon only, and a tooltip instead of visible text.
      return this.BuildToolbarButton((object)null, false, true, this.DisplayString);
    }

    /// <summary>
    /// Returns a <see cref="ToolStripButton"/> preconfigured for use in an application's toolbar and added to this
    /// <see cref="Feature"/>'s element list.
    /// </summary>
    public ToolStripButton BuildToolbarButton(object pParameter)
    {
      // Same defaults, but with the caller's parameter stored on the button.
      return this.BuildToolbarButton(pParameter, false, true, this.DisplayString);
    }

    /// <summary>
    /// Returns a <see cref="ToolStripButton"/> preconfigured for use in an application's toolbar and added to this
    /// <see cref="Feature"/>'s element list.
    /// </summary>
    public ToolStripButton BuildToolbarButton(object pParameter, bool pTextVisible)
    {
      return this.BuildToolbarButton(pParameter, pTextVisible, true, this.DisplayString);
    }

    /// <summary>
    /// Returns a <see cref="ToolStripButton"/> preconfigured for use in an application's toolbar and added to this
    /// <see cref="Feature"/>'s element list.
    /// </summary>
    public ToolStripButton BuildToolbarButton(
      object pParameter,
      bool pTextVisible,
      bool pImageVisible,
      string pText)
    {
      // The list is created on the first build. From then on Attached reports true, even if Free
      // later removes every item.
      if (m_aElements == null)
        m_aElements = new List<ToolStripItem>();
      // ActiveIcon is read once here. Later icon changes reach this button only through
      // OnColorUpdate or RefreshFeatureState.
      Image image = pImageVisible ? (Image)ActiveIcon : (Image)null;
      ToolStripButton toolStripButton = new ToolStripButton(image);
      // The parameter is stored on Tag. The handler later receives the button itself as sender, so
      // it can read the parameter from there.
      toolStripButton.Tag = pParameter;
      // Visible text replaces the tooltip: AutoToolTip is turned off, and ToolbarString, with its
      // shortcut and disabled suffixes, is set only on icon-only buttons. RefreshFeatureState
      // later sets ToolTipText on every toolbar item regardless.
      if (pTextVisible)
      {
        toolStripButton.Text = pText;
        toolStripButton.AutoToolTip = false;
      }
      else
        toolStripButton.ToolTipText = this.ToolbarString;
      // Clicks go through OnToolbarButtonClicked, which guards against re-entry, rather than
      // straight to Execute. Free must remove this same handler.
      toolStripButton.Click += new EventHandler(this.OnToolbarButtonClicked);
      this.m_aElements.Add((ToolStripItem)toolStripButton);
      // The current enabled and check state are copied onto the new button, because later changes
      // are pushed only to items already in the list. Unchecked is not written because it is the
      // button default.
      if (!this.m_bEnabled)
        toolStripButton.Enabled = false;
      if (this.m_eCheckState != CheckState.Unchecked)
        toolStripButton.CheckState = this.m_eCheckState;
      // Setup callbacks run last, after the button is in the list and fully configured.
      if (m_oSetupCallback != null)
        m_oSetupCallback(toolStripButton);
      return toolStripButton;
    }

    /// <summary>
    /// Returns a <see cref="ButtonNormal"/> preconfigured for use in the ribbon bar of the application and added to
    /// this <see cref="Feature"/>'s element list.
    /// </summary>
    public ButtonNormal BuildBarButton(Image pLargeImage)
    {
      if (m_aRibbonElems == null)
        m_aRibbonElems = new List<ButtonNormal>();
      // A ribbon button takes the ID, the ButtonBarString text (periods removed, ampersands kept)
      // and the caller's large image, not ActiveIcon.
      ButtonNormal buttonNormal = new ButtonNormal(
        m_sID,
        this.ButtonBarString,
        pLargeImage);
      // The shortcut text is copied only here, so later shortcut changes do not reach ribbon
      // buttons already built.
      if (this.HasShorctuts)
        buttonNormal.ShortcutString = this.ShortcutString;
      // The lambda calls Execute directly, with no InClick guard. Because it is anonymous it
      // cannot be detached later, and Free does not touch ribbon buttons.
      buttonNormal.OnClick += (EventHandler)((o, e) => this.Execute(o, e));
      this.m_aRibbonElems.Add(buttonNormal);
      // Only the enabled state is copied; check state is not applied here, and setup callbacks are
      // not run for ribbon buttons.
      if (!this.m_bEnabled)
        buttonNormal.Enabled = false;
      return buttonNormal;
    }

    /// <summary>
    /// Returns a <see cref="ButtonSplit"/> preconfigured for use in the application's ribbon bar and added to this
    /// <see cref="Feature"/>'s element list.
    /// </summary>
    public ButtonSplit BuildBarSplitButton(Image pLargeImage)
    {
      // Passes a null menu, which selects the ButtonSplit constructor without a drop-down.
      return this.BuildBarSplitButton(pLargeImage, (ButtonBarDropDown)null);
    }

    /// <summary>
    /// Returns a <see cref="ButtonSplit"/> preconfigured for use in the application's ribbon bar and added to this
    /// <see cref="Feature"/>'s element list.
    /// </summary>
    public ButtonSplit BuildBarSplitButton(Image pLargeImage, ButtonBarDropDown pMenu)
    {
      if (m_aRibbonElems == null)
        m_aRibbonElems = new List<ButtonNormal>();
      ButtonSplit buttonSplit = null;
      // With a menu the split button is given that drop-down; without one the three-argument
      // constructor is used.
      if (pMenu != null)
        buttonSplit = new ButtonSplit(
          this.m_sID,
          this.ButtonBarString,
          pLargeImage,
          pMenu);
      else
        buttonSplit = new ButtonSplit(
          this.m_sID,
          this.ButtonBarString,
          pLargeImage);
      if (this.HasShorctuts)
        buttonSplit.ShortcutString = this.ShortcutString;
      // Uses the same direct Execute wiring as BuildBarButton, which cannot be detached; a
      // ButtonSplit is stored in the same list as plain ribbon buttons.
      buttonSplit.OnClick += (EventHandler)((o, e) => this.Execute(o, e));
      this.m_aRibbonElems.Add(buttonSplit);
      if (!this.m_bEnabled)
        buttonSplit.Enabled = false;
      return buttonSplit;
    }

    /// <summary>
    /// Coordinates iterating over all of the rectangular button widgets (<see cref="ButtonNormal"/>) created by this
    /// <see cref="Feature"/>.
    /// </summary>
    public IEnumerable<AButtonItem> CreateButtonIterator()
    {
      // Deferred: nothing runs until the result is enumerated, and adding ribbon buttons during
      // enumeration makes the List throw InvalidOperationException. With no ribbon buttons built,
      // it yields nothing instead of returning null.
      if (this.m_aRibbonElems != null)
      {
        foreach (AButtonItem item in this.m_aRibbonElems) {
          yield return item;
        }
      }
    }

    /// <summary>
    /// Detaches a UI item from this feature and reports whether it was one of this feature's own
    /// items. An item the base class accepts loses the Execute click handler added in BuildMenuItem
    /// if it is a menu item. Otherwise, a toolbar button or split button in the element list loses
    /// the handler it was built with and leaves the list. Any other item returns false, ribbon
    /// buttons included.
    /// </summary>
    public override bool Free(ToolStripItem pItem)
    {
      if (base.Free(pItem))
      {
        ToolStripMenuItem toolStripMenuItem = pItem as ToolStripMenuItem;
        // Removing new EventHandler(this.Execute) works because delegates with the same target and
        // method compare equal, so it matches the handler added in BuildMenuItem.
        if (toolStripMenuItem != null)
          toolStripMenuItem.Click -= new EventHandler(this.Execute);
        return true;
      }
      if (this.m_aElements != null && this.m_aElements.Contains(pItem))
      {
        ToolStripButton toolStripButton = pItem as ToolStripButton;
        if (toolStripButton != null)
          toolStripButton.Click -= new EventHandler(this.OnToolbarButtonClicked);
        ToolStripSplitButton toolStripSplitButton = pItem as ToolStripSplitButton;
        if (toolStripSplitButton != null)
          toolStripSplitButton.ButtonClick -= new EventHandler(this.Execute);
        // The list itself stays in place even when it becomes empty.
        this.m_aElements.Remove(pItem);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Click handler for toolbar buttons. If InClick is already set, a click that arrives while
    /// Execute is still running is ignored. The finally block clears the flag even when the handler
    /// throws, so the button cannot stay blocked.
    /// </summary>
    private void OnToolbarButtonClicked(object pSender, EventArgs pE)
    {
      if (InClick)
        return;
      try
      {
        InClick = true;
        Execute(pSender, pE);
      }
      finally
      {
        InClick = false;
      }
    }

    /// <summary>
    /// Returns a <see cref="ToolStripSplitButton"/> preconfigured for use in the application's toolbar.
    /// </summary>
    public ToolStripSplitButton BuildToolStripSplitButton() { return BuildToolStripSplitButton(false); }

    /// <summary>
    /// Returns a <see cref="ToolStripSplitButton"/> preconfigured for use in the application's toolbar.
    /// </summary>
    /// <param name="pMenuItems">An array of pre-configured <see cref="ToolStripMenuItem"/> instances; may be <see
    /// langword="null"/>.</param>
    public ToolStripSplitButton BuildToolStripSplitButton(ToolStripMenuItem[] pMenuItems)
    {
      // Builds a non-checkable split button and then adds the given menu items.
      return BuildToolStripSplitButton(false, pMenuItems);
    }

    /// <summary>
    /// Returns a <see cref="ToolStripSplitButton"/> preconfigured for use in the application's toolbar and added to
    /// this <see cref="Feature"/>'s element list
    /// </summary>
    /// <param name="pCheckable">Indicates whether the button created needs to be checkable.</param>
    /// <param name="pMenuItems">An array of pre-configured <see cref="ToolStripMenuItem"/> instances; may be <see
    /// langword="null"/>.</param>
    public ToolStripSplitButton BuildToolStripSplitButton(
      bool pCheckable,
      ToolStripMenuItem[] pMenuItems)
    {
      // Builds through the single-argument overload, so setup callbacks see the button before the
      // menu items below are added.
      ToolStripSplitButton toolStripSplitButton = this.BuildToolStripSplitButton(
        pCheckable);
      // A null array adds nothing. The cast to ToolStripItem[] relies on array covariance.
      if (pMenuItems != null)
        toolStripSplitButton.DropDownItems.AddRange((ToolStripItem[])pMenuItems);
      return toolStripSplitButton;
    }

    /// <summary>
    /// Returns a <see cref="ToolStripSplitButton"/> preconfigured for use in the application's toolbar and added to
    /// this <see cref="Feature"/>'s element list.
    /// </summary>
    /// <param name="pCheckable">Indicates whether the button created needs to be checkable.</param>
    public ToolStripSplitButton BuildToolStripSplitButton(bool pCheckable)
    {
      // Split buttons share the toolbar list with plain buttons, so Free, SetEnabled and the
      // refresh methods treat both kinds.
      if (m_aElements == null)
        m_aElements = new List<ToolStripItem>();
      ToolStripSplitButton toolStripSplitButton;
      // Only the checkable kind is ToolStripSplitButtonChecked, the type that SetChecked and
      // SetCheckState update.
      if (pCheckable)
      {
        Bitmap bitmap = ActiveIcon;
        toolStripSplitButton = new ToolStripSplitButtonChecked(
          bitmap);
      }
      else
      {
        Bitmap bitmap = ActiveIcon;
        toolStripSplitButton = new NorraReltripSplitButton(
          bitmap);
      }
      // ButtonClick fires for the button part only, not for the drop-down arrow. It calls Execute
      // without the InClick guard used for plain toolbar buttons.
      toolStripSplitButton.ButtonClick += new EventHandler(this.Execute);
      this.m_aElements.Add((ToolStripItem)toolStripSplitButton);
      // Only the enabled state is copied; check state is not applied to a new split button.
      if (!this.m_bEnabled)
        toolStripSplitButton.Enabled = false;
      if (m_oSetupCallback != null)
        m_oSetupCallback(toolStripSplitButton);
      return toolStripSplitButton;
    }

    public List<ToolStripSplitButton> GetToolStripSplitButtons()
    {
      // Returns null, not an empty list, when no toolbar items exist or none of them is a split
      // button, so callers must check for null.
      if (this.m_aElements == null)
        return (List<ToolStripSplitButton>)null;
      List<ToolStripSplitButton> list = (List<ToolStripSplitButton>)null;
      foreach (ToolStripItem item in this.m_aElements)
      {
        // Both the checkable and the plain split buttons match, since each is stored as a
        // ToolStripSplitButton.
        ToolStripSplitButton toolStripSplitButton = item as ToolStripSplitButton;
        if (toolStripSplitButton != null)
        {
          if (list == null)
            list = new List<ToolStripSplitButton>();
          list.Add(toolStripSplitButton);
        }
      }
      return list;

    }

    /// <summary>
    ///  Returns a ToolStripMenuItem preconfigured for use in an application's menus and added to this <see
    ///  cref="Feature"/>'s element list.
    /// </summary>
    /// <param name="pDisplayString">The text to display in the menu.</param>
    /// <param name="pParameter">An object that should be passed as a parameter when the feature is invoked by way of
    /// the menu item.</param>
    /// <param name="pAllowInvisible">A flag indicating whether or not the menu item should be visible.</param>
    protected override ToolStripMenuItem BuildMenuItem(
      string pDisplayString,
      object pParameter,
      bool pAllowInvisible)
    {
      // The base class builds the item. This override adds the Execute click handler, which Free
      // later removes, and then runs the setup callbacks.
      ToolStripMenuItem toolStripMenuItem = base.BuildMenuItem(pDisplayString, pParameter, pAllowInvisible);
      toolStripMenuItem.Click += new EventHandler(this.Execute);
      if (m_oSetupCallback != null)
        m_oSetupCallback(toolStripMenuItem);
      return toolStripMenuItem;
    }

    /// <summary>
    /// Executes the <see cref="Feature"/> without a sender or event data.
    /// </summary>
    public void Execute()
    {
      // Code-triggered run: the handler receives null for both the sender and the event data.
      Execute(null, null);
    }

    /// <summary>
    /// Specifies the default handler for invocations of the <see cref="Feature"/>, when triggered from toolbar buttons,
    /// ribbon buttons, or menu items.
    /// </summary>
    /// <param name="pSender">The object that triggered this execution.</param>
    /// <param name="pE">A <see cref="EventArgs"/> object containing event data.</param>
    public void Execute(object pSender, EventArgs pE)
    {
      // A disabled feature, or one locked in view mode while the program is in view mode, ignores
      // every invocation, including calls made from code, before any thread marshalling happens.
      if (!IsEnabled())
        return;

      // If we are on the background thread, invoke back on to the main thread
      IMainThreadInvoker mainThreadInvoker = Redline.Core.GetInvoker();
      // Invoke re-enters this same method on the main thread with the original sender and data.
      // There the enabled check runs again and InvokeRequired is false, so the handler runs only
      // on the main thread.
      if (mainThreadInvoker.InvokeRequired)
      {
        mainThreadInvoker.Invoke(new EventHandler(Execute), new object[] { pSender, pE });
        return;
      }

      // If there is an event handler / action associated with this feature, report to the user and then execute
      if (m_aClicked != null)
      {
        // Each run is logged under the feature's ID before the handler is called. Exceptions from
        // the handler propagate to the caller.
        PDFUtil.Report.DebugExtended("Feature", m_sID);
        m_aClicked(pSender, pE);
      }
    }

    /// <summary>Returns a <see cref="bool"/> indicating whether this <see cref="Feature"/> is attached to any
    /// runtime-created UI components.</summary>
    public override bool Attached
    {
      get
      {
        // True when the base class reports attachment or when either list was ever created. The
        // lists are tested for null, not for emptiness, so a feature whose items were all freed
        // still reports true.
        bool bAttached = base.Attached;
        if (bAttached)
          return true;
        if (m_aElements != null)
          return true;
        if (m_aRibbonElems != null)
          return true;
        return false;
      }
    }

    #region Properties

    /// <summary>
    /// Determines whether or not this feature should clear input flags (most notably <see cref="Keys.Control"/>)
    /// before it begins execution. Some <see cref="Feature"/> objects may require certain flags remain present.
    /// </summary>
    public bool ClearInputFlags
    {
      // Stored as one bit of m_eState, independent of InClick.
      get { return GetState(FeatureStateEnu.ClearInputFlags); }
      set { SetState(FeatureStateEnu.ClearInputFlags, value); }
    }

    /// <summary>
    /// Determines whether this <see cref="Feature"/> is currently in its click event.
    /// </summary>
    public bool InClick
    {
      // Set and cleared by OnToolbarButtonClicked around its call to Execute.
      get { return GetState(FeatureStateEnu.InClick); }
      set { SetState(FeatureStateEnu.InClick, value); }
    }

    private bool GetState(FeatureStateEnu pState)
    {
      // HasFlag is true when every bit of pState is set, so passing None would always return true.
      return m_eState.HasFlag(pState);
    }

    private void SetState(FeatureStateEnu pState, bool pToggle)
    {
      // Sets or clears only the given bits and leaves the others. For example, from InClick (2),
      // turning ClearInputFlags on gives 3, and then turning InClick off gives 3 & ~2 = 1.
      if (pToggle)
        m_eState |= pState;
      else
        m_eState &= ~pState;
    }

    #endregion

    protected internal override void OnColorUpdate()
    {
      // After the base class handles the colour change, toolbar items get ActiveIcon again, but
      // only when the feature has a dark icon. Ribbon buttons, which were built with a
      // caller-supplied image, are left alone.
      base.OnColorUpdate();
      if (HasDarkIcon)
      {
        Bitmap bmp = ActiveIcon;
        // A null icon leaves the existing images in place.
        if (bmp != null && m_aElements != null)
          foreach (ToolStripItem item in m_aElements)
            item.Image = bmp;
      }
    }

    protected internal override void RefreshFeatureState()
    {
      // Rewrites the tooltip and icon of every toolbar item, including text-visible buttons that
      // were built without a tooltip. Unlike OnColorUpdate, it assigns ActiveIcon even when that
      // icon is null.
      base.RefreshFeatureState();
      if (m_aElements != null)
      {
        foreach (ToolStripItem item in m_aElements)
        {
          item.ToolTipText = ToolbarString;
          item.Image = ActiveIcon;
        }
      }
    }

    protected internal override void SetEnabled(bool pEnabled)
    {
      // The base state is set first, then pushed to every toolbar item and ribbon button built so
      // far; items built later copy m_bEnabled when they are created.
      base.SetEnabled(pEnabled);
      if (m_aElements != null)
      {
        foreach (ToolStripItem item in m_aElements)
          item.Enabled = pEnabled;
      }
      if (m_aRibbonElems != null)
      {
        foreach (AButtonItem item in m_aRibbonElems)
          item.Enabled = pEnabled;
      }
    }

    protected override void SetChecked(bool pChecked)
    {
      // Plain toolbar buttons and checkable split buttons take the new value, while a split button
      // of another type is skipped by both casts. Every ribbon button is updated.
      base.SetChecked(pChecked);
      if (m_aElements != null)
      {
        foreach (ToolStripItem item in m_aElements)
        {
          ToolStripButton toolStripButton = item as ToolStripButton;
          if (toolStripButton != null)
            toolStripButton.Checked = pChecked;
          ToolStripSplitButtonChecked pSplitButton = item as ToolStripSplitButtonChecked;
          if (pSplitButton != null)
            pSplitButton.Checked = pChecked;
        }
      }
      if (m_aRibbonElems != null)
      {
        foreach (AButtonItem item in m_aRibbonElems)
          item.Checked = pChecked;
      }
    }

    protected override void SetCheckState(CheckState pCheckState)
    {
      // Follows the same rule as SetChecked: toolbar buttons, checkable split buttons and every
      // ribbon button take the new CheckState.
      base.SetCheckState(pCheckState);
      if (m_aElements != null)
      {
        foreach (ToolStripItem item in m_aElements)
        {
          ToolStripButton toolStripButton = item as ToolStripButton;
          if (toolStripButton != null)
            toolStripButton.CheckState = pCheckState;
          ToolStripSplitButtonChecked toolStripSplitButtonChecked = item as ToolStripSplitButtonChecked;
          if (toolStripSplitButtonChecked != null)
            toolStripSplitButtonChecked.CheckState = pCheckState;
        }
      }
      if (m_aRibbonElems != null)
      {
        foreach (AButtonItem item in m_aRibbonElems)
          item.CheckState = pCheckState;
      }
    }

    protected override void SetDisplayString()
    {
      // After the base class stores the new display string, toolbar buttons get a fresh
      // ToolbarString tooltip, which is computed once for the whole loop. Split buttons are
      // skipped, and the Text of text-visible buttons stays as it was built.
      base.SetDisplayString();
      if (m_aElements != null)
      {
        string toolbarString = this.ToolbarString;
        foreach (ToolStripItem item in this.m_aElements)
        {
          ToolStripButton toolStripButton = item as ToolStripButton;
          if (toolStripButton != null)
            toolStripButton.ToolTipText = toolbarString;
        }
      }
      if (m_aRibbonElems != null)
      {
        // Ribbon buttons are relabelled with ButtonBarString. The foreach casts each entry to
        // ButtonNormal, which every stored ButtonSplit also is.
        foreach (ButtonNormal item in m_aRibbonElems)
          item.Text = this.ButtonBarString;
      }
    }

    /// <summary>
    /// The values are powers of two, so both flags can be held at once in m_eState.
    /// </summary>
    [Flags]
    private enum FeatureStateEnu
    {
      None = 0,
      ClearInputFlags = 1,
      InClick = 2,
    }

    /// <summary>
    /// Receives each toolbar button, split button and menu item built for the feature after it is
    /// built, to attach handlers that depend on the kind of item (the undo and redo drop-downs).
    /// </summary>
    public delegate void HandlerObject(object pUIObject);

    /// <summary>
    /// The setup callbacks run for every item built for the feature.
    /// </summary>
    private HandlerObject m_oSetupCallback;

    /// <summary>
    /// Adds a callback that receives every toolbar button, split button and menu item built for
    /// the feature from now on; items built before are not passed to it. A null callback is
    /// ignored.
    /// </summary>
    public void AddSetupCallback(HandlerObject pSetupCallback)
    {
      // The += builds a multicast delegate, so callbacks run in the order they were added, and a
      // callback added twice runs twice.
      if (pSetupCallback != null)
        m_oSetupCallback += pSetupCallback;
    }
  }
}
