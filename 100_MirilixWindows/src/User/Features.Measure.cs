/*
 * Registers the Measure-menu features with the feature manager and keeps their enabled and checked
 * states in step with the active document and the current interaction. Each registration binds a
 * feature name to a localized caption, an optional icon name, an action and an optional shortcut.
 * Most actions go through CheckScaleSetAndSetCurrentInteraction, which switches the input
 * manager's interaction and records the key as the last used measurement. The Shift+M action walks
 * a fixed cycle held in _nextMeasurementKeys, which is built lazily. RefreshDisplayMeasure
 * recomputes the flags by comparing the current interaction key with the feature names.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa.Annotations;
using DradeZa.Remote;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Helpers;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input.Edit;
using Mirilix.Framework.User;

namespace Mirilix.Windows.User
{
  using Redline = Mirilix.Framework.Redline;
  using PDF = DradeZa;
  using DockTab = Mirilix.Framework.Dock.DockTab;

  /// <summary>
  ///   Provides Windows specific features.
  /// </summary>
  public partial class Features : AFeatures
  {
    /// <summary>
    ///   Gets the operation that reorders annotations on a page.
    /// </summary>
    /// <param name="pPage">The page.</param>
    /// <returns>The reorder operation.</returns>
    private delegate PDF.HandlerAnnotationListBool HandlerGetOrderOpperation(PDF.Page pPage);

    /// <summary>
    ///   Gets the analytics the features track their events with.
    /// </summary>
    private IAnalytics Analytics => _analytics;

    /// <summary>
    ///   Registers the Features for the "Measure" menu.
    /// </summary>
    /// <seealso cref="Mirilix.Revu.View.Core.FeatureManager" />
    private void RegisterMeasure()
    {
      FeatureManager.Register(MeasureNext, CoreLoc.Translated.StrFeatureNextMeasurement, null, false, delegate
      {
            // Reads the interaction that is current at the moment of the key press. From Length
            // this picks Area. From an interaction outside the cycle it returns the last used
            // measurement key.
            string nextMeasureKey = GetNextMeasureKey(FeatureManager.InputManager.CurrentInteraction.Key);
            // Going through the helper also records the chosen key as last used. Cycling onto
            // Angle therefore records Angle, even though the Angle feature itself does not.
            CheckScaleSetAndSetCurrentInteraction(nextMeasureKey);
      }, Keys.Shift | Keys.M);

      FeatureManager.Register(MeasureTool, CoreLoc.Translated.StrFeatureMeasureTool, "Measure", false, delegate
      {
        DockTab tab = this.Revu.DockTabs["Measurements"];

            // Reopens whichever measurement was last recorded, so the generic Measure tool resumes
            // the user's previous tool rather than a fixed one.
            CheckScaleSetAndSetCurrentInteraction(MeasurementCreationContextModel.LastUsedMeasurementKey);
        tab.ShowTab();
      }, Keys.M);

      FeatureManager.Register(MeasureCalibrate, CoreLoc.Translated.StrFeatureCalibrate, "Calibrate", false, async delegate
      {
        // Calibration needs a document context, so the action does nothing without one, before any
        // analytics event is sent.
        if(Redline.Core.RevuContextModel.ActiveDocumentContextModel == null)
        {
          return;
        }

        this._analytics.EventTrack(AnalyticsCategory.Calibrate, "Calibrate.X");
        CalibrationHelper calibrationHelper = new CalibrationHelper(this.FeatureManager.InputManager);
        // The page is refreshed only when CalibratePageX reports success. Data and appearance are
        // both redrawn so the new scale shows on existing measurements.
        if(await calibrationHelper.CalibratePageX(Redline.Core.RevuContextModel.ActiveScaleModel, Redline.Core.RevuContextModel.ActiveDocumentContextModel,
             Redline.Core.RevuContextModel,
                     PDF.Measurement.Measure.USE_EMBEDDED_SCALE, false))
        {
          Redline.Core.RevuContextModel.Documents.DocumentModelServices.RefreshViewDispatcher.Refresh(Redline.Core.RevuContextModel.ActiveDocumentContextModel.DocumentModel, RefreshTypeEnum.DataAndAppearance);
        }
      }, null);

      FeatureManager.Register(MeasureLength, CoreLoc.Translated.StrFeatureMeasureLength, "MeasureLength", false, delegate
      {
            CheckScaleSetAndSetCurrentInteraction(MeasureLength);
          }, Keys.Alt | Keys.Shift | Keys.L);

      FeatureManager.Register(MeasureArea, CoreLoc.Translated.StrFeatureMeasureArea, "MeasureArea", false, delegate
      {
            CheckScaleSetAndSetCurrentInteraction(MeasureArea);
          }, Keys.Alt | Keys.Shift | Keys.A);

      FeatureManager.Register(MeasurePerimeter, CoreLoc.Translated.StrFeatureMeasurePerimeter, "MeasurePerimeter", false, delegate
      {
            CheckScaleSetAndSetCurrentInteraction(MeasurePerimeter);
          }, Keys.Alt | Keys.Shift | Keys.P);

      FeatureManager.Register(MeasurePolylength, CoreLoc.Translated.StrFeatureMeasurePolylength, "MeasurePolylength", false, delegate
      {
            CheckScaleSetAndSetCurrentInteraction(MeasurePolylength);
          }, Keys.Alt | Keys.Shift | Keys.Q);

      FeatureManager.Register(MeasureDiameter, CoreLoc.Translated.StrDiameter, "MeasureDiameter", false, delegate
      {
            CheckScaleSetAndSetCurrentInteraction(MeasureDiameter);
          }, Keys.Alt | Keys.Shift | Keys.D);

      FeatureManager.Register(MeasureAngle, CoreLoc.Translated.StrAngle, "MeasureAngle", false, delegate
      {
            // Angle calls SetCurrentInteraction directly, so LastUsedMeasurementKey is left
            // unchanged and the Measure tool later reopens the earlier measurement.
            FeatureManager.InputManager.SetCurrentInteraction(MeasureAngle);
          }, Keys.Alt | Keys.Shift | Keys.G);

      FeatureManager.Register(MeasureRadius, CoreLoc.Translated.StrFeatureMeasureRadius, "MeasureRadius", false, delegate
      {
            // Passes the literal "MeasureRadius", and RefreshDisplayMeasure compares against the
            // same literal, so the two must change together.
            CheckScaleSetAndSetCurrentInteraction("MeasureRadius");
      }, Keys.Alt | Keys.Shift | Keys.U);

      FeatureManager.Register(Measure3PointRadius, CoreLoc.Translated.StrRadiusThreePoint, "Measure3PointRadius", false, delegate
      {
            CheckScaleSetAndSetCurrentInteraction(Measure3PointRadius);
      }, null);

      FeatureManager.Register(MeasureCenterRadius, CoreLoc.Translated.StrRadiusCenter, "MeasureCenterRadius", false, delegate
      {
            CheckScaleSetAndSetCurrentInteraction(MeasureCenterRadius);
          }, null);

      FeatureManager.Register(MeasureVolume, CoreLoc.Translated.StrFeatureMeasureVolume, "MeasureVolume", false, delegate
      {
            CheckScaleSetAndSetCurrentInteraction(MeasureVolume);
          }, Keys.Alt | Keys.Shift | Keys.V);

      FeatureManager.Register(MeasureCount, CoreLoc.Translated.StrCount, "MeasureCount", false, delegate
      {
            // Like Angle, Count does not update the last used measurement key.
            FeatureManager.InputManager.SetCurrentInteraction(MeasureCount);
          }, Keys.Alt | Keys.Shift | Keys.C);

      FeatureManager.Register(MeasureDynamicFill, CoreLoc.Translated.StrDynamicFill, "RoomExtraction", true, delegate
      {
        // Dynamic fill enters a mode rather than an interaction, so its checked state comes from
        // IsInRoomExtractionMode, not from the interaction key.
        this.Revu.EnterRoomExtractionMode();
      }, Keys.J);

      FeatureManager.Register(MeasurePolygonCutout, CoreLoc.Translated.StrFeaturePolygonCutout, "CutoutPolygon", false, delegate
      {
            // Cutouts use InteractionKeys constants rather than feature names;
            // RefreshDisplayMeasure checks the same constants.
            CheckScaleSetAndSetCurrentInteraction(InteractionKeys.MeasurePolygonCutout);
      }, null);

      FeatureManager.Register(MeasureEllipseCutout, CoreLoc.Translated.StrEllipseCutout, "CutoutEllipse", false, delegate
      {
            CheckScaleSetAndSetCurrentInteraction(InteractionKeys.MeasureEllipseCutout);
      }, null);

      // Registered through the EventHandler overload with no icon or shortcut; it is driven by the
      // context menu state set in RefreshDisplayMeasure.
      FeatureManager.Register(MeasureDeleteAreaCutout, CoreLoc.Translated.StrDeleteCutout, new EventHandler(FeatureDeleteAreaCutout));
    }

    /// <summary>
    ///   Sets the current interaction and remembers it as the last used measurement.
    /// </summary>
    /// <param name="pKey">The key name of the interaction.</param>
      public void CheckScaleSetAndSetCurrentInteraction(string pKey)
    {
        // The interaction is switched first and only then recorded as last used, so the record
        // always names the interaction just requested.
        FeatureManager.InputManager.SetCurrentInteraction(pKey);
        MeasurementCreationContextModel.LastUsedMeasurementKey = pKey;
    }

      /// <summary>
    ///   Refreshes the display measure.
    /// </summary>
    private void RefreshDisplayMeasure()
    {
      FeatureManager manager = FeatureManager;
      DocumentContext dc = Revu.ActiveDocumentContext;
      var doc = dc?.Document;
      bool hasValidDocument = doc != null && !doc.IsMipDocument;
      // The property pattern is false when RemoteDocument is null, so local documents count as
      // supporting measurements. Only a remote document whose SupportsMeasurements is false turns
      // this off.
      bool remoteDocumentSupportsMeasurements = !(doc?.RemoteDocument is { SupportsMeasurements: false });
      var enable = doc != null && remoteDocumentSupportsMeasurements;
      // When measurement is disabled, the document's flags are not read, which also avoids
      // dereferencing a null document.
      var secFlags = enable
        ? doc.DocSecurityFlags
        : PDF.Security.DocSecurityFlags.SECURITY_FLAGS_NONE;
      Annotation activeAnnotation = dc?.ActiveAnnotation;
      int activeAnnotCount = dc?.ActiveAnnotations?.Count ?? 0;
      // Check states rely on interaction keys being equal to the feature names they are compared
      // with.
      var currentInteraction = FeatureManager.InputManager.CurrentInteraction.Key;

      manager[Features.DocumentPageSetScale].CanEnable = enable;

      manager[Features.MeasureTool].CanEnable = enable;
      manager[Features.MeasureTool].Checked = Revu.IsMeasureInteraction;

      // Calibrate
      manager[Features.MeasureCalibrate].CanEnable = enable;
      manager[Features.MeasureCalibrate].Checked = currentInteraction == "Calibrate";

      // Length
      manager[Features.MeasureLength].CanEnable = enable;
      manager[Features.MeasureLength].Checked = currentInteraction == Features.MeasureLength;

      // Area
      manager[Features.MeasureArea].CanEnable = enable;
      manager[Features.MeasureArea].Checked = currentInteraction == Features.MeasureArea;

      // Perimeter
      manager[Features.MeasurePerimeter].CanEnable = enable;
      manager[Features.MeasurePerimeter].Checked = currentInteraction == Features.MeasurePerimeter;

      // Polylength
      manager[Features.MeasurePolylength].CanEnable = enable;
      manager[Features.MeasurePolylength].Checked = currentInteraction == Features.MeasurePolylength;

      // Diameter
      manager[Features.MeasureDiameter].CanEnable = enable;
      manager[Features.MeasureDiameter].Checked = currentInteraction == Features.MeasureDiameter;

      // Angle
      manager[Features.MeasureAngle].CanEnable = enable;
      manager[Features.MeasureAngle].Checked = currentInteraction == Features.MeasureAngle;

      // Because this is true, a plain "MeasureRadius" interaction checks the center-radius item
      // and never the three-point item.
      bool useCenterRadius = true;

      // Radius
      manager[Features.MeasureRadius].CanEnable = enable;
      // The parent Radius item is checked for any of the three radius interactions, so it stays
      // checked whichever variant is active.
      manager[Features.MeasureRadius].Checked = currentInteraction == "MeasureRadius" ||
        currentInteraction == Features.Measure3PointRadius ||
        currentInteraction == Features.MeasureCenterRadius;

      manager[Features.MeasureCenterRadius].CanEnable = enable;
      manager[Features.MeasureCenterRadius].Checked = (currentInteraction == "MeasureRadius" && useCenterRadius) ||
        currentInteraction == Features.MeasureCenterRadius;

      manager[Features.Measure3PointRadius].CanEnable = enable;
      manager[Features.Measure3PointRadius].Checked = (currentInteraction == "MeasureRadius" && !useCenterRadius) ||
        currentInteraction == Features.Measure3PointRadius;

      // Volume
      manager[Features.MeasureVolume].CanEnable = enable;
      manager[Features.MeasureVolume].Checked = currentInteraction == Features.MeasureVolume;

      // Count
      manager[Features.MeasureCount].CanEnable = enable;
      manager[Features.MeasureCount].Checked = currentInteraction == Features.MeasureCount;

      // AreaCutout
      manager[Features.MeasurePolygonCutout].CanEnable = secFlags.CanComment && hasValidDocument;
      // Cutouts and dynamic fill need commenting rights and a non-MIP document, instead of the
      // measurement-support test used above.
      manager[Features.MeasurePolygonCutout].Checked = currentInteraction == InteractionKeys.MeasurePolygonCutout;

      // EllipseCutout
      manager[Features.MeasureEllipseCutout].CanEnable = secFlags.CanComment && hasValidDocument;
      manager[Features.MeasureEllipseCutout].Checked = currentInteraction == InteractionKeys.MeasureEllipseCutout;

      // DynamicFill
      manager[Features.MeasureDynamicFill].CanEnable = secFlags.CanComment && hasValidDocument;
      manager[Features.MeasureDynamicFill].Checked = Revu.IsInRoomExtractionMode;

      bool selIsAreaMeasurement = false;
      bool canDeleteAreaCutout = false;
      // Cutout deletion is considered only when exactly one annotation is selected; with two or
      // more selected, the delete item is hidden.
      if (activeAnnotation != null && activeAnnotCount == 1)
      {
        AnnotationMeasureArea areaAnnot = activeAnnotation as AnnotationMeasureArea;
        if (areaAnnot != null)
        {
          selIsAreaMeasurement = true;
          //Use the DocumentCanvas functionality to check whether the user can delete an area cutout from this annotation.
          DocumentCanvas canvas = (dc.DocumentCanvas as DocumentCanvas);
          // The mouse-down point decides which cutout is tested. The same point is used by
          // FeatureDeleteAreaCutout, so the cutout checked here is the one deleted.
          canDeleteAreaCutout = EditMeasureArea.CanDeleteCutout(canvas, areaAnnot, FeatureManager.InputManager.MouseDownPoint);
        }
      }
      // Visibility follows only the selection type, so the item can be shown but disabled when no
      // cutout lies under the point.
      manager[Features.MeasureDeleteAreaCutout].Visible = selIsAreaMeasurement; // We want to list in context menu 
      manager[Features.MeasureDeleteAreaCutout].CanEnable = canDeleteAreaCutout && hasValidDocument;
    }

    /// <summary>
    ///   Features Delete area cutout.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void FeatureDeleteAreaCutout(object sender, EventArgs e)
    {
      DocumentContext dc = Revu.ActiveDocumentContext;
      if (dc == null)
      {
        return;
      }

      // Any other selected annotation type is ignored silently, and no analytics event is sent for
      // it.
      AnnotationMeasureArea selAreaMeasureAnnot = dc.ActiveAnnotation as AnnotationMeasureArea;
      if (selAreaMeasureAnnot != null)
      {
        // The edit interaction is looked up by name, and the deletion uses the mouse-down point
        // from the menu's opening click.
        EditMeasureArea areaEditTool = FeatureManager.InputManager.GetInteraction("EditMeasureArea") as EditMeasureArea;
        areaEditTool.DeleteCutout(selAreaMeasureAnnot, FeatureManager.InputManager.MouseDownPoint);

        // The event is tracked only after a deletion was attempted on an area measurement.
        Analytics.EventTrack(AnalyticsCategory.Edit, "Delete");
      }
    }

    /// <summary>
    ///   Populates the next measurement map.
    /// </summary>
    private void PopulateNextMeasurementKeys()
    {
      // Do not rebuild the dictionary
      if (!_nextMeasurementKeys.IsNullOrEmpty())
      {
        // The map is built only once; later calls keep the existing instance.
        return;
      }

      // The ten entries form one closed loop, so every value is also a key. Polylength wraps back
      // to Length, and repeated Shift+M presses never fall out of the cycle.
      _nextMeasurementKeys = new Dictionary<string, string>
      {
        { MeasureLength, MeasureArea },
        { MeasureArea, MeasurePerimeter },
        { MeasurePerimeter, MeasureDiameter },
        { MeasureDiameter, MeasureAngle },
        { MeasureAngle, MeasureCenterRadius },
        { MeasureCenterRadius, Measure3PointRadius },
        { Measure3PointRadius, MeasureVolume },
        { MeasureVolume, MeasureCount },
        { MeasureCount, MeasurePolylength },
        { MeasurePolylength, MeasureLength },
      };
    }

    /// <summary>
    ///   Returns the next measurement tool to use when using the keyboard shortcut
    /// </summary>
    /// <param name="pCurrentInteractionKey">The key of the current interaction.</param>
    /// <returns>Returns the key for the next measurement tool</returns>
    private string GetNextMeasureKey(string pCurrentInteractionKey)
    {
      // Ensure the dictionary is populated before using it
      PopulateNextMeasurementKeys();

      // Keys outside the loop fall back to the last used measurement, for example "MeasureRadius",
      // the cutouts or a non-measure interaction. After choosing Radius, the last used key is
      // "MeasureRadius", so Shift+M keeps Radius active.
      if (!_nextMeasurementKeys.TryGetValue(pCurrentInteractionKey, out var nextKey))
      {
        // Nothing has been determined from the current key, get the recent settings key (Any tool but nextMeasurement)
        return MeasurementCreationContextModel.LastUsedMeasurementKey;
      }

      return nextKey;
    }
  }
}
