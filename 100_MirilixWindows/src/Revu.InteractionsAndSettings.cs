/*
 * Builds the table of user-input interactions that the input manager hands out by string key. It
 * also wraps the main RevuControl for callers that need focus, a form or a cursor, and reads and
 * writes the visibility of the menu, status, navigation and properties bars as XML user settings.
 * RegisterInteraction maps each key to a factory that makes a new interaction object from the
 * shared input, units and batch-annotation managers plus the key itself. LoadUserSettings and
 * SaveUserSettings form a pair over the same element names, and both hand toolbar settings to the
 * toolbar manager before anything else. The remaining members are read-only accessors over fields
 * held elsewhere in the class.
 */
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.RecentsDb;
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Profiles;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.RoomExtraction;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.Tools;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Text;
using Mirilix.Windows.View.MarkupButtons.PhotoPreview;
using Mirilix.Windows.Web;
using Mirilix.Windows.Workflows;
using Mirilix.Framework;
using Mirilix.Framework.View.MarkupButtons.PhotoPreview;
using Mirilix.Redline.DockTabs.ToolChest;
using IPhotoPreviewModelFactory = Mirilix.Windows.View.MarkupButtons.PhotoPreview.IPhotoPreviewModelFactory;
using IUserSettings = Mirilix.Types.Core.Interfaces.IUserSettings;
using Mirilix.Redline.View.Input.Select;
using GetPDFLine = Mirilix.Windows.View.Input.Get.GetPDFLine;
using Mirilix.Redline.Support.Web;

namespace Mirilix.Windows
{
    using Redline = Mirilix.Framework.Redline;

  public partial class Revu : Redline, IUserSettings, IParentForm, IPhotoPreviewModelFactory
  {
    /// <summary>
    /// Registers one factory per interaction key. Nothing is built here: each lambda runs only when
    /// the input manager calls it with a key, and each call makes a fresh AInteraction. Most keys
    /// map to a type of similar name, but several keys share one type and differ only by a
    /// constructor argument (a bool or an enum). Adding a key therefore means choosing both the
    /// type and that argument. Key strings must match what callers look up, so renaming one here
    /// without changing its callers leaves nothing registered under the old name.
    /// </summary>
    private void RegisterInteractions()
    {
      // The three managers are read once into locals and captured by the lambdas, so every
      // interaction built later gets these same instances. Fields such as _messageManager and
      // DMSManager, and the RevuContextModel members, are read inside the lambdas instead, so
      // their values at creation time are used.
      InputManager inputManager = this.InputManager;
      UnitsManager unitsManager = this.UnitsManager;
      BatchAnnotationManager batchAnnotationManager = this.BatchAnnotationManager;
      // The key handed to the factory is forwarded into the interaction as pKey, so one type
      // registered under several keys still receives the key that produced it.
      inputManager.RegisterInteraction("GetLine", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new GetPDFLine(inputManager, unitsManager, batchAnnotationManager, pKey)));
      inputManager.RegisterInteraction("SelectCropBox", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new SelectCropBox(inputManager, unitsManager, batchAnnotationManager, pKey)));
      inputManager.RegisterInteraction("SelectDeskewLine", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new SelectDeskewLine(inputManager, unitsManager, batchAnnotationManager, pKey)));
      inputManager.RegisterInteraction("StudioFollow", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new StudioFollow(inputManager, unitsManager, batchAnnotationManager, pKey)));
      inputManager.RegisterInteraction("AddArc", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddArc(inputManager, unitsManager, batchAnnotationManager, pKey)));
      // AddRectangle takes an extra false here; no key in this table passes true to it.
      inputManager.RegisterInteraction("AddRectangle", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddRectangle(inputManager, unitsManager, batchAnnotationManager, pKey, false)));
      inputManager.RegisterInteraction("AddCircle", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddCircle(inputManager, unitsManager, batchAnnotationManager, pKey)));
      // The four image keys (AddImage, AddImageFromScanner, AddImageFromCamera, AddImageFromCopy)
      // build AddBBImage with identical arguments apart from the key. Any difference between them
      // has to come from how AddBBImage uses pKey. The creation context, message manager and DMS
      // manager are fetched when the factory runs.
      inputManager.RegisterInteraction("AddImage", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddBBImage(inputManager, unitsManager, batchAnnotationManager, pKey, RevuContextModel.MeasurementCreationContextModel, this._messageManager, this.DMSManager)));
      inputManager.RegisterInteraction("AddImageFromScanner", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddBBImage(inputManager, unitsManager, batchAnnotationManager, pKey, RevuContextModel.MeasurementCreationContextModel, this._messageManager, this.DMSManager)));
      inputManager.RegisterInteraction("AddImageFromCamera", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddBBImage(inputManager, unitsManager, batchAnnotationManager, pKey, RevuContextModel.MeasurementCreationContextModel, this._messageManager, this.DMSManager)));
      inputManager.RegisterInteraction("AddImageFromCopy", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddBBImage(inputManager, unitsManager, batchAnnotationManager, pKey, RevuContextModel.MeasurementCreationContextModel, this._messageManager, this.DMSManager)));
      // The key AddText builds AddNote rather than a free-text type; callers select by key, not by
      // class name.
      inputManager.RegisterInteraction("AddText", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddNote(inputManager, unitsManager, batchAnnotationManager, pKey)));
      // One AddFreeText type covers four keys, chosen by FreeTextTypeEnu: None for AddFreeText,
      // then the typewriter, callout and flag values for the next three keys.
      inputManager.RegisterInteraction("AddFreeText", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddFreeText(inputManager, unitsManager, batchAnnotationManager, pKey, AnnotationFreeText.FreeTextTypeEnu.None)));
      inputManager.RegisterInteraction("AddTypewriter", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddFreeText(inputManager, unitsManager, batchAnnotationManager, pKey, AnnotationFreeText.FreeTextTypeEnu.FreeTextTypewriter)));
      inputManager.RegisterInteraction("AddCallout", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddFreeText(inputManager, unitsManager, batchAnnotationManager, pKey, AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout)));
      inputManager.RegisterInteraction("AddFlag", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddFreeText(inputManager, unitsManager, batchAnnotationManager, pKey, AnnotationFreeText.FreeTextTypeEnu.FreeTextFlag)));
      // AddLine serves three keys through LineTypeEnum: None for a plain line, LineArrow for
      // AddArrow and LineDimension for AddLeaderLine.
      inputManager.RegisterInteraction("AddLine", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddLine(inputManager, unitsManager, batchAnnotationManager, pKey, AnnotationLine.LineTypeEnum.None)));
      inputManager.RegisterInteraction("AddArrow", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddLine(inputManager, unitsManager, batchAnnotationManager, pKey, AnnotationLine.LineTypeEnum.LineArrow)));
      inputManager.RegisterInteraction("AddLeaderLine", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddLine(inputManager, unitsManager, batchAnnotationManager, pKey, AnnotationLine.LineTypeEnum.LineDimension)));
      // AddPoly serves AddPolyLine, AddPolygon and, further down, AddCloud, told apart by the
      // PolyTypeEnum values Line, Polygon and Cloud.
      inputManager.RegisterInteraction("AddPolyLine", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddPoly(inputManager, unitsManager, batchAnnotationManager, pKey, View.Input.Add.PolyTypeEnum.Line)));
      inputManager.RegisterInteraction("AddPolygon", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddPoly(inputManager, unitsManager, batchAnnotationManager, pKey, View.Input.Add.PolyTypeEnum.Polygon)));
      // Each of the four sketch-to-scale keys gets its own type, two from the SketchToScale
      // namespace and two from Add, all with only the four common arguments.
      inputManager.RegisterInteraction("AddPolygonSketchToScale", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.SketchToScale.AddPolySketchToScale(inputManager, unitsManager, batchAnnotationManager, pKey)));
      inputManager.RegisterInteraction("AddRectangleSketchToScale", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddRectSketchToScale(inputManager, unitsManager, batchAnnotationManager, pKey)));
      inputManager.RegisterInteraction("AddEllipseSketchToScale", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddEllipseSketchToScale(inputManager, unitsManager, batchAnnotationManager, pKey)));
      inputManager.RegisterInteraction("AddPolylineSketchToScale", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.SketchToScale.AddPolylineSketchToScale(inputManager, unitsManager, batchAnnotationManager, pKey)));
      inputManager.RegisterInteraction("AddCloud", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddPoly(inputManager, unitsManager, batchAnnotationManager, pKey, View.Input.Add.PolyTypeEnum.Cloud)));
      // The key Measure.DynamicFill builds ExtractRoom, so searching by type name will not find
      // the key that triggers it.
      inputManager.RegisterInteraction("Measure.DynamicFill", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new ExtractRoom(inputManager, unitsManager, batchAnnotationManager, pKey)));
      inputManager.RegisterInteraction("InsertWalls", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new InsertWalls(inputManager, unitsManager, batchAnnotationManager, pKey)));
      inputManager.RegisterInteraction("AddCloud9Callout", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddCloud9(inputManager, unitsManager, batchAnnotationManager, pKey)));
      // AddInkTablet is shared by AddInk (false) and AddInkHighlight (true); that bool is the only
      // difference between the two factories.
      inputManager.RegisterInteraction("AddInk", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddInkTablet(inputManager, unitsManager, batchAnnotationManager, pKey, false)));
      inputManager.RegisterInteraction("AddInkHighlight", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddInkTablet(inputManager, unitsManager, batchAnnotationManager, pKey, true)));
      // AddLink, Add3D and AddStamp also receive the message manager, read from _messageManager
      // each time an interaction is built.
      inputManager.RegisterInteraction("AddLink", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddLink(inputManager, unitsManager, batchAnnotationManager, pKey, this._messageManager)));
      inputManager.RegisterInteraction("Add3D", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.Add3D(inputManager, unitsManager, batchAnnotationManager, pKey, this._messageManager)));
      inputManager.RegisterInteraction("AddStamp", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddStamp(inputManager, unitsManager, batchAnnotationManager, pKey, this._messageManager)));
      inputManager.RegisterInteraction("ReviewText", (HandlerStringRetInteractionMode) (key => (AInteraction) new ReviewText(inputManager, unitsManager, batchAnnotationManager, key)));
      inputManager.RegisterInteraction("AddUnderline", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddTextMarkup(inputManager, unitsManager, batchAnnotationManager, pKey, AnnotationTypeEnu.Underline)));
      inputManager.RegisterInteraction("AddSquiggly", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddTextMarkup(inputManager, unitsManager, batchAnnotationManager, pKey, AnnotationTypeEnu.Squiggly)));
      inputManager.RegisterInteraction("AddStrikeOut", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddTextMarkup(inputManager, unitsManager, batchAnnotationManager, pKey, AnnotationTypeEnu.StrikeOut)));
      // AddDigitalSignature serves the AddDigitalSignature key with false and SignDocument with
      // true; both also get the message and DMS managers.
      inputManager.RegisterInteraction("AddDigitalSignature", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddDigitalSignature(inputManager, unitsManager, batchAnnotationManager, pKey, false, this._messageManager, this.DMSManager)));
      inputManager.RegisterInteraction("SignDocument", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddDigitalSignature(inputManager, unitsManager, batchAnnotationManager, pKey, true, this._messageManager, this.DMSManager)));
      inputManager.RegisterInteraction("AddFileAttachment", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddFileAttachment(inputManager, unitsManager, batchAnnotationManager, pKey, this._messageManager, this.DMSManager)));
      inputManager.RegisterInteraction("AddLeader", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddLeader(inputManager, unitsManager, batchAnnotationManager, pKey)));
      // Most Edit factories from here on take just the four common arguments. EditImage also takes
      // the render service, and EditControlPoint takes an operation value.
      inputManager.RegisterInteraction("CropImage", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Edit.CropImage(inputManager, unitsManager, batchAnnotationManager, pKey)));
      inputManager.RegisterInteraction("EditMarkup", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Edit.EditMarkup(inputManager, unitsManager, batchAnnotationManager, pKey)));
      inputManager.RegisterInteraction("EditLine", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Edit.EditLine(inputManager, unitsManager, batchAnnotationManager, pKey)));
      inputManager.RegisterInteraction("EditLeaderLineText", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Edit.EditLeaderLineRichTextContent(inputManager, unitsManager, batchAnnotationManager, pKey)));
      inputManager.RegisterInteraction("EditPoly", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Edit.EditPoly(inputManager, unitsManager, batchAnnotationManager, pKey)));
      inputManager.RegisterInteraction("EditRectangle", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Edit.EditRectangle(inputManager, unitsManager, batchAnnotationManager, pKey)));
      // EditImage is the only Edit factory given _renderService, which is read when an image edit
      // starts.
      inputManager.RegisterInteraction("EditImage", (HandlerStringRetInteractionMode) (key => (AInteraction) new View.Input.Edit.EditImage(inputManager, unitsManager, batchAnnotationManager, key, this._renderService)));
      inputManager.RegisterInteraction("EditEllipse", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Edit.EditEllipse(inputManager, unitsManager, batchAnnotationManager, pKey)));
      inputManager.RegisterInteraction("EditArc", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Edit.EditArc(inputManager, unitsManager, batchAnnotationManager, pKey)));
      inputManager.RegisterInteraction("EditFreeTextBox", (HandlerStringRetInteractionMode) (key => (AInteraction) new View.Input.Edit.EditFreeTextBox(inputManager, unitsManager, batchAnnotationManager, key)));
      inputManager.RegisterInteraction("EditFreeTextContent", (HandlerStringRetInteractionMode) (key => (AInteraction) new View.Input.Edit.EditFreeTextRichTextContent(inputManager, unitsManager, batchAnnotationManager, key)));
      // MeasureArc is built from the key alone, without the shared managers that every other
      // factory in this method passes.
      inputManager.RegisterInteraction("MeasureArc", (HandlerStringRetInteractionMode) (key => (AInteraction) new View.Input.Measurement.MeasureArc(key)));
      inputManager.RegisterInteraction("EditXFATextFieldContent", (HandlerStringRetInteractionMode) (key => (AInteraction) new View.Input.Edit.EditXFAFormTextFieldRichTextContent(inputManager, unitsManager, batchAnnotationManager, key)));
      inputManager.RegisterInteraction("EditCloud9", (HandlerStringRetInteractionMode) (key => (AInteraction) new View.Input.Edit.EditCloud9(inputManager, unitsManager, batchAnnotationManager, key)));
      inputManager.RegisterInteraction("EditInk", (HandlerStringRetInteractionMode) (key => (AInteraction) new View.Input.Edit.EditInk(inputManager, unitsManager, batchAnnotationManager, key)));
      inputManager.RegisterInteraction("EditRedact", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Edit.EditRedact(inputManager, unitsManager, batchAnnotationManager, pKey)));
      inputManager.RegisterInteraction("EditStamp", (HandlerStringRetInteractionMode) (key => (AInteraction) new View.Input.Edit.EditStamp(inputManager, unitsManager, batchAnnotationManager, key)));
      inputManager.RegisterInteraction("EditPopupBox", (HandlerStringRetInteractionMode) (key => (AInteraction) new View.Input.Edit.EditPopupBox(inputManager, unitsManager, batchAnnotationManager, key)));
      inputManager.RegisterInteraction("EditPopupContent", (HandlerStringRetInteractionMode) (key => (AInteraction) new View.Input.Edit.EditPopupRichTextContent(inputManager, unitsManager, batchAnnotationManager, key)));
      inputManager.RegisterInteraction("EditLink", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Edit.EditLink(inputManager, unitsManager, batchAnnotationManager, pKey)));
      inputManager.RegisterInteraction("Edit3D", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Edit.Edit3D(inputManager, unitsManager, batchAnnotationManager, pKey)));
      inputManager.RegisterInteraction("EditDigitalSignature", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Edit.EditDigitalSignature(inputManager, unitsManager, batchAnnotationManager, pKey)));
      // Three keys share EditControlPoint and pick Add, Subtract or Convert through
      // EditControlPointEnu.
      inputManager.RegisterInteraction("AddControlPoint", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Edit.EditControlPoint(inputManager, unitsManager, batchAnnotationManager, pKey, View.Input.Edit.EditControlPoint.EditControlPointEnu.Add)));
      inputManager.RegisterInteraction("SubtractControlPoint", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Edit.EditControlPoint(inputManager, unitsManager, batchAnnotationManager, pKey, View.Input.Edit.EditControlPoint.EditControlPointEnu.Subtract)));
      inputManager.RegisterInteraction("ConvertControlPoint", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Edit.EditControlPoint(inputManager, unitsManager, batchAnnotationManager, pKey, View.Input.Edit.EditControlPoint.EditControlPointEnu.Convert)));
      // EraseInk, MeasurePolygonCutout and MeasureEllipseCutout are registered under
      // InteractionKeys constants rather than literals. The constant's string value, not the field
      // name, is the key callers must use.
      inputManager.RegisterInteraction(InteractionKeys.EraseInk, (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Edit.EraseInk(inputManager, unitsManager, batchAnnotationManager, pKey)));
      // EraseContent is shared: false for the EraseContent key and true for CutContent.
      inputManager.RegisterInteraction("EraseContent", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.EraseContent(inputManager, unitsManager, batchAnnotationManager, pKey, false)));
      inputManager.RegisterInteraction("CutContent", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.EraseContent(inputManager, unitsManager, batchAnnotationManager, pKey, true)));
      inputManager.RegisterInteraction("FormatPainter", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Edit.FormatPainter.FormatPainter(inputManager, unitsManager, batchAnnotationManager, pKey, _messageManager)));
      // Each measurement factory reads RevuContextModel.MeasurementCreationContextModel when it
      // runs, so a measurement started later sees the context model current at that moment.
      inputManager.RegisterInteraction("Measure.Angle", (HandlerStringRetInteractionMode) (key => (AInteraction) new View.Input.Measurement.MeasureAngle(inputManager, unitsManager, batchAnnotationManager, key, RevuContextModel.MeasurementCreationContextModel)));
      // MeasureArea serves Measure.Area with false and Measure.Volume with true.
      inputManager.RegisterInteraction("Measure.Area", (HandlerStringRetInteractionMode) (key => (AInteraction) new View.Input.Measurement.MeasureArea(inputManager, unitsManager, batchAnnotationManager, key, false, RevuContextModel.MeasurementCreationContextModel)));
      inputManager.RegisterInteraction("Measure.Volume", (HandlerStringRetInteractionMode) (key => (AInteraction) new View.Input.Measurement.MeasureArea(inputManager, unitsManager, batchAnnotationManager, key, true, RevuContextModel.MeasurementCreationContextModel)));
      inputManager.RegisterInteraction("Measure.Diameter", (HandlerStringRetInteractionMode) (key => (AInteraction) new View.Input.Measurement.MeasureDiameter(inputManager, unitsManager, batchAnnotationManager, key, RevuContextModel.MeasurementCreationContextModel)));
      // Length and perimeter use different types, and each also gets a MeasurementDisplayType
      // matching its key.
      inputManager.RegisterInteraction("Measure.Length", (HandlerStringRetInteractionMode) (key => (AInteraction) new View.Input.Measurement.MeasureLength(inputManager, unitsManager, batchAnnotationManager, key, RevuContextModel.MeasurementCreationContextModel, View.Input.Measurement.MeasurementDisplayType.Length)));
      inputManager.RegisterInteraction("Measure.Perimeter", (HandlerStringRetInteractionMode) (key => (AInteraction) new View.Input.Measurement.MeasurePerimeter(inputManager, unitsManager, batchAnnotationManager, key, RevuContextModel.MeasurementCreationContextModel, View.Input.Measurement.MeasurementDisplayType.Perimeter)));
      inputManager.RegisterInteraction("Measure.Polylength", (HandlerStringRetInteractionMode) (key => (AInteraction) new View.Input.Measurement.MeasurePolylength(inputManager, unitsManager, batchAnnotationManager, key, RevuContextModel.MeasurementCreationContextModel)));
      // MeasureRadius serves three keys. Measure.CenterRadius passes RadiusTypeEnum.Center,
      // Features.Measure3PointRadius passes ThreePoint, and MeasureRadius uses the constructor
      // without a radius type.
      inputManager.RegisterInteraction("Measure.CenterRadius", (HandlerStringRetInteractionMode) (key => (AInteraction) new View.Input.Measurement.MeasureRadius(inputManager, unitsManager, batchAnnotationManager, key, RevuContextModel.MeasurementCreationContextModel, new Mirilix.Revu.Model.Core.Enums.RadiusTypeEnum?(Mirilix.Revu.Model.Core.Enums.RadiusTypeEnum.Center))));
      inputManager.RegisterInteraction("Features.Measure3PointRadius", (HandlerStringRetInteractionMode) (key => (AInteraction) new View.Input.Measurement.MeasureRadius(inputManager, unitsManager, batchAnnotationManager, key, RevuContextModel.MeasurementCreationContextModel, new Mirilix.Revu.Model.Core.Enums.RadiusTypeEnum?(Mirilix.Revu.Model.Core.Enums.RadiusTypeEnum.ThreePoint))));
      inputManager.RegisterInteraction("MeasureRadius", (HandlerStringRetInteractionMode) (key => (AInteraction) new View.Input.Measurement.MeasureRadius(inputManager, unitsManager, batchAnnotationManager, key, RevuContextModel.MeasurementCreationContextModel)));
      // Among the Measure keys, only Measure.Count also gets the active scale model, read when the
      // factory runs.
      inputManager.RegisterInteraction("Measure.Count", (HandlerStringRetInteractionMode) (key => (AInteraction) new View.Input.Measurement.MeasureCount(inputManager, unitsManager, batchAnnotationManager, key, RevuContextModel.MeasurementCreationContextModel, RevuContextModel.ActiveScaleModel)));
      // The polygon cutout comes from the Measurement namespace and takes the creation context.
      // The ellipse cutout comes from Add and takes no context.
      inputManager.RegisterInteraction(InteractionKeys.MeasurePolygonCutout, (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Measurement.AreaCutout(inputManager, unitsManager, batchAnnotationManager, pKey, RevuContextModel.MeasurementCreationContextModel)));
      inputManager.RegisterInteraction(InteractionKeys.MeasureEllipseCutout, (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.EllipseCutout(inputManager, unitsManager, batchAnnotationManager, pKey)));
      inputManager.RegisterInteraction("EditMeasureArea", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Edit.EditMeasureArea(inputManager, unitsManager, batchAnnotationManager, pKey)));
      inputManager.RegisterInteraction("EditMeasureCount", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Edit.EditMeasureCount(inputManager, unitsManager, batchAnnotationManager, pKey)));
      inputManager.RegisterInteraction("EditMeasureRadius", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Edit.EditMeasureRadius(inputManager, unitsManager, batchAnnotationManager, pKey)));
      inputManager.RegisterInteraction("EditMeasurePerimeter", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Edit.EditMeasurePerimeter(inputManager, unitsManager, batchAnnotationManager, pKey)));
      inputManager.RegisterInteraction("EditMeasurePolylength", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Edit.EditMeasurePolylength(inputManager, unitsManager, batchAnnotationManager, pKey)));
      // Calibrate gets the creation context in the same way as the measure tools.
      inputManager.RegisterInteraction("Calibrate", (HandlerStringRetInteractionMode) (key => (AInteraction) new View.Input.Measurement.Calibrate(inputManager, unitsManager, batchAnnotationManager, key, RevuContextModel.MeasurementCreationContextModel)));
      // Viewport.Add receives Redline.Core.RevuContextModel whole, while Viewport.Edit receives
      // only the active scale model.
      inputManager.RegisterInteraction("Viewport.Add", (HandlerStringRetInteractionMode) (key => (AInteraction) new View.Input.Measurement.AddViewport(inputManager, unitsManager, batchAnnotationManager, key, Redline.Core.RevuContextModel)));
      inputManager.RegisterInteraction("Viewport.Edit", (HandlerStringRetInteractionMode) (key => (AInteraction) new View.Input.Measurement.EditViewport(inputManager, unitsManager, batchAnnotationManager, key, RevuContextModel.ActiveScaleModel)));
      // The feature flag is read once, when this method runs. With it set, AddToolSetItem and
      // ToolSetMultiSelect are registered and MyToolChest is not; with it clear, only MyToolChest
      // is. A flag change after registration does not alter this table.
      if (Mirilix.FeatureFlags.Core.FeatureFlagsCollection.Current[Mirilix.FeatureFlags.Core.FeatureFlagDefinition.ToolSetMultiSelect])
      {
        // AddToolSetItem gets the message manager; ToolSetMultiSelect takes only the common
        // arguments.
        inputManager.RegisterInteraction("AddToolSetItem", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddToolSetItem(inputManager, unitsManager, batchAnnotationManager, pKey, this._messageManager)));
        inputManager.RegisterInteraction("ToolSetMultiSelect", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.ToolSetMultiSelect(inputManager, unitsManager, batchAnnotationManager, pKey)));
      }
      else
        inputManager.RegisterInteraction("MyToolChest", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddMyToolChest(inputManager, unitsManager, batchAnnotationManager, pKey, this._messageManager)));
      // The remaining keys are registered whatever the flag says.
      inputManager.RegisterInteraction("AddCopyItemOffset", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Add.AddCopyItemOffset(inputManager, unitsManager, batchAnnotationManager, pKey)));
      // EditText, AddSpace and AddLegend get the message manager; LassoSelect and EditSpace take
      // only the common arguments.
      inputManager.RegisterInteraction("EditText", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Text.EditText(inputManager, unitsManager, batchAnnotationManager, pKey, this._messageManager)));
      inputManager.RegisterInteraction("LassoSelect", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Tablet.SelectLasso(inputManager, unitsManager, batchAnnotationManager, pKey)));
      inputManager.RegisterInteraction("AddSpace", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Spaces.AddSpace(inputManager, unitsManager, batchAnnotationManager, pKey, this._messageManager)));
      inputManager.RegisterInteraction("EditSpace", (HandlerStringRetInteractionMode) (pKey => (AInteraction) new View.Input.Spaces.EditSpace(inputManager, unitsManager, batchAnnotationManager, pKey)));
      inputManager.RegisterInteraction("AddLegend", (HandlerStringRetInteractionMode) (key => (AInteraction) new View.Input.Add.AddLegend(inputManager, unitsManager, batchAnnotationManager, key, this._messageManager)));
    }

    /// <summary>
    /// Exposes the main control that the wrappers below and the settings code act on.
    /// </summary>
    public RevuControl RevuControl => this.m_oRevuControl;

    /// <summary>
    /// Revu stands on its RevuControl: a caller that takes the program as a control (to reach the main thread, the
    /// main window or the focus) gets that control.
    /// </summary>
    public static implicit operator System.Windows.Forms.Control(Revu pRevu) => pRevu?.m_oRevuControl;

    /// <summary>
    /// Returns whatever Focus on the main control returns.
    /// </summary>
    public bool Focus() => this.m_oRevuControl.Focus();

    /// <summary>
    /// Returns the form hosting the main control, as FindForm on that control reports it.
    /// </summary>
    public System.Windows.Forms.Form FindForm() => this.m_oRevuControl.FindForm();

    /// <summary>
    /// Shows the wait cursor over the main control, until ResetCursorToDefault.
    /// </summary>
    public void WaitCursor() => this.m_oRevuControl.WaitCursor();

    /// <summary>
    /// Shows the application-starting cursor over the main control, until ResetCursorToDefault.
    /// </summary>
    public void StartingCursor() => this.m_oRevuControl.StartingCursor();

    /// <summary>
    /// Ends either WaitCursor or StartingCursor by restoring the default cursor on the main
    /// control.
    /// </summary>
    public void ResetCursorToDefault() => this.m_oRevuControl.ResetCursorToDefault();

    /// <summary>
    /// Applies one saved settings element, the counterpart of SaveUserSettings. If the MenuBar,
    /// StatusBar, NavigationBar or DynamicPropertiesBar element is absent, that bar is left
    /// unchanged. If the element is present without a Visible child, MenuBar, NavigationBar and
    /// DynamicPropertiesBar become visible, but StatusBar becomes hidden. FullScreen,
    /// AutoHidePanelAccess, AutoHideTabs and ShowHoverBar are set on every call, to false when
    /// their element is absent.
    /// </summary>
    public void LoadUserSettings(XElement pXel)
    {
      bool skipMenuBar = false;
      // Toolbar settings load first because they set skipMenuBar by reference. When it comes back true,
      // the saved MenuBar element is skipped. SaveUserSettings also writes the toolbars first.
      this.m_oToolbarManager.LoadToolbarUserSetting(pXel, ref skipMenuBar, this.m_oRevuControl);
      // xelement1 is reused for each bar's Visible child; every block assigns it before reading
      // it, so nothing carries over from one bar to the next.
      XElement xelement1 = (XElement) null;
      XElement element1 = pXel.Element((XName) "MenuBar");
      // A missing MenuBar element, or a true skipMenuBar, leaves the menu strip as it is. A MenuBar
      // element with no Visible child shows it.
      if (element1 != null && !skipMenuBar)
      {
        xelement1 = element1.Element((XName) "Visible");
        // bool.Parse accepts True or False in any letter case. Any other text throws
        // FormatException out of this method, and settings already applied by then stay in place.
        bool pFlag = xelement1 == null || bool.Parse(xelement1.Value);
        // Before load completes, the value goes to CachedMenuStripVisible rather than
        // MenuStripVisible. Full screen and the hover bar follow the same LoadComplete split
        // further down.
        if (this.LoadComplete)
          this.m_oRevuControl.MenuStripVisible = pFlag;
        else
          this.m_oRevuControl.CachedMenuStripVisible = pFlag;
      }
      XElement element2 = pXel.Element((XName) "StatusBar");
      if (element2 != null)
      {
        xelement1 = element2.Element((XName) "Visible");
        // Unlike the other bars, a StatusBar element without a Visible child hides the status
        // strip. For example, <StatusBar/> gives false, while
        // <StatusBar><Visible>True</Visible></StatusBar> gives true.
        bool statusBarVisible = xelement1 != null && bool.Parse(xelement1.Value);
        // Visible is assigned only when it would change, so an unchanged value leaves the strip
        // untouched.
        if (this.m_oRevuControl.statusStrip.Visible != statusBarVisible)
          this.m_oRevuControl.statusStrip.Visible = statusBarVisible;
      }
      XElement element3 = pXel.Element((XName) "NavigationBar");
      if (element3 != null)
      {
        xelement1 = element3.Element((XName) "Visible");
        // A NavigationBar element with no Visible child turns the navigation bar on. The value is
        // applied whether or not loading is complete.
        bool useNavBar = xelement1 == null || bool.Parse(xelement1.Value);
        this.m_oRevuControl.MainWorkspaceContainerControl.UseNavBar = useNavBar;
      }
      XElement element4 = pXel.Element((XName) "DynamicPropertiesBar");
      if (element4 != null)
      {
        xelement1 = element4.Element((XName) "Visible");
        // The properties bar is set through SetDynamicToolbarVisible; the save side reads it back
        // through IsDynamicPropertiesVisible.
        bool pVisible = xelement1 == null || bool.Parse(xelement1.Value);
        this.m_oRevuControl.SetDynamicToolbarVisible(pVisible);
      }
      XElement xelement2 = pXel.Element((XName) "FullScreen");
      // FullScreen is a bare boolean element rather than a Visible child. Absent means false,
      // which matches SaveUserSettings writing it only when true, so a windowed session omits it
      // and loads back windowed.
      bool pflag1 = xelement2 != null && bool.Parse(xelement2.Value);
      if (this.LoadComplete)
        this.m_oRevuControl.FullScreenFrame_Internal = pflag1;
      else
        this.m_oRevuControl.CachedFullScreen = pflag1;
      XElement xelement3 = pXel.Element((XName) "AutoHidePanelAccess");
      // Both auto-hide flags are applied on every load, false when their element is absent, with
      // no LoadComplete split.
      this.m_oRevuControl.AutoHidePanelAccess = xelement3 != null && bool.Parse(xelement3.Value);
      XElement xelement4 = pXel.Element((XName) "AutoHideTabs");
      this.m_oRevuControl.AutoHideTabs = xelement4 != null && bool.Parse(xelement4.Value);
      XElement xelement5 = pXel.Element((XName) "ShowHoverBar");
      // ShowHoverBar is false when absent, matching the save side that writes it only when true.
      // Before load completes, the value goes through SetShowHoverBar instead of the property.
      bool pShowHoverBar = xelement5 != null && bool.Parse(xelement5.Value);
      if (this.LoadComplete)
        this.m_oRevuControl.ShowHoverBar = pShowHoverBar;
      else
        this.m_oRevuControl.SetShowHoverBar(pShowHoverBar);
    }

    /// <summary>
    /// Writes the settings LoadUserSettings reads, as child elements at the writer's current
    /// position. The element later passed to LoadUserSettings therefore has to be the one that
    /// enclosed this output, and element names here must match those looked up on the load side.
    /// </summary>
    public void SaveUserSettings(XmlWriter pXmlTextWriter)
    {
      // Toolbar settings are written first, matching the load side, which reads them before the
      // bars.
      this.m_oToolbarManager.SaveToolbarUserSetting(pXmlTextWriter);
      pXmlTextWriter.WriteStartElement("MenuBar");
      // bool.ToString writes True or False, which bool.Parse on the load side reads back.
      pXmlTextWriter.WriteElementString("Visible", this.m_oRevuControl.MenuStripVisible.ToString());
      pXmlTextWriter.WriteEndElement();
      pXmlTextWriter.WriteStartElement("StatusBar");
      pXmlTextWriter.WriteElementString("Visible", this.m_oRevuControl.statusStrip.Visible.ToString());
      pXmlTextWriter.WriteEndElement();
      pXmlTextWriter.WriteStartElement("NavigationBar");
      pXmlTextWriter.WriteElementString("Visible", this.m_oRevuControl.MainWorkspaceContainerControl.UseNavBar.ToString());
      pXmlTextWriter.WriteEndElement();
      pXmlTextWriter.WriteStartElement("DynamicPropertiesBar");
      pXmlTextWriter.WriteElementString("Visible", this.m_oRevuControl.IsDynamicPropertiesVisible().ToString());
      pXmlTextWriter.WriteEndElement();
      // FullScreen and ShowHoverBar are left out when false, relying on the load side treating a
      // missing element as false. The other settings are written every time.
      if (this.m_oRevuControl.FullScreenFrame_Internal)
        pXmlTextWriter.WriteElementString("FullScreen", true.ToString());
      pXmlTextWriter.WriteElementString("AutoHidePanelAccess", this.m_oRevuControl.AutoHidePanelAccess.ToString());
      pXmlTextWriter.WriteElementString("AutoHideTabs", this.m_oRevuControl.AutoHideTabs.ToString());
      // Returning early here skips only the ShowHoverBar element, since it is the last one
      // written.
      if (!this.m_oRevuControl.ShowHoverBar)
        return;
      pXmlTextWriter.WriteElementString("ShowHoverBar", true.ToString());
    }

    /// <summary>
    /// Reports the base-class IsRedlineLoadComplete flag. LoadUserSettings uses it to choose
    /// between live and cached control properties.
    /// </summary>
    public bool LoadComplete => this.IsRedlineLoadComplete;

    /// <summary>
    /// The accessors from here down return their fields directly and never create a manager.
    /// </summary>
    internal RecentFilesDb RecentFilesDb => this.m_oRecentFilesDb;

    internal DragManager DragManager => this.m_oDragManager;

    /// <summary>
    /// Static, so every Revu instance reaches the same manager through the static _MultiRevuManager
    /// field.
    /// </summary>
    internal static MultiRevuManager MultiRevuManager => Revu._MultiRevuManager;

    internal ToolSetManager ToolSetManager => this.m_oToolSetManager;

    public ProfileManager ProfileManager => this.m_oProfileManager;

    public WorkflowManager WorkflowManager => this._workflowManager;

    internal WebFavoritesManager WebFavoritesManager => this.m_oFavoritesManager;

    public ToolbarManager ToolbarManager => this.m_oToolbarManager;

    public SignatureManager SignatureManager => this.m_oSignatureManager;
  }
}
