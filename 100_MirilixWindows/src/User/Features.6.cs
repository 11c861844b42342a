using System.Collections.Generic;
using Mirilix.Framework.User;
using Mirilix.Windows.DMS;

namespace Mirilix.Windows.User
{
	public partial class Features : AFeatures
	{
		/// <summary>
		/// Keys of the features this class registers (the strings menus, toolbars and shortcuts look them up by).
		/// </summary>
		public const string About = "About";
		public const string AddBookmark = "AddBookmark";
		public const string AddFlag = "AddFlag";
		public const string AddNote = "AddNote";
		public const string Administrator = "Administrator";
		public const string AlignBottom = "Align.Bottom";
		public const string AlignCenter = "Align.Center";
		public const string AlignCenterDocument = "Align.CenterDocument";
		public const string AlignDistributeHorizontally = "Align.SpacingHorizontal";
		public const string AlignDistributeVertically = "Align.SpacingVertical";
		public const string AlignFlipHorizontal = "Align.FlipHorizontal";
		public const string AlignFlipVertical = "Align.FlipVertical";
		public const string AlignHeight = "Align.Height";
		public const string AlignLeft = "Align.Left";
		public const string AlignMiddle = "Align.Middle";
		public const string AlignRight = "Align.Right";
		public const string AlignSize = "Align.Size";
		public const string AlignTop = "Align.Top";
		public const string AlignWidth = "Align.Width";
		public const string AppClosedFilesOpen = "App.ClosedFilesOpen";
		public const string ApplyToAllPages = "ApplyToAllPages";
		public const string AutosizeTextBox = "AutosizeTextBox";
		public const string ChangeColors = "ChangeColors";
		public const string ChangeSequenceNumber = "ChangeSequenceNumber";
		public const string ContactTechnicalSupport = "ContactTechnicalSupport";
		public const string ControlPointAdd = "ControlPoint.Add";
		public const string ControlPointAddMode = "ControlPoint.AddMode";
		public const string ControlPointConvert = "ControlPoint.Convert";
		public const string ControlPointConvertMode = "ControlPoint.ConvertMode";
		public const string ControlPointSubtract = "ControlPoint.Subtract";
		public const string ControlPointSubtractMode = "ControlPoint.SubtractMode";
		public const string ConvertToArc = "ConvertToArc";
		public const string CopyPathToClipboard = "CopyPathToClipboard";
		public const string CutContent = "CutContent";
		public const string DMSCheckin = "DMS.CheckIn";
		public const string DMSLogin = "DMS.Login";
		public const string DMSOpen = "DMS.Open";
		public const string DMSSaveAs = "DMS.SaveAs";
		public const string DebugAnnotationBombarder = "Debug.AnnotationBombarder";
		public const string DebugDropAllAnnotations = "Debug.DropAllAnnotations";
		public const string DebugSaveBombarder = "Debug.SaveBombarder";
		public const string DeleteItemFromGroup = "DeleteItemFromGroup";
		public const string DestinationAdd = "Destination.Add";
		public const string DocumentChangeNextInDir = "Document.ChangeNextInDir";
		public const string DocumentChangePrevInDir = "Document.ChangePrevInDir";
		public const string DocumentPageSetScale = "Document.PageSetScale";
		public const string DocumentPastePages = "Document.PastePages";
		public const string EditCopy = "Edit.Copy";
		public const string EditCut = "Edit.Cut";
		public const string EditDelete = "Delete";
		public const string EditMultiply = "Edit.Multiply";
		public const string EditPaste = "Edit.Paste";
		public const string EditPasteInPlace = "Edit.PasteInPlace";
		public const string EditPreferences = "Edit.Preferences";
		public const string EditRedo = "Edit.Redo";
		public const string EditText = "Edit.Text";
		public const string EditUndo = "Edit.Undo";
		public const string EraseContent = "EraseContent";
		public const string Eraser = "Eraser";
		public const string FlipDimensionText = "FlipDimensionText";
		public const string GroupAlignment = "Group.Alignment";
		public const string GroupControlPoint = "Group.ControlPoint";
		public const string GroupOrder = "Group.Order";
		public const string GroupRedaction = "Group.Redaction";
		public const string GroupSearchResults = "Group.SearchResults";
		public const string HelpKeyShortcuts = "Help.KeyShortcuts";
		public const string HelpMakeRevuBetter = "Help.HelpMakeRevuBetter";
		public const string HelpMirilixUniversity = "Help.MirilixUniversity";
		public const string HelpReportIssue = "Help.ReportIssue";
		public const string HelpRoverPromo = "Help.RoverPromo";
		public const string HelpTrainingResources = "Help.TrainingResources";
		public const string Key0 = "Key.0";
		public const string Key1 = "Key.1";
		public const string Key2 = "Key.2";
		public const string Key3 = "Key.3";
		public const string Key4 = "Key.4";
		public const string Key5 = "Key.5";
		public const string Key6 = "Key.6";
		public const string Key7 = "Key.7";
		public const string Key8 = "Key.8";
		public const string Key9 = "Key.9";
		public const string KeyboardShortcuts = "KeyboardShortcuts";
		public const string Lasso = "Lasso";
		public const string LeaderAdd = "Leader.Add";
		public const string LeaderDelete = "Leader.Delete";
		public const string LookUp = "LookUp";
		public const string Markup3D = "Markup.3D";
		public const string MarkupAlertAttendee = "Markup.AlertAttendee";
		public const string MarkupAlwaysShowReplyIndicators = "Markup.AlwaysShowReplyIndicators";
		public const string MarkupArc = "Markup.Arc";
		public const string MarkupArrow = "Markup.Arrow";
		public const string MarkupAttachPhoto = "Markup.AttachPhoto";
		public const string MarkupCallout = "Markup.Callout";
		public const string MarkupCheck = "Markup.Check";
		public const string MarkupClearAllCheckmarks = "Markup.ClearAllCheckmarks";
		public const string MarkupCloud = "Markup.Cloud";
		public const string MarkupCloud9 = "Markup.Cloud9";
		public const string MarkupDeleteAction = "Markup.DeleteAction";
		public const string MarkupDigitalSignature = "Markup.DigitalSignature";
		public const string MarkupDimension = "Markup.Dimension";
		public const string MarkupEditAction = "Markup.EditAction";
		public const string MarkupEllipse = "Markup.Ellipse";
		public const string MarkupEllipseSketchToScale = "Markup.EllipseSketchToScale";
		public const string MarkupExport = "Markup.Export";
		public const string MarkupFileAttachment = "Markup.FileAttachment";
		public const string MarkupFlag = "Markup.Flag";
		public const string MarkupFlatten = "Markup.Flatten";
		public const string MarkupFormatPainter = "Markup.FormatPainter";
		public const string MarkupGroup = "Markup.Group";
		public const string MarkupHighlight = "Markup.Highlight";
		public const string MarkupHyperlink = "Markup.Hyperlink";
		public const string MarkupImage = "Markup.Image";
		public const string MarkupImageFromCamera = "Markup.ImageFromCamera";
		public const string MarkupImageFromScanner = "Markup.ImageFromScanner";
		public const string MarkupImport = "Markup.Import";
		public const string MarkupLine = "Markup.Line";
		public const string MarkupNote = "Markup.Note";
		public const string MarkupPaint = "Markup.Paint";
		public const string MarkupPen = "Markup.Pen";
		public const string MarkupPolygon = "Markup.Polygon";
		public const string MarkupPolygonSketchToScale = "Markup.PolygonSketchToScale";
		public const string MarkupPolyline = "Markup.Polyline";
		public const string MarkupPolylineSketchToScale = "Markup.PolylineSketchToScale";
		public const string MarkupRebuild = "Markup.Rebuild";
		public const string MarkupRectangle = "Markup.Rectangle";
		public const string MarkupRectangleSketchToScale = "Markup.RectangleSketchToScale";
		public const string MarkupRedaction = "Markup.Redaction";
		public const string MarkupRemoveFromGroup = "Markup.RemoveFromGroup";
		public const string MarkupRemoveGroupNesting = "Markup.RemoveGroupNesting";
		public const string MarkupReply = "Markup.Reply";
		public const string MarkupReviewText = "Markup.ReviewText";
		public const string MarkupSetAsSefault = "Markup.SetAsDefault";
		public const string MarkupSnapshotLegend = "Markup.SnapshotLegend";
		public const string MarkupSquiggly = "Markup.Squiggly";
		public const string MarkupStrikethrough = "Markup.Strikethrough";
		public const string MarkupTextBox = "Markup.TextBox";
		public const string MarkupToggleLock = "Markup.ToggleLock";
		public const string MarkupTogglePopup = "Markup.TogglePopup";
		public const string MarkupTypewriter = "Markup.Typewriter";
		public const string MarkupUncheck = "Markup.Uncheck";
		public const string MarkupUnderline = "Markup.Underline";
		public const string MarkupUngroup = "Markup.UnGroup";
		public const string Measure3PointRadius = "Features.Measure3PointRadius";
		public const string MeasureAngle = "Measure.Angle";
		public const string MeasureArea = "Measure.Area";
		public const string MeasureCalibrate = "Measure.Calibrate";
		public const string MeasureCenterRadius = "Measure.CenterRadius";
		public const string MeasureCount = "Measure.Count";
		public const string MeasureDeleteAreaCutout = "Measure.DeleteAreaCutout";
		public const string MeasureDiameter = "Measure.Diameter";
		public const string MeasureDynamicFill = "Measure.DynamicFill";
		public const string MeasureEllipseCutout = "Measure.AreaEllipseCutout";
		public const string MeasureLength = "Measure.Length";
		public const string MeasureNext = "Measure.Next";
		public const string MeasurePerimeter = "Measure.Perimeter";
		public const string MeasurePolygonCutout = "Measure.AreaCutout";
		public const string MeasurePolylength = "Measure.Polylength";
		public const string MeasureRadius = "Measure.Radius";
		public const string MeasureTool = "Measure.Tool";
		public const string MeasureVolume = "Measure.Volume";
		public const string MergeCounts = "MergeCounts";
		public const string PageSetArchiveCombine = "Set.ArchiveCombine";
		public const string PageSetArchivePackage = "Set.ArchivePackage";
		public const string PageSetCreateDrawingLog = "Set.CreateDrawingLog";
		public const string PageSetSearch = "Set.Search";
		public const string Presentation = "Presentation";
		public const string PressEscapeKey = "Press.EscapeKey";
		public const string ProductUpdates = "ProductUpdates";
		public const string Refresh = "Refresh";
		public const string ResetCaptionPosition = "ResetCaptionPosition";
		public const string ResetExtensionLength = "ResetExtensionLength";
		public const string ResumeCount = "ResumeCount";
		public const string ResumePoly = "ResumePoly";
		public const string ResumeSequence = "ResumeSequence";
		public const string RevuShowWelcomePage = "Revu.ShowWelcomePage";
		public const string RotateClockwise = "Document.RotateClockwise";
		public const string RotateCounterclockwise = "Document.RotateCounterclockwise";
		public const string Search = "Search";
		public const string SearchHotWord = "Search.HotWord";
		public const string SearchNext = "Search.Next";
		public const string SearchPrevious = "Search.Previous";
		public const string SelectSequence = "SelectSequence";
		public const string SelectedTextHighlight = "SelectedText.Highlight";
		public const string SelectedTextHyperlink = "SelectedText.Hyperlink";
		public const string SelectedTextMarkForRedaction = "SelectedText.MarkForRedaction";
		public const string SelectedTextReplace = "SelectedText.Replace";
		public const string SelectedTextSquiggly = "SelectedText.Squiggly";
		public const string SelectedTextStrikethrough = "SelectedText.Strikethrough";
		public const string SelectedTextUnderline = "SelectedText.Underline";
		public const string ShowBFXTab = "ShowBfxTab";
		public const string ShowMarkupsTab = "ShowMarkupsTab";
		public const string ShowPropertiesTab = "ShowPropertiesTab";
		public const string SignatureClear = "Signature.Clear";
		public const string SnapToSpace = "SnapToSpace";
		public const string SpaceAdd = "Space.Add";
		public const string SpaceCreateAreaMeasurement = "Space.CreateAreaMeasurement";
		public const string SpaceEdit = "Space.Edit";
		public const string SpaceProperties = "Space.Properties";
		public const string SpellCheck = "SpellCheck";
		public const string SplitAll = "SplitAll";
		public const string SplitCount = "SplitCount";
		public const string SplitPoly = "SplitPoly";
		public const string SplitPolyAll = "SplitPolyAll";
		public const string Status0 = "Status.0";
		public const string Status1 = "Status.1";
		public const string Status2 = "Status.2";
		public const string Status3 = "Status.3";
		public const string Status4 = "Status.4";
		public const string Status5 = "Status.5";
		public const string Status6 = "Status.6";
		public const string Status7 = "Status.7";
		public const string Status8 = "Status.8";
		public const string Status9 = "Status.9";
		public const string StudioNewProject = "Studio.NewProject";
		public const string Suggestion = "Suggestion";
		public const string TextInsertAtCursor = "Text.InsertAtCursor";
		public const string ToggleAutoHidePanelAccess = "Toggle.AutoHidePanelAccess";
		public const string ToggleAutoHideTabs = "Toggle.AutoHideTabs";
		public const string ToggleCrosshair = "Toggle.Crosshair";
		public const string ToggleDynamicProperties = "Toggle.DynamicProperties";
		public const string ToggleFullScreen = "Toggle.FullScreen";
		public const string ToggleMenubar = "Toggle.MenuBar";
		public const string ToggleNavBar = "Toggle.NavBar";
		public const string TogglePanels = "Toggle.Panels";
		public const string ToggleReuse = "Toggle.Reuse";
		public const string ToggleShiftKey = "Toggle.ShiftKey";
		public const string ToggleStatusBar = "Toggle.StatusBar";
		public const string ToggleStayOnTop = "Toggle.StayOnTop";
		public const string ToggleSync = "Toggle.Sync";
		public const string ViewBalance = "View.Balance";
		public const string ViewCloseAll = "View.CloseAll";
		public const string ViewCloseOtherTabs = "View.CloseOtherTabs";
		public const string ViewCloseTab = "View.CloseTab";
		public const string ViewDetach = "View.Detach";
		public const string ViewDocumentNext = "View.DocumentNext";
		public const string ViewDocumentPrevious = "View.DocumentPrevious";
		public const string ViewHide = "View.Hide";
		public const string ViewNextView = "View.NextView";
		public const string ViewOpenStudioProjectTab = "View.OpenStudioProjectTab";
		public const string ViewPreviousView = "View.PreviousView";
		public const string ViewReDock = "View.ReDock";
		public const string ViewSplit = "View.Split";
		public const string ViewSplitHorizontal = "View.SplitHorizontal";
		public const string ViewSplitToggle = "View.SplitToggle";
		public const string ViewSwitch = "View.Switch";
		public const string ViewSyncDoc = "View.SyncDoc";
		public const string ViewSyncPage = "View.SyncPage";
		public const string ViewUnsplit = "View.UnSplit";
		public const string ViewWebTabNew = "View.WebTabNew";
		public const string ViewWorkflows = "View.Workflows";
		public const string WhatsNew = "WhatsNew";
		public const string WindowClose = "Window.Close";
		public const string WindowMinimize = "Window.Minimize";
		public const string WindowRestore = "Window.Restore";

		/// <summary>
		/// Longest selected text shown in the look-up menu label before it is cut and ended with "...".
		/// </summary>
		private const int MaxSearchStrDisplayLen = 20;

		/// <summary>
		/// Longest selected text the look-up and search commands pass on.
		/// </summary>
		private const int MaxSearchStringLength = 256;

		private readonly IWinDMSManager _dmsManager;

		/// <summary>
		/// Next measurement tool for each measurement tool in the Shift+M loop; built on first use.
		/// </summary>
		private Dictionary<string, string> _nextMeasurementKeys;

		/// <summary>
		/// The application the features act on.
		/// </summary>
		protected Revu Revu { get; private set; }
	}
}
