/*
 * Builds the table of pointer interactions that the input manager can start by string key, and
 * saves and restores which parts of the main window are shown. RegisterInteractions pairs each key
 * with a HandlerStringRetInteractionMode that wraps a lambda; when the lambda runs it constructs a
 * new handler from the shared input, units and batch-annotation managers plus the key it was
 * started with. LoadUserSettings and SaveUserSettings write and read the same XML element names,
 * and the loader checks LoadComplete to decide whether a value goes onto the live control or into
 * a cached property. The remaining members are read-only accessors that return the manager objects
 * held in this partial class's fields.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.ViewModel.Core.InputHelper;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Common;
using Mirilix.Windows.Common.Interfaces;
using Mirilix.Windows.Dialogs.CompareDocuments;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Interop;
using Mirilix.Windows.Support.RoomExtraction;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Add;
using Mirilix.Windows.View.Input.Edit;
using Mirilix.Windows.View.Input.Edit.FormatPainter;
using Mirilix.Windows.View.Input.Measurement;
using Mirilix.Windows.View.Input.Spaces;
using Mirilix.Windows.View.Input.Tablet;
using Mirilix.Windows.View.Input.Text;
using Mirilix.Windows.View.MarkupButtons.PhotoPreview;
using RevuControl = Mirilix.Windows.View.RevuControl;

namespace Mirilix.Windows
{
    /// <summary>
    /// Main Revu interface
    /// </summary>
    public partial class Revu : Redline, IUserSettings, IParentForm, IPhotoPreviewModelFactory
    {
        #region Interactions

        /// <summary>
        /// Fills the input manager's registry of key-to-factory pairs; no handler is built here,
        /// since every lambda only runs when its key is started. A key that is never registered
        /// here cannot be started through this registry.
        /// </summary>
        void RegisterInteractions()
        {
            // Every lambda captures these three locals, so it gets the managers as they were when
            // this method ran. Members used directly inside a lambda, such as RevuContextModel,
            // _messageManager, DMSManager and _renderService, go through this and are read each
            // time the lambda runs.
            var im = InputManager;
            var um = UnitsManager;
            var bm = BatchAnnotationManager;

            // These first four keys pick points, crop and deskew input or follow behaviour, and
            // take only the standard four arguments; the key string is the name the input manager
            // is asked for.
            im.RegisterInteraction(
                "GetLine",
                new HandlerStringRetInteractionMode(pKey => new GetPDFLine(im, um, bm, pKey)));
            im.RegisterInteraction(
                "SelectCropBox",
                new HandlerStringRetInteractionMode(pKey => new SelectCropBox(im, um, bm, pKey)));
            im.RegisterInteraction(
                "SelectDeskewLine",
                new HandlerStringRetInteractionMode(pKey => new SelectDeskewLine(im, um, bm, pKey)));
            im.RegisterInteraction(
                "StudioFollow",
                new HandlerStringRetInteractionMode(pKey => new StudioFollow(im, um, bm, pKey)));

            //Add markups classes
            im.RegisterInteraction(
                "AddArc",
                new HandlerStringRetInteractionMode(pKey => new AddArc(im, um, bm, pKey)));
            // The trailing false is the only extra argument AddRectangle gets, so any other
            // registration of AddRectangle with true would give a different variant from the same
            // class.
            im.RegisterInteraction(
                "AddRectangle",
                new HandlerStringRetInteractionMode(pKey => new AddRectangle(im, um, bm, pKey, false)));
            im.RegisterInteraction(
                "AddCircle",
                new HandlerStringRetInteractionMode(pKey => new AddCircle(im, um, bm, pKey)));
            // The four image keys build AddBBImage with identical arguments, and only pKey differs
            // between them, so any difference between adding from a file, scanner, camera or copy
            // can come only from the key the handler receives.
            im.RegisterInteraction(
                "AddImage",
                new HandlerStringRetInteractionMode(pKey => new AddBBImage(im, um, bm, pKey, RevuContextModel.MeasurementCreationContextModel, _messageManager, DMSManager)));
            im.RegisterInteraction(
                "AddImageFromScanner",
                new HandlerStringRetInteractionMode(pKey => new AddBBImage(im, um, bm, pKey,  RevuContextModel.MeasurementCreationContextModel, _messageManager, DMSManager)));
            im.RegisterInteraction(
                "AddImageFromCamera",
                new HandlerStringRetInteractionMode(pKey => new AddBBImage(im, um, bm, pKey, RevuContextModel.MeasurementCreationContextModel, _messageManager, DMSManager)));
            im.RegisterInteraction(
                "AddImageFromCopy",
                new HandlerStringRetInteractionMode(pKey => new AddBBImage(im, um, bm, pKey, RevuContextModel.MeasurementCreationContextModel, _messageManager, DMSManager)));

            im.RegisterInteraction(
                "AddText",
                new HandlerStringRetInteractionMode(pKey => new AddNote(im, um, bm, pKey)));
            // Free text, typewriter, callout and flag share the AddFreeText class, and the
            // FreeTextTypeEnu value is the one argument that tells them apart; for example,
            // "AddFlag" builds AddFreeText with FreeTextTypeEnu.Flag.
            im.RegisterInteraction(
                "AddFreeText",
                new HandlerStringRetInteractionMode(pKey => new AddFreeText(im, um, bm, pKey, AnnotationFreeText.FreeTextTypeEnu.FreeText)));
            im.RegisterInteraction(
                "AddTypewriter",
                new HandlerStringRetInteractionMode(pKey => new AddFreeText(im, um, bm, pKey, AnnotationFreeText.FreeTextTypeEnu.TypeWriter)));
            im.RegisterInteraction(
                "AddCallout",
                new HandlerStringRetInteractionMode(pKey => new AddFreeText(im, um, bm, pKey, AnnotationFreeText.FreeTextTypeEnu.Callout)));
            im.RegisterInteraction(
                "AddFlag",
                new HandlerStringRetInteractionMode(pKey => new AddFreeText(im, um, bm, pKey, AnnotationFreeText.FreeTextTypeEnu.Flag)));

            // Line, arrow and leader line share AddLine, selected by LineTypeEnum; "AddLeader"
            // further down is a separate AddLeader class and not one of these line types.
            im.RegisterInteraction(
                "AddLine",
                new HandlerStringRetInteractionMode(pKey => new AddLine(im, um, bm, pKey, AnnotationLine.LineTypeEnum.Line)));
            im.RegisterInteraction(
                "AddArrow",
                new HandlerStringRetInteractionMode(pKey => new AddLine(im, um, bm, pKey, AnnotationLine.LineTypeEnum.Arrow)));
            im.RegisterInteraction(
                "AddLeaderLine",
                new HandlerStringRetInteractionMode(pKey => new AddLine(im, um, bm, pKey, AnnotationLine.LineTypeEnum.LeaderLine)));

            // AddPoly serves polyline and polygon here and also "AddCloud" below through
            // PolyTypeEnum.Cloud, so a change to AddPoly affects all three keys.
            im.RegisterInteraction(
                "AddPolyLine",
                new HandlerStringRetInteractionMode(pKey => new AddPoly(im, um, bm, pKey, PolyTypeEnum.Line)));
            im.RegisterInteraction(
                "AddPolygon",
                new HandlerStringRetInteractionMode(pKey => new AddPoly(im, um, bm, pKey, PolyTypeEnum.Polygon)));

            // The polygon and polyline sketch-to-scale classes are named with their full
            // View.Input.SketchToScale path, while the rectangle and ellipse variants are named
            // directly.
            im.RegisterInteraction(
                "AddPolygonSketchToScale",
                new HandlerStringRetInteractionMode(pKey => new View.Input.SketchToScale.AddPolySketchToScale(im, um, bm, pKey)));

            im.RegisterInteraction(
                "AddRectangleSketchToScale",
                new HandlerStringRetInteractionMode(pKey => new AddRectSketchToScale(im, um, bm, pKey)));

            im.RegisterInteraction(
                "AddEllipseSketchToScale",
                new HandlerStringRetInteractionMode(pKey => new AddEllipseSketchToScale(im, um, bm, pKey)));

            im.RegisterInteraction(
                "AddPolylineSketchToScale",
                new HandlerStringRetInteractionMode(pKey => new View.Input.SketchToScale.AddPolylineSketchToScale(im, um, bm, pKey)));

            im.RegisterInteraction(
                "AddCloud",
                new HandlerStringRetInteractionMode(pKey => new AddPoly(im, um, bm, pKey, PolyTypeEnum.Cloud)));
            // The key text and the class name differ: starting "Measure.DynamicFill" builds
            // ExtractRoom, so callers must use the key string, not the class name.
            im.RegisterInteraction(
                "Measure.DynamicFill",
                new HandlerStringRetInteractionMode(pKey => new ExtractRoom(im, um, bm, pKey)));

            im.RegisterInteraction(
                "InsertWalls",
                new HandlerStringRetInteractionMode(pKey => new InsertWalls(im, um, bm, pKey)));

            im.RegisterInteraction(
                "AddCloud9Callout",
                new HandlerStringRetInteractionMode(pKey => new AddCloud9(im, um, bm, pKey)));

            // Plain ink and highlight ink both build AddInkTablet, and the boolean is the only
            // difference: false for "AddInk", true for "AddInkHighlight".
            im.RegisterInteraction(
                "AddInk",
                new HandlerStringRetInteractionMode(pKey => new AddInkTablet(im, um, bm, pKey, false)));
            im.RegisterInteraction(
                "AddInkHighlight",
                new HandlerStringRetInteractionMode(pKey => new AddInkTablet(im, um, bm, pKey, true)));
            // Link, 3D and stamp handlers also receive _messageManager, read from this form when
            // the handler is built.
            im.RegisterInteraction(
                "AddLink",
                new HandlerStringRetInteractionMode(pKey => new AddLink(im, um, bm, pKey,_messageManager)));
            im.RegisterInteraction(
                "Add3D",
                new HandlerStringRetInteractionMode(pKey => new Add3D(im, um, bm, pKey,_messageManager)));
            im.RegisterInteraction(
                "AddStamp",
                new HandlerStringRetInteractionMode(pKey => new AddStamp(im, um, bm, pKey,_messageManager)));
            im.RegisterInteraction(
                "ReviewText",
                new HandlerStringRetInteractionMode(pKey => new ReviewText(im, um, bm, pKey)));
            // Underline, squiggly and strike-out build the same AddTextMarkup class and are told
            // apart only by the AnnotationTypeEnu value passed last.
            im.RegisterInteraction(
                "AddUnderline",
                new HandlerStringRetInteractionMode(pKey =>
                    new AddTextMarkup(im, um, bm, pKey, AnnotationTypeEnu.Underline)));
            im.RegisterInteraction(
                "AddSquiggly",
                new HandlerStringRetInteractionMode(pKey =>
                    new AddTextMarkup(im, um, bm, pKey, AnnotationTypeEnu.Squiggly)));
            im.RegisterInteraction(
                "AddStrikeOut",
                new HandlerStringRetInteractionMode(pKey =>
                    new AddTextMarkup(im, um, bm, pKey, AnnotationTypeEnu.StrikeOut)));
            // "AddDigitalSignature" passes false and "SignDocument" passes true to the same
            // AddDigitalSignature class; both also get the message manager and DMSManager.
            im.RegisterInteraction(
                "AddDigitalSignature",
                new HandlerStringRetInteractionMode(pKey => new AddDigitalSignature(im, um, bm, pKey, false, _messageManager, DMSManager)));
            im.RegisterInteraction(
                "SignDocument",
                new HandlerStringRetInteractionMode(pKey => new AddDigitalSignature(im, um, bm, pKey, true, _messageManager, DMSManager)));
            im.RegisterInteraction(
                "AddFileAttachment",
                new HandlerStringRetInteractionMode(pKey => new AddFileAttachment(im, um, bm, pKey, _messageManager, DMSManager)));
            im.RegisterInteraction(
                "AddLeader",
                new HandlerStringRetInteractionMode(pKey => new AddLeader(im, um, bm, pKey)));

            //Edit markups classes
            im.RegisterInteraction(
                "CropImage",
                new HandlerStringRetInteractionMode(pKey => new CropImage(im, um, bm, pKey)));
            // The edit interactions that follow take only the four standard arguments, except
            // where noted, and work on markups already placed.
            im.RegisterInteraction(
                "EditMarkup",
                new HandlerStringRetInteractionMode(pKey => new EditMarkup(im, um, bm, pKey)));

            im.RegisterInteraction(
                "EditLine",
                new HandlerStringRetInteractionMode(pKey => new EditLine(im, um, bm, pKey)));
            im.RegisterInteraction(
                "EditLeaderLineText",
                new HandlerStringRetInteractionMode(pKey => new EditLeaderLineRichTextContent(im, um, bm, pKey)));

            im.RegisterInteraction(
                "EditPoly",
                new HandlerStringRetInteractionMode(pKey => new EditPoly(im, um, bm, pKey)));
            im.RegisterInteraction(
                "EditRectangle",
                new HandlerStringRetInteractionMode(pKey => new EditRectangle(im, um, bm, pKey)));
            // EditImage is the one edit handler here that is given _renderService.
            im.RegisterInteraction(
                "EditImage",
                new HandlerStringRetInteractionMode(pKey => new EditImage(im, um, bm, pKey, _renderService)));
            im.RegisterInteraction(
                "EditEllipse",
                new HandlerStringRetInteractionMode(pKey => new EditEllipse(im, um, bm, pKey)));
            im.RegisterInteraction(
                "EditArc",
                new HandlerStringRetInteractionMode(pKey => new EditArc(im, um, bm, pKey)));
            im.RegisterInteraction(
                "EditFreeTextBox",
                new HandlerStringRetInteractionMode(pKey => new EditFreeTextBox(im, um, bm, pKey)));
            im.RegisterInteraction(
                "EditFreeTextContent",
                new HandlerStringRetInteractionMode(pKey => new EditFreeTextRichTextContent(im, um, bm, pKey)));

            im.RegisterInteraction(
                "EditCloud9",
                new HandlerStringRetInteractionMode(pKey => new EditCloud9(im, um, bm, pKey)));

            im.RegisterInteraction(
                "EditInk",
                new HandlerStringRetInteractionMode(pKey => new EditInk(im, um, bm, pKey)));

            im.RegisterInteraction(
                "EditRedact",
                new HandlerStringRetInteractionMode(pKey => new EditRedact(im, um, bm, pKey)));
            im.RegisterInteraction(
                "EditStamp",
                new HandlerStringRetInteractionMode(pKey => new EditStamp(im, um, bm, pKey)));
            im.RegisterInteraction(
                "EditPopupBox",
                new HandlerStringRetInteractionMode(pKey => new EditPopupBox(im, um, bm, pKey)));
            im.RegisterInteraction(
                "EditPopupContent",
                new HandlerStringRetInteractionMode(pKey => new EditPopupRichTextContent(im, um, bm, pKey)));
            im.RegisterInteraction(
                "EditLink",
                new HandlerStringRetInteractionMode(pKey => new EditLink(im, um, bm, pKey)));
            im.RegisterInteraction(
                "Edit3D",
                new HandlerStringRetInteractionMode(pKey => new Edit3D(im, um, bm, pKey)));
            im.RegisterInteraction(
                "EditDigitalSignature",
                new HandlerStringRetInteractionMode(pKey => new EditDigitalSignature(im, um, bm, pKey)));

            // Adding, subtracting and converting control points are one EditControlPoint class,
            // chosen by EditControlPointEnu.
            im.RegisterInteraction(
                "AddControlPoint",
                new HandlerStringRetInteractionMode(pKey => new EditControlPoint(im, um, bm, pKey, EditControlPoint.EditControlPointEnu.Add)));
            im.RegisterInteraction(
                "SubtractControlPoint",
                new HandlerStringRetInteractionMode(pKey => new EditControlPoint(im, um, bm, pKey, EditControlPoint.EditControlPointEnu.Subtract)));
            im.RegisterInteraction(
                "ConvertControlPoint",
                new HandlerStringRetInteractionMode(pKey => new EditControlPoint(im, um, bm, pKey, EditControlPoint.EditControlPointEnu.Convert)));
            // This key, like the two cutout keys below, comes from the InteractionKeys constants
            // rather than a string literal, so callers must start it with the same constant value.
            im.RegisterInteraction(
                InteractionKeys.EraseInk,
                new HandlerStringRetInteractionMode(pKey => new EraseInk(im, um, bm, pKey)));
            // "EraseContent" passes false and "CutContent" passes true to EraseContent; that
            // boolean is the whole difference between the two keys.
            im.RegisterInteraction(
                "EraseContent",
                new HandlerStringRetInteractionMode(pKey => new EraseContent(im, um, bm, pKey, false)));
            im.RegisterInteraction(
                "CutContent",
                new HandlerStringRetInteractionMode(pKey => new EraseContent(im, um, bm, pKey, true)));

            im.RegisterInteraction(
                "FormatPainter",
                new HandlerStringRetInteractionMode(pKey => new FormatPainter(im, um, bm, pKey, _messageManager)));

            // The measurement handlers get RevuContextModel.MeasurementCreationContextModel, which
            // is read at the moment the lambda runs, so a handler started later sees the model
            // current at that time.
            im.RegisterInteraction(
                "Measure.Angle",
                new HandlerStringRetInteractionMode(pKey => new MeasureAngle(im, um, bm, pKey, RevuContextModel.MeasurementCreationContextModel)));
            // Area and volume share MeasureArea, with false for "Measure.Area" and true for
            // "Measure.Volume".
            im.RegisterInteraction(
                "Measure.Area",
                new HandlerStringRetInteractionMode(pKey => new MeasureArea(im, um, bm, pKey, false, RevuContextModel.MeasurementCreationContextModel)));
            im.RegisterInteraction(
                "Measure.Volume",
                new HandlerStringRetInteractionMode(pKey => new MeasureArea(im, um, bm, pKey, true, RevuContextModel.MeasurementCreationContextModel)));
            im.RegisterInteraction(
                "Measure.Diameter",
                new HandlerStringRetInteractionMode(pKey => new MeasureDiameter(im, um, bm, pKey, RevuContextModel.MeasurementCreationContextModel)));
            // Length and perimeter pass MeasurementDisplayType.Length and
            // MeasurementDisplayType.Perimeter, but to different classes, MeasureLength and
            // MeasurePerimeter.
            im.RegisterInteraction(
                "Measure.Length",
                new HandlerStringRetInteractionMode(pKey => new MeasureLength(im, um, bm, pKey, RevuContextModel.MeasurementCreationContextModel, MeasurementDisplayType.Length)));
            im.RegisterInteraction(
                "Measure.Perimeter",
                new HandlerStringRetInteractionMode(pKey => new MeasurePerimeter(im, um, bm, pKey, RevuContextModel.MeasurementCreationContextModel, MeasurementDisplayType.Perimeter)));
            im.RegisterInteraction(
                "Measure.Polylength",
                new HandlerStringRetInteractionMode(pKey => new MeasurePolylength(im, um, bm, pKey, RevuContextModel.MeasurementCreationContextModel)));
            // Two radius keys choose RadiusTypeEnum.CenterRadius or
            // RadiusTypeEnum.ThreePointRadius; the plain "MeasureRadius" key below uses a
            // constructor without a radius type.
            im.RegisterInteraction(
                "Measure.CenterRadius",
                new HandlerStringRetInteractionMode(pKey => new MeasureRadius(im, um, bm, pKey, RevuContextModel.MeasurementCreationContextModel, RadiusTypeEnum.CenterRadius)));
            im.RegisterInteraction(
                "Features.Measure3PointRadius",
                new HandlerStringRetInteractionMode(pKey => new MeasureRadius(im, um, bm, pKey, RevuContextModel.MeasurementCreationContextModel, RadiusTypeEnum.ThreePointRadius)));
            im.RegisterInteraction("MeasureRadius",
                new HandlerStringRetInteractionMode(pKey => new MeasureRadius(im, um, bm, pKey, RevuContextModel.MeasurementCreationContextModel)));
            // Count is the only measurement registered here that also receives
            // RevuContextModel.ActiveScaleModel.
            im.RegisterInteraction(
                "Measure.Count",
                new HandlerStringRetInteractionMode(pKey => new MeasureCount(im, um, bm, pKey, RevuContextModel.MeasurementCreationContextModel, RevuContextModel.ActiveScaleModel)));
            // The polygon cutout gets the measurement creation model, while the ellipse cutout
            // takes only the standard four arguments.
            im.RegisterInteraction(
                InteractionKeys.MeasurePolygonCutout,
                new HandlerStringRetInteractionMode(pKey => new AreaCutout(im, um, bm, pKey, RevuContextModel.MeasurementCreationContextModel)));
            im.RegisterInteraction(
                InteractionKeys.MeasureEllipseCutout,
                new HandlerStringRetInteractionMode(pKey => new EllipseCutout(im, um, bm, pKey)));

            // These edit keys pair with the measurement add keys above, each with its own Edit
            // class and only the standard four arguments.
            im.RegisterInteraction(
                "EditMeasureArea",
                new HandlerStringRetInteractionMode(pKey => new EditMeasureArea(im, um, bm, pKey)));
            im.RegisterInteraction(
                "EditMeasureCount",
                new HandlerStringRetInteractionMode(pKey => new EditMeasureCount(im, um, bm, pKey)));
            im.RegisterInteraction(
                "EditMeasureRadius",
                new HandlerStringRetInteractionMode(pKey => new EditMeasureRadius(im, um, bm, pKey)));
            im.RegisterInteraction(
                "EditMeasurePerimeter",
                new HandlerStringRetInteractionMode(pKey => new EditMeasurePerimeter(im, um, bm, pKey)));
            im.RegisterInteraction(
                "EditMeasurePolylength",
                new HandlerStringRetInteractionMode(pKey => new EditMeasurePolylength(im, um, bm, pKey)));

            // Calibrate receives the same measurement creation model as the measurement tools.
            im.RegisterInteraction(
                "Calibrate",
                new HandlerStringRetInteractionMode(pKey => new Calibrate(im, um, bm, pKey, RevuContextModel.MeasurementCreationContextModel)));

            // Viewport.Add reaches the context model through Redline.Core.RevuContextModel, while
            // Viewport.Edit passes only RevuContextModel.ActiveScaleModel.
            im.RegisterInteraction(
                "Viewport.Add",
                new HandlerStringRetInteractionMode(pKey => new AddViewport(im, um, bm, pKey, Redline.Core.RevuContextModel)));
            im.RegisterInteraction(
                "Viewport.Edit",
                new HandlerStringRetInteractionMode(pKey => new EditViewport(im, um, bm, pKey, RevuContextModel.ActiveScaleModel)));

            // The remaining add handlers that get _messageManager are MyToolChest, EditText,
            // AddSpace and AddLegend; copy offset, lasso select and EditSpace use only the
            // standard four arguments.
            im.RegisterInteraction(
                "MyToolChest",
                new HandlerStringRetInteractionMode(pKey => new AddMyToolChest(im, um, bm, pKey, _messageManager)));


            im.RegisterInteraction(
                "AddCopyItemOffset",
                new HandlerStringRetInteractionMode(pKey => new AddCopyItemOffset(im, um, bm, pKey)));

            im.RegisterInteraction(
                "EditText",
                new HandlerStringRetInteractionMode(pKey =>
                    new EditText(im, um, bm, pKey, _messageManager)));

            im.RegisterInteraction(
                "LassoSelect",
                new HandlerStringRetInteractionMode(pKey => new SelectLasso(im, um, bm, pKey)));

            im.RegisterInteraction(
                "AddSpace",
                new HandlerStringRetInteractionMode(pKey => new AddSpace(im, um, bm, pKey, _messageManager)));

            im.RegisterInteraction(
                "EditSpace",
                new HandlerStringRetInteractionMode(pKey => new EditSpace(im, um, bm, pKey)));
            
            im.RegisterInteraction(
                "AddLegend",
                new HandlerStringRetInteractionMode(pKey => new AddLegend(im, um, bm, pKey, _messageManager)));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Exposes m_oRevuControl, the control the settings methods below read from and write to.
        /// </summary>
        public RevuControl RevuControl
        {
            get { return m_oRevuControl; }
        }

        #endregion

        #region IUserSettings Members

        /// <summary>
        /// Restores window chrome from pXel, the element written by SaveUserSettings. Each value is
        /// read with bool.Parse, which accepts "True" or "False" in any case and throws
        /// FormatException on other text, so one bad entry stops the load at that point and leaves
        /// the later settings unapplied.
        /// </summary>
        public void LoadUserSettings(XElement pXel)
        {
            // The same xelEntry is reused for every setting below, so each block must read it
            // again before use.
            XElement xelEntry = null;

            // ToolbarManager
            bool pValuesModified = false;
            // Toolbar settings are applied first because the flag they set through ref is checked
            // before the menu bar is restored.
            m_oToolbarManager.LoadToolbarUserSetting(pXel, ref pValuesModified, m_oRevuControl);

            // Menu bar visibility
            XElement xelMenuBar = pXel.Element("MenuBar");
            // When the toolbar load reports pValuesModified as true, the saved menu bar entry is
            // skipped and the current menu visibility stays as it is.
            if (xelMenuBar != null && pValuesModified == false)
            {
                xelEntry = xelMenuBar.Element("Visible");
                // A missing Visible child defaults to shown here; for example, <MenuBar/> with no
                // children gives visible = true.
                bool visible = xelEntry != null ? bool.Parse(xelEntry.Value) : true;
                // Before loading is complete the value goes into CachedMenuStripVisible instead of
                // MenuStripVisible; full screen and the hover bar follow the same choice.
                if (LoadComplete)
                {
                    m_oRevuControl.MenuStripVisible = visible;
                }
                else
                {
                    m_oRevuControl.CachedMenuStripVisible = visible;
                }
            }

            // Status bar visibility
            xelMenuBar = pXel.Element("StatusBar");
            // For the status bar a missing Visible child means hidden, unlike the menu, navigation
            // and dynamic property bars, which default to shown; the property is only assigned
            // when it differs from the current value.
            if (xelMenuBar != null)
            {
                xelEntry = xelMenuBar.Element("Visible");
                bool visible = xelEntry != null ? bool.Parse(xelEntry.Value) : false;
                if (m_oRevuControl.statusStrip.Visible != visible)
                {
                    m_oRevuControl.statusStrip.Visible = visible;
                }
            }

            // navigation bar visibility
            xelMenuBar = pXel.Element("NavigationBar");
            if (xelMenuBar != null)
            {
                xelEntry = xelMenuBar.Element("Visible");
                bool visible = xelEntry != null ? bool.Parse(xelEntry.Value) : true;
                // Navigation bar visibility is applied through the workspace container's
                // UseNavBar, with no check of LoadComplete.
                m_oRevuControl.MainWorkspaceContainerControl.UseNavBar = visible;
            }

            // DynamicProperty visibility
            xelMenuBar = pXel.Element("DynamicPropertiesBar");
            if (xelMenuBar != null)
            {
                xelEntry = xelMenuBar.Element("Visible");
                bool visible = xelEntry != null ? bool.Parse(xelEntry.Value) : true;
                // Dynamic properties visibility is set through SetDynamicToolbarVisible, and
                // SaveUserSettings reads it back through IsDynamicPropertiesVisible.
                m_oRevuControl.SetDynamicToolbarVisible(visible);
            }

            // Full screen
            xelEntry = pXel.Element("FullScreen");
            // An absent FullScreen element means false, which matches SaveUserSettings writing the
            // element only when full screen is on; a saved window that was not full screen
            // therefore loads as not full screen.
            bool fullScreen = xelEntry != null ? Boolean.Parse(xelEntry.Value) : false;
            if (LoadComplete)
            {
                m_oRevuControl.FullScreenFrame_Internal = fullScreen;
            }
            else
            {
                m_oRevuControl.CachedFullScreen = fullScreen;
            }

            xelEntry = pXel.Element("AutoHidePanelAccess");
            // Both auto-hide settings are assigned directly whether or not loading is complete,
            // and default to false when their element is missing.
            m_oRevuControl.AutoHidePanelAccess = xelEntry != null ? bool.Parse(xelEntry.Value) : false;

            xelEntry = pXel.Element("AutoHideTabs");
            m_oRevuControl.AutoHideTabs = xelEntry != null ? bool.Parse(xelEntry.Value) : false;
            xelEntry = pXel.Element("ShowHoverBar");
            // ShowHoverBar is saved only when true, so a missing element reads as false.
            var showHoverBar = xelEntry != null ? Boolean.Parse(xelEntry.Value) : false;
            // After loading the property is set; before it, SetShowHoverBar is called instead.
            if (LoadComplete)
            {
                m_oRevuControl.ShowHoverBar = showHoverBar;
            }
            else
            {
                m_oRevuControl.SetShowHoverBar(showHoverBar);
            }
        }

        /// <summary>
        /// Writes the sibling elements that LoadUserSettings reads; the caller owns the enclosing
        /// element, and this method writes only inside it, toolbar settings first.
        /// </summary>
        public void SaveUserSettings(XmlWriter pXmlTextWriter)
        {
            // ToolbarManager
            m_oToolbarManager.SaveToolbarUserSetting(pXmlTextWriter);

            // Menu bar visibility
            pXmlTextWriter.WriteStartElement("MenuBar");
            // bool.ToString writes "True" or "False", which bool.Parse reads back when loading.
            pXmlTextWriter.WriteElementString("Visible", m_oRevuControl.MenuStripVisible.ToString());
            pXmlTextWriter.WriteEndElement();

            // Status bar visibility
            pXmlTextWriter.WriteStartElement("StatusBar");
            pXmlTextWriter.WriteElementString("Visible", m_oRevuControl.statusStrip.Visible.ToString());
            pXmlTextWriter.WriteEndElement();

            // navigation bar visibility
            pXmlTextWriter.WriteStartElement("NavigationBar");
            pXmlTextWriter.WriteElementString("Visible", m_oRevuControl.MainWorkspaceContainerControl.UseNavBar.ToString());
            pXmlTextWriter.WriteEndElement();

            // DynamicProperty visibility
            pXmlTextWriter.WriteStartElement("DynamicPropertiesBar");
            // Visibility is queried through IsDynamicPropertiesVisible rather than a property, to
            // pair with SetDynamicToolbarVisible on load.
            pXmlTextWriter.WriteElementString("Visible", m_oRevuControl.IsDynamicPropertiesVisible().ToString());
            pXmlTextWriter.WriteEndElement();

            // Full screen
            if (m_oRevuControl.FullScreenFrame_Internal == true)
            {
                // Written only when full screen is on; leaving it out stands for false on load.
                pXmlTextWriter.WriteElementString("FullScreen", true.ToString());
            }
            // The auto-hide values are always written, so on load they are usually present instead
            // of falling back to the false default.
            pXmlTextWriter.WriteElementString("AutoHidePanelAccess", m_oRevuControl.AutoHidePanelAccess.ToString());
            pXmlTextWriter.WriteElementString("AutoHideTabs", m_oRevuControl.AutoHideTabs.ToString());
            // Like FullScreen, the hover bar element is written only when the flag is true.
            if (m_oRevuControl.ShowHoverBar == true)
            {
                pXmlTextWriter.WriteElementString("ShowHoverBar", true.ToString());
            }
        }

        #endregion

        /// <summary>
        /// Reports _isRedlineLoadComplete; LoadUserSettings checks it to choose between setting
        /// live properties and cached ones.
        /// </summary>
        public bool LoadComplete
        {
            get { return _isRedlineLoadComplete; }
        }

        internal Mirilix.Core.RecentsDb.RecentFilesDb RecentFilesDb
        {
            get { return m_oRecentFilesDb; }
        }

        internal View.DragManager DragManager
        {
            get { return m_oDragManager; }
        }

        #region Revu specific Noun Objects

        #region MultiRevuManager

        /// <summary>
        /// Static, so every Revu instance in the process gets the same MultiRevuManager from
        /// _MultiRevuManager.
        /// </summary>
        internal static Support.MultiRevuManager MultiRevuManager
        {
            get { return _MultiRevuManager; }
        }

        #endregion

        #region ToolSetManager
        internal ToolSetManager ToolSetManager
        {
            get
            {
                return m_oToolSetManager;
            }
        }
        #endregion

        #region ProfileManager
        public Mirilix.Windows.Profiles.ProfileManager ProfileManager
        {
            get { return m_oProfileManager; }
        }
        #endregion

        #region WorkflowManager
        public Mirilix.Windows.Workflows.WorkflowManager WorkflowManager
        {
            get { return _workflowManager; }
        }
        #endregion

        #region WebFavoritesManager
        internal Mirilix.Windows.Web.WebFavoritesManager WebFavoritesManager
        {
            get { return m_oFavoritesManager; }
        }
        #endregion

        #region ToolbarManager
        public Mirilix.Windows.Tools.ToolbarManager ToolbarManager
        {
            get { return m_oToolbarManager; }
        }
        #endregion

        #region MenuManager
        public Mirilix.Windows.Menu.MenuManager MenuManager
        {
            get { return m_oMenuManager; }
        }
        #endregion

        #region AnnotationToolbarManager
        internal Mirilix.Windows.Tools.AnnotationToolbarManager AnnotationToolbarManager
        {
            get { return m_oAnnotationToolbarManager; }
        }
        #endregion

        #region RecentFileManager
        internal Mirilix.Windows.Recents.RecentFileManager RecentFileManager
        {
            get { return m_oRecentFileManager; }
        }
        #endregion

        #region ComparisonSettingsManager
        /// <summary>
        /// Returns _comparisonSettingsManager, read-only like the other accessors here.
        /// </summary>
        internal ComparisonSettingsManager ComparisonSettingsManager => _comparisonSettingsManager;
        #endregion

        #region LegendWizard
        /// <summary>
        /// Returns the m_oLegendWizzrd field; there is no setter, so the wizard instance can only
        /// be replaced inside the class.
        /// </summary>
        public LegendWizard LegendWizard
        {
            get { return this.m_oLegendWizzrd;}
        }
        #endregion
        #endregion
    }
}
