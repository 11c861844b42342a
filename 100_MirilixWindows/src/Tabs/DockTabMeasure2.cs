using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Mirilix.Core.Graphics;
using Mirilix.Fonts;
using Mirilix.Framework;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.User;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Measurement;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Types.Core.Measurements;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Helpers;
using Mirilix.Windows.Tabs.Measurement;
using Mirilix.Windows.Tabs.PropertyPanels;
using Mirilix.Windows.View.Input.Measurement;

namespace Mirilix.Windows.Tabs
{
	using PDF = DradeZa;
	/// <summary>
	/// Serves as the IMeasureSource that measuring interactions query for scale and live readouts,
	/// and as the ICheckScale given to the calibration helper. Static members reach the live
	/// instance through the dock tab registered under the key "Measurements".
	/// </summary>
	public class DockTabMeasure2 : DockTab, IMeasureSource, ICheckScale
	{
		/// <summary>
		/// Chosen from the radius split button's drop-down and saved in user settings as "center"
		/// or "threepoint".
		/// </summary>
		public enum RadiusTypeEnum
		{
			Center,
			ThreePoint
		}

		/// <summary>
		/// Holds one of the eight Measure* interaction keys.
		/// InputManager_OnAfterInteractionModeSwitch updates it. UpdateScale returns to it after a
		/// page calibration, GetNextMeasureType returns it when no measure interaction is active,
		/// and it is saved as the "selectedAnnotation" index.
		/// </summary>
		private string lastMeasureType;

		private MeasureUnitManager measureUnitManager;

		/// <summary>
		/// The default page scale, used while the active page has no whole-page viewport.
		/// RefreshDisplay copies these defaults into the inputs, ApplyScale copies the inputs back,
		/// and SaveUserSettings writes them out.
		/// </summary>
		private MeasureUnit defaultBaseUnit;

		private MeasureUnit defaultTargetUnit;

		/// <summary>
		/// Kept as the text the user typed, so fractional input such as "1/4" survives a save and
		/// reload unchanged.
		/// </summary>
		private string defaultBaseValue;

		private string defaultTargetValue;

		/// <summary>
		/// The vertical half of the default scale, stored in unrotated page orientation. On pages
		/// rotated 90 or 270 degrees, the code swaps it with the X set when filling or reading the
		/// inputs.
		/// </summary>
		private MeasureUnit defaultBaseUnitY;

		private MeasureUnit defaultTargetUnitY;

		private string defaultBaseValueY;

		private string defaultTargetValueY;

		/// <summary>
		/// A null value means area and volume follow the target unit. If either is set,
		/// RefreshDisplay turns independent units on when it applies the defaults.
		/// </summary>
		private MeasureUnit defaultAreaUnit;

		private MeasureUnit defaultVolumeUnit;

		/// <summary>
		/// Raised while code changes controls, so the SelectedIndexChanged, CheckedChanged and
		/// UnitChanged handlers return early and do not apply a scale or depth again. Each setter
		/// restores it in a finally block.
		/// </summary>
		private bool updating;

		/// <summary>
		/// The remembered "make annotation" choice. It is kept apart from the checkbox because
		/// RefreshDisplay unchecks the box on documents that disallow comments.
		/// </summary>
		private bool createAnnotations;

		/// <summary>
		/// The scale used to format the live and total values. GetMeasure replaces it, and when it
		/// changes, the working values are cleared because they were built under another scale.
		/// </summary>
		private Measure currentMeasure;

		private string defaultSubject;

		private string defaultLabel;

		/// <summary>
		/// The depth text used when no tool or selection supplies one. It is initialised to "8" and
		/// replaced from settings or by a depth edit that applies to nothing.
		/// </summary>
		private string defaultDepth;

		/// <summary>
		/// The scale text shown under the table when no measure annotation is selected.
		/// RefreshDisplay builds it from the page viewport or from the defaults.
		/// </summary>
		private string displayRatio;

		/// <summary>
		/// Live values of the measurement in progress, in scaled target units. Add*ToTotal adds
		/// each one to the matching total* field.
		/// </summary>
		private float currentLength;

		private float currentArea;

		private float currentPerimeter;

		private float currentDiameter;

		private float currentAngle;

		private float currentRadius;

		private float currentVolume;

		private int currentCount;

		/// <summary>
		/// Running totals since the last clear. They reset when the scale changes in GetMeasure,
		/// when page measurements are recalculated, or through the clear link.
		/// </summary>
		private float totalLength;

		private float totalArea;

		private float totalPerimeter;

		private float totalDiameter;

		private float totalAngle;

		private float totalRadius;

		private float totalVolume;

		private int totalCount;

		/// <summary>
		/// Backing value for the static SnapToContent property. The snap checkbox sets it, and
		/// settings load it.
		/// </summary>
		private bool snapToContent;

		/// <summary>
		/// Attached by a segment-based interaction. The segment perimeter methods read its Verts,
		/// and UpdatePerimeter and RecalcPerimeter do nothing while it is null.
		/// </summary>
		private ISegmentsInteraction segmentsInteraction;

		/// <summary>
		/// Text of each numeric box when it gained focus. ValidateNumericTextBox uses it to detect
		/// "no change" and to restore the text after invalid input.
		/// </summary>
		private Dictionary<System.Windows.Forms.TextBox, string> textBoxOriginalValues;

		/// <summary>
		/// True while a Calibrate run targets the selected viewport rather than the page. It
		/// decides which input set the Scale* properties read and UpdateScale writes.
		/// </summary>
		private bool calibratingViewport;

		/// <summary>
		/// Set by the radius split button's drop-down items. The button reads it to check the
		/// matching item and saves it in user settings.
		/// </summary>
		private RadiusTypeEnum radiusType;

		private ToolStripSplitButton radiusSplitButton;

		/// <summary>
		/// Re-entrancy guard for the two collapse panel resize handlers. Setting a panel's Height
		/// inside a handler raises Resize again.
		/// </summary>
		private bool inLayout;

		private IContainer components;

		private ColorUtil.MirilixToolStrip toolStripMeasure;

		private CollapsePanel collapsePanelPreview;

		private CollapsePanel collapsePanelScale;

		private CollapsePanel collapsePanelViewports;

		private CollapsePanel collapsePanelMeasurements;

		private CollapsePanel collapsePanelOptions;

		private System.Windows.Forms.Panel panelPreview;

		private System.Windows.Forms.TrackBar trackBarZoomPreview;

		private System.Windows.Forms.Label labelZoomPreview;

		private System.Windows.Forms.Button buttonRecalculate;

		private System.Windows.Forms.Button buttonScaleCalibrate;

		private System.Windows.Forms.ComboBox comboBoxScalePrecision;

		private System.Windows.Forms.Label labelScalePrecision;

		private System.Windows.Forms.Label labelScaleEquals;

		private System.Windows.Forms.CheckBox checkBoxStoreScaleInPage;

		private System.Windows.Forms.Panel panelScaleTarget;

		private System.Windows.Forms.Panel panelScaleBase;

		private System.Windows.Forms.ListBox listBoxViewports;

		private System.Windows.Forms.Button buttonDelete;

		private System.Windows.Forms.Button buttonDown;

		private System.Windows.Forms.Button buttonUp;

		private System.Windows.Forms.Panel panelViewportTarget;

		private System.Windows.Forms.Panel panelViewportBase;

		private System.Windows.Forms.Button buttonViewportCalibrate;

		private System.Windows.Forms.ComboBox comboBoxViewportPrecision;

		private System.Windows.Forms.Label labelViewportPrecision;

		private System.Windows.Forms.Label labelViewportEquals;

		private System.Windows.Forms.Button buttonViewportAdd;

		private System.Windows.Forms.Button buttonViewportModify;

		private ScrollPanel panelMain;

		private System.Windows.Forms.LinkLabel linkLabelTotalsClear;

		private System.Windows.Forms.CheckBox checkBoxUseEmbeddedScale;

		private System.Windows.Forms.CheckBox checkBoxSnapToContent;

		private System.Windows.Forms.CheckBox checkBoxSnapOrthogonal;

		private System.Windows.Forms.CheckBox checkBoxMakeAnnotation;

		private System.Windows.Forms.TextBox textBoxDepth;

		private System.Windows.Forms.Label labelDepth;

		private System.Windows.Forms.TextBox textBoxSubject;

		private System.Windows.Forms.Label labelSubject;

		private MeasureTable measureTable;

		private System.Windows.Forms.Label labelScaleValue;

		private System.Windows.Forms.Label labelScaleHeader;

		private System.Windows.Forms.Label labelLabel;

		private System.Windows.Forms.TextBox textBoxLabel;

		private System.Windows.Forms.Button buttonViewportClearAll;

		private System.Windows.Forms.CheckBox checkBoxHighlightViewports;

		private System.Windows.Forms.Panel panelScaleTargetY;

		private System.Windows.Forms.Panel panelScaleBaseY;

		private System.Windows.Forms.Label labelScaleEqualsY;

		private System.Windows.Forms.CheckBox checkBoxSeparateVerticalScale;

		private System.Windows.Forms.Label labelY;

		private System.Windows.Forms.Label labelX;

		private System.Windows.Forms.Button buttonScaleCalibrateY;

		private System.Windows.Forms.CheckBox checkBoxViewportSeparateVerticalScale;

		private System.Windows.Forms.Panel panelViewportTargetY;

		private System.Windows.Forms.Panel panelViewportBaseY;

		private System.Windows.Forms.Label labelViewportEqualsY;

		private System.Windows.Forms.Label labelViewportY;

		private System.Windows.Forms.Label labelViewportX;

		private System.Windows.Forms.Button buttonViewportCalibrateY;

		private System.Windows.Forms.ComboBox comboBoxDepthUnit;

		private System.Windows.Forms.CheckBox checkBoxIndependentUnits;

		private System.Windows.Forms.ComboBox comboBoxVolumeUnit;

		private System.Windows.Forms.ComboBox comboBoxAreaUnit;

		private System.Windows.Forms.Label labelVolumeUnit;

		private System.Windows.Forms.Label labelAreaUnit;

		private System.Windows.Forms.ComboBox comboBoxViewportVolumeUnit;

		private System.Windows.Forms.ComboBox comboBoxViewportAreaUnit;

		private System.Windows.Forms.Label labelViewportVolumeUnit;

		private System.Windows.Forms.Label labelViewportAreaUnit;

		private System.Windows.Forms.CheckBox checkBoxViewportIndependentUnits;

		private Mirilix.Windows.Controls.MeasureInput.MeasureInput inputBaseScale;

		private Mirilix.Windows.Controls.MeasureInput.MeasureInput inputTargetScale;

		private Mirilix.Windows.Controls.MeasureInput.MeasureInput inputBaseScaleY;

		private Mirilix.Windows.Controls.MeasureInput.MeasureInput inputTargetScaleY;

		private Mirilix.Windows.Controls.MeasureInput.MeasureInput inputBaseViewport;

		private Mirilix.Windows.Controls.MeasureInput.MeasureInput inputTargetViewport;

		private Mirilix.Windows.Controls.MeasureInput.MeasureInput inputBaseViewportY;

		private Mirilix.Windows.Controls.MeasureInput.MeasureInput inputTargetViewportY;

		/// <summary>
		/// Chooses the X or the Y input pair for calibration and for the Scale* properties. The
		/// Calibrate and Calibrate Y buttons set it before starting the tool.
		/// </summary>
		private bool calibratingXScale = true;

		/// <summary>
		/// The depth unit in effect when the depth combo gained focus.
		/// comboBoxDepthUnit_SelectedIndexChanged converts the depth text from this unit to the new
		/// one.
		/// </summary>
		private MeasureUnit previousDepthUnit = new MeasureUnit(1);

		/// <summary>
		/// Spacing in pixels, scaled for the display, used by the manual layout in the resize and
		/// Load handlers.
		/// </summary>
		private static readonly int Gap = FormsUtil.ScaleUIHiRes(6);

		public RadiusTypeEnum CurrentRadiusType
		{
			get
			{
				return radiusType;
			}
			set
			{
				radiusType = value;
			}
		}

		/// <summary>
		/// Static accessor for the tab's snap flag. It is honoured only during measure interactions
		/// and the "Calibrate" and "AreaCutout" interactions; every other interaction gets false.
		/// </summary>
		public static bool SnapToContent
		{
			get
			{
				if (Revu.Application.IsMeasureInteraction)
				{
					return (Mirilix.Framework.Redline.Core.DockTabs["Measurements"] as DockTabMeasure2).snapToContent;
				}

			   // The null check comes first so the key comparisons below are safe when an
			   // interaction has no key.
			   string currentInteractionKey = Mirilix.Framework.Redline.Core.InputManager.CurrentInteraction.Key;
			   if (currentInteractionKey != null &&
				   (currentInteractionKey == "Calibrate" ||
					currentInteractionKey == "AreaCutout"))
			   {
				   return (Mirilix.Framework.Redline.Core.DockTabs["Measurements"] as DockTabMeasure2).snapToContent;
			   }

			   return false;
			}
		}

		public string LastMeasureType => lastMeasureType;

		public override DockSideEnu DefaultDockSide => DockSideEnu.Right;

		public MeasureUnitManager MeasureUnitManager => measureUnitManager;

		public bool CreateAnnotations => checkBoxMakeAnnotation.Checked;

		public bool SnapOrthogonal => checkBoxSnapOrthogonal.Checked;

		public bool CalibratingXScale
		{
			get
			{
				return calibratingXScale;
			}
			set
			{
				calibratingXScale = value;
			}
		}

		/// <summary>
		/// Returns the base text from one of four inputs, chosen by calibratingViewport (page or
		/// viewport) and calibratingXScale (X or Y). The three sibling properties below choose in
		/// the same way.
		/// </summary>
		public string ScaleBaseValue
		{
			get
			{
				if (!calibratingViewport)
				{
					if (calibratingXScale)
					{
						return inputBaseScale.TextValue;
					}

					return inputBaseScaleY.TextValue;
				}

				if (calibratingXScale)
				{
					return inputBaseViewport.TextValue;
				}

				return inputBaseViewportY.TextValue;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MeasureUnit ScaleBaseUnit
		{
			get
			{
				if (!calibratingViewport)
				{
					if (calibratingXScale)
					{
						return inputBaseScale.SelectedUnit;
					}

					return inputBaseScaleY.SelectedUnit;
				}

				if (calibratingXScale)
				{
					return inputBaseViewport.SelectedUnit;
				}

				return inputBaseViewportY.SelectedUnit;
			}
		}

		public string ScaleTargetValue
		{
			get
			{
				if (!calibratingViewport)
				{
					if (calibratingXScale)
					{
						return inputTargetScale.TextValue;
					}

					return inputTargetScaleY.TextValue;
				}

				if (calibratingXScale)
				{
					return inputTargetViewport.TextValue;
				}

				return inputTargetViewportY.TextValue;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MeasureUnit ScaleTargetUnit
		{
			get
			{
				if (!calibratingViewport)
				{
					if (calibratingXScale)
					{
						return inputTargetScale.SelectedUnit;
					}

					return inputTargetScaleY.SelectedUnit;
				}

				if (calibratingXScale)
				{
					return inputTargetViewport.SelectedUnit;
				}

				return inputTargetViewportY.SelectedUnit;
			}
		}

		/// <summary>
		/// Always reads the page precision combo, even while a viewport is being calibrated.
		/// </summary>
		public APrecision Precision => comboBoxScalePrecision.SelectedItem as APrecision;

		public ViewPort ActiveViewPort => listBoxViewports.SelectedItem as ViewPort;

		/// <summary>
		/// Parsed with Measure.TryParseNumber. Text that cannot be parsed, including an empty box,
		/// yields 0.
		/// </summary>
		public float Depth
		{
			get
			{
				float pDepth = 0f;
				if (Measure.TryParseNumber(textBoxDepth.Text, out pDepth))
				{
					return pDepth;
				}

				return 0f;
			}
		}

		/// <summary>
		/// Converts the typed depth into the scale's target unit by the ratio of conversions. For
		/// example, depth 8, TargetUnitConversion 12 and a depth unit conversion of 1 give 8 × (12
		/// / 1) = 96. It needs currentMeasure and a depth unit selection.
		/// </summary>
		public float DepthScaledInXUnit
		{
			get
			{
				float depth = Depth;
				MeasureUnit measureUnit = comboBoxDepthUnit.SelectedItem as MeasureUnit;
				return depth * (currentMeasure.TargetUnitConversion / measureUnit.FirstMeasureUnit.Conversion);
			}
		}

		/// <summary>
		/// Builds the number format for the selected depth unit from the current measure, using the
		/// default decimal precision.
		/// </summary>
		public NumberFormatChain DepthUnit
		{
			get
			{
				MeasureUnit measureUnit = comboBoxDepthUnit.SelectedItem as MeasureUnit;
				return currentMeasure.CreateNumberFormatChain(measureUnit.FirstMeasureUnit.Conversion, measureUnit.FirstMeasureUnit.Unit, MeasureUnitHelper.DefaultPrecision.PrecisionDecimalAlternate);
			}
		}

		/// <summary>
		/// True when the box has text or a tool chest item is selected, since the tool item's own
		/// subject then applies. UseLabel follows the same rule.
		/// </summary>
		public bool UseSubject => textBoxSubject.Text.Length > 0 || UseTool;

		public bool UseLabel => textBoxLabel.Text.Length > 0 || UseTool;

		/// <summary>
		/// Reports whether the Tool Chest tab has a selected item. When it does, subject, label and
		/// depth edits go to that item's primary annotation instead of the selection.
		/// </summary>
		private bool UseTool
		{
			get
			{
				DockTabToolChest pObject = Mirilix.Framework.Redline.Core.DockTabs["Tool Chest"] as DockTabToolChest;
				return pObject.SelectedItem != null;
			}
		}

		/// <summary>
		/// The primary annotation of the selected tool chest item, or null when nothing is selected
		/// there.
		/// </summary>
		private Annotation ActiveToolAnnotation
		{
			get
			{
				DockTabToolChest pObject = Mirilix.Framework.Redline.Core.DockTabs["Tool Chest"] as DockTabToolChest;
				if (pObject.SelectedItem != null)
				{
					return pObject.SelectedItem.PrimaryAnnotation;
				}

				return null;
			}
		}

		/// <summary>
		/// Null is ignored, so the box keeps its text. Label below behaves the same way.
		/// </summary>
		public string Subject
		{
			get
			{
				return textBoxSubject.Text;
			}
			set
			{
				if (value != null)
				{
					textBoxSubject.Text = value;
				}
			}
		}

		public string Label
		{
			get
			{
				return textBoxLabel.Text;
			}
			set
			{
				if (value != null)
				{
					textBoxLabel.Text = value;
				}
			}
		}

		/// <summary>
		/// Reflects what RefreshDepthEnabled last decided.
		/// </summary>
		public bool IsDepthEnabled => textBoxDepth.Enabled;

		internal float CurrentPerimeter => currentPerimeter;

		/// <summary>
		/// Builds the controls, wires the input callbacks and core events, picks regional defaults,
		/// and adds the measure tool buttons. Panel contents stay hidden until RefreshDisplay finds
		/// an active page.
		/// </summary>
		public DockTabMeasure2()
		{
			InitializeComponent();
			// The callbacks are assigned, not added, so each input has exactly one handler. Every
			// value change re-applies the page or viewport scale.
			inputBaseScale.UnitChanged = inputBaseScale_UnitChanged;
			inputBaseScale.ValueChanged = ScaleInput_ValueChanged;
			inputTargetScale.UnitChanged = inputTargetScale_UnitChanged;
			inputTargetScale.ValueChanged = ScaleInput_ValueChanged;
			inputBaseScaleY.UnitChanged = inputBaseScaleY_UnitChanged;
			inputBaseScaleY.ValueChanged = ScaleInput_ValueChanged;
			inputTargetScaleY.UnitChanged = inputTargetScaleY_UnitChanged;
			inputTargetScaleY.ValueChanged = ScaleInput_ValueChanged;
			inputBaseViewport.UnitChanged = inputBaseViewport_UnitChanged;
			inputBaseViewport.ValueChanged = ViewportInput_ValueChanged;
			inputTargetViewport.UnitChanged = inputTargetViewport_UnitChanged;
			inputTargetViewport.ValueChanged = ViewportInput_ValueChanged;
			inputBaseViewportY.UnitChanged = inputBaseViewportY_UnitChanged;
			inputBaseViewportY.ValueChanged = ViewportInput_ValueChanged;
			inputTargetViewportY.UnitChanged = inputTargetViewportY_UnitChanged;
			inputTargetViewportY.ValueChanged = ViewportInput_ValueChanged;
			lastMeasureType = "MeasureLength";
			createAnnotations = true;
			measureUnitManager = new MeasureUnitManager();
			// These are static events on Measure. Migration builds a measure from the current
			// inputs, and remeasuring a length goes through the unit manager.
			Measure.OnMeasurementMigration += MigrateMeasurement;
			Measure.OnLengthRemeasure += RemeasureLength;
			// Metric regions start at 2 = 1 in the manager's metric units, and others at 1/4 = 1
			// in its default units. The same values are used for the Y scale.
			if (RegionInfo.CurrentRegion.IsMetric)
			{
				defaultBaseUnit = (defaultBaseUnitY = measureUnitManager.DefaultMetricBase);
				defaultTargetUnit = (defaultTargetUnitY = measureUnitManager.DefaultMetricTarget);
				defaultBaseValue = "2";
				defaultTargetValue = "1";
				defaultBaseValueY = "2";
				defaultTargetValueY = "1";
			}
			else
			{
				defaultBaseUnit = (defaultBaseUnitY = measureUnitManager.DefaultBase);
				defaultTargetUnit = (defaultTargetUnitY = measureUnitManager.DefaultTarget);
				defaultBaseValue = "1/4";
				defaultTargetValue = "1";
				defaultBaseValueY = "1/4";
				defaultTargetValueY = "1";
			}

			displayRatio = "";
			defaultSubject = null;
			defaultLabel = null;
			defaultDepth = "8";
			textBoxDepth.Text = defaultDepth;
			labelScaleValue.Text = displayRatio;
			toolStripMeasure.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
			toolStripMeasure.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.PanelBackground;
			toolStripMeasure.BackColor = ColorUtil.BB_COLOR_TABLE.PanelBackground;
			collapsePanelPreview.Visible = false;
			collapsePanelViewports.Collapsed = true;
			panelMain.MouseWheel += panelMain_MouseWheel;
			inputBaseScale.Units = MeasureUnitManager.MeasureUnitsBase;
			inputTargetScale.Units = MeasureUnitManager.MeasureUnitsTarget;
			inputBaseScaleY.Units = MeasureUnitManager.MeasureUnitsBase;
			inputTargetScaleY.Units = MeasureUnitManager.MeasureUnitsTarget;
			inputBaseViewport.Units = MeasureUnitManager.MeasureUnitsBase;
			inputTargetViewport.Units = MeasureUnitManager.MeasureUnitsTarget;
			inputBaseViewportY.Units = MeasureUnitManager.MeasureUnitsBase;
			inputTargetViewportY.Units = MeasureUnitManager.MeasureUnitsTarget;
			measureUnitManager.PopulatePrecisionComboBox(comboBoxScalePrecision);
			measureUnitManager.PopulateTargetComboBox(comboBoxDepthUnit);
			measureUnitManager.PopulateAreaUnitComboBox(comboBoxAreaUnit);
			measureUnitManager.PopulateVolumeUnitComboBox(comboBoxVolumeUnit);
			measureUnitManager.PopulateAreaUnitComboBox(comboBoxViewportAreaUnit);
			measureUnitManager.PopulateVolumeUnitComboBox(comboBoxViewportVolumeUnit);
			// The guard keeps comboBoxScalePrecision_SelectedIndexChanged from calling ApplyScale
			// before any page exists.
			try
			{
				updating = true;
				comboBoxScalePrecision.SelectedIndex = 1;
				comboBoxDepthUnit.SelectedIndex = 0;
			}
			finally
			{
				updating = false;
			}

			comboBoxDepthUnit.Enter += comboBoxDepthUnit_Enter;
			panelMain.Visible = false;
			currentMeasure = null;
			// Chained assignments zero every live value; the totals line below does the same.
			currentLength = (currentArea = (currentPerimeter = (currentDiameter = (currentAngle = (currentRadius = (currentVolume = 0f))))));
			currentCount = 0;
			totalLength = (totalArea = (totalPerimeter = (totalDiameter = (totalAngle = (totalRadius = (totalVolume = 0f))))));
			totalCount = 0;
			snapToContent = true;
			segmentsInteraction = null;
			textBoxOriginalValues = new Dictionary<System.Windows.Forms.TextBox, string>();
			calibratingViewport = false;
			// Core event wiring is skipped when no core instance exists yet.
			if (Mirilix.Framework.Redline.Core != null)
			{
				Mirilix.Framework.Redline.Core.OnRedlineLoadComplete += Core_OnRedlineLoadComplete;
				Mirilix.Framework.Redline.Core.OnDocumentContextSwitch += Core_OnDocumentContextSwitch;
				Mirilix.Framework.Redline.Core.OnDocumentContextPageSwitch += Core_OnDocumentContextPageSwitch;
				Mirilix.Framework.Redline.Core.OnPDFARefresh += Core_OnPDFARefresh;
				Mirilix.Framework.Redline.Core.Documents.OnDocSaved += Documents_OnDocSaved;
				Mirilix.Framework.Redline.Core.InputManager.OnAfterInteractionModeSwitch += InputManager_OnAfterInteractionModeSwitch;
				Mirilix.Framework.Redline.Core.OnAnnotationsSwitch += Core_OnAnnotationsSwitch;
				Mirilix.Framework.Redline.Core.OnAnnotationPrimarySwitch += Core_OnAnnotationPrimarySwitch;
				Mirilix.Framework.Redline.Core.Documents.OnAnnotationUpdate += Documents_OnAnnotationUpdate;
				Mirilix.Framework.Redline.Core.BatchAnnotationManager.OnEndBatch += BatchAnnotationManager_OnEndBatch;
				DradeZa.APreferences.Keg.OnSnapToContentChanged += Keg_OnSnapToContentChanged;
				Mirilix.Framework.Redline.Core.Documents.OnImportComments += Documents_OnImportComments;
				Mirilix.Framework.Redline.Core.Documents.OnDocClosed += Documents_OnDocClosed;
				Mirilix.Framework.Redline.Core.AutoCompleteManager.RegisterTextBox(textBoxSubject, "Subject");
				Mirilix.Framework.Redline.Core.AutoCompleteManager.RegisterTextBox(textBoxLabel, "Label");
				Mirilix.Framework.Redline.Core.OnColorUpdate += Core_OnColorUpdate;
			}

			FeatureManager featureManager = Mirilix.Framework.Redline.Core.FeatureManager;
			ToolStripMenuItem[] radiusMenuItems = new ToolStripMenuItem[2]
			{
				featureManager["Measure.RadiusCenter"].BuildMenuItem(Mirilix.Windows.Properties.Resources.StrRadiusCenter, RadiusTypeEnum.Center),
				featureManager["Measure.Radius3Point"].BuildMenuItem(Mirilix.Windows.Properties.Resources.StrRadiusThreePoint, RadiusTypeEnum.ThreePoint)
			};
			// The drop-down items drop their shortcut text and image, leaving only the caption.
			// Their order, Center then ThreePoint, is the order radiusSplitButton_DropDownOpening
			// indexes.
			radiusMenuItems[0].ShortcutKeyDisplayString = null;
			radiusMenuItems[0].Image = null;
			radiusMenuItems[1].ShortcutKeyDisplayString = null;
			radiusMenuItems[1].Image = null;
			radiusSplitButton = featureManager["Measure.Radius"].BuildToolStripSplitButton(true, radiusMenuItems);
			ColorUtil.UpdateSplitButton(radiusSplitButton);
			radiusSplitButton.DropDownOpening += radiusSplitButton_DropDownOpening;
			// Toolbar order: the seven measurement types with the radius split button in sixth
			// place, then Count, a separator, and the area cutout tool.
			toolStripMeasure.Items.AddRange(new ToolStripItem[10]
			{
				featureManager["Measure.Length"].BuildToolbarButton(),
				featureManager["Measure.Area"].BuildToolbarButton(),
				featureManager["Measure.Perimeter"].BuildToolbarButton(),
				featureManager["Measure.Diameter"].BuildToolbarButton(),
				featureManager["Measure.Angle"].BuildToolbarButton(),
				radiusSplitButton,
				featureManager["Measure.Volume"].BuildToolbarButton(),
				featureManager["Measure.Count"].BuildToolbarButton(),
				new ToolStripSeparator(),
				featureManager["Measure.AreaCutout"].BuildToolbarButton()
			});
		}

		/// <summary>
		/// After base setup, the controls fill from the current document only when one is open.
		/// Otherwise the first context switch fills them.
		/// </summary>
		public override void Initialize(string pKey, string pText, ADockTabExtender pExtender)
		{
			base.Initialize(pKey, pText, pExtender);
			DocumentContext activeDocumentContext = Mirilix.Framework.Redline.Core.ActiveDocumentContext;
			if (activeDocumentContext != null)
			{
				RefreshDisplay();
				RefreshPage(activeDocumentContext.ActivePage);
			}
		}

		/// <summary>
		/// Before the menu shows, the check marks are synced to radiusType: item 0 for Center, item
		/// 1 for ThreePoint.
		/// </summary>
		private void radiusSplitButton_DropDownOpening(object sender, EventArgs e)
		{
			if (sender is ToolStripSplitButton toolStripSplitButton)
			{
				switch (radiusType)
				{
				case RadiusTypeEnum.Center:
					((ToolStripMenuItem)toolStripSplitButton.DropDownItems[0]).Checked = true;
					((ToolStripMenuItem)toolStripSplitButton.DropDownItems[1]).Checked = false;
					break;
				case RadiusTypeEnum.ThreePoint:
					((ToolStripMenuItem)toolStripSplitButton.DropDownItems[0]).Checked = false;
					((ToolStripMenuItem)toolStripSplitButton.DropDownItems[1]).Checked = true;
					break;
				}
			}
		}

		/// <summary>
		/// Cycles through the measure tools: Length, Area, Perimeter, Diameter, Angle, Radius,
		/// Volume, Count, then back to Length, which is also the answer for any other key. Outside
		/// a measure interaction it returns the last used type unchanged.
		/// </summary>
		public string GetNextMeasureType()
		{
			if (Revu.Application.IsMeasureInteraction)
			{
				switch (Mirilix.Framework.Redline.Core.InputManager.CurrentInteraction.Key)
				{
				case "MeasureLength":
					return "MeasureArea";
				case "MeasureArea":
					return "MeasurePerimeter";
				case "MeasurePerimeter":
					return "MeasureDiameter";
				case "MeasureDiameter":
					return "MeasureAngle";
				case "MeasureAngle":
					return "MeasureRadius";
				case "MeasureRadius":
					return "MeasureVolume";
				case "MeasureVolume":
					return "MeasureCount";
				}

				return "MeasureLength";
			}

			return lastMeasureType;
		}

		/// <summary>
		/// Only a viewport calibration has state to undo here. It clears the flag and returns to
		/// viewport editing. A page calibration leaves everything as it was.
		/// </summary>
		public void CancelCalibration()
		{
			if (calibratingViewport)
			{
				calibratingViewport = false;
				Mirilix.Framework.Redline.Core.InputManager.SetCurrentInteraction("EditViewport");
				Mirilix.Framework.Redline.Core.DoViewRefresh();
			}
		}

		/// <summary>
		/// Writes a calibration result into the X or Y input pair of the page or viewport scale,
		/// applies it, and switches the interaction. The base unit is left as selected; only the
		/// target unit is replaced.
		/// </summary>
		public void UpdateScale(string pScaleBaseValue, string pScaleTargetValue, MeasureUnit pScaleTargetUnit)
		{
			if (calibratingViewport)
			{
				if (calibratingXScale)
				{
					inputTargetViewport.SelectedUnit = pScaleTargetUnit;
					inputBaseViewport.TextValue = pScaleBaseValue;
					inputTargetViewport.TextValue = pScaleTargetValue;
				}
				else
				{
					inputTargetViewportY.SelectedUnit = pScaleTargetUnit;
					inputBaseViewportY.TextValue = pScaleBaseValue;
					inputTargetViewportY.TextValue = pScaleTargetValue;
				}

				// The flag is cleared only after ApplyViewportScale, which reads the selected
				// viewport and the viewport inputs.
				ApplyViewportScale();
				calibratingViewport = false;
				Mirilix.Framework.Redline.Core.InputManager.SetCurrentInteraction("EditViewport");
			}
			else
			{
				if (calibratingXScale)
				{
					inputTargetScale.SelectedUnit = pScaleTargetUnit;
					inputBaseScale.TextValue = pScaleBaseValue;
					inputTargetScale.TextValue = pScaleTargetValue;
				}
				else
				{
					inputTargetScaleY.SelectedUnit = pScaleTargetUnit;
					inputBaseScaleY.TextValue = pScaleBaseValue;
					inputTargetScaleY.TextValue = pScaleTargetValue;
				}

				ApplyScale();
				// After a page calibration the last measuring tool becomes active again, for
				// example MeasureArea if that was used before Calibrate.
				Mirilix.Framework.Redline.Core.InputManager.SetCurrentInteraction(lastMeasureType);
			}

			Mirilix.Framework.Redline.Core.DoViewRefresh();
		}

		/// <summary>
		/// The Calibrate tool's outcome, reported by the calibration helper that StartCalibration and
		/// StartViewportCalibration hand this tab to. A drawn line asks for the real distance it stands
		/// for and applies the scale to the inputs being calibrated; Escape, a cancelled tool or a
		/// cancelled dialog cancels the calibration.
		/// </summary>
		public void CompletedCalibration(bool success, Scale pScale, ICalibrateViewModel pCalibrateViewModel, bool shouldForceCancel)
		{
			string baseValue;
			string targetValue;
			MeasureUnit targetUnit;
			// The helper's view model holds the drawn line's length in PDF points.
			if (success && !shouldForceCancel && pCalibrateViewModel is Mirilix.Revu.ViewModel.Core.Measurements.CalibrateViewModel calibrateViewModel
				&& DialogCalibrateEnd.TryGetCalibratedScale(this, measureUnitManager, this, calibrateViewModel.BaseDistanceInPoints, out baseValue, out targetValue, out targetUnit))
			{
				UpdateScale(baseValue, targetValue, targetUnit);
			}
			else
			{
				// The view refresh runs in every cancel case, including a page calibration, where
				// CancelCalibration itself does nothing.
				CancelCalibration();
				Mirilix.Framework.Redline.Core.DoViewRefresh();
			}
		}

		/// <summary>
		/// Whether the calibration in progress sets the Y inputs (the other side of CalibratingXScale).
		/// </summary>
		public bool UpdateYScale
		{
			get
			{
				return !calibratingXScale;
			}
			set
			{
				calibratingXScale = !value;
			}
		}

		/// <summary>
		/// Starts the Calibrate tool through a new calibration helper, which shows the start message
		/// (its do-not-show-again choice kept under "CalibrationStart") and reports the outcome once
		/// to CompletedCalibration, so one calibration never updates the scale twice.
		/// </summary>
		private void StartCalibrationTool()
		{
			CalibrationHelper calibrationHelper = new CalibrationHelper(Mirilix.Framework.Redline.Core.InputManager);
			calibrationHelper.CheckScale = this;
			calibrationHelper.Calibrate();
		}

		/// <summary>
		/// Formats with the page X base unit and page precision, whichever input set the
		/// calibration targets.
		/// </summary>
		public string FormatBaseLengthForCalibration(float pLength)
		{
			return measureUnitManager.FormatBaseLength(inputBaseScale.SelectedUnit, comboBoxScalePrecision.SelectedItem as APrecision, pLength);
		}

		/// <summary>
		/// These three are fixed IMeasureSource answers: annotations are always kept, and no point
		/// or rectangle is ever reported in range.
		/// </summary>
		public bool DoPreserveAnnotations(int pPage)
		{
			return true;
		}

		public bool ContainsPoint(int pPage, BBPointF pPoint)
		{
			return false;
		}

		public bool RectInRange(int pPage, BBRectangleF pRect)
		{
			return false;
		}

		public void AttachSegmentInteraction(ISegmentsInteraction pInteraction)
		{
			segmentsInteraction = pInteraction;
		}

		/// <summary>
		/// Sets the scale without the clearing that GetMeasure does when the scale changes.
		/// </summary>
		public void SetCurrentMeasure(Measure pMeasure)
		{
			currentMeasure = pMeasure;
		}

		/// <summary>
		/// Scale lookup order: a measure embedded in the page at the point, then the stored
		/// whole-page scale when embedded scales are used and "store in page" is on, otherwise a
		/// measure built from the inputs. A new scale wipes the live values and totals so numbers
		/// from two scales are never added.
		/// </summary>
		public Measure GetMeasure(Page pPage, BBPointF pPDFPoint)
		{
			Measure measure = pPage.FindEmbeddedMeasure(pPDFPoint);
			if (measure == null)
			{
				if (Measure.USE_EMBEDDED_SCALE && checkBoxStoreScaleInPage.Checked)
				{
					// Storing writes the inputs as the page's whole-page viewport, inside an undo
					// transaction.
					if (!StoreScaleInPage(pPage))
					{
						return null;
					}

					measure = pPage.ViewPortWholePage.Measure;
				}
				else
				{
					// Returns null when any required scale input is invalid, and that null becomes
					// the current measure.
					measure = BuildMeasureFromScale();
				}
			}

			if (currentMeasure != measure)
			{
				ClearCurrentMeasurements();
				ClearTotalMeasurements();
				currentMeasure = measure;
			}

			return currentMeasure;
		}

		/// <summary>
		/// The three Draw*Text methods format a raw value with the measure and place it along the
		/// drawn line. The Draw*TextAt methods below centre it on a point instead.
		/// </summary>
		internal void DrawLengthText(APDFGraphics graphics, BBPointF start, BBPointF end, Measure measure, float value)
		{
			string pText = measure.FormatDistanceScaled(value);
			DrawTextAlongLine(graphics, start, end, measure, pText);
		}

		internal void DrawAreaText(APDFGraphics graphics, BBPointF start, BBPointF end, Measure measure, float value)
		{
			string pText = measure.FormatAreaScaled(value);
			DrawTextAlongLine(graphics, start, end, measure, pText);
		}

		internal void DrawVolumeText(APDFGraphics graphics, BBPointF start, BBPointF end, Measure measure, float value)
		{
			string pText = measure.FormatVolumeScaled(value, Depth);
			DrawTextAlongLine(graphics, start, end, measure, pText);
		}

		internal void DrawAreaTextAt(APDFGraphics graphics, BBPointF center, Measure measure, float value)
		{
			string pText = measure.FormatAreaScaled(value);
			DrawCenteredText(graphics, center, measure, pText);
		}

		internal void DrawVolumeTextAt(APDFGraphics graphics, BBPointF center, Measure measure, float value)
		{
			string pText = measure.FormatVolumeScaled(value, Depth);
			DrawCenteredText(graphics, center, measure, pText);
		}

		internal void DrawAngleTextAt(APDFGraphics graphics, BBPointF center, Measure measure, float value)
		{
			string pText = measure.FormatAngleScaled(value);
			DrawCenteredText(graphics, center, measure, pText);
		}

		/// <summary>
		/// Draws 16-point Helvetica in black, centred horizontally on the point and shifted down by
		/// half the font size. For example, a 40-unit-wide text at (100, 200) starts at (80, 208).
		/// </summary>
		private void DrawCenteredText(APDFGraphics graphics, BBPointF center, Measure measure, string text)
		{
			int fontSize = 16;
			AFontItem fontItem = Factory.Worker.GetFontCache().Helvetica;
			AFont font = fontItem.Font;
			// The width returned for the string is multiplied by the font size to get page units.
			float textWidth = FontRenderer.MeasureStringWidth(font, text, fontSize) * (float)fontSize;
			BBPointF pLocation = new BBPointF(center.X - textWidth / 2f, center.Y + (float)(fontSize / 2));
			graphics.TranslateTransform(pLocation.X, pLocation.Y);
			graphics.ScaleTransform(fontSize, fontSize);
			FontRenderer.DrawString(graphics, font, graphics.CreateBrush(PDFColors.Black), text, fontSize);
			graphics.ResetTransform();
		}

		/// <summary>
		/// Draws a label rotated to the line's direction near one end of the line, and omits it
		/// when the line is too short for it.
		/// </summary>
		private void DrawTextAlongLine(APDFGraphics graphics, BBPointF start, BBPointF end, Measure measure, string text)
		{
			BBPointF pStartPointWithOffset;
			// The third point lies one unit beside the end point at the start's height, so the
			// angle is measured against a horizontal reference. Its side follows the line's
			// direction, which keeps the text from turning upside down.
			if (BBMath.Equals(start.X, end.X))
			{
				pStartPointWithOffset = ((!(start.Y < end.Y)) ? new BBPointF(end.X + 1f, start.Y) : new BBPointF(end.X - 1f, start.Y));
			}
			else
			{
				pStartPointWithOffset = ((!(end.X < start.X)) ? new BBPointF(end.X + 1f, start.Y) : new BBPointF(end.X - 1f, start.Y));
			}

			float angle = 360f - GraphicUtil.AngleCircle(end, start, pStartPointWithOffset);
			int fontSize = 16;
			AFontItem fontItem = Factory.Worker.GetFontCache().Helvetica;
			// The first character the cache can serve better than Helvetica switches the whole
			// label to that font, and the search stops there.
			foreach (char pChar in (text ?? "").Distinct())
			{
				if (Factory.Worker.GetFontCache().TryFindBetterFont(fontItem, pChar, out var pFontItem))
				{
					fontItem = pFontItem;
					break;
				}
			}

			AFont font = fontItem.Font;
			float textWidth = FontRenderer.MeasureStringWidth(font, text, fontSize) * (float)fontSize;
			float lineLength = GraphicUtil.LineLength(start, end);
			float margin = (float)fontSize * 1.5f;
			// The label needs its width plus a 24-unit margin (1.5 × 16). For example, a 60-unit
			// label on an 80-unit line needs 84, so nothing is drawn.
			if (!(textWidth + margin >= lineLength))
			{
				BBPointF location = GraphicUtil.GetLineIndent(start, end, (0f - lineLength) + textWidth / 2f + margin);
				graphics.TranslateTransform(location.X, location.Y);
				graphics.ScaleTransform(fontSize, fontSize);
				graphics.RotateTransform(angle);
				// After scaling by the font size, shifting by -width / 16 / 2 moves the text back
				// by half its width in page units, centring it on the indent point.
				graphics.TranslateTransform((0f - textWidth) / (float)fontSize / 2f, -0.1f);
				FontRenderer.DrawString(graphics, font, graphics.CreateBrush(PDFColors.Black), text, fontSize);
				graphics.ResetTransform();
			}
		}

		/// <summary>
		/// Clears both the table cells and the backing fields. ClearTotalMeasurements does the same
		/// for totals. The Reset* methods touch only the fields.
		/// </summary>
		internal void ClearCurrentMeasurements()
		{
			measureTable.ClearCurrent();
			ResetCurrentValues();
		}

		/// <summary>
		/// Zeros only the length cell and value; area, perimeter and the rest keep their live
		/// values.
		/// </summary>
		internal void ResetLength()
		{
			measureTable.Length.Current = "0";
			currentLength = 0f;
		}

		internal void ClearTotalMeasurements()
		{
			measureTable.ClearTotal();
			ResetTotalValues();
		}

		internal void ResetCurrentValues()
		{
			currentLength = (currentArea = (currentPerimeter = (currentDiameter = (currentAngle = (currentRadius = (currentVolume = 0f))))));
			currentCount = 0;
		}

		internal void ResetTotalValues()
		{
			totalLength = (totalArea = (totalPerimeter = (totalDiameter = (totalAngle = (totalRadius = (totalVolume = 0f))))));
			totalCount = 0;
		}

		/// <summary>
		/// A collapsed panel skips the repaint.
		/// </summary>
		internal void RefreshMeasureTable()
		{
			if (!collapsePanelMeasurements.Collapsed)
			{
				measureTable.Refresh();
			}
		}

		/// <summary>
		/// Each Update* method computes one live value with the current scale and writes it
		/// formatted into the table. Nothing happens before a scale has been set.
		/// </summary>
		internal void UpdateLength(BBPointF start, BBPointF end)
		{
			if (currentMeasure != null)
			{
				currentLength = GraphicUtil.LineLengthScaled(start, end, currentMeasure);
				measureTable.Length.Current = currentMeasure.FormatDistanceScaled(currentLength);
			}
		}

		/// <summary>
		/// The cubic curve is flattened at medium tolerance into a polyline, and the scaled lengths
		/// of its segments are summed.
		/// </summary>
		internal void UpdateCurveLength(BBPointF start, BBPointF control1, BBPointF control2, BBPointF end)
		{
			if (currentMeasure != null)
			{
				currentLength = 0f;
				List<BBPointF> list = GraphicUtil.FlattenCurve(start, control1, control2, end, Mirilix.Types.Core.Enums.CurveToleranceQuality.Medium, true);
				for (int i = 0; i < list.Count - 1; i++)
				{
					currentLength += GraphicUtil.LineLengthScaled(list[i], list[i + 1], currentMeasure);
				}

				measureTable.Length.Current = currentMeasure.FormatDistanceScaled(currentLength);
			}
		}

		/// <summary>
		/// Area from two opposite corners, scaled by the current measure.
		/// </summary>
		internal void UpdateRectangleArea(BBPointF corner1, BBPointF corner2)
		{
			if (currentMeasure != null)
			{
				currentArea = GraphicUtil.GetAreaScaled(corner1, corner2, currentMeasure);
				measureTable.Area.Current = currentMeasure.FormatAreaScaled(currentArea);
			}
		}

		internal void UpdatePolygonArea(List<PolyPointItem> verts)
		{
			if (currentMeasure != null)
			{
				currentArea = GraphicUtil.GetAreaScaled(verts, currentMeasure);
				measureTable.Area.Current = currentMeasure.FormatAreaScaled(currentArea);
			}
		}

		/// <summary>
		/// The two missing corners are built from the given ones, and the four sides are scaled and
		/// summed. For corners (0,0) and (4,3), the corners (0,3) and (4,0) give sides 3 + 4 + 3 +
		/// 4 = 14 before scaling.
		/// </summary>
		internal void UpdateRectanglePerimeter(BBPointF corner1, BBPointF corner2)
		{
			if (currentMeasure != null)
			{
				currentPerimeter = 0f;
				BBPointF cornerA = new BBPointF(corner1.X, corner2.Y);
				BBPointF cornerB = new BBPointF(corner2.X, corner1.Y);
				currentPerimeter += GraphicUtil.LineLengthScaled(corner1, cornerA, currentMeasure);
				currentPerimeter += GraphicUtil.LineLengthScaled(cornerA, corner2, currentMeasure);
				currentPerimeter += GraphicUtil.LineLengthScaled(corner2, cornerB, currentMeasure);
				currentPerimeter += GraphicUtil.LineLengthScaled(cornerB, corner1, currentMeasure);
				measureTable.Perimeter.Current = currentMeasure.FormatDistanceScaled(currentPerimeter);
			}
		}

		/// <summary>
		/// close adds the segment from the last vertex back to the first.
		/// </summary>
		internal void UpdatePolygonPerimeter(List<PolyPointItem> verts, bool close)
		{
			if (currentMeasure != null)
			{
				currentPerimeter = GraphicUtil.GetLengthScaled(verts, close, currentMeasure);
				measureTable.Perimeter.Current = currentMeasure.FormatDistanceScaled(currentPerimeter);
			}
		}

		/// <summary>
		/// Same result as UpdatePolygonPerimeter, but only while a segments interaction is
		/// attached.
		/// </summary>
		public void UpdatePerimeter(bool pClose, List<PolyPointItem> verts)
		{
			if (currentMeasure != null && segmentsInteraction != null)
			{
				currentPerimeter = GraphicUtil.GetLengthScaled(verts, pClose, currentMeasure);
				measureTable.Perimeter.Current = currentMeasure.FormatDistanceScaled(currentPerimeter);
			}
		}

		/// <summary>
		/// Needs an attached segments interaction; its vertices are read directly.
		/// </summary>
		internal void UpdateSegmentsPerimeter(bool pClose)
		{
			UpdatePerimeter(pClose, segmentsInteraction.Verts);
		}

		/// <summary>
		/// Recomputes a closed curved path while the closing segment is being shaped. The flattened
		/// path from vertex 1 on is summed first. Then the two curves that meet at vertex 0 are
		/// added, each using the live control point passed in: last vertex to vertex 0, and vertex
		/// 0 to vertex 1. At least two vertices are required.
		/// </summary>
		internal void UpdateClosingCurvePerimeter(BBPointF controlPointLast, BBPointF controlPointFirst)
		{
			if (currentMeasure != null && segmentsInteraction != null)
			{
				List<PolyPointItem> verts = segmentsInteraction.Verts;
				int count = verts.Count;
				if (count > 1)
				{
					List<BBPointF> list = GraphicUtil.FlattenCurve(verts, Mirilix.Types.Core.Enums.CurveToleranceQuality.Medium, 1, count);
					currentPerimeter = 0f;
					for (int i = 0; i < list.Count - 1; i++)
					{
						currentPerimeter += GraphicUtil.LineLengthScaled(list[i], list[i + 1], currentMeasure);
					}

					PolyPointItem fromItem = verts[count - 1];
					PolyPointItem toItem = verts[0];
					currentPerimeter += GraphicUtil.LineLengthScaled(fromItem.Point, fromItem.ControlPointNext, controlPointLast, toItem.Point, currentMeasure);
					fromItem = verts[0];
					toItem = verts[1];
					currentPerimeter += GraphicUtil.LineLengthScaled(fromItem.Point, controlPointFirst, toItem.ControlPointPrev, toItem.Point, currentMeasure);
					measureTable.Perimeter.Current = currentMeasure.FormatDistanceScaled(currentPerimeter);
				}
			}
		}

		/// <summary>
		/// Recomputes an open curved path while its last segment is being shaped. The rest of the
		/// path is flattened and summed, and the final curve is added using the live control point.
		/// At least two vertices are required.
		/// </summary>
		internal void UpdateOpenCurvePerimeter(BBPointF controlPoint)
		{
			if (currentMeasure != null && segmentsInteraction != null)
			{
				List<PolyPointItem> verts = segmentsInteraction.Verts;
				int count = verts.Count;
				if (count > 1)
				{
					List<BBPointF> list = GraphicUtil.FlattenCurve(verts, Mirilix.Types.Core.Enums.CurveToleranceQuality.Medium, 0, count - 1);
					currentPerimeter = 0f;
					for (int i = 0; i < list.Count - 1; i++)
					{
						currentPerimeter += GraphicUtil.LineLengthScaled(list[i], list[i + 1], currentMeasure);
					}

					PolyPointItem fromItem = verts[count - 2];
					PolyPointItem toItem = verts[count - 1];
					currentPerimeter += GraphicUtil.LineLengthScaled(fromItem.Point, fromItem.ControlPointNext, controlPoint, toItem.Point, currentMeasure);
					measureTable.Perimeter.Current = currentMeasure.FormatDistanceScaled(currentPerimeter);
				}
			}
		}

		/// <summary>
		/// Preview only: the rubber-band segment from the last vertex to the cursor is added for
		/// display, and currentPerimeter keeps the committed value.
		/// </summary>
		public void RecalcPerimeter(BBPointF pEndPoint, List<PolyPointItem> verts)
		{
			if (currentMeasure != null && segmentsInteraction != null)
			{
				int count = verts.Count;
				if (count > 0)
				{
					float pValue = currentPerimeter + GraphicUtil.LineLengthScaled(verts[count - 1], pEndPoint, currentMeasure);
					measureTable.Perimeter.Current = currentMeasure.FormatDistanceScaled(pValue);
				}
			}
		}

		internal void RecalcSegmentsPerimeter(BBPointF endPoint)
		{
			RecalcPerimeter(endPoint, segmentsInteraction.Verts);
		}

		/// <summary>
		/// One scaled diameter also gives area and circumference. For d = 2, area = 2 × 2 / 4 × π ≈
		/// 3.14 and perimeter = 2π ≈ 6.28, and all three cells are updated.
		/// </summary>
		internal void UpdateDiameter(BBPointF start, BBPointF end)
		{
			if (currentMeasure != null)
			{
				float diameter = GraphicUtil.LineLengthScaled(start, end, currentMeasure);
				currentArea = (diameter * diameter / 4f) * (float)Math.PI;
				currentPerimeter = diameter * (float)Math.PI;
				currentDiameter = diameter;
				measureTable.Diameter.Current = currentMeasure.FormatDistanceScaled(currentDiameter);
				measureTable.Area.Current = currentMeasure.FormatAreaScaled(currentArea);
				measureTable.Perimeter.Current = currentMeasure.FormatDistanceScaled(currentPerimeter);
			}
		}

		/// <summary>
		/// A reference point one unit to the right of the vertex makes the first arm horizontal.
		/// </summary>
		internal void UpdateAngleFromHorizontal(BBPointF vertex, BBPointF end)
		{
			UpdateAngle(new BBPointF(vertex.X + 1f, vertex.Y), vertex, end);
		}

		/// <summary>
		/// A NaN angle leaves the previous value and cell unchanged.
		/// </summary>
		internal void UpdateAngle(BBPointF start, BBPointF vertex, BBPointF end)
		{
			if (currentMeasure != null)
			{
				float angle = GraphicUtil.AngleScaled(start, vertex, end, currentMeasure);
				if (!float.IsNaN(angle))
				{
					currentAngle = angle;
					measureTable.Angle.Current = FormatAngle(currentAngle);
				}
			}
		}

		internal void SetAngle(float angle)
		{
			if (currentMeasure != null)
			{
				currentAngle = angle;
				measureTable.Angle.Current = FormatAngle(currentAngle);
			}
		}

		/// <summary>
		/// If the measure has no angle format yet, one is created first. This is a document change
		/// in its own undo transaction, followed by a display refresh, so merely formatting an
		/// angle can modify the document.
		/// </summary>
		internal string FormatAngle(float angle)
		{
			if (currentMeasure == null)
			{
				return "";
			}

			if (!currentMeasure.HasAngleFormat)
			{
				try
				{
					currentMeasure.Document.TransactionStart(Mirilix.Windows.Properties.Resources.StrUpdateMeasure);
					// The second argument is 10 to the power of the distance precision. For
					// example, precision 2 gives 100.
					currentMeasure.SetAngleFormat(1f, (int)Math.Pow(10, currentMeasure.RawDistancePrecision));
				}
				finally
				{
					currentMeasure.Document.TransactionEnd();
					Mirilix.Framework.Redline.Core.RefreshDisplay();
				}
			}

			return currentMeasure.FormatAngleScaled(angle);
		}

		internal void SetRadius(float radius)
		{
			if (currentMeasure != null)
			{
				currentRadius = radius;
				measureTable.Radius.Current = currentMeasure.FormatDistanceScaled(currentRadius);
			}
		}

		/// <summary>
		/// Volume is the scaled area times the depth converted into the target unit. Without a
		/// volume format the number is shown with the X distance format. UpdatePolygonVolume below
		/// does the same for polygons.
		/// </summary>
		internal void UpdateRectangleVolume(BBPointF corner1, BBPointF corner2)
		{
			if (currentMeasure != null)
			{
				currentVolume = GraphicUtil.GetAreaScaled(corner1, corner2, currentMeasure) * DepthScaledInXUnit;
				if (currentMeasure.VolumeFormat != null)
				{
					measureTable.Volume.Current = currentMeasure.FormatVolumeScaled(currentVolume);
				}
				else
				{
					measureTable.Volume.Current = currentMeasure.XFormat.Format(currentVolume);
				}
			}
		}

		internal void UpdatePolygonVolume(List<PolyPointItem> verts)
		{
			if (currentMeasure != null)
			{
				currentVolume = GraphicUtil.GetAreaScaled(verts, currentMeasure) * DepthScaledInXUnit;
				if (currentMeasure.VolumeFormat != null)
				{
					measureTable.Volume.Current = currentMeasure.FormatVolumeScaled(currentVolume);
				}
				else
				{
					measureTable.Volume.Current = currentMeasure.XFormat.Format(currentVolume);
				}
			}
		}

		/// <summary>
		/// Count needs no scale, so this works with no current measure.
		/// </summary>
		internal void SetCount(int count)
		{
			currentCount = count;
			measureTable.Count.Current = currentCount.ToString();
		}

		/// <summary>
		/// Each Add*ToTotal adds the live value to its running total and shows the total formatted
		/// with the current measure. Count skips the scale check.
		/// </summary>
		internal void AddLengthToTotal()
		{
			if (currentMeasure != null)
			{
				totalLength += currentLength;
				measureTable.Length.Total = currentMeasure.FormatDistanceScaled(totalLength);
			}
		}

		internal void AddAreaToTotal()
		{
			if (currentMeasure != null)
			{
				totalArea += currentArea;
				measureTable.Area.Total = currentMeasure.FormatAreaScaled(totalArea);
			}
		}

		internal void AddPerimeterToTotal()
		{
			if (currentMeasure != null)
			{
				totalPerimeter += currentPerimeter;
				measureTable.Perimeter.Total = currentMeasure.FormatDistanceScaled(totalPerimeter);
			}
		}

		internal void AddDiameterToTotal()
		{
			if (currentMeasure != null)
			{
				totalDiameter += currentDiameter;
				measureTable.Diameter.Total = currentMeasure.FormatDistanceScaled(totalDiameter);
			}
		}

		internal void AddAngleToTotal()
		{
			if (currentMeasure != null)
			{
				totalAngle += currentAngle;
				measureTable.Angle.Total = FormatAngle(totalAngle);
			}
		}

		internal void AddRadiusToTotal()
		{
			if (currentMeasure != null)
			{
				totalRadius += currentRadius;
				measureTable.Radius.Total = currentMeasure.FormatDistanceScaled(totalRadius);
			}
		}

		internal void AddVolumeToTotal()
		{
			if (currentMeasure != null)
			{
				totalVolume += currentVolume;
				measureTable.Volume.Total = currentMeasure.FormatVolumeScaled(totalVolume);
			}
		}

		internal void AddCountToTotal()
		{
			totalCount += currentCount;
			measureTable.Count.Total = totalCount.ToString();
		}

		/// <summary>
		/// Adjusts the count total without updating the table cell.
		/// </summary>
		internal void SubtractCountFromTotal()
		{
			totalCount -= currentCount;
		}

		/// <summary>
		/// Rebuilds the viewport list for a page. Viewport editing is left first because the
		/// rebuild drops the list selection it depends on.
		/// </summary>
		public void RefreshPage(Page pPage)
		{
			if (Mirilix.Framework.Redline.Core.InputManager.CurrentInteraction.Key == "EditViewport")
			{
				Mirilix.Framework.Redline.Core.InputManager.SetDefaultInteraction();
			}

			listBoxViewports.Items.Clear();
			if (pPage != null)
			{
				try
				{
					listBoxViewports.BeginUpdate();
					List<ViewPort> viewPorts = pPage.ViewPorts;
					foreach (ViewPort item in viewPorts)
					{
						// Only rectilinear viewports are listed, so the list can hold fewer
						// entries than the page has viewports.
						if (item.Measure.MeasureType == Measure.MeasureTypeEnu.Rectlinear)
						{
							listBoxViewports.Items.Add(item);
						}
					}
				}
				finally
				{
					listBoxViewports.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Enables depth editing when the document allows comments, no affected annotation is
		/// locked or read-only, and either the tool item or every selected annotation supports
		/// depth, or the current interaction is one of the depth-using keys. With no document, the
		/// editor is disabled.
		/// </summary>
		public void RefreshDepthEnabled()
		{
			DocumentContext activeDocumentContext = Mirilix.Framework.Redline.Core.ActiveDocumentContext;
			if (activeDocumentContext == null)
			{
				textBoxDepth.Enabled = false;
				comboBoxDepthUnit.Enabled = false;
				return;
			}

			bool supportsDepth = false;
			bool canEdit = true;
			// With a tool chest item, only its annotation decides support, and permissions stay
			// editable.
			if (UseTool)
			{
				if (ActiveToolAnnotation is AnnotationMarkup { SupportsDepth: not false })
				{
					supportsDepth = true;
				}
			}
			else
			{
				// An empty selection gives no depth support. The loop stops at the first
				// annotation that lacks it.
				List<Annotation> activeAnnotations = activeDocumentContext.ActiveAnnotations;
				supportsDepth = activeAnnotations.Count > 0;
				canEdit = activeDocumentContext.Document.DocSecurityFlags.CanComment;
				foreach (Annotation item in activeAnnotations)
				{
					if (item.Locked || item.ReadOnly)
					{
						canEdit = false;
					}

					if (!(item is AnnotationMarkup { SupportsDepth: not false }))
					{
						supportsDepth = false;
						break;
					}
				}
			}

			bool isDepthInteraction = Mirilix.Framework.Redline.Core.InputManager.CurrentInteraction.Key == "MeasureVolume" || Mirilix.Framework.Redline.Core.InputManager.CurrentInteraction.Key == "MeasureArea" || Mirilix.Framework.Redline.Core.InputManager.CurrentInteraction.Key == "MeasurePerimeter" || Mirilix.Framework.Redline.Core.InputManager.CurrentInteraction.Key == "AddRectangleSketchToScale" || Mirilix.Framework.Redline.Core.InputManager.CurrentInteraction.Key == "AddPolygonSketchToScale" || Mirilix.Framework.Redline.Core.InputManager.CurrentInteraction.Key == "AddPolylineSketchToScale" || Mirilix.Framework.Redline.Core.InputManager.CurrentInteraction.Key == "AddEllipseSketchToScale" || Mirilix.Framework.Redline.Core.InputManager.CurrentInteraction.Key == "AddSpace" || Mirilix.Framework.Redline.Core.InputManager.CurrentInteraction.Key == "EditSpace";
			comboBoxDepthUnit.Enabled = (textBoxDepth.Enabled = canEdit && (supportsDepth || isDepthInteraction));
		}

		/// <summary>
		/// Fills the panel when no selection summary applies. The subject, label and depth come
		/// from the tool chest item, or from the remembered defaults, and the table shows the
		/// working current and total values. Non-positive values show as "0".
		/// </summary>
		public void RefreshWorkingMeasurements()
		{
			labelSubject.Enabled = (textBoxSubject.Enabled = true);
			AnnotationMarkup annotationMarkup;
			if (UseTool)
			{
				annotationMarkup = ActiveToolAnnotation as AnnotationMarkup;
				textBoxSubject.Text = ((annotationMarkup.Subject != null) ? annotationMarkup.Subject : "");
				// Label editing follows the tool annotation's supported properties; subject
				// editing stays enabled.
				if (annotationMarkup.SupportedProperties.HasFlag(AnnotationPropertyEnu.Label))
				{
					labelLabel.Enabled = (textBoxLabel.Enabled = true);
					textBoxLabel.Text = ((annotationMarkup.Label != null) ? annotationMarkup.Label : "");
				}
				else
				{
					labelLabel.Enabled = (textBoxLabel.Enabled = false);
					textBoxLabel.Text = "";
				}

				if (annotationMarkup.SupportsDepth)
				{
					// The "0.############" format prints up to twelve decimals without trailing
					// zeros, so 2.5 shows as "2.5".
					textBoxDepth.Text = annotationMarkup.Depth.ToString("0.############");
					// The depth unit comes from the annotation's own depth format when it has one,
					// otherwise from its measure's X unit.
					if (annotationMarkup.DepthUnit != null)
					{
						SelectDepthUnit(annotationMarkup.DepthUnit[0].Units);
					}
					else
					{
						SelectDepthUnit(annotationMarkup.Measure.XFormat[0].Units);
					}
				}
				else
				{
					textBoxDepth.Text = defaultDepth;
					if (currentMeasure != null)
					{
						SelectDepthUnit(currentMeasure.XFormat[0].Units);
					}
				}
			}
			else
			{
				labelLabel.Enabled = (textBoxLabel.Enabled = true);
				textBoxSubject.Text = ((defaultSubject != null) ? defaultSubject : "");
				textBoxLabel.Text = ((defaultLabel != null) ? defaultLabel : "");
				textBoxDepth.Text = defaultDepth;
				if (currentMeasure != null)
				{
					SelectDepthUnit(currentMeasure.XFormat[0].Units);
				}
			}

			// With no scale, the table is cleared and the last page or default ratio text is
			// shown.
			if (currentMeasure != null)
			{
				measureTable.Length.Current = ((currentLength > 0f) ? currentMeasure.FormatDistanceScaled(currentLength) : "0");
				measureTable.Area.Current = ((currentArea > 0f) ? currentMeasure.FormatAreaScaled(currentArea) : "0");
				measureTable.Perimeter.Current = ((currentPerimeter > 0f) ? currentMeasure.FormatDistanceScaled(currentPerimeter) : "0");
				measureTable.Diameter.Current = ((currentDiameter > 0f) ? currentMeasure.FormatDistanceScaled(currentDiameter) : "0");
				measureTable.Angle.Current = ((currentAngle > 0f) ? FormatAngle(currentAngle) : "0");
				measureTable.Radius.Current = ((currentRadius > 0f) ? currentMeasure.FormatDistanceScaled(currentRadius) : "0");
				measureTable.Volume.Current = ((currentVolume > 0f) ? currentMeasure.FormatVolumeScaled(currentVolume) : "0");
				measureTable.Count.Current = currentCount.ToString();
				measureTable.Length.Total = ((totalLength > 0f) ? currentMeasure.FormatDistanceScaled(totalLength) : "0");
				measureTable.Area.Total = ((totalArea > 0f) ? currentMeasure.FormatAreaScaled(totalArea) : "0");
				measureTable.Perimeter.Total = ((totalPerimeter > 0f) ? currentMeasure.FormatDistanceScaled(totalPerimeter) : "0");
				measureTable.Diameter.Total = ((totalDiameter > 0f) ? currentMeasure.FormatDistanceScaled(totalDiameter) : "0");
				measureTable.Angle.Total = ((totalAngle > 0f) ? FormatAngle(totalAngle) : "0");
				measureTable.Radius.Total = ((totalRadius > 0f) ? currentMeasure.FormatDistanceScaled(totalRadius) : "0");
				measureTable.Volume.Total = ((totalVolume > 0f) ? currentMeasure.FormatVolumeScaled(totalVolume) : "0");
				measureTable.Count.Total = totalCount.ToString();
				measureTable.Refresh();
				labelScaleValue.Text = currentMeasure.DisplayRatio;
			}
			else
			{
				ClearCurrentMeasurements();
				ClearTotalMeasurements();
				labelScaleValue.Text = displayRatio;
			}
		}

		/// <summary>
		/// Selects the combo item whose culture-invariant text equals the unit string. It leaves
		/// the selection alone when none matches, and the guard keeps the change from converting or
		/// applying depth.
		/// </summary>
		private void SelectDepthUnit(string pUnit)
		{
			try
			{
				updating = true;
				for (int i = 0; i < comboBoxDepthUnit.Items.Count; i++)
				{
					if ((comboBoxDepthUnit.Items[i] as MeasureUnit).ToStringCultureInvariant() == pUnit)
					{
						comboBoxDepthUnit.SelectedIndex = i;
						break;
					}
				}
			}
			finally
			{
				updating = false;
			}
		}

		/// <summary>
		/// Summarises the selected annotations in the table. For each measurement kind, "current"
		/// is the first annotation's value and "total" is the sum, and subject, label, depth and
		/// ratio show only when all agree. It returns false when no measurable annotation is
		/// selected, so callers fall back to RefreshWorkingMeasurements.
		/// </summary>
		public bool RefreshSelectedAnnotations()
		{
			DocumentContext activeDocumentContext = Mirilix.Framework.Redline.Core.ActiveDocumentContext;
			if (activeDocumentContext == null)
			{
				return false;
			}

			List<Annotation> activeAnnotations = activeDocumentContext.ActiveAnnotations;
			// An empty selection also zeros the working values before returning.
			if (activeAnnotations.Count == 0)
			{
				ResetCurrentValues();
				ResetTotalValues();
				return false;
			}

			_ = activeDocumentContext.ActiveAnnotation;
			float lengthSum = 0f;
			float lengthFirst = 0f;
			bool lengthFound = false;
			Measure lengthMeasure = null;
			float areaSum = 0f;
			float areaFirst = 0f;
			bool areaFound = false;
			Measure areaMeasure = null;
			float perimeterSum = 0f;
			float perimeterFirst = 0f;
			bool perimeterFound = false;
			Measure perimeterMeasure = null;
			float diameterSum = 0f;
			float diameterFirst = 0f;
			bool diameterFound = false;
			Measure diameterMeasure = null;
			float angleSum = 0f;
			float angleFirst = 0f;
			bool angleFound = false;
			Measure angleMeasure = null;
			float radiusSum = 0f;
			float radiusFirst = 0f;
			bool radiusFound = false;
			Measure radiusMeasure = null;
			float volumeSum = 0f;
			float volumeFirst = 0f;
			bool volumeFound = false;
			Measure volumeMeasure = null;
			int countSum = 0;
			int countFirst = 0;
			bool countFound = false;
			string commonSubject = null;
			bool subjectFound = false;
			string commonLabel = null;
			bool labelFound = false;
			// The value -1 means no depth annotation yet, and 0 means the depths disagree. Both
			// show as an empty depth box.
			float commonDepth = -1f;
			string commonDepthUnit = "";
			// The fallback depth unit is the page target unit.
			if (inputTargetScale.SelectedUnit != null)
			{
				commonDepthUnit = inputTargetScale.SelectedUnit.ToStringCultureInvariant();
			}

			bool depthFound = false;
			string commonRatio = null;
			bool ratioFound = false;
			bool canEdit = activeDocumentContext.Document.DocSecurityFlags.CanComment;
			foreach (Annotation item in activeAnnotations)
			{
				if (item.Locked || item.ReadOnly)
				{
					canEdit = false;
				}

				bool isFirst = false;
				if (item is AnnotationMarkup annotationMarkup)
				{
					if (annotationMarkup is AnnotationLine { Measure: not null } annotationLine)
					{
						// The first annotation of a kind fixes the reference measure. A later one
						// with different target units sets it to null, which blanks that kind's
						// cells for the rest of the selection. The same pattern repeats for each
						// kind below.
						if (!lengthFound)
						{
							lengthMeasure = annotationLine.Measure;
							lengthFound = true;
							isFirst = true;
						}
						else if (lengthMeasure != null && !lengthMeasure.CompareTargetUnits(annotationLine.Measure))
						{
							lengthMeasure = null;
						}

						if (lengthMeasure != null)
						{
							float lengthScaled = annotationLine.GetLengthScaled();
							lengthSum += lengthScaled;
							if (isFirst)
							{
								lengthFirst = lengthScaled;
							}
						}
					}

					AnnotationMeasureArea annotationMeasureArea = annotationMarkup as AnnotationMeasureArea;
					// Only area annotations with an area-measure intent count as areas.
					// Sketch-to-scale ones are handled under volume.
					if (annotationMeasureArea != null && annotationMeasureArea.Measure != null && AnnotationMeasureArea.IsAreaMeasureIntent(annotationMeasureArea.MeasureIntent))
					{
						if (!areaFound)
						{
							areaMeasure = annotationMeasureArea.Measure;
							areaFound = true;
							isFirst = true;
						}
						else if (areaMeasure != null && !areaMeasure.CompareTargetUnits(annotationMeasureArea.Measure))
						{
							areaMeasure = null;
						}

						if (areaMeasure != null)
						{
							float areaScaled = annotationMeasureArea.GetAreaScaled();
							areaSum += areaScaled;
							if (isFirst)
							{
								areaFirst = areaScaled;
							}
						}
					}

					if (annotationMarkup is AnnotationMeasurePerimeter { Measure: not null } annotationMeasurePerimeter)
					{
						if (!perimeterFound)
						{
							perimeterMeasure = annotationMeasurePerimeter.Measure;
							perimeterFound = true;
							isFirst = true;
						}
						else if (perimeterMeasure != null && !perimeterMeasure.CompareTargetUnits(annotationMeasurePerimeter.Measure))
						{
							perimeterMeasure = null;
						}

						if (perimeterMeasure != null)
						{
							float perimeterScaled = annotationMeasurePerimeter.GetPerimeterScaled();
							perimeterSum += perimeterScaled;
							if (isFirst)
							{
								perimeterFirst = perimeterScaled;
							}
						}
					}

					if (annotationMarkup is AnnotationMeasureDiameter { Measure: not null } annotationMeasureDiameter)
					{
						if (!diameterFound)
						{
							diameterMeasure = annotationMeasureDiameter.Measure;
							diameterFound = true;
							isFirst = true;
						}
						else if (diameterMeasure != null && !diameterMeasure.CompareTargetUnits(annotationMeasureDiameter.Measure))
						{
							diameterMeasure = null;
						}

						if (diameterMeasure != null)
						{
							float diameterScaled = annotationMeasureDiameter.GetDiameterScaled();
							diameterSum += diameterScaled;
							if (isFirst)
							{
								diameterFirst = diameterScaled;
							}
						}
					}

					if (annotationMarkup is AnnotationMeasureAngle { Measure: not null } annotationMeasureAngle)
					{
						if (!angleFound)
						{
							angleMeasure = annotationMeasureAngle.Measure;
							angleFound = true;
							isFirst = true;
						}
						else if (angleMeasure != null && !angleMeasure.CompareTargetUnits(annotationMeasureAngle.Measure))
						{
							angleMeasure = null;
						}

						if (angleMeasure != null)
						{
							float angleScaled = annotationMeasureAngle.GetAngleScaled();
							angleSum += angleScaled;
							if (isFirst)
							{
								angleFirst = angleScaled;
							}
						}
					}

					if (annotationMarkup is AnnotationMeasureRadius { Measure: not null } annotationMeasureRadius)
					{
						if (!radiusFound)
						{
							radiusMeasure = annotationMeasureRadius.Measure;
							radiusFound = true;
							isFirst = true;
						}
						else if (radiusMeasure != null && !radiusMeasure.CompareTargetUnits(annotationMeasureRadius.Measure))
						{
							radiusMeasure = null;
						}

						if (radiusMeasure != null)
						{
							// Radius is converted from raw units with the X format.
							float radiusScaled = annotationMeasureRadius.Measure.XFormat.Convert(annotationMeasureRadius.Radius);
							radiusSum += radiusScaled;
							if (isFirst)
							{
								radiusFirst = radiusScaled;
							}
						}
					}

					// Depth and volume consider only annotations that have a measure and support
					// depth.
					if (annotationMarkup.Measure != null && annotationMarkup.SupportsDepth)
					{
						if (annotationMeasureArea != null && AnnotationMeasureArea.IsSketchToScaleIntent(annotationMeasureArea.MeasureIntent))
						{
							if (!volumeFound)
							{
								volumeMeasure = annotationMeasureArea.Measure;
								volumeFound = true;
								isFirst = true;
							}
							else if (volumeMeasure != null && !volumeMeasure.CompareTargetUnits(annotationMeasureArea.Measure))
							{
								volumeMeasure = null;
							}

							if (volumeMeasure != null)
							{
								float volumeScaled = annotationMeasureArea.GetVolumeScaled();
								volumeSum += volumeScaled;
								if (isFirst)
								{
									volumeFirst = volumeScaled;
								}
							}
						}

						// A depth mismatch is checked first by value with a float comparison, then
						// by unit string; either mismatch sets commonDepth to 0.
						if (!depthFound)
						{
							commonDepth = annotationMarkup.Depth;
							if (annotationMarkup.DepthUnit != null)
							{
								commonDepthUnit = annotationMarkup.DepthUnit[0].Units;
							}
							else if (inputTargetScale.SelectedUnit != null)
							{
								commonDepthUnit = inputTargetScale.SelectedUnit.ToStringCultureInvariant();
							}

							depthFound = true;
						}
						else if (commonDepth > 0f)
						{
							if (!GraphicUtil.CompareFloat(commonDepth, annotationMarkup.Depth))
							{
								commonDepth = 0f;
							}
							else
							{
								string depthUnit = "";
								if (annotationMarkup.DepthUnit != null)
								{
									depthUnit = annotationMarkup.DepthUnit[0].Units;
								}
								else if (inputTargetScale.SelectedUnit != null)
								{
									depthUnit = inputTargetScale.SelectedUnit.ToStringCultureInvariant();
								}

								if (depthUnit != commonDepthUnit)
								{
									commonDepth = 0f;
								}
							}
						}
					}

					// Each top-level count annotation counts itself plus its group children, so a
					// parent with 3 children adds 4. Grouped children are skipped so that none is
					// counted twice.
					if (annotationMarkup is AnnotationMeasureCount { IsGroupedChild: false } annotationMeasureCount)
					{
						if (!countFound)
						{
							countFound = true;
							isFirst = true;
						}

						IReadOnlyList<AnnotationMarkup> groupChildren = annotationMeasureCount.GetGroupChildren();
						int count = 1 + ((groupChildren != null) ? groupChildren.Count : 0);
						countSum += count;
						if (isFirst)
						{
							countFirst = count;
						}
					}

					// Subject, label and ratio are compared only across top-level measure
					// annotations. A null result means they differ, and the box shows empty.
					if (annotationMarkup.IsMeasure && !annotationMarkup.IsGroupedChild)
					{
						if (!subjectFound)
						{
							commonSubject = annotationMarkup.Subject;
							subjectFound = true;
						}
						else if (commonSubject != null && commonSubject != annotationMarkup.Subject)
						{
							commonSubject = null;
						}

						if (!labelFound)
						{
							commonLabel = annotationMarkup.Label;
							labelFound = true;
						}
						else if (commonLabel != null && commonLabel != annotationMarkup.Label)
						{
							commonLabel = null;
						}

						if (annotationMarkup.Measure != null)
						{
							if (!ratioFound)
							{
								commonRatio = annotationMarkup.Measure.DisplayRatio;
								ratioFound = true;
							}
							else if (commonRatio != null && commonRatio != annotationMarkup.Measure.DisplayRatio)
							{
								commonRatio = null;
							}
						}
					}
				}
			}

			// No measurable kind found leaves the table untouched.
			if (!lengthFound && !areaFound && !perimeterFound && !diameterFound && !angleFound && !radiusFound && !volumeFound && !countFound)
			{
				return false;
			}

			// Empty cells mark kinds that are absent or have mixed units. A current value is shown
			// only when the first value is positive.
			measureTable.Length.Current = ((lengthMeasure != null && lengthFirst > 0f) ? lengthMeasure.FormatDistanceScaled(lengthFirst) : "");
			measureTable.Length.Total = ((lengthMeasure != null) ? lengthMeasure.FormatDistanceScaled(lengthSum) : "");
			measureTable.Area.Current = ((areaMeasure != null && areaFirst > 0f) ? areaMeasure.FormatAreaScaled(areaFirst) : "");
			measureTable.Area.Total = ((areaMeasure != null) ? areaMeasure.FormatAreaScaled(areaSum) : "");
			measureTable.Perimeter.Current = ((perimeterMeasure != null && perimeterFirst > 0f) ? perimeterMeasure.FormatDistanceScaled(perimeterFirst) : "");
			measureTable.Perimeter.Total = ((perimeterMeasure != null) ? perimeterMeasure.FormatDistanceScaled(perimeterSum) : "");
			measureTable.Diameter.Current = ((diameterMeasure != null && diameterFirst > 0f) ? diameterMeasure.FormatDistanceScaled(diameterFirst) : "");
			measureTable.Diameter.Total = ((diameterMeasure != null) ? diameterMeasure.FormatDistanceScaled(diameterSum) : "");
			measureTable.Angle.Current = ((angleMeasure != null && angleFirst > 0f) ? angleMeasure.FormatAngleScaled(angleFirst) : "");
			measureTable.Angle.Total = ((angleMeasure != null) ? angleMeasure.FormatAngleScaled(angleSum) : "");
			measureTable.Radius.Current = ((radiusMeasure != null && radiusFirst > 0f) ? radiusMeasure.FormatDistanceScaled(radiusFirst) : "");
			measureTable.Radius.Total = ((radiusMeasure != null && radiusFirst > 0f) ? radiusMeasure.FormatDistanceScaled(radiusSum) : "");
			measureTable.Volume.Current = ((volumeMeasure != null && volumeFirst > 0f) ? volumeMeasure.FormatVolumeScaled(volumeFirst) : "");
			measureTable.Volume.Total = ((volumeMeasure != null) ? volumeMeasure.FormatVolumeScaled(volumeSum) : "");
			measureTable.Count.Current = ((countFirst > 0) ? countFirst.ToString() : "");
			measureTable.Count.Total = ((countSum > 0) ? countSum.ToString() : "");
			// Subject and label stay editable only when the document allows comments and no
			// selected annotation is locked or read-only.
			labelSubject.Enabled = (textBoxSubject.Enabled = canEdit);
			labelLabel.Enabled = (textBoxLabel.Enabled = canEdit);
			textBoxSubject.Text = ((commonSubject != null) ? commonSubject : "");
			textBoxLabel.Text = ((commonLabel != null) ? commonLabel : "");
			// Clearing undo first means Ctrl+Z in the box cannot bring back the previous
			// selection's depth text.
			textBoxDepth.ClearUndo();
			textBoxDepth.Text = ((commonDepth > 0f) ? commonDepth.ToString("0.############") : "");
			SelectDepthUnit(commonDepthUnit);
			labelScaleValue.Text = ((commonRatio != null) ? commonRatio : "");
			measureTable.Refresh();
			return true;
		}

		/// <summary>
		/// Static check usable before the tab exists. If the tab is not loaded, the "useScale"
		/// choice is read from the tab's cached settings and defaults to true. Editing is refused
		/// only when embedded scales are in use, the page has a whole-page viewport, and that
		/// viewport is read-only or calibration is not allowed.
		/// </summary>
		internal static bool CanEditPageScale()
		{
			Page activePage = Mirilix.Framework.Redline.Core.ActivePage;
			if (activePage == null)
			{
				return false;
			}

			DocSecurityFlags docSecurityFlags = activePage.Document.DocSecurityFlags;
			// Calibration needs a local document, or a remote one that supports it. It also needs
			// either edit rights, or comment rights on a document that cannot be saved remotely.
			bool canCalibrate = (activePage.Document.RemoteDocument == null || activePage.Document.RemoteDocument.SupportsCalibration) && ((!docSecurityFlags.CanSaveRemote && docSecurityFlags.CanComment) || docSecurityFlags.CanEdit);
			ViewPort viewPortWholePage = activePage.ViewPortWholePage;
			bool useScale = true;
			if (Mirilix.Framework.Redline.Core.DockTabs.IsLoaded("Measurements"))
			{
				DockTabMeasure2 dockTabMeasure = Mirilix.Framework.Redline.Core.DockTabs["Measurements"] as DockTabMeasure2;
				useScale = dockTabMeasure.checkBoxUseEmbeddedScale.Checked;
			}
			else
			{
				XmlNode xmlNode = Mirilix.Framework.Redline.Core.DockTabs.PeekAtCachedSettings("Measurements");
				if (xmlNode != null)
				{
					XmlNode namedItem = xmlNode.Attributes.GetNamedItem("useScale");
					if (namedItem != null)
					{
						useScale = bool.Parse(namedItem.Value);
					}
				}
			}

			if (useScale && viewPortWholePage != null)
			{
				bool isReadOnly = viewPortWholePage.Readonly || !canCalibrate;
				return !isReadOnly;
			}

			return true;
		}

		/// <summary>
		/// Pulls the whole scale UI from the active page and the selected viewport. All changes
		/// happen under the guard so no handler writes back. pApplyDefaultScale = false keeps the
		/// current inputs when the page has no stored scale.
		/// </summary>
		public void RefreshDisplay(bool pApplyDefaultScale = true)
		{
			try
			{
				updating = true;
				Page activePage = Mirilix.Framework.Redline.Core.ActivePage;
				bool hasPage = activePage != null;
				bool wasVisible = panelMain.Visible;
				bool showPanel = activePage != null;
				panelMain.Visible = showPanel;
				// Lays out once when the panel first becomes visible.
				if (!wasVisible && showPanel)
				{
					panelMain.PerformLayout();
				}

				toolStripMeasure.Enabled = activePage != null;
				// A global snap-to-content preference forces the checkbox on and locks it.
				if (DradeZa.APreferences.Keg.SnapToContent)
				{
					checkBoxSnapToContent.Checked = true;
					checkBoxSnapToContent.Enabled = false;
				}
				else
				{
					checkBoxSnapToContent.Enabled = true;
				}

				if (hasPage)
				{
					DocSecurityFlags docSecurityFlags = activePage.Document.DocSecurityFlags;
					if (docSecurityFlags.CanComment)
					{
						// On documents without comment rights the box is unchecked and disabled,
						// while createAnnotations keeps the user's choice for later documents.
						checkBoxMakeAnnotation.Checked = createAnnotations;
						checkBoxMakeAnnotation.Enabled = true;
					}
					else
					{
						checkBoxMakeAnnotation.Checked = false;
						checkBoxMakeAnnotation.Enabled = false;
					}

					bool canCalibrate = (activePage.Document.RemoteDocument == null || activePage.Document.RemoteDocument.SupportsCalibration) && ((!docSecurityFlags.CanSaveRemote && docSecurityFlags.CanComment) || docSecurityFlags.CanEdit);
					checkBoxStoreScaleInPage.Enabled = (checkBoxUseEmbeddedScale.Checked && canCalibrate);
					ViewPort viewPortWholePage = activePage.ViewPortWholePage;
					bool isReadOnly;
					// A page with a stored whole-page scale and embedded scales in use: the inputs
					// mirror that stored scale and are locked when the viewport is read-only or
					// calibration is not allowed.
					if (checkBoxUseEmbeddedScale.Checked && viewPortWholePage != null)
					{
						isReadOnly = viewPortWholePage.Readonly || !canCalibrate;
						if (checkBoxStoreScaleInPage.Enabled)
						{
							checkBoxStoreScaleInPage.Enabled = !isReadOnly;
						}

						inputBaseScale.ReadOnly = isReadOnly;
						inputTargetScale.ReadOnly = isReadOnly;
						inputBaseScaleY.ReadOnly = isReadOnly;
						inputTargetScaleY.ReadOnly = isReadOnly;
						labelScaleEquals.Enabled = !inputTargetScale.ReadOnly;
						labelScaleEqualsY.Enabled = !inputBaseScaleY.ReadOnly;
						labelX.Enabled = (labelY.Enabled = !isReadOnly);
						checkBoxSeparateVerticalScale.Enabled = !isReadOnly;
						buttonScaleCalibrate.Enabled = !isReadOnly;
						buttonScaleCalibrateY.Enabled = !isReadOnly;
						labelScalePrecision.Enabled = (comboBoxScalePrecision.Enabled = !isReadOnly);
						checkBoxIndependentUnits.Enabled = !isReadOnly;
						comboBoxAreaUnit.Enabled = (comboBoxVolumeUnit.Enabled = !isReadOnly);
						labelAreaUnit.Enabled = (labelVolumeUnit.Enabled = !isReadOnly);
						// The box is checked while the guard is up, so this does not trigger
						// storing or deleting the page scale.
						checkBoxStoreScaleInPage.Checked = true;
						buttonRecalculate.Enabled = false;
						// A stored Y format turns the separate vertical scale on and shows its
						// row.
						if (viewPortWholePage.Measure.YFormat != null)
						{
							checkBoxSeparateVerticalScale.Checked = true;
							panelScaleBaseY.Visible = true;
							panelScaleTargetY.Visible = true;
							labelScaleEqualsY.Visible = true;
						}
						else
						{
							checkBoxSeparateVerticalScale.Checked = false;
							panelScaleBaseY.Visible = false;
							panelScaleTargetY.Visible = false;
							labelScaleEqualsY.Visible = false;
						}

						// Splits the stored measure back into units, values, precision and
						// optional area and volume units.
						measureUnitManager.ParseMeasure(viewPortWholePage.Measure, out var pBaseUnit, out var pTargetUnit, out var pBaseScalingValue, out var pTargetScalingValue, out var pBaseUnitY, out var pTargetUnitY, out var pBaseScalingValueY, out var pTargetScalingValueY, out var pPrecision, out var pAreaUnit, out var pVolumeUnit);
						inputBaseScale.SelectedUnit = pBaseUnit;
						inputTargetScale.SelectedUnit = pTargetUnit;
						inputBaseScale.TextValue = pBaseScalingValue;
						inputTargetScale.TextValue = pTargetScalingValue;
						if (pBaseUnitY != null)
						{
							// On pages rotated 90 or 270 degrees the stored X and Y scales are
							// shown swapped, so the X inputs describe the on-screen horizontal
							// direction. StoreScaleInPage swaps them back when saving.
							if (activePage.Rotate == 0 || activePage.Rotate == 180)
							{
								inputBaseScaleY.SelectedUnit = pBaseUnitY;
								inputTargetScaleY.SelectedUnit = pTargetUnitY;
								inputBaseScaleY.TextValue = pBaseScalingValueY;
								inputTargetScaleY.TextValue = pTargetScalingValueY;
							}
							else
							{
								inputBaseScale.SelectedUnit = pBaseUnitY;
								inputTargetScale.SelectedUnit = pTargetUnitY;
								inputBaseScale.TextValue = pBaseScalingValueY;
								inputTargetScale.TextValue = pTargetScalingValueY;
								inputBaseScaleY.SelectedUnit = pBaseUnit;
								inputTargetScaleY.SelectedUnit = pTargetUnit;
								inputBaseScaleY.TextValue = pBaseScalingValue;
								inputTargetScaleY.TextValue = pTargetScalingValue;
							}
						}

						// Either stored unit turns independent units on; a missing one falls back
						// to the unit derived from the target unit.
						if (pAreaUnit != null || pVolumeUnit != null)
						{
							checkBoxIndependentUnits.Checked = true;
							if (pAreaUnit != null)
							{
								comboBoxAreaUnit.SelectedItem = pAreaUnit;
							}
							else
							{
								SelectDefaultAreaUnit();
							}

							if (pVolumeUnit != null)
							{
								comboBoxVolumeUnit.SelectedItem = pVolumeUnit;
							}
							else
							{
								SelectDefaultVolumeUnit();
							}
						}
						else
						{
							SelectDefaultAreaUnit();
							SelectDefaultVolumeUnit();
						}

						// The precision list depends on whether the target unit uses fractions.
						if (pTargetUnit != null)
						{
							measureUnitManager.PopulatePrecisionComboBox(comboBoxScalePrecision, pTargetUnit.LastMeasureUnit.Fraction);
						}

						// If the stored precision is not in the list, the list is rebuilt in full
						// and index 1 is selected.
						comboBoxScalePrecision.SelectedItem = pPrecision;
						if (comboBoxScalePrecision.SelectedItem == null)
						{
							measureUnitManager.PopulatePrecisionComboBox(comboBoxScalePrecision);
							comboBoxScalePrecision.SelectedIndex = 1;
						}

						displayRatio = viewPortWholePage.Measure.DisplayRatio;
						// On a rotated page the axis names in the ratio text are swapped along
						// with the inputs. For example, "in X a, in Y b" becomes "in X b, in Y a".
						// Replace changes every X or Y character in each half, not only the axis
						// name.
						if (viewPortWholePage.Measure.YFormat != null && (activePage.Rotate == 90 || activePage.Rotate == 270))
						{
							string[] parts = displayRatio.Split(',');
							if (parts.Length == 2 && parts[0].IndexOf('X') >= 0 && parts[1].IndexOf('Y') >= 0)
							{
								parts[0] = parts[0].Trim().Replace('X', 'Y');
								parts[1] = parts[1].Trim().Replace('Y', 'X');
								displayRatio = $"{parts[1]}, {parts[0]}";
							}
						}
					}
					else
					{
						// No stored page scale: everything is editable, and the Y row follows the
						// checkbox.
						inputBaseScale.ReadOnly = false;
						inputTargetScale.ReadOnly = false;
						labelScaleEquals.Enabled = true;
						buttonScaleCalibrate.Enabled = true;
						labelScalePrecision.Enabled = (comboBoxScalePrecision.Enabled = true);
						inputBaseScaleY.ReadOnly = false;
						inputTargetScaleY.ReadOnly = false;
						labelX.Enabled = (labelY.Enabled = (labelScaleEqualsY.Enabled = true));
						buttonScaleCalibrateY.Enabled = true;
						comboBoxAreaUnit.Enabled = true;
						comboBoxVolumeUnit.Enabled = true;
						labelVolumeUnit.Enabled = (labelAreaUnit.Enabled = true);
						checkBoxStoreScaleInPage.Checked = false;
						buttonRecalculate.Enabled = true;
						checkBoxSeparateVerticalScale.Enabled = true;
						checkBoxIndependentUnits.Enabled = true;
						if (checkBoxSeparateVerticalScale.Checked)
						{
							panelScaleBaseY.Visible = true;
							panelScaleTargetY.Visible = true;
							labelScaleEqualsY.Visible = true;
						}
						else
						{
							panelScaleBaseY.Visible = false;
							panelScaleTargetY.Visible = false;
							labelScaleEqualsY.Visible = false;
						}

						if (pApplyDefaultScale)
						{
							// The default scale is loaded into the inputs. With a separate
							// vertical scale on a rotated page, the X and Y defaults go into the
							// opposite rows, mirroring how ApplyScale stored them.
							if (!checkBoxSeparateVerticalScale.Checked)
							{
								inputBaseScale.SelectedUnit = defaultBaseUnit;
								inputTargetScale.SelectedUnit = defaultTargetUnit;
								inputBaseScale.TextValue = defaultBaseValue;
								inputTargetScale.TextValue = defaultTargetValue;
							}
							else if (activePage.Rotate == 0 || activePage.Rotate == 180)
							{
								inputBaseScale.SelectedUnit = defaultBaseUnit;
								inputTargetScale.SelectedUnit = defaultTargetUnit;
								inputBaseScale.TextValue = defaultBaseValue;
								inputTargetScale.TextValue = defaultTargetValue;
								inputBaseScaleY.SelectedUnit = defaultBaseUnitY;
								inputTargetScaleY.SelectedUnit = defaultTargetUnitY;
								inputBaseScaleY.TextValue = defaultBaseValueY;
								inputTargetScaleY.TextValue = defaultTargetValueY;
							}
							else
							{
								inputBaseScale.SelectedUnit = defaultBaseUnitY;
								inputTargetScale.SelectedUnit = defaultTargetUnitY;
								inputBaseScale.TextValue = defaultBaseValueY;
								inputTargetScale.TextValue = defaultTargetValueY;
								inputBaseScaleY.SelectedUnit = defaultBaseUnit;
								inputTargetScaleY.SelectedUnit = defaultTargetUnit;
								inputBaseScaleY.TextValue = defaultBaseValue;
								inputTargetScaleY.TextValue = defaultTargetValue;
							}

							// The precision index selected is the one last stored for the default
							// target unit.
							measureUnitManager.PopulatePrecisionComboBox(comboBoxScalePrecision, defaultTargetUnit.LastMeasureUnit.Fraction);
							comboBoxScalePrecision.SelectedIndex = measureUnitManager.LookupPrecisionIndex(defaultTargetUnit);
							displayRatio = measureUnitManager.FormatDisplayRatio(defaultBaseUnit, defaultTargetUnit, defaultBaseValue, defaultTargetValue);
							if (checkBoxSeparateVerticalScale.Checked)
							{
								// With a separate Y scale the ratio reads "in X …, in Y …" and
								// gets the same rotation swap as stored scales.
								displayRatio = $"in X {displayRatio}, in Y {measureUnitManager.FormatDisplayRatio(defaultBaseUnitY, defaultTargetUnitY, defaultBaseValueY, defaultTargetValueY)}";
								if (activePage.Rotate == 90 || activePage.Rotate == 270)
								{
									string[] parts = displayRatio.Split(',');
									if (parts.Length == 2 && parts[0].IndexOf('X') >= 0 && parts[1].IndexOf('Y') >= 0)
									{
										parts[0] = parts[0].Trim().Replace('X', 'Y');
										parts[1] = parts[1].Trim().Replace('Y', 'X');
										displayRatio = $"{parts[1]}, {parts[0]}";
									}
								}
							}

							if (defaultAreaUnit != null || defaultVolumeUnit != null)
							{
								checkBoxIndependentUnits.Checked = true;
								comboBoxAreaUnit.SelectedItem = defaultAreaUnit;
								comboBoxVolumeUnit.SelectedItem = defaultVolumeUnit;
							}
							else
							{
								checkBoxIndependentUnits.Checked = false;
							}
						}
					}

					// Called directly so the scale panel's layout matches the rows just shown or
					// hidden.
					collapsePanelScale_Resize(null, null);
					// Viewport section: with a selected viewport, its inputs mirror that
					// viewport's measure, with the same read-only and rotation rules as the page
					// scale.
					ViewPort selectedViewPort = listBoxViewports.SelectedItem as ViewPort;
					if (selectedViewPort != null)
					{
						isReadOnly = selectedViewPort.Readonly || !canCalibrate;
						MeasureUnit viewportBaseUnit = null;
						MeasureUnit viewportTargetUnit = null;
						string viewportBaseValue = null;
						string viewportTargetValue = null;
						MeasureUnit viewportBaseUnitY = null;
						MeasureUnit viewportTargetUnitY = null;
						string viewportBaseValueY = null;
						string viewportTargetValueY = null;
						APrecision viewportPrecision = null;
						MeasureUnit viewportAreaUnit = null;
						MeasureUnit viewportVolumeUnit = null;
						inputBaseViewport.ReadOnly = isReadOnly;
						inputBaseViewportY.ReadOnly = isReadOnly;
						inputTargetViewport.ReadOnly = isReadOnly;
						inputTargetViewportY.ReadOnly = isReadOnly;
						labelViewportEquals.Enabled = !isReadOnly;
						labelViewportEqualsY.Enabled = !isReadOnly;
						labelViewportX.Enabled = (labelViewportY.Enabled = !isReadOnly);
						labelViewportVolumeUnit.Enabled = (labelViewportAreaUnit.Enabled = !isReadOnly);
						comboBoxViewportAreaUnit.Enabled = !isReadOnly;
						comboBoxViewportVolumeUnit.Enabled = !isReadOnly;
						buttonViewportCalibrate.Enabled = !isReadOnly;
						buttonViewportCalibrateY.Enabled = !isReadOnly;
						checkBoxViewportSeparateVerticalScale.Enabled = !isReadOnly;
						checkBoxViewportIndependentUnits.Enabled = !isReadOnly;
						labelViewportPrecision.Enabled = (comboBoxViewportPrecision.Enabled = !isReadOnly);
						if (selectedViewPort.Measure.YFormat != null)
						{
							checkBoxViewportSeparateVerticalScale.Checked = true;
							panelViewportBaseY.Visible = true;
							panelViewportTargetY.Visible = true;
							labelViewportEqualsY.Visible = true;
						}
						else
						{
							checkBoxViewportSeparateVerticalScale.Checked = false;
							panelViewportBaseY.Visible = false;
							panelViewportTargetY.Visible = false;
							labelViewportEqualsY.Visible = false;
						}

						measureUnitManager.ParseMeasure(selectedViewPort.Measure, out viewportBaseUnit, out viewportTargetUnit, out viewportBaseValue, out viewportTargetValue, out viewportBaseUnitY, out viewportTargetUnitY, out viewportBaseValueY, out viewportTargetValueY, out viewportPrecision, out viewportAreaUnit, out viewportVolumeUnit);
						inputBaseViewport.SelectedUnit = viewportBaseUnit;
						inputTargetViewport.SelectedUnit = viewportTargetUnit;
						inputBaseViewport.TextValue = viewportBaseValue;
						inputTargetViewport.TextValue = viewportTargetValue;
						// On rotated pages the stored X and Y scales go into the opposite input
						// rows.
						if (viewportBaseUnitY != null)
						{
							if (selectedViewPort.Page.Rotate == 0 || selectedViewPort.Page.Rotate == 180)
							{
								inputBaseViewportY.SelectedUnit = viewportBaseUnitY;
								inputTargetViewportY.SelectedUnit = viewportTargetUnitY;
								inputBaseViewportY.TextValue = viewportBaseValueY;
								inputTargetViewportY.TextValue = viewportTargetValueY;
							}
							else
							{
								inputBaseViewportY.SelectedUnit = viewportBaseUnit;
								inputTargetViewportY.SelectedUnit = viewportTargetUnit;
								inputBaseViewportY.TextValue = viewportBaseValue;
								inputTargetViewportY.TextValue = viewportTargetValue;
								inputBaseViewport.SelectedUnit = viewportBaseUnitY;
								inputTargetViewport.SelectedUnit = viewportTargetUnitY;
								inputBaseViewport.TextValue = viewportBaseValueY;
								inputTargetViewport.TextValue = viewportTargetValueY;
							}
						}

						if (viewportTargetUnit != null)
						{
							measureUnitManager.PopulatePrecisionComboBox(comboBoxViewportPrecision, viewportTargetUnit.LastMeasureUnit.Fraction);
							comboBoxViewportPrecision.SelectedItem = viewportPrecision;
						}
						else
						{
							comboBoxViewportPrecision.SelectedItem = null;
						}

						if (viewportAreaUnit != null || viewportVolumeUnit != null)
						{
							checkBoxViewportIndependentUnits.Checked = true;
							if (viewportAreaUnit != null)
							{
								comboBoxViewportAreaUnit.SelectedItem = viewportAreaUnit;
							}
							else
							{
								SelectDefaultViewportAreaUnit();
							}

							if (viewportVolumeUnit != null)
							{
								comboBoxViewportVolumeUnit.SelectedItem = viewportVolumeUnit;
							}
							else
							{
								SelectDefaultViewportVolumeUnit();
							}
						}

						// Moving up needs a previous entry that is also editable, so a read-only
						// neighbour is never displaced. Down is the mirror case.
						buttonUp.Enabled = (canCalibrate && listBoxViewports.SelectedIndex > 0 && !isReadOnly && !(listBoxViewports.Items[listBoxViewports.SelectedIndex - 1] as ViewPort).Readonly);
						buttonDown.Enabled = (canCalibrate && listBoxViewports.SelectedIndex < listBoxViewports.Items.Count - 1 && !isReadOnly && !(listBoxViewports.Items[listBoxViewports.SelectedIndex + 1] as ViewPort).Readonly);
						buttonDelete.Enabled = (canCalibrate && !isReadOnly);
						buttonViewportModify.Enabled = (canCalibrate && !isReadOnly);
					}
					else
					{
						// No selected viewport: the viewport inputs show the default scale,
						// locked.
						inputBaseViewport.ReadOnly = true;
						inputTargetViewport.ReadOnly = true;
						labelViewportEquals.Enabled = false;
						checkBoxViewportSeparateVerticalScale.Enabled = false;
						buttonViewportCalibrate.Enabled = false;
						labelViewportPrecision.Enabled = (comboBoxViewportPrecision.Enabled = false);
						inputBaseViewport.SelectedUnit = defaultBaseUnit;
						inputTargetViewport.SelectedUnit = defaultTargetUnit;
						inputBaseViewport.TextValue = defaultBaseValue;
						inputTargetViewport.TextValue = defaultTargetValue;
						checkBoxViewportSeparateVerticalScale.Checked = false;
						panelViewportBaseY.Visible = false;
						panelViewportTargetY.Visible = false;
						labelViewportEqualsY.Visible = false;
						measureUnitManager.PopulatePrecisionComboBox(comboBoxViewportPrecision, defaultTargetUnit.LastMeasureUnit.Fraction);
						comboBoxViewportPrecision.SelectedIndex = measureUnitManager.LookupPrecisionIndex(defaultTargetUnit);
						buttonUp.Enabled = false;
						buttonDown.Enabled = false;
						buttonDelete.Enabled = false;
						buttonViewportModify.Enabled = false;
						checkBoxViewportIndependentUnits.Checked = false;
						checkBoxViewportIndependentUnits.Enabled = false;
					}

					// Viewport add and clear depend only on permission and list contents, not on
					// the selection.
					collapsePanelViewports_Resize(null, null);
					buttonViewportAdd.Enabled = canCalibrate;
					buttonViewportClearAll.Enabled = (canCalibrate && listBoxViewports.Items.Count > 0);
					// A selected measure annotation means RefreshSelectedAnnotations owns the
					// ratio label, so it is left alone here.
					bool hasMeasureSelected = false;
					DocumentContext activeDocumentContext = Mirilix.Framework.Redline.Core.ActiveDocumentContext;
					foreach (Annotation item in activeDocumentContext.ActiveAnnotations)
					{
						if (item is AnnotationMarkup { IsMeasure: not false })
						{
							hasMeasureSelected = true;
							break;
						}
					}

					if (!hasMeasureSelected)
					{
						labelScaleValue.Text = displayRatio;
					}

					RefreshDepthEnabled();
				}
			}
			finally
			{
				updating = false;
			}
		}

		/// <summary>
		/// Handler for Measure.OnMeasurementMigration. It supplies a measure built from the current
		/// inputs, or null when they are invalid.
		/// </summary>
		private Measure MigrateMeasurement(Annotation annotation)
		{
			return BuildMeasureFromScale();
		}

		private float RemeasureLength(Measure measure, string value)
		{
			return measureUnitManager.RemeasureLength(measure, value);
		}

		/// <summary>
		/// Builds a throwaway measure from the page inputs on the core's temp page, reusing its
		/// first viewport or adding one, so nothing is written to the open document. It returns
		/// null if any required input is invalid.
		/// </summary>
		private Measure BuildMeasureFromScale()
		{
			MeasureUnit baseUnit = inputBaseScale.SelectedUnit;
			MeasureUnit targetUnit = inputTargetScale.SelectedUnit;
			MeasureUnit baseUnitY = inputBaseScaleY.SelectedUnit;
			MeasureUnit targetUnitY = inputTargetScaleY.SelectedUnit;
			if (!inputBaseScale.IsValid())
			{
				return null;
			}

			if (!inputTargetScale.IsValid())
			{
				return null;
			}

			if (checkBoxSeparateVerticalScale.Checked)
			{
				if (!inputBaseScaleY.IsValid())
				{
					return null;
				}

				if (!inputTargetScaleY.IsValid())
				{
					return null;
				}
			}

			// The temp page's first viewport is reused, so each call rewrites the same viewport's
			// measure.
			PDF.Page tempPage = Mirilix.Framework.Redline.Core.TempPage;
			List<ViewPort> viewPorts = tempPage.ViewPorts;
			ViewPort viewPort = null;
			viewPort = ((viewPorts.Count != 0) ? viewPorts[0] : tempPage.AddViewport());
			Measure measure = viewPort.Measure;
			MeasureDefinition definitionX = new MeasureDefinition(baseUnit, targetUnit, inputBaseScale.TextValue, inputTargetScale.TextValue, comboBoxScalePrecision.SelectedItem as APrecision);
			MeasureDefinition definitionY = null;
			if (checkBoxSeparateVerticalScale.Checked)
			{
				definitionY = new MeasureDefinition(baseUnitY, targetUnitY, inputBaseScaleY.TextValue, inputTargetScaleY.TextValue, comboBoxScalePrecision.SelectedItem as APrecision);
			}
			else
			{
				measure.ClearYFormat();
			}

			MeasureUnit areaUnit = null;
			MeasureUnit volumeUnit = null;
			if (checkBoxIndependentUnits.Checked)
			{
				areaUnit = comboBoxAreaUnit.SelectedItem as MeasureUnit;
				volumeUnit = comboBoxVolumeUnit.SelectedItem as MeasureUnit;
			}

			bool isRotated = false;
			if (Mirilix.Framework.Redline.Core.ActivePage != null && (Mirilix.Framework.Redline.Core.ActivePage.Rotate == 90 || Mirilix.Framework.Redline.Core.ActivePage.Rotate == 270))
			{
				isRotated = true;
			}

			// A separate Y scale on a page rotated 90 or 270 degrees is populated with the
			// definitions swapped, matching the on-screen orientation shown in the inputs.
			if (definitionY != null && isRotated)
			{
				measureUnitManager.PopulateMeasure(measure, definitionY, definitionX, areaUnit, volumeUnit);
			}
			else
			{
				measureUnitManager.PopulateMeasure(measure, definitionX, definitionY, areaUnit, volumeUnit);
			}

			viewPort.Rebuild();
			return measure;
		}

		/// <summary>
		/// Creates a named viewport over the given page rectangle, using the viewport inputs as its
		/// scale. Cancelling the name dialog or an invalid input adds nothing, and the validity
		/// check comes after the dialog.
		/// </summary>
		internal void AddViewport(BBRectangleF bounds)
		{
			DialogInputBox dialogInputBox = new DialogInputBox(Mirilix.Windows.Properties.Resources.StrAddViewport, Mirilix.Windows.Properties.Resources.StrSelectNameForNewViewport, Mirilix.Windows.Properties.Resources.StrName + Mirilix.Windows.Properties.Resources.StrColon);
			dialogInputBox.Image = Dialog.DialogBoxImageEnu.MeasurementDialog;
			dialogInputBox.Value = Mirilix.Windows.Properties.Resources.StrViewport;
			if (dialogInputBox.ShowDialog(Mirilix.Framework.Redline.Core.ParentWindow) != DialogResult.OK)
			{
				return;
			}

			MeasureUnit baseUnit = inputBaseViewport.SelectedUnit;
			MeasureUnit targetUnit = inputTargetViewport.SelectedUnit;
			MeasureUnit baseUnitY = inputBaseViewportY.SelectedUnit;
			MeasureUnit targetUnitY = inputTargetViewportY.SelectedUnit;
			if (!inputBaseViewport.IsValid())
			{
				return;
			}

			if (!inputTargetViewport.IsValid())
			{
				return;
			}

			if (checkBoxViewportSeparateVerticalScale.Checked)
			{
				if (!inputBaseViewportY.IsValid())
				{
					return;
				}

				if (!inputTargetViewportY.IsValid())
				{
					return;
				}
			}

			ViewPort viewPort = null;
			Page activePage = Mirilix.Framework.Redline.Core.ActivePage;
			PDF.Document document = activePage.Document;
			try
			{
				document.TransactionStart(Mirilix.Windows.Properties.Resources.StrAddViewport);
				viewPort = activePage.AddViewport();
				viewPort.Name = dialogInputBox.Value;
				// The rectangle becomes corner points. For example, X 10, Y 20, width 100 and
				// height 50 give lower-left (10,20) and upper-right (110,70).
				viewPort.LowerLeftCorner = new BBPointF(bounds.X, bounds.Y);
				viewPort.UpperRightCorner = new BBPointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
				MeasureDefinition definitionX = new MeasureDefinition(baseUnit, targetUnit, inputBaseViewport.TextValue, inputTargetViewport.TextValue, comboBoxViewportPrecision.SelectedItem as APrecision);
				MeasureDefinition definitionY = null;
				if (checkBoxViewportSeparateVerticalScale.Checked)
				{
					definitionY = new MeasureDefinition(baseUnitY, targetUnitY, inputBaseViewportY.TextValue, inputTargetViewportY.TextValue, comboBoxViewportPrecision.SelectedItem as APrecision);
				}
				else
				{
					viewPort.Measure.ClearYFormat();
				}

				MeasureUnit areaUnit = null;
				MeasureUnit volumeUnit = null;
				if (checkBoxViewportIndependentUnits.Checked)
				{
					areaUnit = comboBoxViewportAreaUnit.SelectedItem as MeasureUnit;
					volumeUnit = comboBoxViewportVolumeUnit.SelectedItem as MeasureUnit;
				}

				if (checkBoxViewportSeparateVerticalScale.Checked && (viewPort.Page.Rotate == 90 || viewPort.Page.Rotate == 270))
				{
					measureUnitManager.PopulateMeasure(viewPort.Measure, definitionY, definitionX, areaUnit, volumeUnit);
				}
				else
				{
					measureUnitManager.PopulateMeasure(viewPort.Measure, definitionX, definitionY, areaUnit, volumeUnit);
				}

				viewPort.Rebuild();
				// Every measure annotation on the page is reformatted and rebuilt, so values that
				// now fall under the new viewport update within the same transaction.
				foreach (AnnotationMarkup annotationMarkup in viewPort.Page.Annotations.Markups)
				{
					if (annotationMarkup.IsMeasure)
					{
						annotationMarkup.Edit();
						annotationMarkup.ReformatMeasure();
						annotationMarkup.Rebuild();
					}
				}

				listBoxViewports.Items.Add(viewPort);
			}
			finally
			{
				document.TransactionEnd();
			}

			// The new viewport is selected once the transaction has closed. That selection
			// switches to viewport editing through the list's change handler.
			if (viewPort != null)
			{
				listBoxViewports.SelectedItem = viewPort;
			}
		}

		/// <summary>
		/// Kept during viewport calibration, because UpdateScale then applies the result to the
		/// selected viewport.
		/// </summary>
		internal void ClearViewportSelection()
		{
			if (!calibratingViewport)
			{
				listBoxViewports.SelectedItem = null;
			}
		}

		/// <summary>
		/// Returns true only for changed, parseable text (positive unless allowZero), after
		/// rewriting it in the local number format. Unchanged text returns false without touching
		/// it. Invalid text is put back to the value saved when the box gained focus.
		/// </summary>
		private bool ValidateNumericTextBox(System.Windows.Forms.TextBox textBox, bool allowZero = true)
		{
			if (textBoxOriginalValues.TryGetValue(textBox, out var originalText) && originalText == textBox.Text)
			{
				return false;
			}

			if (Measure.TryParseNumber(textBox.Text, out var number))
			{
				if (allowZero || number > 0f)
				{
					textBox.Text = Mirilix.Core.SharedUtilities.NumberUtil.LocalizeNumericString(textBox.Text);
					return true;
				}
			}

			// Relies on the Enter handler having stored this box's original text.
			textBox.Text = textBoxOriginalValues[textBox];
			return false;
		}

		/// <summary>
		/// Fills a measure from the default X scale only and the page precision combo. The vertical
		/// default is not used.
		/// </summary>
		public void PopulateMeasureWithCurrentDefault(Measure pMeasure)
		{
			MeasureDefinition pMeasureDefY = new MeasureDefinition(defaultBaseUnit, defaultTargetUnit, defaultBaseValue, defaultTargetValue, Precision);
			MeasureUnitManager.PopulateMeasure(pMeasure, pMeasureDefY);
		}

		/// <summary>
		/// Commits the page scale inputs. A page with a stored scale gets it rewritten. Otherwise
		/// the inputs become the new defaults, swapped back to unrotated order on rotated pages.
		/// The final RefreshDisplay then refills the inputs from what was just stored.
		/// </summary>
		private void ApplyScale()
		{
			Page activePage = Mirilix.Framework.Redline.Core.ActivePage;
			if (activePage != null && activePage.ViewPortWholePage != null)
			{
				StoreScaleInPage(activePage);
			}
			else
			{
				// The defaults must be saved before RefreshDisplay, which copies the defaults over
				// the inputs when the page has no stored scale.
				if (!checkBoxSeparateVerticalScale.Checked)
				{
					defaultBaseUnit = inputBaseScale.SelectedUnit;
					defaultTargetUnit = inputTargetScale.SelectedUnit;
					defaultBaseValue = inputBaseScale.TextValue;
					defaultTargetValue = inputTargetScale.TextValue;
				}
				else if (activePage.Rotate == 0 || activePage.Rotate == 180)
				{
					defaultBaseUnit = inputBaseScale.SelectedUnit;
					defaultTargetUnit = inputTargetScale.SelectedUnit;
					defaultBaseValue = inputBaseScale.TextValue;
					defaultTargetValue = inputTargetScale.TextValue;
					defaultBaseUnitY = inputBaseScaleY.SelectedUnit;
					defaultTargetUnitY = inputTargetScaleY.SelectedUnit;
					defaultBaseValueY = inputBaseScaleY.TextValue;
					defaultTargetValueY = inputTargetScaleY.TextValue;
				}
				else
				{
					defaultBaseUnit = inputBaseScaleY.SelectedUnit;
					defaultTargetUnit = inputTargetScaleY.SelectedUnit;
					defaultBaseValue = inputBaseScaleY.TextValue;
					defaultTargetValue = inputTargetScaleY.TextValue;
					defaultBaseUnitY = inputBaseScale.SelectedUnit;
					defaultTargetUnitY = inputTargetScale.SelectedUnit;
					defaultBaseValueY = inputBaseScale.TextValue;
					defaultTargetValueY = inputTargetScale.TextValue;
				}

				// Unchecked independent units leave the saved area and volume defaults as they
				// were; the checkbox handler clears them.
				if (checkBoxIndependentUnits.Checked)
				{
					defaultAreaUnit = comboBoxAreaUnit.SelectedItem as MeasureUnit;
					defaultVolumeUnit = comboBoxVolumeUnit.SelectedItem as MeasureUnit;
				}

				// The chosen precision is remembered per target unit, which is what
				// LookupPrecisionIndex returns later.
				measureUnitManager.StorePrecisionIndex(defaultTargetUnit, comboBoxScalePrecision.SelectedIndex);
			}

			RefreshDisplay();
		}

		/// <summary>
		/// Writes the page inputs into the page's whole-page viewport, creating it if needed, and
		/// moves the page's unassigned measure annotations onto the new scale, all in one undo
		/// transaction.
		/// </summary>
		private bool StoreScaleInPage(Page pPage)
		{
			MeasureUnit baseUnit = inputBaseScale.SelectedUnit;
			MeasureUnit targetUnit = inputTargetScale.SelectedUnit;
			MeasureUnit baseUnitY = inputBaseScaleY.SelectedUnit;
			MeasureUnit targetUnitY = inputTargetScaleY.SelectedUnit;
			_ = inputBaseScale.NumericValue;
			_ = inputTargetScale.NumericValue;
			if (checkBoxSeparateVerticalScale.Checked)
			{
				_ = inputBaseScaleY.NumericValue;
				_ = inputTargetScaleY.NumericValue;
			}

			PDF.Document document = pPage.Document;
			ViewPort viewPort = null;
			try
			{
				document.TransactionStart(Mirilix.Windows.Properties.Resources.StrStoreScale);
				viewPort = pPage.ViewPortWholePage;
				if (viewPort == null)
				{
					viewPort = pPage.AddViewPortWholePage();
				}

				MeasureDefinition definitionX = new MeasureDefinition(baseUnit, targetUnit, inputBaseScale.TextValue, inputTargetScale.TextValue, comboBoxScalePrecision.SelectedItem as APrecision);
				MeasureDefinition definitionY = null;
				if (checkBoxSeparateVerticalScale.Checked)
				{
					definitionY = new MeasureDefinition(baseUnitY, targetUnitY, inputBaseScaleY.TextValue, inputTargetScaleY.TextValue, comboBoxScalePrecision.SelectedItem as APrecision);
				}
				else
				{
					viewPort.Measure.ClearYFormat();
				}

				MeasureUnit areaUnit = null;
				MeasureUnit volumeUnit = null;
				if (checkBoxIndependentUnits.Checked)
				{
					areaUnit = comboBoxAreaUnit.SelectedItem as MeasureUnit;
					volumeUnit = comboBoxVolumeUnit.SelectedItem as MeasureUnit;
				}

				// Swapped on rotated pages only when a separate Y scale exists, mirroring how
				// RefreshDisplay swaps the inputs.
				if (!checkBoxSeparateVerticalScale.Checked || pPage.Rotate == 0 || pPage.Rotate == 180)
				{
					measureUnitManager.PopulateMeasure(viewPort.Measure, definitionX, definitionY, areaUnit, volumeUnit);
				}
				else
				{
					measureUnitManager.PopulateMeasure(viewPort.Measure, definitionY, definitionX, areaUnit, volumeUnit);
				}

				viewPort.Rebuild();
				// Passes false because this runs inside the transaction opened above rather than a
				// batch of its own.
				RecalculatePageMeasurements(pPage, viewPort.Measure, false);
			}
			finally
			{
				document.TransactionEnd();
				Mirilix.Framework.Redline.Core.DoViewRefresh();
			}

			return true;
		}

		/// <summary>
		/// Commits the viewport inputs to the selected viewport and re-points its measure
		/// annotations at the updated measure. It returns false with no selection or invalid
		/// inputs.
		/// </summary>
		private bool ApplyViewportScale()
		{
			ViewPort viewPort = listBoxViewports.SelectedItem as ViewPort;
			if (viewPort == null)
			{
				return false;
			}

			MeasureUnit baseUnit = inputBaseViewport.SelectedUnit;
			MeasureUnit targetUnit = inputTargetViewport.SelectedUnit;
			MeasureUnit baseUnitY = inputBaseViewportY.SelectedUnit;
			MeasureUnit targetUnitY = inputTargetViewportY.SelectedUnit;
			if (!inputBaseViewport.IsValid())
			{
				return false;
			}

			if (!inputTargetViewport.IsValid())
			{
				return false;
			}

			if (checkBoxViewportSeparateVerticalScale.Checked)
			{
				if (!inputBaseViewportY.IsValid())
				{
					return false;
				}

				if (!inputTargetViewportY.IsValid())
				{
					return false;
				}
			}

			PDF.Document document = viewPort.Document;
			try
			{
				document.TransactionStart(Mirilix.Windows.Properties.Resources.StrEditViewport);
				MeasureDefinition definitionX = new MeasureDefinition(baseUnit, targetUnit, inputBaseViewport.TextValue, inputTargetViewport.TextValue, comboBoxViewportPrecision.SelectedItem as APrecision);
				MeasureDefinition definitionY = null;
				if (checkBoxViewportSeparateVerticalScale.Checked)
				{
					definitionY = new MeasureDefinition(baseUnitY, targetUnitY, inputBaseViewportY.TextValue, inputTargetViewportY.TextValue, comboBoxViewportPrecision.SelectedItem as APrecision);
				}
				else
				{
					viewPort.Measure.ClearYFormat();
				}

				MeasureUnit areaUnit = null;
				MeasureUnit volumeUnit = null;
				if (checkBoxViewportIndependentUnits.Checked)
				{
					areaUnit = comboBoxViewportAreaUnit.SelectedItem as MeasureUnit;
					volumeUnit = comboBoxViewportVolumeUnit.SelectedItem as MeasureUnit;
				}

				// The X/Y swap on a 90 or 270 degree page happens only when a separate vertical
				// scale is set, as in the other apply paths.
				if (!checkBoxViewportSeparateVerticalScale.Checked || viewPort.Page.Rotate == 0 || viewPort.Page.Rotate == 180)
				{
					measureUnitManager.PopulateMeasure(viewPort.Measure, definitionX, definitionY, areaUnit, volumeUnit);
				}
				else
				{
					measureUnitManager.PopulateMeasure(viewPort.Measure, definitionY, definitionX, areaUnit, volumeUnit);
				}

				viewPort.Rebuild();
				List<AnnotationMarkup> annotationMarkups = viewPort.Page.Annotations.Markups;
				foreach (AnnotationMarkup item in annotationMarkups)
				{
					// Only annotations already tied to this viewport's measure, and their grouped
					// children with the same measure, are reformatted.
					if (item.IsMeasure && item.Measure != null && item.Measure.ComparePointer(viewPort.Measure))
					{
						item.Edit();
						item.Measure = viewPort.Measure;
						item.ReformatMeasure();
						item.Rebuild();
						if (item.IsGroupedParent)
						{
							foreach (AnnotationMarkup groupChild in item.GetGroupChildren())
							{
								if (groupChild.Measure.ComparePointer(viewPort.Measure))
								{
									groupChild.Edit();
									groupChild.Measure = viewPort.Measure;
									groupChild.ReformatMeasure();
									groupChild.Rebuild();
								}
							}
						}
					}
				}

				Mirilix.Framework.Redline.Core.DoViewRefresh();
				return true;
			}
			finally
			{
				document.TransactionEnd();
			}
		}

		/// <summary>
		/// Removes the whole-page viewport in an undo transaction. Annotations keep whatever
		/// measure they already hold.
		/// </summary>
		private void DeleteScaleFromPage(Page page)
		{
			PDF.Document document = page.Document;
			try
			{
				document.TransactionStart(Mirilix.Windows.Properties.Resources.StrDeleteScale);
				page.DeleteViewPortWholePage();
			}
			finally
			{
				document.TransactionEnd();
			}

			Mirilix.Framework.Redline.Core.DoViewRefresh();
		}

		/// <summary>
		/// Reassigns pMeasure to every editable measure annotation on the page that is not tied to
		/// a viewport. Count annotations are skipped. The working values are reset, and nothing is
		/// changed unless the document allows comments.
		/// </summary>
		private void RecalculatePageMeasurements(Page pPage, Measure pMeasure, bool pBatch)
		{
			ResetCurrentValues();
			ResetTotalValues();
			if (pPage == null)
			{
				return;
			}

			PDF.Document document = pPage.Document;
			if (!document.DocSecurityFlags.CanComment)
			{
				return;
			}

			try
			{
				// The Recalculate button batches the edits, while StoreScaleInPage runs this
				// inside its own transaction.
				if (pBatch)
				{
					Mirilix.Framework.Redline.Core.BatchAnnotationManager.Begin(document, Mirilix.Windows.Properties.Resources.StrRecalculateMeasurements);
				}

				List<ViewPort> viewPorts = pPage.ViewPorts;
				List<AnnotationMarkup> annotationMarkups = pPage.Annotations.Markups;
				foreach (AnnotationMarkup item in annotationMarkups)
				{
					if (!(item is AnnotationMeasureCount) && !item.ReadOnly && item.IsMeasure)
					{
						if (item.Measure != null)
						{
							bool inViewport = false;
							// Annotations whose measure belongs to any viewport on the page keep
							// that viewport's scale. Annotations with no measure fall through and
							// get pMeasure.
							foreach (ViewPort item2 in viewPorts)
							{
								if (item.Measure.ComparePointer(item2.Measure))
								{
									inViewport = true;
									break;
								}
							}

							if (inViewport)
							{
								continue;
							}
						}

						item.Edit();
						item.Measure = pMeasure;
						item.ReformatMeasure();
						item.Rebuild();
						// Group children are re-pointed with their parent, whatever measure they
						// held.
						if (item.IsGroupedParent)
						{
							foreach (AnnotationMarkup groupChild in item.GetGroupChildren())
							{
								groupChild.Edit();
								groupChild.Measure = pMeasure;
								groupChild.ReformatMeasure();
								groupChild.Rebuild();
							}
						}
					}
				}
			}
			finally
			{
				if (pBatch)
				{
					Mirilix.Framework.Redline.Core.BatchAnnotationManager.End(document);
				}
			}

			Mirilix.Framework.Redline.Core.DoViewRefresh();
		}

		/// <summary>
		/// A wheel event with the pointer outside the panel is passed to the input manager rather
		/// than scrolling the panel.
		/// </summary>
		private void panelMain_MouseWheel(object sender, MouseEventArgs e)
		{
			if (!panelMain.ClientRectangle.Contains(e.Location))
			{
				Mirilix.Framework.Redline.Core.InputManager.MouseWheel(panelMain, e);
			}
		}

		/// <summary>
		/// Converts the event's location from the sender's coordinates into panelMain's, then lets
		/// the panel scroll.
		/// </summary>
		public override void OnMouseWheel(object sender, MouseEventArgs e)
		{
			if (sender is Control control)
			{
				Point point = control.PointToScreen(e.Location);
				Point point2 = panelMain.PointToClient(point);
				e = new MouseEventArgs(e.Button, e.Clicks, point2.X, point2.Y, e.Delta);
			}

			panelMain.OnMouseWheelWrapper(e);
		}

		private void Core_OnColorUpdate()
		{
			toolStripMeasure.BackColor = ColorUtil.BB_COLOR_TABLE.PanelBackground;
			toolStripMeasure.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.PanelBackground;
			ColorUtil.UpdateSplitButton(radiusSplitButton);
			measureTable.ApplyColorSetting();
		}

		/// <summary>
		/// Only the eight measure tools are remembered. Calibrate, area cutout and the rest leave
		/// lastMeasureType unchanged, so UpdateScale can return to the last measure tool.
		/// </summary>
		private void InputManager_OnAfterInteractionModeSwitch(string interactionKey)
		{
			RefreshDepthEnabled();
			switch (interactionKey)
			{
			case "MeasureLength":
			case "MeasureArea":
			case "MeasurePerimeter":
			case "MeasureDiameter":
			case "MeasureAngle":
			case "MeasureRadius":
			case "MeasureVolume":
			case "MeasureCount":
				lastMeasureType = interactionKey;
				break;
			}
		}

		/// <summary>
		/// Selection changes prefer a summary of the selected annotations and fall back to the
		/// working values.
		/// </summary>
		private void Core_OnAnnotationsSwitch(List<Annotation> annotations)
		{
			if (!RefreshSelectedAnnotations())
			{
				RefreshWorkingMeasurements();
			}

			RefreshDepthEnabled();
		}

		private void Core_OnAnnotationPrimarySwitch(Annotation annotation)
		{
			if (!RefreshSelectedAnnotations())
			{
				RefreshWorkingMeasurements();
			}
		}

		public void DoToolChestSelected()
		{
			RefreshWorkingMeasurements();
		}

		/// <summary>
		/// Updates to temp documents are ignored. So are updates while a batch is queuing;
		/// BatchAnnotationManager_OnEndBatch refreshes once when the batch ends.
		/// </summary>
		private void Documents_OnAnnotationUpdate(Annotation annotation)
		{
			if (!annotation.Document.IsTemp && !Mirilix.Framework.Redline.Core.BatchAnnotationManager.AnyQueing)
			{
				// The refresh is marshalled to the UI thread when the update arrives from
				// elsewhere.
				if (base.InvokeRequired)
				{
					Invoke(new HandlerAnnotation(RefreshForAnnotation), annotation);
				}
				else
				{
					RefreshForAnnotation(annotation);
				}
			}
		}

		private void RefreshForAnnotation(Annotation annotation)
		{
			if (!RefreshSelectedAnnotations())
			{
				RefreshWorkingMeasurements();
			}

			RefreshDepthEnabled();
		}

		/// <summary>
		/// A cancelled batch changes nothing, so no refresh runs.
		/// </summary>
		private void BatchAnnotationManager_OnEndBatch(List<BatchAnnotationManager.AnnEventItem> items, string description, bool cancelled, bool arg4, bool arg5)
		{
			if (!cancelled && !RefreshSelectedAnnotations())
			{
				RefreshWorkingMeasurements();
			}
		}

		private void Keg_OnSnapToContentChanged(bool snap)
		{
			RefreshDisplay();
		}

		/// <summary>
		/// Skipped while RefreshDisplay is running, so a page switch it triggers does not start
		/// another refresh.
		/// </summary>
		private void Core_OnDocumentContextPageSwitch(DocumentContext context)
		{
			if (!updating)
			{
				RefreshDisplay();
				RefreshPage(Mirilix.Framework.Redline.Core.ActivePage);
			}
		}

		private void Core_OnPDFARefresh(PDF.Document document)
		{
			DocumentContext activeDocumentContext = Mirilix.Framework.Redline.Core.ActiveDocumentContext;
			if (activeDocumentContext != null && activeDocumentContext.Document == document)
			{
				RefreshDisplay();
				RefreshPage(activeDocumentContext.ActivePage);
			}
		}

		private void Documents_OnDocSaved(PDF.Document document)
		{
			DocumentContext activeDocumentContext = Mirilix.Framework.Redline.Core.ActiveDocumentContext;
			// The double negation means the saved document is the active one.
			if (activeDocumentContext != null && !(document != activeDocumentContext.Document))
			{
				RefreshDisplay();
				RefreshPage(activeDocumentContext.ActivePage);
			}
		}

		private void Core_OnDocumentContextSwitch(DocumentContext context)
		{
			RefreshDisplay();
			if (context != null)
			{
				RefreshPage(Mirilix.Framework.Redline.Core.ActivePage);
			}
		}

		/// <summary>
		/// Owner-draw setup waits for load completion because it depends on the system scale. The
		/// viewport area and volume combos are not set up here.
		/// </summary>
		private void Core_OnRedlineLoadComplete()
		{
			SetupCombobox(comboBoxScalePrecision);
			SetupCombobox(comboBoxViewportPrecision);
			SetupCombobox(comboBoxDepthUnit);
			SetupCombobox(comboBoxAreaUnit);
			SetupCombobox(comboBoxVolumeUnit);
			RefreshDisplay();
		}

		/// <summary>
		/// Refreshes only after the last document closes for good, leaving the panel hidden.
		/// </summary>
		private void Documents_OnDocClosed(PDF.Document document, bool reopening)
		{
			if (!reopening && Mirilix.Framework.Redline.Core.Documents.Count == 0)
			{
				RefreshDisplay();
			}
		}

		private void Documents_OnImportComments(PDF.Document document)
		{
			RefreshDisplay();
			RefreshPage(Mirilix.Framework.Redline.Core.ActivePage);
		}

		/// <summary>
		/// Restores defaults and checkbox states from the tab's settings element under the guard,
		/// then refreshes once the guard is lifted. Missing attributes keep their current values,
		/// except the area and volume units, which are cleared first.
		/// </summary>
		public override void LoadUserSettings(XmlNode pXmlNode)
		{
			try
			{
				updating = true;
				measureUnitManager.LoadUserSettings(pXmlNode);
				// Cleared so that settings without these attributes mean independent units are
				// off.
				defaultAreaUnit = (defaultVolumeUnit = null);
				foreach (XmlAttribute attribute in pXmlNode.Attributes)
				{
					switch (attribute.Name)
					{
					// Any value other than "center" selects ThreePoint.
					case "radiustype":
						if (attribute.Value == "center")
						{
							radiusType = RadiusTypeEnum.Center;
						}
						else
						{
							radiusType = RadiusTypeEnum.ThreePoint;
						}

						break;
					case "baseScale":
						defaultBaseValue = Mirilix.Core.SharedUtilities.NumberUtil.LocalizeNumericString(attribute.Value);
						break;
					case "targetScale":
						defaultTargetValue = Mirilix.Core.SharedUtilities.NumberUtil.LocalizeNumericString(attribute.Value);
						break;
					case "baseUnits":
						defaultBaseUnit = measureUnitManager.ParseBaseUnit(attribute.Value);
						break;
					case "targetUnits":
						defaultTargetUnit = measureUnitManager.ParseTargetUnit(attribute.Value);
						break;
					case "baseScaleY":
						defaultBaseValueY = Mirilix.Core.SharedUtilities.NumberUtil.LocalizeNumericString(attribute.Value);
						break;
					case "targetScaleY":
						defaultTargetValueY = Mirilix.Core.SharedUtilities.NumberUtil.LocalizeNumericString(attribute.Value);
						break;
					case "baseUnitsY":
						defaultBaseUnitY = measureUnitManager.ParseBaseUnit(attribute.Value);
						break;
					case "targetUnitsY":
						defaultTargetUnitY = measureUnitManager.ParseTargetUnit(attribute.Value);
						break;
					case "makeAnnotation":
						checkBoxMakeAnnotation.Checked = bool.Parse(attribute.Value);
						createAnnotations = checkBoxMakeAnnotation.Checked;
						break;
					case "snap":
						checkBoxSnapOrthogonal.Checked = bool.Parse(attribute.Value);
						break;
					case "snapContent":
						snapToContent = bool.Parse(attribute.Value);
						checkBoxSnapToContent.Checked = snapToContent;
						break;
					case "useScale":
						Measure.USE_EMBEDDED_SCALE = bool.Parse(attribute.Value);
						checkBoxUseEmbeddedScale.Checked = Measure.USE_EMBEDDED_SCALE;
						break;
					// The attribute name is spelled exactly as SaveUserSettings writes it; both
					// sides must keep the same spelling.
					case "hightlightViewports":
						Mirilix.Framework.Redline.Core.RevuContextModel.MeasurementCreationContextModel.HighlightViewports = bool.Parse(attribute.Value);
						checkBoxHighlightViewports.Checked = Mirilix.Framework.Redline.Core.RevuContextModel.MeasurementCreationContextModel.HighlightViewports;
						break;
					case "selectedAnnotation":
					{
						// Index mapping: 1 Area, 2 Perimeter, 3 Diameter, 4 Angle, 5 Radius, 6
						// Volume, 7 Count, and any other number Length. SaveUserSettings writes
						// the same indices.
						int selectedIndex = int.Parse(attribute.Value);
						switch (selectedIndex)
						{
						default:
							lastMeasureType = "MeasureLength";
							break;
						case 1:
							lastMeasureType = "MeasureArea";
							break;
						case 2:
							lastMeasureType = "MeasurePerimeter";
							break;
						case 3:
							lastMeasureType = "MeasureDiameter";
							break;
						case 4:
							lastMeasureType = "MeasureAngle";
							break;
						case 5:
							lastMeasureType = "MeasureRadius";
							break;
						case 6:
							lastMeasureType = "MeasureVolume";
							break;
						case 7:
							lastMeasureType = "MeasureCount";
							break;
						}

						break;
					}
					case "subject":
						defaultSubject = attribute.Value;
						textBoxSubject.Text = defaultSubject;
						break;
					case "label":
						defaultLabel = attribute.Value;
						textBoxLabel.Text = defaultLabel;
						break;
					case "depth":
						defaultDepth = Mirilix.Core.SharedUtilities.NumberUtil.LocalizeNumericString(attribute.Value);
						textBoxDepth.Text = defaultDepth;
						break;
					case "areaUnits":
						defaultAreaUnit = measureUnitManager.ParseAreaUnit(attribute.Value);
						break;
					case "volumeUnits":
						defaultVolumeUnit = measureUnitManager.ParseVolumeUnit(attribute.Value);
						break;
					}
				}

				// "Collapsed" child elements are matched to panels by their Text. Keys with no
				// matching panel are ignored.
				Dictionary<string, CollapsePanel> panelsByText = new Dictionary<string, CollapsePanel>();
				foreach (Control control in panelMain.Controls)
				{
					if (control is CollapsePanel collapsePanel)
					{
						panelsByText[collapsePanel.Text] = collapsePanel;
					}
				}

				XmlNodeList xmlNodeList = pXmlNode.SelectNodes("Collapsed");
				foreach (XmlNode item in xmlNodeList)
				{
					string key = item.Attributes.GetNamedItem("Key").Value;
					bool collapsed = bool.Parse(item.FirstChild.Value);
					if (panelsByText.TryGetValue(key, out var panel))
					{
						panel.Collapsed = collapsed;
					}
				}

				base.LoadUserSettings(pXmlNode);
			}
			finally
			{
				updating = false;
			}

			// Refreshing after the guard is lifted applies the loaded defaults to the inputs.
			RefreshDisplay();
		}

		/// <summary>
		/// Writes attributes that LoadUserSettings reads back, followed by the unit manager's
		/// settings and one "Collapsed" element per panel.
		/// </summary>
		public override void SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{
			if (radiusType == RadiusTypeEnum.Center)
			{
				pXmlTextWriter.WriteAttributeString("radiustype", "center");
			}
			else
			{
				pXmlTextWriter.WriteAttributeString("radiustype", "threepoint");
			}

			pXmlTextWriter.WriteAttributeString("baseScale", defaultBaseValue);
			pXmlTextWriter.WriteAttributeString("targetScale", defaultTargetValue);
			pXmlTextWriter.WriteAttributeString("baseUnits", defaultBaseUnit.ToStringCultureInvariant());
			pXmlTextWriter.WriteAttributeString("targetUnits", defaultTargetUnit.ToStringCultureInvariant());
			pXmlTextWriter.WriteAttributeString("baseScaleY", defaultBaseValueY);
			pXmlTextWriter.WriteAttributeString("targetScaleY", defaultTargetValueY);
			pXmlTextWriter.WriteAttributeString("baseUnitsY", defaultBaseUnitY.ToStringCultureInvariant());
			pXmlTextWriter.WriteAttributeString("targetUnitsY", defaultTargetUnitY.ToStringCultureInvariant());
			pXmlTextWriter.WriteAttributeString("makeAnnotation", createAnnotations.ToString());
			pXmlTextWriter.WriteAttributeString("snap", checkBoxSnapOrthogonal.Checked.ToString());
			pXmlTextWriter.WriteAttributeString("snapContent", checkBoxSnapToContent.Checked.ToString());
			pXmlTextWriter.WriteAttributeString("useScale", checkBoxUseEmbeddedScale.Checked.ToString());
			pXmlTextWriter.WriteAttributeString("hightlightViewports", checkBoxHighlightViewports.Checked.ToString());
			// The area and volume units are written only when set, so their absence reloads as
			// "not independent".
			if (defaultAreaUnit != null)
			{
				pXmlTextWriter.WriteAttributeString("areaUnits", defaultAreaUnit.ToStringCultureInvariant());
			}

			if (defaultVolumeUnit != null)
			{
				pXmlTextWriter.WriteAttributeString("volumeUnits", defaultVolumeUnit.ToStringCultureInvariant());
			}

			// Empty subject and label are omitted, leaving the boxes as they are on the next load.
			if (!string.IsNullOrEmpty(defaultSubject))
			{
				pXmlTextWriter.WriteAttributeString("subject", defaultSubject);
			}

			if (!string.IsNullOrEmpty(defaultLabel))
			{
				pXmlTextWriter.WriteAttributeString("label", defaultLabel);
			}

			pXmlTextWriter.WriteAttributeString("depth", defaultDepth);
			// An unrecognised type is saved as 0, which loads as MeasureLength.
			int value = 0;
			switch (lastMeasureType)
			{
			case "MeasureLength":
				value = 0;
				break;
			case "MeasureArea":
				value = 1;
				break;
			case "MeasurePerimeter":
				value = 2;
				break;
			case "MeasureDiameter":
				value = 3;
				break;
			case "MeasureAngle":
				value = 4;
				break;
			case "MeasureRadius":
				value = 5;
				break;
			case "MeasureVolume":
				value = 6;
				break;
			case "MeasureCount":
				value = 7;
				break;
			}

			pXmlTextWriter.WriteAttributeString("selectedAnnotation", value.ToString());
			measureUnitManager.SaveUserSettings(pXmlTextWriter);
			foreach (Control control in panelMain.Controls)
			{
				if (control is CollapsePanel collapsePanel)
				{
					pXmlTextWriter.WriteStartElement("Collapsed");
					pXmlTextWriter.WriteAttributeString("Key", collapsePanel.Text);
					pXmlTextWriter.WriteValue(collapsePanel.Collapsed.ToString());
					pXmlTextWriter.WriteEndElement();
				}
			}

			base.SaveUserSettings(pXmlTextWriter);
		}

		/// <summary>
		/// Switches combos to owner-draw at 96 or 120 DPI, derived from the system X scale × 72;
		/// 1.25 × 72 = 90 matches neither. Item height becomes 14 or 16, and other DPIs keep
		/// default drawing.
		/// </summary>
		public static void SetupCombobox(ComboBox pComboBox)
		{
			int dpi = (int)Math.Round((double)(Mirilix.Framework.Redline.SystemBaseScaleX * 72f));
			switch (dpi)
			{
			case 96:
				pComboBox.DrawMode = DrawMode.OwnerDrawFixed;
				pComboBox.DrawItem += pComboBox_DrawItem;
				pComboBox.ItemHeight = 14;
				break;
			case 120:
				pComboBox.DrawMode = DrawMode.OwnerDrawFixed;
				pComboBox.DrawItem += pComboBox_DrawItem;
				pComboBox.ItemHeight = 16;
				break;
			}
		}

		/// <summary>
		/// Draws each item with TextRenderer and NoPrefix so "&amp;" shows literally. Disabled
		/// items are drawn in gray text with no background fill.
		/// </summary>
		public static void pComboBox_DrawItem(object sender, DrawItemEventArgs e)
		{
			if (e.Index >= 0)
			{
				string text = (sender as ComboBox).Items[e.Index].ToString();
				if (text != null)
				{
					if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
					{
						TextRenderer.DrawText(e.Graphics, text, e.Font, e.Bounds, System.Drawing.SystemColors.GrayText, Color.Transparent, TextFormatFlags.NoPrefix);
					}
					else
					{
						e.DrawBackground();
						TextRenderer.DrawText(e.Graphics, text, e.Font, e.Bounds, e.ForeColor, e.BackColor, TextFormatFlags.NoPrefix);
					}
				}
			}

			// The focus rectangle is drawn even when no item index is given.
			e.DrawFocusRectangle();
		}

		/// <summary>
		/// Lays out the page scale panel by hand: either X/Y rows or a single row, base and target
		/// side by side or stacked, optional area and volume rows, and a fitted panel height.
		/// RefreshDisplay also calls it directly with null arguments.
		/// </summary>
		private void collapsePanelScale_Resize(object sender, EventArgs e)
		{
			// Skipped while collapsed, showing only the header, without a window handle, or when
			// already inside this layout.
			if (collapsePanelScale.Collapsed || inLayout || !IsHandleCreated || collapsePanelScale.Height == collapsePanelScale.HeaderHeight)
			{
				return;
			}

			// Minimum width for base and target on one line. For example, base 80, target 80, "="
			// 10 and Gap 6 give 194, so a 200-wide panel keeps one line and a 190-wide one stacks
			// them.
			int pAreaUnitExcessPadding = panelScaleBase.Width + panelScaleTarget.Width + labelScaleEquals.Width + 4 * Gap;
			if (checkBoxSeparateVerticalScale.Checked)
			{
				pAreaUnitExcessPadding += labelX.Width + Gap;
			}

			try
			{
				// The guard must be raised before Height is set below, because that raises Resize
				// again.
				inLayout = true;
				collapsePanelScale.SuspendLayout();
				if (checkBoxSeparateVerticalScale.Checked)
				{
					labelX.Visible = true;
					labelY.Visible = true;
					labelX.Left = 8;
					labelY.Left = 8;
					panelScaleBase.Left = labelX.Right + Gap;
					buttonScaleCalibrate.Text = Mirilix.Windows.Properties.Resources.StrCalibrateX;
					buttonScaleCalibrateY.Text = Mirilix.Windows.Properties.Resources.StrCalibrateY;
					buttonScaleCalibrateY.Visible = true;
					buttonScaleCalibrate.Top = buttonScaleCalibrateY.Top - buttonScaleCalibrate.Height - Gap;
					comboBoxScalePrecision.Top = buttonScaleCalibrate.Top - comboBoxScalePrecision.Height - Gap;
					labelScalePrecision.Top = comboBoxScalePrecision.Top - labelScalePrecision.Height;
				}
				else
				{
					labelX.Visible = false;
					labelY.Visible = false;
					panelScaleBase.Left = 8;
					buttonScaleCalibrate.Text = Mirilix.Windows.Properties.Resources.StrCalibrate;
					buttonScaleCalibrateY.Visible = false;
					buttonScaleCalibrate.Top = buttonScaleCalibrateY.Top;
					comboBoxScalePrecision.Top = buttonScaleCalibrate.Top - comboBoxScalePrecision.Height - Gap;
					labelScalePrecision.Top = comboBoxScalePrecision.Top - labelScalePrecision.Height;
				}

				labelScaleEquals.Left = panelScaleBase.Right + Gap;
				if (collapsePanelScale.Width > pAreaUnitExcessPadding)
				{
					panelScaleTarget.Location = new Point(labelScaleEquals.Right + Gap, panelScaleBase.Top);
					if (checkBoxSeparateVerticalScale.Checked)
					{
						panelScaleBaseY.Location = new Point(panelScaleBase.Left, panelScaleBase.Bottom + Gap * 2);
						labelScaleEqualsY.Location = new Point(labelScaleEquals.Left, panelScaleBaseY.Top);
						panelScaleTargetY.Location = new Point(labelScaleEqualsY.Right + Gap, panelScaleBaseY.Top);
					}
				}
				else
				{
					panelScaleTarget.Location = new Point(panelScaleBase.Left, panelScaleBase.Bottom + Gap);
					if (checkBoxSeparateVerticalScale.Checked)
					{
						panelScaleBaseY.Location = new Point(panelScaleBase.Left, panelScaleTarget.Bottom + Gap * 2);
						labelScaleEqualsY.Location = new Point(labelScaleEquals.Left, panelScaleBaseY.Top);
						panelScaleTargetY.Location = new Point(panelScaleBaseY.Left, panelScaleBaseY.Bottom + Gap);
					}
				}

				// The X and Y labels are centred vertically on their input rows.
				labelX.Top = panelScaleBase.Top + Math.Abs(panelScaleBase.Height - labelX.Height) / 2;
				labelY.Top = panelScaleBaseY.Top + Math.Abs(panelScaleBaseY.Height - labelY.Height) / 2;
				if (checkBoxIndependentUnits.Checked)
				{
					labelAreaUnit.Visible = true;
					comboBoxAreaUnit.Visible = true;
					labelVolumeUnit.Visible = true;
					comboBoxVolumeUnit.Visible = true;
					if (checkBoxSeparateVerticalScale.Checked)
					{
						labelAreaUnit.Top = panelScaleTargetY.Bottom + Gap * 2;
						comboBoxAreaUnit.Top = labelAreaUnit.Bottom + 2;
						labelVolumeUnit.Top = comboBoxAreaUnit.Bottom + Gap;
						comboBoxVolumeUnit.Top = labelVolumeUnit.Bottom + 2;
					}
					else
					{
						labelAreaUnit.Top = panelScaleTarget.Bottom + Gap * 2;
						comboBoxAreaUnit.Top = labelAreaUnit.Bottom + 2;
						labelVolumeUnit.Top = comboBoxAreaUnit.Bottom + Gap;
						comboBoxVolumeUnit.Top = labelVolumeUnit.Bottom + 2;
					}
				}
				else
				{
					labelAreaUnit.Visible = false;
					comboBoxAreaUnit.Visible = false;
					labelVolumeUnit.Visible = false;
					comboBoxVolumeUnit.Visible = false;
				}

				// The height adds four or five button heights and six or seven gaps below the last
				// input row, plus four combo heights and two gaps for the unit rows.
				int height = 0;
				height = ((!checkBoxSeparateVerticalScale.Checked) ? (panelScaleTarget.Bottom + buttonRecalculate.Height * 4 + Gap * 6) : (panelScaleTargetY.Bottom + buttonRecalculate.Height * 5 + Gap * 7));
				if (checkBoxIndependentUnits.Checked)
				{
					height += comboBoxAreaUnit.Height * 4 + Gap * 2;
				}

				collapsePanelScale.Height = height;
			}
			finally
			{
				collapsePanelScale.ResumeLayout();
				inLayout = false;
			}
		}

		/// <summary>
		/// Same layout rules as the scale panel, applied to the viewport inputs and with the Clear
		/// All button's height used for spacing.
		/// </summary>
		private void collapsePanelViewports_Resize(object sender, EventArgs e)
		{
			if (collapsePanelViewports.Collapsed || inLayout || !IsHandleCreated || collapsePanelViewports.Height == collapsePanelViewports.HeaderHeight)
			{
				return;
			}

			int pAreaUnitExcessPadding = panelViewportBase.Width + panelViewportTarget.Width + labelViewportEquals.Width + 4 * Gap;
			if (checkBoxViewportSeparateVerticalScale.Checked)
			{
				pAreaUnitExcessPadding += labelViewportX.Width + Gap;
			}

			try
			{
				inLayout = true;
				collapsePanelViewports.SuspendLayout();
				if (checkBoxViewportSeparateVerticalScale.Checked)
				{
					labelViewportX.Visible = true;
					labelViewportY.Visible = true;
					labelViewportX.Left = 8;
					labelViewportY.Left = 8;
					panelViewportBase.Left = labelViewportX.Right + Gap;
					buttonViewportCalibrate.Text = Mirilix.Windows.Properties.Resources.StrCalibrateX;
					buttonViewportCalibrateY.Text = Mirilix.Windows.Properties.Resources.StrCalibrateY;
					buttonViewportCalibrateY.Visible = true;
					buttonViewportCalibrate.Top = buttonViewportCalibrateY.Top - buttonViewportCalibrate.Height - Gap;
					comboBoxViewportPrecision.Top = buttonViewportCalibrate.Top - comboBoxViewportPrecision.Height - Gap;
					labelViewportPrecision.Top = comboBoxViewportPrecision.Top - labelViewportPrecision.Height;
				}
				else
				{
					labelViewportX.Visible = false;
					labelViewportY.Visible = false;
					panelViewportBase.Left = 8;
					buttonViewportCalibrate.Text = Mirilix.Windows.Properties.Resources.StrCalibrate;
					buttonViewportCalibrateY.Visible = false;
					buttonViewportCalibrate.Top = buttonViewportCalibrateY.Top;
					comboBoxViewportPrecision.Top = buttonViewportCalibrate.Top - comboBoxViewportPrecision.Height - Gap;
					labelViewportPrecision.Top = comboBoxViewportPrecision.Top - labelViewportPrecision.Height;
				}

				labelViewportEquals.Left = panelViewportBase.Right + Gap;
				if (collapsePanelViewports.Width > pAreaUnitExcessPadding)
				{
					panelViewportTarget.Location = new Point(labelViewportEquals.Right + Gap, panelViewportBase.Top);
					if (checkBoxViewportSeparateVerticalScale.Checked)
					{
						panelViewportBaseY.Location = new Point(panelViewportBase.Left, panelViewportBase.Bottom + Gap * 2);
						labelViewportEqualsY.Location = new Point(labelViewportEquals.Left, panelViewportBaseY.Top);
						panelViewportTargetY.Location = new Point(labelViewportEqualsY.Right + Gap, panelViewportBaseY.Top);
					}
				}
				else
				{
					panelViewportTarget.Location = new Point(panelViewportBase.Left, panelViewportBase.Bottom + Gap);
					if (checkBoxViewportSeparateVerticalScale.Checked)
					{
						panelViewportBaseY.Location = new Point(panelViewportBase.Left, panelViewportTarget.Bottom + Gap * 2);
						labelViewportEqualsY.Location = new Point(labelViewportEquals.Left, panelViewportBaseY.Top);
						panelViewportTargetY.Location = new Point(panelViewportBaseY.Left, panelViewportBaseY.Bottom + Gap);
					}
				}

				labelViewportX.Top = panelViewportBase.Top + Math.Abs(panelViewportBase.Height - labelViewportX.Height) / 2;
				labelViewportY.Top = panelViewportBaseY.Top + Math.Abs(panelViewportBaseY.Height - labelViewportY.Height) / 2;
				if (checkBoxViewportIndependentUnits.Checked)
				{
					labelViewportAreaUnit.Visible = true;
					comboBoxViewportAreaUnit.Visible = true;
					labelViewportVolumeUnit.Visible = true;
					comboBoxViewportVolumeUnit.Visible = true;
					if (checkBoxViewportSeparateVerticalScale.Checked)
					{
						labelViewportAreaUnit.Top = panelViewportTargetY.Bottom + Gap * 2;
						comboBoxViewportAreaUnit.Top = labelViewportAreaUnit.Bottom + 2;
						labelViewportVolumeUnit.Top = comboBoxViewportAreaUnit.Bottom + Gap;
						comboBoxViewportVolumeUnit.Top = labelViewportVolumeUnit.Bottom + 2;
					}
					else
					{
						labelViewportAreaUnit.Top = panelViewportTarget.Bottom + Gap * 2;
						comboBoxViewportAreaUnit.Top = labelViewportAreaUnit.Bottom + 2;
						labelViewportVolumeUnit.Top = comboBoxViewportAreaUnit.Bottom + Gap;
						comboBoxViewportVolumeUnit.Top = labelViewportVolumeUnit.Bottom + 2;
					}
				}
				else
				{
					labelViewportAreaUnit.Visible = false;
					comboBoxViewportAreaUnit.Visible = false;
					labelViewportVolumeUnit.Visible = false;
					comboBoxViewportVolumeUnit.Visible = false;
				}

				int height = 0;
				height = ((!checkBoxViewportSeparateVerticalScale.Checked) ? (panelViewportTarget.Bottom + buttonViewportClearAll.Height * 4 + Gap * 6) : (panelViewportTargetY.Bottom + buttonViewportClearAll.Height * 5 + Gap * 7));
				if (checkBoxViewportIndependentUnits.Checked)
				{
					height += comboBoxViewportAreaUnit.Height * 4 + Gap * 2;
				}

				collapsePanelViewports.Height = height;
			}
			finally
			{
				collapsePanelViewports.ResumeLayout();
				inLayout = false;
			}
		}

		private void trackBarZoomPreview_Scroll(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// If no tool item or selection takes the subject, it becomes the default for new
		/// measurements. The Enter key handler below does the same.
		/// </summary>
		private void textBoxSubject_Leave(object sender, EventArgs e)
		{
			if (!ApplySubject())
			{
				defaultSubject = textBoxSubject.Text;
			}
		}

		private void textBoxSubject_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return && !ApplySubject())
			{
				defaultSubject = textBoxSubject.Text;
			}
		}

		/// <summary>
		/// Writes the subject to the tool chest item's annotation, or to every selected measure
		/// annotation whose subject differs, in one undo batch. It returns true whenever there was
		/// a target, even if nothing changed.
		/// </summary>
		private bool ApplySubject()
		{
			DocumentContext activeDocumentContext = Mirilix.Framework.Redline.Core.ActiveDocumentContext;
			if (activeDocumentContext == null)
			{
				return false;
			}

			if (UseTool && ActiveToolAnnotation is AnnotationMarkup annotationMarkup)
			{
				annotationMarkup.Edit();
				annotationMarkup.Subject = textBoxSubject.Text;
				annotationMarkup.Rebuild();
				return true;
			}

			List<Annotation> activeAnnotations = activeDocumentContext.ActiveAnnotations;
			if (activeAnnotations.Count == 0)
			{
				return false;
			}

			Mirilix.Framework.Redline.Core.BatchAnnotationManager.Begin(activeDocumentContext.Document, Mirilix.Windows.Properties.Resources.StrEditSubject, activeDocumentContext.GetPagePosition());
			try
			{
				foreach (Annotation item in activeAnnotations)
				{
					// Non-measure annotations in the selection keep their subject.
					if (item is AnnotationMarkup { IsMeasure: not false } annotationMarkup2 && annotationMarkup2.Subject != textBoxSubject.Text)
					{
						annotationMarkup2.Edit();
						annotationMarkup2.Subject = textBoxSubject.Text;
						annotationMarkup2.Rebuild();
					}
				}
			}
			finally
			{
				Mirilix.Framework.Redline.Core.BatchAnnotationManager.End(activeDocumentContext.Document);
			}

			return true;
		}

		private void textBoxLabel_Leave(object sender, EventArgs e)
		{
			if (!ApplyLabel())
			{
				defaultLabel = textBoxLabel.Text;
			}
		}

		private void textBoxLabel_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return && !ApplyLabel())
			{
				defaultLabel = textBoxLabel.Text;
			}
		}

		/// <summary>
		/// Same flow as ApplySubject for the label, followed by a view refresh.
		/// </summary>
		private bool ApplyLabel()
		{
			DocumentContext activeDocumentContext = Mirilix.Framework.Redline.Core.ActiveDocumentContext;
			if (activeDocumentContext == null)
			{
				return false;
			}

			if (UseTool && ActiveToolAnnotation is AnnotationMarkup annotationMarkup)
			{
				annotationMarkup.Edit();
				annotationMarkup.Label = textBoxLabel.Text;
				annotationMarkup.Rebuild();
				return true;
			}

			List<Annotation> activeAnnotations = activeDocumentContext.ActiveAnnotations;
			if (activeAnnotations.Count == 0)
			{
				return false;
			}

			Mirilix.Framework.Redline.Core.BatchAnnotationManager.Begin(activeDocumentContext.Document, Mirilix.Windows.Properties.Resources.StrEditLabel, activeDocumentContext.GetPagePosition());
			try
			{
				foreach (Annotation item in activeAnnotations)
				{
					if (item is AnnotationMarkup { IsMeasure: not false } annotationMarkup2 && annotationMarkup2.Label != textBoxLabel.Text)
					{
						annotationMarkup2.Edit();
						annotationMarkup2.Label = textBoxLabel.Text;
						annotationMarkup2.Rebuild();
					}
				}
			}
			finally
			{
				Mirilix.Framework.Redline.Core.BatchAnnotationManager.End(activeDocumentContext.Document);
			}

			Mirilix.Framework.Redline.Core.DoViewRefresh();
			return true;
		}

		/// <summary>
		/// Records the starting text for ValidateNumericTextBox.
		/// </summary>
		private void textBoxDepth_Enter(object sender, EventArgs e)
		{
			System.Windows.Forms.TextBox textBox = sender as System.Windows.Forms.TextBox;
			textBoxOriginalValues[textBox] = textBox.Text;
		}

		/// <summary>
		/// Applies only valid, changed text. If no tool item or selection takes it, it becomes the
		/// default depth.
		/// </summary>
		private void textBoxDepth_Leave(object sender, EventArgs e)
		{
			if (ValidateNumericTextBox(sender as System.Windows.Forms.TextBox) && !ApplyDepth())
			{
				defaultDepth = textBoxDepth.Text;
			}
		}

		/// <summary>
		/// Return is swallowed on key down so the text box does not handle it; the apply happens on
		/// key up.
		/// </summary>
		private void textBoxDepth_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				e.SuppressKeyPress = true;
			}
		}

		private void textBoxDepth_KeyUp(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
			case Keys.Return:
				e.SuppressKeyPress = true;
				if (ValidateNumericTextBox(sender as System.Windows.Forms.TextBox) && !ApplyDepth())
				{
					defaultDepth = textBoxDepth.Text;
				}

				break;
			// Ctrl+Z without other modifiers is routed to the document undo manager rather than
			// the text box.
			case Keys.Z:
				if (ModifierKeys == Keys.Control)
				{
					Mirilix.Framework.Redline.Core.UndoManager.Undo();
				}

				break;
			}
		}

		/// <summary>
		/// Writes the typed depth and the selected depth unit to the tool chest item, or to every
		/// selected annotation that supports depth, then reformats them. If the tool annotation
		/// lacks depth support, the selection is edited instead.
		/// </summary>
		private bool ApplyDepth()
		{
			DocumentContext activeDocumentContext = Mirilix.Framework.Redline.Core.ActiveDocumentContext;
			if (activeDocumentContext == null)
			{
				return false;
			}

			_ = Depth;
			MeasureUnit measureUnit = comboBoxDepthUnit.SelectedItem as MeasureUnit;
			if (UseTool && ActiveToolAnnotation is AnnotationMarkup annotationMarkup)
			{
				if (annotationMarkup.SupportsDepth)
				{
					annotationMarkup.Edit();
					annotationMarkup.Depth = Depth;
					// The depth unit format is built from the annotation's own measure, so it
					// formats with that annotation's scale.
					annotationMarkup.DepthUnit = annotationMarkup.Measure.CreateNumberFormatChain(measureUnit.FirstMeasureUnit.Conversion, measureUnit.FirstMeasureUnit.Unit, MeasureUnitHelper.DefaultPrecision.PrecisionDecimalAlternate);
					annotationMarkup.ReformatMeasure();
					annotationMarkup.Rebuild();
					return true;
				}
			}

			List<Annotation> activeAnnotations = activeDocumentContext.ActiveAnnotations;
			if (activeAnnotations.Count == 0)
			{
				return false;
			}

			Mirilix.Framework.Redline.Core.BatchAnnotationManager.Begin(activeDocumentContext.Document, Mirilix.Windows.Properties.Resources.StrEditDepth, activeDocumentContext.GetPagePosition());
			try
			{
				foreach (Annotation item in activeAnnotations)
				{
					if (item is AnnotationMarkup { SupportsDepth: not false } annotationMarkup2)
					{
						annotationMarkup2.Edit();
						annotationMarkup2.Depth = Depth;
						annotationMarkup2.DepthUnit = annotationMarkup2.Measure.CreateNumberFormatChain(measureUnit.FirstMeasureUnit.Conversion, measureUnit.FirstMeasureUnit.Unit, MeasureUnitHelper.DefaultPrecision.PrecisionDecimalAlternate);
						// A target conversion of exactly 1 is replaced with the page target unit's
						// conversion before reformatting.
						if (annotationMarkup2.Measure.TargetUnitConversion == 1f)
						{
							annotationMarkup2.Measure.TargetUnitConversion = inputTargetScale.SelectedUnit.FirstMeasureUnit.Conversion;
						}

						annotationMarkup2.ReformatMeasure();
						annotationMarkup2.Rebuild();
					}
				}
			}
			finally
			{
				Mirilix.Framework.Redline.Core.BatchAnnotationManager.End(activeDocumentContext.Document);
			}

			Mirilix.Framework.Redline.Core.DoViewRefresh();
			return true;
		}

		/// <summary>
		/// Remembers the unit before the user changes it, so the depth text can be converted.
		/// </summary>
		private void comboBoxDepthUnit_Enter(object sender, EventArgs e)
		{
			previousDepthUnit = comboBoxDepthUnit.SelectedItem as MeasureUnit;
		}

		/// <summary>
		/// Converts the depth text into the new unit, then applies it. For example, 8 with a
		/// previous conversion of 1 and a new one of 12 becomes 8 × 12 / 1 = 96. Unparsable text is
		/// left as is and still applied.
		/// </summary>
		private void comboBoxDepthUnit_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (updating)
			{
				return;
			}

			try
			{
				updating = true;
				if (Measure.TryParseNumber(textBoxDepth.Text, out var pResult))
				{
					MeasureUnit measureUnit = comboBoxDepthUnit.SelectedItem as MeasureUnit;
					pResult *= measureUnit.FirstMeasureUnit.Conversion / previousDepthUnit.FirstMeasureUnit.Conversion;
					textBoxDepth.Text = pResult.ToString("0.############");
					previousDepthUnit = measureUnit;
				}
			}
			finally
			{
				updating = false;
			}

			// Runs outside the guard so the converted depth reaches the annotations.
			ApplyDepth();
		}

		/// <summary>
		/// Checking stores the inputs as the page scale; unchecking deletes it. The refresh then
		/// keeps the current inputs rather than loading the defaults.
		/// </summary>
		private void checkBoxStoreScaleInPage_CheckedChanged(object sender, EventArgs e)
		{
			if (updating)
			{
				return;
			}

			Page activePage = Mirilix.Framework.Redline.Core.ActivePage;
			if (activePage != null)
			{
				if (checkBoxStoreScaleInPage.Checked)
				{
					StoreScaleInPage(activePage);
				}
				else
				{
					DeleteScaleFromPage(activePage);
				}

				RefreshDisplay(pApplyDefaultScale: false);
			}
		}

		private void checkBoxSeparateVerticalScale_CheckedChanged(object sender, EventArgs e)
		{
			if (updating)
			{
				return;
			}

			// A newly enabled vertical scale starts as a copy of the horizontal one. The guard
			// stops the copied units from triggering conversions.
			if (checkBoxSeparateVerticalScale.Checked)
			{
				try
				{
					updating = true;
					inputBaseScaleY.TextValue = inputBaseScale.TextValue;
					inputTargetScaleY.TextValue = inputTargetScale.TextValue;
					inputBaseScaleY.SelectedUnit = inputBaseScale.SelectedUnit;
					inputTargetScaleY.SelectedUnit = inputTargetScale.SelectedUnit;
				}
				finally
				{
					updating = false;
				}
			}

			ApplyScale();
		}

		private void ScaleInput_ValueChanged(string value)
		{
			ApplyScale();
		}

		/// <summary>
		/// A unit change with convert keeps the same length by scaling the number by the ratio of
		/// conversions. For example, value 12 with a previous conversion of 12 and a new one of 1
		/// becomes 1. The value is written under the guard, then the scale is re-applied.
		/// </summary>
		private void inputBaseScale_UnitChanged(MeasureUnit unit, bool convert)
		{
			if (updating)
			{
				return;
			}

			try
			{
				updating = true;
				float value = inputBaseScale.NumericValue;
				if (convert)
				{
					value *= unit.FirstMeasureUnit.Conversion / inputBaseScale.PreviousUnit.FirstMeasureUnit.Conversion;
				}

				inputBaseScale.NumericValue = value;
			}
			finally
			{
				updating = false;
			}

			ApplyScale();
		}

		private void inputTargetScale_UnitChanged(MeasureUnit unit, bool convert)
		{
			if (updating)
			{
				return;
			}

			try
			{
				updating = true;
				float value = inputTargetScale.NumericValue;
				MeasureUnit selectedUnit = inputTargetScale.SelectedUnit;
				// Conversion is also skipped when the previous unit has no parts.
				if (convert && inputTargetScale.PreviousUnit.Count > 0)
				{
					value *= selectedUnit.FirstMeasureUnit.Conversion / inputTargetScale.PreviousUnit.FirstMeasureUnit.Conversion;
				}

				inputTargetScale.NumericValue = value;
			}
			finally
			{
				updating = false;
			}

			// The precision list is rebuilt for the new target unit, and the precision last stored
			// for that unit is selected under the guard, so only the single ApplyScale below runs.
			MeasureUnit measureUnit = inputTargetScale.SelectedUnit;
			measureUnitManager.PopulatePrecisionComboBox(comboBoxScalePrecision, measureUnit.LastMeasureUnit.Fraction);
			try
			{
				updating = true;
				comboBoxScalePrecision.SelectedIndex = measureUnitManager.LookupPrecisionIndex(measureUnit);
			}
			finally
			{
				updating = false;
			}

			ApplyScale();
		}

		/// <summary>
		/// Same conversion and apply as the X base input. The two Y handlers read the unit from
		/// SelectedUnit.
		/// </summary>
		private void inputBaseScaleY_UnitChanged(MeasureUnit unit, bool convert)
		{
			if (updating)
			{
				return;
			}

			try
			{
				updating = true;
				float value = inputBaseScaleY.NumericValue;
				MeasureUnit selectedUnit = inputBaseScaleY.SelectedUnit;
				if (convert)
				{
					value *= selectedUnit.FirstMeasureUnit.Conversion / inputBaseScaleY.PreviousUnit.FirstMeasureUnit.Conversion;
				}

				inputBaseScaleY.NumericValue = value;
			}
			finally
			{
				updating = false;
			}

			ApplyScale();
		}

		private void inputTargetScaleY_UnitChanged(MeasureUnit unit, bool convert)
		{
			if (updating)
			{
				return;
			}

			try
			{
				updating = true;
				float value = inputTargetScaleY.NumericValue;
				MeasureUnit selectedUnit = inputTargetScaleY.SelectedUnit;
				if (convert)
				{
					value *= selectedUnit.FirstMeasureUnit.Conversion / inputTargetScaleY.PreviousUnit.FirstMeasureUnit.Conversion;
				}

				inputTargetScaleY.NumericValue = value;
			}
			finally
			{
				updating = false;
			}

			ApplyScale();
		}

		private void comboBoxScalePrecision_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!updating)
			{
				ApplyScale();
			}
		}

		/// <summary>
		/// Each Calibrate button picks the axis first, since UpdateScale and the Scale* properties
		/// read calibratingXScale.
		/// </summary>
		private void buttonScaleCalibrate_Click(object sender, EventArgs e)
		{
			calibratingXScale = true;
			StartCalibration();
		}

		private void buttonScaleCalibrateY_Click(object sender, EventArgs e)
		{
			calibratingXScale = false;
			StartCalibration();
		}

		/// <summary>
		/// Marks the run as a page calibration before the tool starts, so its result goes to the
		/// page inputs.
		/// </summary>
		internal void StartCalibration()
		{
			calibratingViewport = false;
			StartCalibrationTool();
		}

		/// <summary>
		/// Recomputes all unassigned measure annotations on the page with a measure built from the
		/// inputs, as one batch.
		/// </summary>
		private void buttonRecalculate_Click(object sender, EventArgs e)
		{
			RecalculatePageMeasurements(Mirilix.Framework.Redline.Core.ActivePage, BuildMeasureFromScale(), true);
		}

		/// <summary>
		/// Maps a position in the target unit list to an index in the area and volume combos.
		/// Positions 0 and 3 map to 0, positions 1 and 2 to 1, and 4 to 9 map to position − 2 (for
		/// example 6 → 4). Any other position, including not found, maps to 0.
		/// </summary>
		private int GetDerivedUnitIndex(MeasureUnit unit)
		{
			int result = 0;
			switch (MeasureUnitManager.MeasureUnitsTarget.IndexOf(unit))
			{
			case 0:
			case 3:
				result = 0;
				break;
			case 1:
			case 2:
				result = 1;
				break;
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
				result = MeasureUnitManager.MeasureUnitsTarget.IndexOf(unit) - 2;
				break;
			}

			return result;
		}

		/// <summary>
		/// Checking selects the area and volume units derived from the target unit. Unchecking
		/// drops the saved defaults. The scale is then applied and the panel refreshed without
		/// loading the defaults.
		/// </summary>
		private void checkBoxIndependentUnits_CheckedChanged(object sender, EventArgs e)
		{
			if (updating)
			{
				return;
			}

			Page activePage = Mirilix.Framework.Redline.Core.ActivePage;
			if (activePage != null)
			{
				updating = true;
				try
				{
					if (checkBoxIndependentUnits.Checked)
					{
						int index = GetDerivedUnitIndex(inputTargetScale.SelectedUnit);
						comboBoxAreaUnit.SelectedIndex = index;
						comboBoxVolumeUnit.SelectedIndex = index;
					}
					else
					{
						defaultAreaUnit = null;
						defaultVolumeUnit = null;
					}

					ApplyScale();
				}
				finally
				{
					updating = false;
				}

				RefreshDisplay(pApplyDefaultScale: false);
			}
		}

		private void comboBoxAreaUnit_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!updating)
			{
				ApplyScale();
			}
		}

		private void comboBoxVolumeUnit_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!updating)
			{
				ApplyScale();
			}
		}

		private void SelectDefaultAreaUnit()
		{
			comboBoxAreaUnit.SelectedIndex = GetDerivedUnitIndex(inputTargetScale.SelectedUnit);
		}

		private void SelectDefaultVolumeUnit()
		{
			comboBoxVolumeUnit.SelectedIndex = GetDerivedUnitIndex(inputTargetScale.SelectedUnit);
		}

		private void collapsePanelViewports_MouseDown(object sender, MouseEventArgs e)
		{
		}

		/// <summary>
		/// Selection resets the viewport's independent units box under the guard, refreshes, then
		/// enters viewport editing. With no selection, it leaves viewport editing if active.
		/// </summary>
		private void listBoxViewports_SelectedIndexChanged(object sender, EventArgs e)
		{
			updating = true;
			try
			{
				checkBoxViewportIndependentUnits.Checked = false;
			}
			finally
			{
				updating = false;
			}

			RefreshDisplay();
			if (listBoxViewports.SelectedItem != null)
			{
				Mirilix.Framework.Redline.Core.InputManager.SetCurrentInteraction("EditViewport");
				Mirilix.Framework.Redline.Core.DoViewRefresh();
			}
			else
			{
				if (Mirilix.Framework.Redline.Core.InputManager.CurrentInteraction.Key == "EditViewport")
				{
					Mirilix.Framework.Redline.Core.InputManager.SetDefaultInteraction();
				}

				Mirilix.Framework.Redline.Core.DoViewRefresh();
			}
		}

		private void listBoxViewports_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				listBoxViewports.SelectedItem = null;
			}
		}

		/// <summary>
		/// A click below the last item clears the selection.
		/// </summary>
		private void listBoxViewports_MouseDown(object sender, MouseEventArgs e)
		{
			for (int i = 0; i < listBoxViewports.Items.Count; i++)
			{
				if (listBoxViewports.GetItemRectangle(i).Contains(e.Location))
				{
					return;
				}
			}

			listBoxViewports.SelectedItem = null;
		}

		/// <summary>
		/// Double-click renames, but only when renaming is allowed for this viewport.
		/// </summary>
		private void listBoxViewports_DoubleClick(object sender, EventArgs e)
		{
			if (buttonViewportModify.Enabled)
			{
				buttonViewportModify_Click(null, null);
			}
		}

		/// <summary>
		/// Shows an OK/Cancel prompt that can be suppressed under the key "AddViewport". OK or Yes
		/// starts the area-drawing interaction and focuses the canvas.
		/// </summary>
		private void buttonViewportAdd_Click(object sender, EventArgs e)
		{
			DialogResult dialogResult = Mirilix.Framework.Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK_Cancel, DialogMessage.DialogMessageEnum.Msg, Mirilix.Windows.Properties.Resources.StrAddViewport, Mirilix.Windows.Properties.Resources.StrSelectRegionToDefineScale, "AddViewport");
			if (dialogResult == DialogResult.OK || dialogResult == DialogResult.Yes)
			{
				Mirilix.Framework.Redline.Core.InputManager.SetCurrentInteraction("AddViewport");
				Mirilix.Framework.Redline.Core.ActiveDocumentCanvas.Focus();
			}
		}

		/// <summary>
		/// Renames inside an undo transaction. RefreshPage rebuilds the list and drops the
		/// selection, so the viewport is selected again afterwards.
		/// </summary>
		private void buttonViewportModify_Click(object sender, EventArgs e)
		{
			ViewPort viewPort = listBoxViewports.SelectedItem as ViewPort;
			if (viewPort != null)
			{
				DialogInputBox dialogInputBox = new DialogInputBox(Mirilix.Windows.Properties.Resources.StrModifyViewport, string.Format(Mirilix.Windows.Properties.Resources.StrSelectNewNameFor, viewPort.Name), Mirilix.Windows.Properties.Resources.StrName + Mirilix.Windows.Properties.Resources.StrColon);
				dialogInputBox.Image = Dialog.DialogBoxImageEnu.MeasurementDialog;
				dialogInputBox.Value = viewPort.Name;
				if (dialogInputBox.ShowDialog(this) == DialogResult.OK)
				{
					string name = dialogInputBox.Value;
					PDF.Document document = viewPort.Document;
					try
					{
						document.TransactionStart(Mirilix.Windows.Properties.Resources.StrModifyViewport);
						viewPort.Name = name;
						viewPort.Rebuild();
					}
					finally
					{
						document.TransactionEnd();
					}

					RefreshPage(viewPort.Page);
					RefreshDisplay();
					listBoxViewports.SelectedItem = viewPort;
					Mirilix.Framework.Redline.Core.DoViewRefresh();
				}
			}
		}

		private void buttonUp_Click(object sender, EventArgs e)
		{
			MoveViewport(pMoveUp: true);
		}

		private void buttonDown_Click(object sender, EventArgs e)
		{
			MoveViewport(pMoveUp: false);
		}

		/// <summary>
		/// Reorders the viewport on its page, rebuilds the list and reselects it.
		/// </summary>
		private void MoveViewport(bool pMoveUp)
		{
			ViewPort viewPort = listBoxViewports.SelectedItem as ViewPort;
			if (viewPort != null)
			{
				PDF.Document document = viewPort.Document;
				try
				{
					document.TransactionStart(Mirilix.Windows.Properties.Resources.StrEditViewport);
					viewPort.Page.MoveViewport(viewPort, pMoveUp);
				}
				finally
				{
					document.TransactionEnd();
				}

				RefreshPage(viewPort.Page);
				listBoxViewports.SelectedItem = viewPort;
				Mirilix.Framework.Redline.Core.RefreshDisplay();
			}
		}

		/// <summary>
		/// Removes the viewport from both the page and the list in one undo transaction.
		/// </summary>
		private void buttonDelete_Click(object sender, EventArgs e)
		{
			ViewPort viewPort = listBoxViewports.SelectedItem as ViewPort;
			if (viewPort != null)
			{
				PDF.Document document = viewPort.Document;
				try
				{
					document.TransactionStart(Mirilix.Windows.Properties.Resources.StrDeleteViewport);
					viewPort.Page.DeleteViewport(viewPort);
					listBoxViewports.Items.Remove(viewPort);
				}
				finally
				{
					document.TransactionEnd();
				}

				Mirilix.Framework.Redline.Core.RefreshDisplay();
			}
		}

		/// <summary>
		/// Same copy-then-apply as the page's separate vertical scale box, followed by a refresh
		/// for the shown rows.
		/// </summary>
		private void checkBoxViewportSeparateVerticalScale_CheckedChanged(object sender, EventArgs e)
		{
			if (updating)
			{
				return;
			}

			if (checkBoxViewportSeparateVerticalScale.Checked)
			{
				try
				{
					updating = true;
					inputBaseViewportY.TextValue = inputBaseViewport.TextValue;
					inputTargetViewportY.TextValue = inputTargetViewport.TextValue;
					inputBaseViewportY.SelectedUnit = inputBaseViewport.SelectedUnit;
					inputTargetViewportY.SelectedUnit = inputTargetViewport.SelectedUnit;
				}
				finally
				{
					updating = false;
				}
			}

			ApplyViewportScale();
			RefreshDisplay();
		}

		private void ViewportInput_ValueChanged(string value)
		{
			ApplyViewportScale();
		}

		/// <summary>
		/// The four viewport unit handlers mirror the page ones, converting with the unit passed in
		/// and re-applying the viewport scale.
		/// </summary>
		private void inputBaseViewport_UnitChanged(MeasureUnit unit, bool convert)
		{
			if (updating)
			{
				return;
			}

			try
			{
				updating = true;
				float value = inputBaseViewport.NumericValue;
				if (convert)
				{
					value *= unit.FirstMeasureUnit.Conversion / inputBaseViewport.PreviousUnit.FirstMeasureUnit.Conversion;
				}

				inputBaseViewport.NumericValue = value;
			}
			finally
			{
				updating = false;
			}

			ApplyViewportScale();
		}

		private void inputTargetViewport_UnitChanged(MeasureUnit unit, bool convert)
		{
			if (updating)
			{
				return;
			}

			try
			{
				updating = true;
				float value = inputTargetViewport.NumericValue;
				if (convert)
				{
					value *= unit.FirstMeasureUnit.Conversion / inputTargetViewport.PreviousUnit.FirstMeasureUnit.Conversion;
				}

				inputTargetViewport.NumericValue = value;
			}
			finally
			{
				updating = false;
			}

			// The target unit change also rebuilds the viewport precision list and selects the
			// precision stored for that unit.
			measureUnitManager.PopulatePrecisionComboBox(comboBoxViewportPrecision, unit.LastMeasureUnit.Fraction);
			try
			{
				updating = true;
				comboBoxViewportPrecision.SelectedIndex = measureUnitManager.LookupPrecisionIndex(unit);
			}
			finally
			{
				updating = false;
			}

			ApplyViewportScale();
		}

		private void inputBaseViewportY_UnitChanged(MeasureUnit unit, bool convert)
		{
			if (updating)
			{
				return;
			}

			try
			{
				updating = true;
				float value = inputBaseViewportY.NumericValue;
				if (convert)
				{
					value *= unit.FirstMeasureUnit.Conversion / inputBaseViewportY.PreviousUnit.FirstMeasureUnit.Conversion;
				}

				inputBaseViewportY.NumericValue = value;
			}
			finally
			{
				updating = false;
			}

			ApplyViewportScale();
		}

		private void inputTargetViewportY_UnitChanged(MeasureUnit unit, bool convert)
		{
			if (updating)
			{
				return;
			}

			try
			{
				updating = true;
				float value = inputTargetViewportY.NumericValue;
				if (convert)
				{
					value *= unit.FirstMeasureUnit.Conversion / inputTargetViewportY.PreviousUnit.FirstMeasureUnit.Conversion;
				}

				inputTargetViewportY.NumericValue = value;
			}
			finally
			{
				updating = false;
			}

			ApplyViewportScale();
		}

		private void comboBoxViewportPrecision_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!updating)
			{
				ApplyViewportScale();
			}
		}

		private void buttonViewportCalibrate_Click(object sender, EventArgs e)
		{
			calibratingXScale = true;
			StartViewportCalibration();
		}

		private void buttonViewportCalibrateY_Click(object sender, EventArgs e)
		{
			calibratingXScale = false;
			StartViewportCalibration();
		}

		/// <summary>
		/// Marks the run as a viewport calibration so UpdateScale writes to the selected viewport.
		/// </summary>
		private void StartViewportCalibration()
		{
			calibratingViewport = true;
			StartCalibrationTool();
			Mirilix.Framework.Redline.Core.DoViewRefresh();
		}

		private void buttonViewportClearAll_Click(object sender, EventArgs e)
		{
			Page activePage = Mirilix.Framework.Redline.Core.ActivePage;
			if (activePage != null)
			{
				PDF.Document document = activePage.Document;
				try
				{
					document.TransactionStart(Mirilix.Windows.Properties.Resources.StrClearAllViewports);
					List<ViewPort> viewPorts = activePage.ViewPorts;
					// Walks backwards so deleting entries does not shift the indices still to
					// visit. Entries are removed from the list by item, since the list shows only
					// some of the page's viewports.
					// Read-only viewports are kept.
					for (int index = viewPorts.Count - 1; index >= 0; index--)
					{
						ViewPort viewPort = viewPorts[index];
						if (!viewPort.Readonly)
						{
							activePage.DeleteViewport(viewPort);
							listBoxViewports.Items.Remove(viewPort);
						}
					}
				}
				finally
				{
					document.TransactionEnd();
				}

				// Disabled directly; read-only viewports that remain are counted again at the next
				// RefreshDisplay.
				buttonViewportClearAll.Enabled = false;
				Mirilix.Framework.Redline.Core.DoViewRefresh();
			}
		}

		/// <summary>
		/// Both combos are reset to the derived units. Unchecking also strips the viewport's area
		/// and volume formats before re-applying its scale.
		/// </summary>
		private void checkBoxViewportIndependentUnits_CheckedChanged(object sender, EventArgs e)
		{
			if (updating)
			{
				return;
			}

			Page activePage = Mirilix.Framework.Redline.Core.ActivePage;
			if (activePage != null)
			{
				updating = true;
				try
				{
					int index = GetDerivedUnitIndex(inputTargetViewport.SelectedUnit);
					comboBoxViewportAreaUnit.SelectedIndex = index;
					comboBoxViewportVolumeUnit.SelectedIndex = index;
					if (!checkBoxViewportIndependentUnits.Checked && listBoxViewports.SelectedItem is ViewPort viewPort)
					{
						viewPort.Measure.ClearAreaFormat();
						viewPort.Measure.ClearVolumeFormat();
						ApplyViewportScale();
					}
				}
				finally
				{
					updating = false;
				}

				RefreshDisplay(pApplyDefaultScale: false);
			}
		}

		private void comboBoxViewportAreaUnit_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!updating)
			{
				ApplyViewportScale();
			}
		}

		private void comboBoxViewportVolumeUnit_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!updating)
			{
				ApplyViewportScale();
			}
		}

		private void SelectDefaultViewportAreaUnit()
		{
			comboBoxViewportAreaUnit.SelectedIndex = GetDerivedUnitIndex(inputTargetViewport.SelectedUnit);
		}

		private void SelectDefaultViewportVolumeUnit()
		{
			comboBoxViewportVolumeUnit.SelectedIndex = GetDerivedUnitIndex(inputTargetViewport.SelectedUnit);
		}

		private void linkLabelTotalsClear_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			ClearTotalMeasurements();
		}

		/// <summary>
		/// Changes made under the guard, such as the forced uncheck on documents without comment
		/// rights, do not overwrite the saved choice.
		/// </summary>
		private void checkBoxMakeAnnotation_CheckedChanged(object sender, EventArgs e)
		{
			if (!updating)
			{
				createAnnotations = checkBoxMakeAnnotation.Checked;
			}
		}

		private void checkBoxSnapOrthogonal_CheckedChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Not guarded, so RefreshDisplay forcing the box on also turns the flag on.
		/// </summary>
		private void checkBoxSnapToContent_CheckedChanged(object sender, EventArgs e)
		{
			snapToContent = checkBoxSnapToContent.Checked;
		}

		/// <summary>
		/// Sets the static Measure flag that GetMeasure and CanEditPageScale also consult.
		/// </summary>
		private void checkBoxUseEmbeddedScale_CheckedChanged(object sender, EventArgs e)
		{
			if (!updating)
			{
				Measure.USE_EMBEDDED_SCALE = checkBoxUseEmbeddedScale.Checked;
				RefreshDisplay();
			}
		}

		/// <summary>
		/// The view is redrawn only when the highlight change alters whether the current
		/// interaction draws viewports into its buffer.
		/// </summary>
		private void checkBoxHighlightViewports_CheckedChanged(object sender, EventArgs e)
		{
			if (!updating)
			{
				AInteraction currentInteraction = Mirilix.Framework.Redline.Core.InputManager.CurrentInteraction;
				bool drawViewportsInDrawBuffer = currentInteraction.DrawViewportsInDrawBuffer;
				Mirilix.Framework.Redline.Core.RevuContextModel.MeasurementCreationContextModel.HighlightViewports = checkBoxHighlightViewports.Checked;
				if (drawViewportsInDrawBuffer != currentInteraction.DrawViewportsInDrawBuffer)
				{
					Mirilix.Framework.Redline.Core.DoViewRefresh();
				}
			}
		}

		/// <summary>
		/// Finishes the layout at load time: stacks the up, down and delete buttons down the left
		/// of the viewport list, fits the measure table to its preferred height, and matches the
		/// input panels to the heights of their inputs.
		/// </summary>
		private void DockTabMeasure2_Load(object sender, EventArgs e)
		{
			int gap = Gap;
			if (!base.DesignMode)
			{
				FormsUtil.EnforceButtonImageSize(buttonUp, true);
				FormsUtil.EnforceButtonImageSize(buttonDown, true);
				FormsUtil.EnforceButtonImageSize(buttonDelete, true);
			}

			int top = listBoxViewports.Top;
			buttonUp.Location = new Point(gap, top);
			top += buttonUp.Height + gap;
			buttonDown.Location = new Point(gap, top);
			top += buttonDown.Height + gap;
			buttonDelete.Location = new Point(gap, top);
			// The list moves right of the buttons but keeps its right edge. For example, a left of
			// 40 with a listLeft of 36 gives a widthDelta of 4, so the list moves left by 4 and
			// grows by 4.
			int listLeft = buttonUp.Right + gap;
			int widthDelta = listBoxViewports.Left - listLeft;
			listBoxViewports.Location = new Point(listLeft, listBoxViewports.Location.Y);
			listBoxViewports.Size = new Size(listBoxViewports.Width + widthDelta, listBoxViewports.Height);
			// The link and the panel move and grow by the same delta as the table.
			int preferredHeight = measureTable.PreferredHeight;
			int heightDelta = preferredHeight - measureTable.Height;
			measureTable.Height += heightDelta;
			linkLabelTotalsClear.Top += heightDelta;
			collapsePanelMeasurements.Height += heightDelta;
			linkLabelTotalsClear.Left = measureTable.Right - linkLabelTotalsClear.Width;
			// The table's column offsets line up with the subject label and text box above it.
			measureTable.NameRightOffset = labelSubject.Right - measureTable.Left - 1;
			measureTable.CurrentLeftOffset = textBoxSubject.Left - measureTable.Left;
			panelScaleBase.Height = inputBaseScale.Height;
			panelScaleTarget.Height = inputTargetScale.Height;
			panelViewportBase.Height = inputBaseViewport.Height;
			panelViewportTarget.Height = inputTargetViewport.Height;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the panels and controls, applies localized resources and wires the event
		/// handlers. All eight scale inputs reject zero and start at "1". Invalid text is restored
		/// in every input except the two Y viewport inputs.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockTabMeasure2));
			toolStripMeasure = new Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip();
			panelMain = new Mirilix.Windows.Tabs.PropertyPanels.ScrollPanel();
			collapsePanelOptions = new Mirilix.Framework.Tabs.CollapsePanel();
			checkBoxHighlightViewports = new System.Windows.Forms.CheckBox();
			checkBoxUseEmbeddedScale = new System.Windows.Forms.CheckBox();
			checkBoxSnapToContent = new System.Windows.Forms.CheckBox();
			checkBoxSnapOrthogonal = new System.Windows.Forms.CheckBox();
			checkBoxMakeAnnotation = new System.Windows.Forms.CheckBox();
			collapsePanelViewports = new Mirilix.Framework.Tabs.CollapsePanel();
			comboBoxViewportVolumeUnit = new System.Windows.Forms.ComboBox();
			comboBoxViewportAreaUnit = new System.Windows.Forms.ComboBox();
			labelViewportVolumeUnit = new System.Windows.Forms.Label();
			labelViewportAreaUnit = new System.Windows.Forms.Label();
			checkBoxViewportIndependentUnits = new System.Windows.Forms.CheckBox();
			buttonViewportCalibrateY = new System.Windows.Forms.Button();
			labelViewportY = new System.Windows.Forms.Label();
			labelViewportX = new System.Windows.Forms.Label();
			panelViewportTargetY = new System.Windows.Forms.Panel();
			inputTargetViewportY = new Mirilix.Windows.Controls.MeasureInput.MeasureInput();
			panelViewportBaseY = new System.Windows.Forms.Panel();
			inputBaseViewportY = new Mirilix.Windows.Controls.MeasureInput.MeasureInput();
			labelViewportEqualsY = new System.Windows.Forms.Label();
			checkBoxViewportSeparateVerticalScale = new System.Windows.Forms.CheckBox();
			buttonViewportClearAll = new System.Windows.Forms.Button();
			panelViewportTarget = new System.Windows.Forms.Panel();
			inputTargetViewport = new Mirilix.Windows.Controls.MeasureInput.MeasureInput();
			panelViewportBase = new System.Windows.Forms.Panel();
			inputBaseViewport = new Mirilix.Windows.Controls.MeasureInput.MeasureInput();
			buttonViewportCalibrate = new System.Windows.Forms.Button();
			comboBoxViewportPrecision = new System.Windows.Forms.ComboBox();
			labelViewportPrecision = new System.Windows.Forms.Label();
			labelViewportEquals = new System.Windows.Forms.Label();
			buttonViewportAdd = new System.Windows.Forms.Button();
			buttonViewportModify = new System.Windows.Forms.Button();
			buttonDelete = new System.Windows.Forms.Button();
			buttonDown = new System.Windows.Forms.Button();
			buttonUp = new System.Windows.Forms.Button();
			listBoxViewports = new System.Windows.Forms.ListBox();
			collapsePanelMeasurements = new Mirilix.Framework.Tabs.CollapsePanel();
			comboBoxDepthUnit = new System.Windows.Forms.ComboBox();
			labelLabel = new System.Windows.Forms.Label();
			textBoxLabel = new System.Windows.Forms.TextBox();
			labelScaleValue = new System.Windows.Forms.Label();
			labelScaleHeader = new System.Windows.Forms.Label();
			measureTable = new Mirilix.Windows.Tabs.Measurement.MeasureTable();
			textBoxDepth = new System.Windows.Forms.TextBox();
			labelDepth = new System.Windows.Forms.Label();
			textBoxSubject = new System.Windows.Forms.TextBox();
			labelSubject = new System.Windows.Forms.Label();
			linkLabelTotalsClear = new System.Windows.Forms.LinkLabel();
			collapsePanelScale = new Mirilix.Framework.Tabs.CollapsePanel();
			comboBoxVolumeUnit = new System.Windows.Forms.ComboBox();
			comboBoxAreaUnit = new System.Windows.Forms.ComboBox();
			labelVolumeUnit = new System.Windows.Forms.Label();
			labelAreaUnit = new System.Windows.Forms.Label();
			checkBoxIndependentUnits = new System.Windows.Forms.CheckBox();
			buttonScaleCalibrateY = new System.Windows.Forms.Button();
			labelY = new System.Windows.Forms.Label();
			labelX = new System.Windows.Forms.Label();
			panelScaleTargetY = new System.Windows.Forms.Panel();
			inputTargetScaleY = new Mirilix.Windows.Controls.MeasureInput.MeasureInput();
			panelScaleBaseY = new System.Windows.Forms.Panel();
			inputBaseScaleY = new Mirilix.Windows.Controls.MeasureInput.MeasureInput();
			labelScaleEqualsY = new System.Windows.Forms.Label();
			checkBoxSeparateVerticalScale = new System.Windows.Forms.CheckBox();
			panelScaleTarget = new System.Windows.Forms.Panel();
			inputTargetScale = new Mirilix.Windows.Controls.MeasureInput.MeasureInput();
			panelScaleBase = new System.Windows.Forms.Panel();
			inputBaseScale = new Mirilix.Windows.Controls.MeasureInput.MeasureInput();
			buttonRecalculate = new System.Windows.Forms.Button();
			buttonScaleCalibrate = new System.Windows.Forms.Button();
			comboBoxScalePrecision = new System.Windows.Forms.ComboBox();
			labelScalePrecision = new System.Windows.Forms.Label();
			labelScaleEquals = new System.Windows.Forms.Label();
			checkBoxStoreScaleInPage = new System.Windows.Forms.CheckBox();
			collapsePanelPreview = new Mirilix.Framework.Tabs.CollapsePanel();
			labelZoomPreview = new System.Windows.Forms.Label();
			trackBarZoomPreview = new System.Windows.Forms.TrackBar();
			panelPreview = new System.Windows.Forms.Panel();
			panelMain.SuspendLayout();
			collapsePanelOptions.SuspendLayout();
			collapsePanelViewports.SuspendLayout();
			panelViewportTargetY.SuspendLayout();
			panelViewportBaseY.SuspendLayout();
			panelViewportTarget.SuspendLayout();
			panelViewportBase.SuspendLayout();
			collapsePanelMeasurements.SuspendLayout();
			collapsePanelScale.SuspendLayout();
			panelScaleTargetY.SuspendLayout();
			panelScaleBaseY.SuspendLayout();
			panelScaleTarget.SuspendLayout();
			panelScaleBase.SuspendLayout();
			collapsePanelPreview.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)trackBarZoomPreview).BeginInit();
			base.SuspendLayout();
			toolStripMeasure.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			toolStripMeasure.ImageScalingSize = new System.Drawing.Size(20, 20);
			resources.ApplyResources(toolStripMeasure, "toolStripMeasure");
			toolStripMeasure.Name = "toolStripMeasure";
			resources.ApplyResources(panelMain, "panelMain");
			panelMain.Controls.Add(collapsePanelOptions);
			panelMain.Controls.Add(collapsePanelViewports);
			panelMain.Controls.Add(collapsePanelMeasurements);
			panelMain.Controls.Add(collapsePanelScale);
			panelMain.Controls.Add(collapsePanelPreview);
			panelMain.Name = "panelMain";
			collapsePanelOptions.BackColor = System.Drawing.SystemColors.Control;
			collapsePanelOptions.Collapsed = false;
			collapsePanelOptions.Controls.Add(checkBoxHighlightViewports);
			collapsePanelOptions.Controls.Add(checkBoxUseEmbeddedScale);
			collapsePanelOptions.Controls.Add(checkBoxSnapToContent);
			collapsePanelOptions.Controls.Add(checkBoxSnapOrthogonal);
			collapsePanelOptions.Controls.Add(checkBoxMakeAnnotation);
			resources.ApplyResources(collapsePanelOptions, "collapsePanelOptions");
			collapsePanelOptions.HeaderPaddingOffset = 8;
			collapsePanelOptions.Name = "collapsePanelOptions";
			collapsePanelOptions.SkipSuspendResumeOnCollapseChange = false;
			resources.ApplyResources(checkBoxHighlightViewports, "checkBoxHighlightViewports");
			checkBoxHighlightViewports.Checked = true;
			checkBoxHighlightViewports.CheckState = System.Windows.Forms.CheckState.Checked;
			checkBoxHighlightViewports.Name = "checkBoxHighlightViewports";
			checkBoxHighlightViewports.UseVisualStyleBackColor = true;
			checkBoxHighlightViewports.CheckedChanged += checkBoxHighlightViewports_CheckedChanged;
			resources.ApplyResources(checkBoxUseEmbeddedScale, "checkBoxUseEmbeddedScale");
			checkBoxUseEmbeddedScale.Checked = true;
			checkBoxUseEmbeddedScale.CheckState = System.Windows.Forms.CheckState.Checked;
			checkBoxUseEmbeddedScale.Name = "checkBoxUseEmbeddedScale";
			checkBoxUseEmbeddedScale.UseVisualStyleBackColor = true;
			checkBoxUseEmbeddedScale.CheckedChanged += checkBoxUseEmbeddedScale_CheckedChanged;
			resources.ApplyResources(checkBoxSnapToContent, "checkBoxSnapToContent");
			checkBoxSnapToContent.Checked = true;
			checkBoxSnapToContent.CheckState = System.Windows.Forms.CheckState.Checked;
			checkBoxSnapToContent.Name = "checkBoxSnapToContent";
			checkBoxSnapToContent.UseVisualStyleBackColor = true;
			checkBoxSnapToContent.CheckedChanged += checkBoxSnapToContent_CheckedChanged;
			resources.ApplyResources(checkBoxSnapOrthogonal, "checkBoxSnapOrthogonal");
			checkBoxSnapOrthogonal.Name = "checkBoxSnapOrthogonal";
			checkBoxSnapOrthogonal.UseVisualStyleBackColor = true;
			checkBoxSnapOrthogonal.CheckedChanged += checkBoxSnapOrthogonal_CheckedChanged;
			resources.ApplyResources(checkBoxMakeAnnotation, "checkBoxMakeAnnotation");
			checkBoxMakeAnnotation.Checked = true;
			checkBoxMakeAnnotation.CheckState = System.Windows.Forms.CheckState.Checked;
			checkBoxMakeAnnotation.Name = "checkBoxMakeAnnotation";
			checkBoxMakeAnnotation.UseVisualStyleBackColor = true;
			checkBoxMakeAnnotation.CheckedChanged += checkBoxMakeAnnotation_CheckedChanged;
			collapsePanelViewports.BackColor = System.Drawing.SystemColors.Control;
			collapsePanelViewports.Collapsed = false;
			collapsePanelViewports.Controls.Add(comboBoxViewportVolumeUnit);
			collapsePanelViewports.Controls.Add(comboBoxViewportAreaUnit);
			collapsePanelViewports.Controls.Add(labelViewportVolumeUnit);
			collapsePanelViewports.Controls.Add(labelViewportAreaUnit);
			collapsePanelViewports.Controls.Add(checkBoxViewportIndependentUnits);
			collapsePanelViewports.Controls.Add(buttonViewportCalibrateY);
			collapsePanelViewports.Controls.Add(labelViewportY);
			collapsePanelViewports.Controls.Add(labelViewportX);
			collapsePanelViewports.Controls.Add(panelViewportTargetY);
			collapsePanelViewports.Controls.Add(panelViewportBaseY);
			collapsePanelViewports.Controls.Add(labelViewportEqualsY);
			collapsePanelViewports.Controls.Add(checkBoxViewportSeparateVerticalScale);
			collapsePanelViewports.Controls.Add(buttonViewportClearAll);
			collapsePanelViewports.Controls.Add(panelViewportTarget);
			collapsePanelViewports.Controls.Add(panelViewportBase);
			collapsePanelViewports.Controls.Add(buttonViewportCalibrate);
			collapsePanelViewports.Controls.Add(comboBoxViewportPrecision);
			collapsePanelViewports.Controls.Add(labelViewportPrecision);
			collapsePanelViewports.Controls.Add(labelViewportEquals);
			collapsePanelViewports.Controls.Add(buttonViewportAdd);
			collapsePanelViewports.Controls.Add(buttonViewportModify);
			collapsePanelViewports.Controls.Add(buttonDelete);
			collapsePanelViewports.Controls.Add(buttonDown);
			collapsePanelViewports.Controls.Add(buttonUp);
			collapsePanelViewports.Controls.Add(listBoxViewports);
			resources.ApplyResources(collapsePanelViewports, "collapsePanelViewports");
			collapsePanelViewports.HeaderPaddingOffset = 8;
			collapsePanelViewports.Name = "collapsePanelViewports";
			collapsePanelViewports.SkipSuspendResumeOnCollapseChange = false;
			collapsePanelViewports.MouseDown += collapsePanelViewports_MouseDown;
			collapsePanelViewports.Resize += collapsePanelViewports_Resize;
			comboBoxViewportVolumeUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			comboBoxViewportVolumeUnit.FormattingEnabled = true;
			resources.ApplyResources(comboBoxViewportVolumeUnit, "comboBoxViewportVolumeUnit");
			comboBoxViewportVolumeUnit.Name = "comboBoxViewportVolumeUnit";
			comboBoxViewportVolumeUnit.SelectedIndexChanged += comboBoxViewportVolumeUnit_SelectedIndexChanged;
			comboBoxViewportAreaUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			comboBoxViewportAreaUnit.FormattingEnabled = true;
			resources.ApplyResources(comboBoxViewportAreaUnit, "comboBoxViewportAreaUnit");
			comboBoxViewportAreaUnit.Name = "comboBoxViewportAreaUnit";
			comboBoxViewportAreaUnit.SelectedIndexChanged += comboBoxViewportAreaUnit_SelectedIndexChanged;
			resources.ApplyResources(labelViewportVolumeUnit, "labelViewportVolumeUnit");
			labelViewportVolumeUnit.Name = "labelViewportVolumeUnit";
			resources.ApplyResources(labelViewportAreaUnit, "labelViewportAreaUnit");
			labelViewportAreaUnit.Name = "labelViewportAreaUnit";
			resources.ApplyResources(checkBoxViewportIndependentUnits, "checkBoxViewportIndependentUnits");
			checkBoxViewportIndependentUnits.Name = "checkBoxViewportIndependentUnits";
			checkBoxViewportIndependentUnits.UseVisualStyleBackColor = true;
			checkBoxViewportIndependentUnits.CheckedChanged += checkBoxViewportIndependentUnits_CheckedChanged;
			resources.ApplyResources(buttonViewportCalibrateY, "buttonViewportCalibrateY");
			buttonViewportCalibrateY.Name = "buttonViewportCalibrateY";
			buttonViewportCalibrateY.UseVisualStyleBackColor = true;
			buttonViewportCalibrateY.Click += buttonViewportCalibrateY_Click;
			resources.ApplyResources(labelViewportY, "labelViewportY");
			labelViewportY.Name = "labelViewportY";
			resources.ApplyResources(labelViewportX, "labelViewportX");
			labelViewportX.Name = "labelViewportX";
			panelViewportTargetY.Controls.Add(inputTargetViewportY);
			resources.ApplyResources(panelViewportTargetY, "panelViewportTargetY");
			panelViewportTargetY.Name = "panelViewportTargetY";
			inputTargetViewportY.AllowZero = false;
			inputTargetViewportY.DecimalPrecision = 10000;
			resources.ApplyResources(inputTargetViewportY, "inputTargetViewportY");
			inputTargetViewportY.Name = "inputTargetViewportY";
			inputTargetViewportY.NumericValue = 1f;
			inputTargetViewportY.ReadOnly = false;
			inputTargetViewportY.RestoreIfInvalid = false;
			inputTargetViewportY.TextValue = "1";
			panelViewportBaseY.Controls.Add(inputBaseViewportY);
			resources.ApplyResources(panelViewportBaseY, "panelViewportBaseY");
			panelViewportBaseY.Name = "panelViewportBaseY";
			inputBaseViewportY.AllowZero = false;
			inputBaseViewportY.DecimalPrecision = 10000;
			resources.ApplyResources(inputBaseViewportY, "inputBaseViewportY");
			inputBaseViewportY.Name = "inputBaseViewportY";
			inputBaseViewportY.NumericValue = 1f;
			inputBaseViewportY.ReadOnly = false;
			inputBaseViewportY.RestoreIfInvalid = false;
			inputBaseViewportY.TextValue = "1";
			resources.ApplyResources(labelViewportEqualsY, "labelViewportEqualsY");
			labelViewportEqualsY.Name = "labelViewportEqualsY";
			resources.ApplyResources(checkBoxViewportSeparateVerticalScale, "checkBoxViewportSeparateVerticalScale");
			checkBoxViewportSeparateVerticalScale.Name = "checkBoxViewportSeparateVerticalScale";
			checkBoxViewportSeparateVerticalScale.UseVisualStyleBackColor = true;
			checkBoxViewportSeparateVerticalScale.CheckedChanged += checkBoxViewportSeparateVerticalScale_CheckedChanged;
			resources.ApplyResources(buttonViewportClearAll, "buttonViewportClearAll");
			buttonViewportClearAll.Name = "buttonViewportClearAll";
			buttonViewportClearAll.UseVisualStyleBackColor = true;
			buttonViewportClearAll.Click += buttonViewportClearAll_Click;
			panelViewportTarget.Controls.Add(inputTargetViewport);
			resources.ApplyResources(panelViewportTarget, "panelViewportTarget");
			panelViewportTarget.Name = "panelViewportTarget";
			inputTargetViewport.AllowZero = false;
			inputTargetViewport.DecimalPrecision = 10000;
			resources.ApplyResources(inputTargetViewport, "inputTargetViewport");
			inputTargetViewport.Name = "inputTargetViewport";
			inputTargetViewport.NumericValue = 1f;
			inputTargetViewport.ReadOnly = false;
			inputTargetViewport.RestoreIfInvalid = true;
			inputTargetViewport.TextValue = "1";
			panelViewportBase.Controls.Add(inputBaseViewport);
			resources.ApplyResources(panelViewportBase, "panelViewportBase");
			panelViewportBase.Name = "panelViewportBase";
			inputBaseViewport.AllowZero = false;
			inputBaseViewport.DecimalPrecision = 10000;
			resources.ApplyResources(inputBaseViewport, "inputBaseViewport");
			inputBaseViewport.Name = "inputBaseViewport";
			inputBaseViewport.NumericValue = 1f;
			inputBaseViewport.ReadOnly = false;
			inputBaseViewport.RestoreIfInvalid = true;
			inputBaseViewport.TextValue = "1";
			resources.ApplyResources(buttonViewportCalibrate, "buttonViewportCalibrate");
			buttonViewportCalibrate.Name = "buttonViewportCalibrate";
			buttonViewportCalibrate.UseVisualStyleBackColor = true;
			buttonViewportCalibrate.Click += buttonViewportCalibrate_Click;
			resources.ApplyResources(comboBoxViewportPrecision, "comboBoxViewportPrecision");
			comboBoxViewportPrecision.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			comboBoxViewportPrecision.FormattingEnabled = true;
			comboBoxViewportPrecision.Name = "comboBoxViewportPrecision";
			comboBoxViewportPrecision.SelectedIndexChanged += comboBoxViewportPrecision_SelectedIndexChanged;
			resources.ApplyResources(labelViewportPrecision, "labelViewportPrecision");
			labelViewportPrecision.Name = "labelViewportPrecision";
			resources.ApplyResources(labelViewportEquals, "labelViewportEquals");
			labelViewportEquals.Name = "labelViewportEquals";
			resources.ApplyResources(buttonViewportAdd, "buttonViewportAdd");
			buttonViewportAdd.Name = "buttonViewportAdd";
			buttonViewportAdd.UseVisualStyleBackColor = true;
			buttonViewportAdd.Click += buttonViewportAdd_Click;
			resources.ApplyResources(buttonViewportModify, "buttonViewportModify");
			buttonViewportModify.Name = "buttonViewportModify";
			buttonViewportModify.UseVisualStyleBackColor = true;
			buttonViewportModify.Click += buttonViewportModify_Click;
			resources.ApplyResources(buttonDelete, "buttonDelete");
			buttonDelete.Image = Mirilix.Windows.Properties.Resources.delete;
			buttonDelete.Name = "buttonDelete";
			buttonDelete.UseVisualStyleBackColor = true;
			buttonDelete.Click += buttonDelete_Click;
			resources.ApplyResources(buttonDown, "buttonDown");
			buttonDown.Image = Mirilix.Properties.Resources.down;
			buttonDown.Name = "buttonDown";
			buttonDown.UseVisualStyleBackColor = true;
			buttonDown.Click += buttonDown_Click;
			resources.ApplyResources(buttonUp, "buttonUp");
			buttonUp.Image = Mirilix.Properties.Resources.up;
			buttonUp.Name = "buttonUp";
			buttonUp.UseVisualStyleBackColor = true;
			buttonUp.Click += buttonUp_Click;
			resources.ApplyResources(listBoxViewports, "listBoxViewports");
			listBoxViewports.FormattingEnabled = true;
			listBoxViewports.Name = "listBoxViewports";
			listBoxViewports.SelectedIndexChanged += listBoxViewports_SelectedIndexChanged;
			listBoxViewports.DoubleClick += listBoxViewports_DoubleClick;
			listBoxViewports.KeyDown += listBoxViewports_KeyDown;
			listBoxViewports.MouseDown += listBoxViewports_MouseDown;
			collapsePanelMeasurements.BackColor = System.Drawing.SystemColors.Control;
			collapsePanelMeasurements.Collapsed = false;
			collapsePanelMeasurements.Controls.Add(comboBoxDepthUnit);
			collapsePanelMeasurements.Controls.Add(labelLabel);
			collapsePanelMeasurements.Controls.Add(textBoxLabel);
			collapsePanelMeasurements.Controls.Add(labelScaleValue);
			collapsePanelMeasurements.Controls.Add(labelScaleHeader);
			collapsePanelMeasurements.Controls.Add(measureTable);
			collapsePanelMeasurements.Controls.Add(textBoxDepth);
			collapsePanelMeasurements.Controls.Add(labelDepth);
			collapsePanelMeasurements.Controls.Add(textBoxSubject);
			collapsePanelMeasurements.Controls.Add(labelSubject);
			collapsePanelMeasurements.Controls.Add(linkLabelTotalsClear);
			resources.ApplyResources(collapsePanelMeasurements, "collapsePanelMeasurements");
			collapsePanelMeasurements.HeaderPaddingOffset = 8;
			collapsePanelMeasurements.Name = "collapsePanelMeasurements";
			collapsePanelMeasurements.SkipSuspendResumeOnCollapseChange = false;
			resources.ApplyResources(comboBoxDepthUnit, "comboBoxDepthUnit");
			comboBoxDepthUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			comboBoxDepthUnit.FormattingEnabled = true;
			comboBoxDepthUnit.Name = "comboBoxDepthUnit";
			comboBoxDepthUnit.SelectedIndexChanged += comboBoxDepthUnit_SelectedIndexChanged;
			resources.ApplyResources(labelLabel, "labelLabel");
			labelLabel.Name = "labelLabel";
			resources.ApplyResources(textBoxLabel, "textBoxLabel");
			textBoxLabel.Name = "textBoxLabel";
			textBoxLabel.KeyUp += textBoxLabel_KeyUp;
			textBoxLabel.Leave += textBoxLabel_Leave;
			resources.ApplyResources(labelScaleValue, "labelScaleValue");
			labelScaleValue.AutoEllipsis = true;
			labelScaleValue.Name = "labelScaleValue";
			resources.ApplyResources(labelScaleHeader, "labelScaleHeader");
			labelScaleHeader.Name = "labelScaleHeader";
			resources.ApplyResources(measureTable, "measureTable");
			measureTable.CurrentLeftOffset = 108;
			measureTable.Name = "measureTable";
			measureTable.NameRightOffset = 100;
			resources.ApplyResources(textBoxDepth, "textBoxDepth");
			textBoxDepth.Name = "textBoxDepth";
			textBoxDepth.Enter += textBoxDepth_Enter;
			textBoxDepth.KeyDown += textBoxDepth_KeyDown;
			textBoxDepth.KeyUp += textBoxDepth_KeyUp;
			textBoxDepth.Leave += textBoxDepth_Leave;
			resources.ApplyResources(labelDepth, "labelDepth");
			labelDepth.Name = "labelDepth";
			resources.ApplyResources(textBoxSubject, "textBoxSubject");
			textBoxSubject.Name = "textBoxSubject";
			textBoxSubject.KeyUp += textBoxSubject_KeyUp;
			textBoxSubject.Leave += textBoxSubject_Leave;
			resources.ApplyResources(labelSubject, "labelSubject");
			labelSubject.Name = "labelSubject";
			resources.ApplyResources(linkLabelTotalsClear, "linkLabelTotalsClear");
			linkLabelTotalsClear.LinkColor = System.Drawing.Color.Blue;
			linkLabelTotalsClear.Name = "linkLabelTotalsClear";
			linkLabelTotalsClear.TabStop = true;
			linkLabelTotalsClear.LinkClicked += linkLabelTotalsClear_LinkClicked;
			collapsePanelScale.BackColor = System.Drawing.SystemColors.Control;
			collapsePanelScale.Collapsed = false;
			collapsePanelScale.Controls.Add(comboBoxVolumeUnit);
			collapsePanelScale.Controls.Add(comboBoxAreaUnit);
			collapsePanelScale.Controls.Add(labelVolumeUnit);
			collapsePanelScale.Controls.Add(labelAreaUnit);
			collapsePanelScale.Controls.Add(checkBoxIndependentUnits);
			collapsePanelScale.Controls.Add(buttonScaleCalibrateY);
			collapsePanelScale.Controls.Add(labelY);
			collapsePanelScale.Controls.Add(labelX);
			collapsePanelScale.Controls.Add(panelScaleTargetY);
			collapsePanelScale.Controls.Add(panelScaleBaseY);
			collapsePanelScale.Controls.Add(labelScaleEqualsY);
			collapsePanelScale.Controls.Add(checkBoxSeparateVerticalScale);
			collapsePanelScale.Controls.Add(panelScaleTarget);
			collapsePanelScale.Controls.Add(panelScaleBase);
			collapsePanelScale.Controls.Add(buttonRecalculate);
			collapsePanelScale.Controls.Add(buttonScaleCalibrate);
			collapsePanelScale.Controls.Add(comboBoxScalePrecision);
			collapsePanelScale.Controls.Add(labelScalePrecision);
			collapsePanelScale.Controls.Add(labelScaleEquals);
			collapsePanelScale.Controls.Add(checkBoxStoreScaleInPage);
			resources.ApplyResources(collapsePanelScale, "collapsePanelScale");
			collapsePanelScale.HeaderPaddingOffset = 8;
			collapsePanelScale.Name = "collapsePanelScale";
			collapsePanelScale.SkipSuspendResumeOnCollapseChange = false;
			collapsePanelScale.Resize += collapsePanelScale_Resize;
			comboBoxVolumeUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			comboBoxVolumeUnit.FormattingEnabled = true;
			resources.ApplyResources(comboBoxVolumeUnit, "comboBoxVolumeUnit");
			comboBoxVolumeUnit.Name = "comboBoxVolumeUnit";
			comboBoxVolumeUnit.SelectedIndexChanged += comboBoxVolumeUnit_SelectedIndexChanged;
			comboBoxAreaUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			comboBoxAreaUnit.FormattingEnabled = true;
			resources.ApplyResources(comboBoxAreaUnit, "comboBoxAreaUnit");
			comboBoxAreaUnit.Name = "comboBoxAreaUnit";
			comboBoxAreaUnit.SelectedIndexChanged += comboBoxAreaUnit_SelectedIndexChanged;
			resources.ApplyResources(labelVolumeUnit, "labelVolumeUnit");
			labelVolumeUnit.Name = "labelVolumeUnit";
			resources.ApplyResources(labelAreaUnit, "labelAreaUnit");
			labelAreaUnit.Name = "labelAreaUnit";
			resources.ApplyResources(checkBoxIndependentUnits, "checkBoxIndependentUnits");
			checkBoxIndependentUnits.Name = "checkBoxIndependentUnits";
			checkBoxIndependentUnits.UseVisualStyleBackColor = true;
			checkBoxIndependentUnits.CheckedChanged += checkBoxIndependentUnits_CheckedChanged;
			resources.ApplyResources(buttonScaleCalibrateY, "buttonScaleCalibrateY");
			buttonScaleCalibrateY.Name = "buttonScaleCalibrateY";
			buttonScaleCalibrateY.UseVisualStyleBackColor = true;
			buttonScaleCalibrateY.Click += buttonScaleCalibrateY_Click;
			resources.ApplyResources(labelY, "labelY");
			labelY.Name = "labelY";
			resources.ApplyResources(labelX, "labelX");
			labelX.Name = "labelX";
			panelScaleTargetY.Controls.Add(inputTargetScaleY);
			resources.ApplyResources(panelScaleTargetY, "panelScaleTargetY");
			panelScaleTargetY.Name = "panelScaleTargetY";
			inputTargetScaleY.AllowZero = false;
			inputTargetScaleY.DecimalPrecision = 10000;
			resources.ApplyResources(inputTargetScaleY, "inputTargetScaleY");
			inputTargetScaleY.Name = "inputTargetScaleY";
			inputTargetScaleY.NumericValue = 1f;
			inputTargetScaleY.ReadOnly = false;
			inputTargetScaleY.RestoreIfInvalid = true;
			inputTargetScaleY.TextValue = "1";
			panelScaleBaseY.Controls.Add(inputBaseScaleY);
			resources.ApplyResources(panelScaleBaseY, "panelScaleBaseY");
			panelScaleBaseY.Name = "panelScaleBaseY";
			inputBaseScaleY.AllowZero = false;
			inputBaseScaleY.DecimalPrecision = 10000;
			resources.ApplyResources(inputBaseScaleY, "inputBaseScaleY");
			inputBaseScaleY.Name = "inputBaseScaleY";
			inputBaseScaleY.NumericValue = 1f;
			inputBaseScaleY.ReadOnly = false;
			inputBaseScaleY.RestoreIfInvalid = true;
			inputBaseScaleY.TextValue = "1";
			resources.ApplyResources(labelScaleEqualsY, "labelScaleEqualsY");
			labelScaleEqualsY.Name = "labelScaleEqualsY";
			resources.ApplyResources(checkBoxSeparateVerticalScale, "checkBoxSeparateVerticalScale");
			checkBoxSeparateVerticalScale.Name = "checkBoxSeparateVerticalScale";
			checkBoxSeparateVerticalScale.UseVisualStyleBackColor = true;
			checkBoxSeparateVerticalScale.CheckedChanged += checkBoxSeparateVerticalScale_CheckedChanged;
			panelScaleTarget.Controls.Add(inputTargetScale);
			resources.ApplyResources(panelScaleTarget, "panelScaleTarget");
			panelScaleTarget.Name = "panelScaleTarget";
			inputTargetScale.AllowZero = false;
			inputTargetScale.DecimalPrecision = 10000;
			resources.ApplyResources(inputTargetScale, "inputTargetScale");
			inputTargetScale.Name = "inputTargetScale";
			inputTargetScale.NumericValue = 1f;
			inputTargetScale.ReadOnly = false;
			inputTargetScale.RestoreIfInvalid = true;
			inputTargetScale.TextValue = "1";
			panelScaleBase.Controls.Add(inputBaseScale);
			resources.ApplyResources(panelScaleBase, "panelScaleBase");
			panelScaleBase.Name = "panelScaleBase";
			inputBaseScale.AllowZero = false;
			inputBaseScale.DecimalPrecision = 10000;
			resources.ApplyResources(inputBaseScale, "inputBaseScale");
			inputBaseScale.Name = "inputBaseScale";
			inputBaseScale.NumericValue = 1f;
			inputBaseScale.ReadOnly = false;
			inputBaseScale.RestoreIfInvalid = true;
			inputBaseScale.TextValue = "1";
			resources.ApplyResources(buttonRecalculate, "buttonRecalculate");
			buttonRecalculate.Name = "buttonRecalculate";
			buttonRecalculate.UseVisualStyleBackColor = true;
			buttonRecalculate.Click += buttonRecalculate_Click;
			resources.ApplyResources(buttonScaleCalibrate, "buttonScaleCalibrate");
			buttonScaleCalibrate.Name = "buttonScaleCalibrate";
			buttonScaleCalibrate.UseVisualStyleBackColor = true;
			buttonScaleCalibrate.Click += buttonScaleCalibrate_Click;
			resources.ApplyResources(comboBoxScalePrecision, "comboBoxScalePrecision");
			comboBoxScalePrecision.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			comboBoxScalePrecision.FormattingEnabled = true;
			comboBoxScalePrecision.Name = "comboBoxScalePrecision";
			comboBoxScalePrecision.SelectedIndexChanged += comboBoxScalePrecision_SelectedIndexChanged;
			resources.ApplyResources(labelScalePrecision, "labelScalePrecision");
			labelScalePrecision.Name = "labelScalePrecision";
			resources.ApplyResources(labelScaleEquals, "labelScaleEquals");
			labelScaleEquals.Name = "labelScaleEquals";
			resources.ApplyResources(checkBoxStoreScaleInPage, "checkBoxStoreScaleInPage");
			checkBoxStoreScaleInPage.Name = "checkBoxStoreScaleInPage";
			checkBoxStoreScaleInPage.UseVisualStyleBackColor = true;
			checkBoxStoreScaleInPage.CheckedChanged += checkBoxStoreScaleInPage_CheckedChanged;
			collapsePanelPreview.BackColor = System.Drawing.SystemColors.Control;
			collapsePanelPreview.Collapsed = false;
			collapsePanelPreview.Controls.Add(labelZoomPreview);
			collapsePanelPreview.Controls.Add(trackBarZoomPreview);
			collapsePanelPreview.Controls.Add(panelPreview);
			resources.ApplyResources(collapsePanelPreview, "collapsePanelPreview");
			collapsePanelPreview.HeaderPaddingOffset = 8;
			collapsePanelPreview.Name = "collapsePanelPreview";
			collapsePanelPreview.SkipSuspendResumeOnCollapseChange = false;
			resources.ApplyResources(labelZoomPreview, "labelZoomPreview");
			labelZoomPreview.Name = "labelZoomPreview";
			resources.ApplyResources(trackBarZoomPreview, "trackBarZoomPreview");
			trackBarZoomPreview.Maximum = 8;
			trackBarZoomPreview.Minimum = 1;
			trackBarZoomPreview.Name = "trackBarZoomPreview";
			trackBarZoomPreview.Value = 2;
			trackBarZoomPreview.Scroll += trackBarZoomPreview_Scroll;
			resources.ApplyResources(panelPreview, "panelPreview");
			panelPreview.BackColor = System.Drawing.Color.White;
			panelPreview.Name = "panelPreview";
			resources.ApplyResources(this, "$this");
			base.Controls.Add(panelMain);
			base.Controls.Add(toolStripMeasure);
			base.Name = "DockTabMeasure2";
			base.Load += DockTabMeasure2_Load;
			panelMain.ResumeLayout(false);
			collapsePanelOptions.ResumeLayout(false);
			collapsePanelOptions.PerformLayout();
			collapsePanelViewports.ResumeLayout(false);
			collapsePanelViewports.PerformLayout();
			panelViewportTargetY.ResumeLayout(false);
			panelViewportBaseY.ResumeLayout(false);
			panelViewportTarget.ResumeLayout(false);
			panelViewportBase.ResumeLayout(false);
			collapsePanelMeasurements.ResumeLayout(false);
			collapsePanelMeasurements.PerformLayout();
			collapsePanelScale.ResumeLayout(false);
			collapsePanelScale.PerformLayout();
			panelScaleTargetY.ResumeLayout(false);
			panelScaleBaseY.ResumeLayout(false);
			panelScaleTarget.ResumeLayout(false);
			panelScaleBase.ResumeLayout(false);
			collapsePanelPreview.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)trackBarZoomPreview).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
