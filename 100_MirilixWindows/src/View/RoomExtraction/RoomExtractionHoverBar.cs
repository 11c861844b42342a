/*
 * Builds the room extraction hover bar and forwards what the user does there to a
 * RoomExtractionManager. The bar has a tool strip with two define tools, a clear drop-down, a
 * settings toggle, six output buttons, Apply and Close, with a hidden settings panel stacked below
 * it. The strip, panel and layout panel are each created on first access through their properties,
 * and the constructor triggers this before hooking the output buttons to the manager. When the
 * manager reports that extraction is ready, the items are unlocked if image info exists; otherwise
 * an error is shown and the mode is exited. A theme change rebuilds the shared label font and
 * hooks the output buttons up again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mirilix.Windows.Support.RoomExtraction;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.Themes;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.Tabs;
using DockTabSpacesOld = Mirilix.Framework.Tabs.DockTabSpaces;

namespace Mirilix.Windows.View.RoomExtraction
{
	using Redline = Mirilix.Framework.Redline;
	public class RoomExtractionHoverBar : HorzHoverBarForm
	{
		/// <summary>
		/// Created on first read of SettingsPanel and starts hidden until the settings button
		/// toggles it.
		/// </summary>
		private RexFillAndBoundarySettingsCtrl _settingsPanel;
		/// <summary>
		/// Shared bold font for the strip's labels, built lazily by LabelFont and disposed when the
		/// theme changes.
		/// </summary>
		private Font _labelFont;
		private RoomExtractionManager _rexManager;
		private readonly IShowMessage _messageManager;


		private const int MAIN_TOOLSTRIP = 0;
		private const int LOADING_TOOLSTRIP = 1;
		private const double OPACITY_DIM = 0.9;

		/// <summary>
		/// Built and filled on first read of MainToolStrip.
		/// </summary>
		private NorraReltrip _mainToolstrip;

		private FlowLayoutPanel _content;

		/// <summary>
		/// HookUpOutputButtons reads MainToolStrip, so the whole strip is built here and every
		/// output button is paired with the manager before the form is shown.
		/// </summary>
		public RoomExtractionHoverBar(RoomExtractionManager rexMgr, IShowMessage messageManager)
		{
			_rexManager = rexMgr;
			_messageManager = messageManager;
			_rexManager.RoomExtractionReady += _rexManager_RoomExtractionReady;
			// Reading SettingsPanel here creates the hidden panel so its change event can be
			// attached.
			SettingsPanel.SettingsChanged += Ctrls_SettingsChanged;
			HookUpOutputButtons();

			Mirilix.Windows.UI.Themes.BBTheme.ThemeChanged += BBTheme_ThemeChanged;
		}

		private Font LabelFont
		{
			get
			{
				// When _labelFont is null, a new bold font is created and cached, so labels read
				// through this property share one Font instance.
				return _labelFont ?? (_labelFont = BBTheme.Theme.FontFactory.CreateBoldBodyFont());
			}
		}

		/// <summary>
		/// The cached font is cleared before the loop so LabelFont builds a new one from the
		/// current theme. Every NorraReltripLabel, spacer labels included, is given that font. The
		/// old font is disposed only after no label refers to it any more.
		/// </summary>
		private void BBTheme_ThemeChanged(object sender, EventArgs e)
		{
			var oldFont = _labelFont;
			_labelFont = null;

			foreach (var item in _mainToolstrip.Items)
			{
				if (item is NorraReltripLabel)
				{
					(item as NorraReltripLabel).Font = this.LabelFont;
				}
			}
			if (oldFont != null)
				oldFont.Dispose();

			// Each output button gets a new output factory from the manager after the theme has
			// changed.
			HookUpOutputButtons();
		}

		/// <summary>
		/// Each change in the panel is copied into the manager at once, so no separate apply step
		/// exists for settings.
		/// </summary>
		private void Ctrls_SettingsChanged(object sender, EventArgs e)
		{
			_rexManager.Settings = SettingsPanel.Settings;
		}

		public RoomExtractionManager RoomExManager
		{
			get
			{
				return _rexManager;
			}
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// The manager and theme handlers are detached here; the settings subscription made in
			// the constructor stays attached.
			_rexManager.RoomExtractionReady -= _rexManager_RoomExtractionReady;
			Mirilix.Windows.UI.Themes.BBTheme.ThemeChanged -= BBTheme_ThemeChanged;
			base.OnFormClosed(e);
		}

		/// <summary>
		/// With image info, the items are unlocked, which also resizes the bar and refreshes the
		/// canvas, and RefreshSnap follows. Without it, the user sees an error and the manager
		/// leaves extraction mode.
		/// </summary>
		void _rexManager_RoomExtractionReady(object sender, EventArgs e)
		{
			if (_rexManager.HasImageInfo)
			{
				this.IsLoadingInProgress = false;
				RefreshSnap();
				return;
			}

			_messageManager.DoErrorMessage(CoreLoc.Translated.StrErrRoomExtraction);
			_rexManager.ExitRoomExtractionMode();
		}

		/// <summary>
		/// The getter infers the state from the first strip item, the "Define:" label.
		/// DisableToolStripItems turns it off and EnableToolStripItems always turns it back on, so
		/// it follows the loading state. First would throw on an empty strip, but AddToolStripCtrls
		/// always adds items.
		/// </summary>
		public bool IsLoadingInProgress
		{
			get
			{
				return this.MainToolStrip.Items.Cast<ToolStripItem>().First().Enabled == false;
			}
			set
			{
				if (value == true)
				{
					this.DisableToolStripItems();
				}
				else
				{
					this.EnableToolStripItems();
					this.UpdateClientSize();
					Redline.Core.ActiveDocumentCanvas.Refresh();
				}
			}
		}


		/// <summary>
		/// Items that are not output buttons are always enabled. Output buttons are checked one by
		/// one through ShouldEnableButtonType.
		/// </summary>
		public void EnableToolStripItems()
		{
			foreach (ToolStripItem item in this.MainToolStrip.Items.Cast<ToolStripItem>())
			{
				if (!(item is RexOutputButton))
				{
					item.Enabled = true;
				}
				else
				{
					var btn = item as RexOutputButton;
					item.Enabled = ShouldEnableButtonType(btn.RexOutputType);
				}
			}
		}

		public void DisableToolStripItems()
		{
			foreach (ToolStripItem item in this.MainToolStrip.Items.Cast<ToolStripItem>())
			{
				item.Enabled = false;
			}
		}

		/// <summary>
		/// Only the Space type is ever refused. For example, Space with spaces not editable gives
		/// false, while Polygon gives true either way.
		/// </summary>
		bool ShouldEnableButtonType(RexOutputType type)
		{
			bool canEdit = CanEditSpaces();
			if (type == RexOutputType.Space && canEdit == false)
			{
				return false;
			}
			return true;
		}

		private static bool CanEditSpaces()
		{
			return DockTabSpacesOld.CanEditSpaces;
		}


		/// <summary>
		/// Makes two image-only buttons whose Tag holds their RexToolType. UncheckAllTools relies
		/// on that Tag to find them again.
		/// </summary>
		private NorraReltripButton[] CreateRexToolButtons()
		{
			var buttons = new[]
			{
				new {Type = RexToolType.WallLine, Label = CoreLoc.Translated.StrAddWall, Image = "DynamicFillBoundary"},
				new {Type = RexToolType.Extract, Label = CoreLoc.Translated.StrExtractRoom, Image = "DynamicFillFill"},
			}.Select(info => new NorraReltripButton(info.Label, info.Image)
			{
				DisplayStyle = ToolStripItemDisplayStyle.Image,
				Tag = info.Type
			}).ToArray();

			foreach (var item in buttons)
			{
				// The handler captures this two-button array, so the tools act as a radio group:
				// the clicked one is checked, the other unchecked, and then the manager's current
				// tool is set from the Tag.
				item.Click += (sender, e) =>
				{
					var theSender = sender as NorraReltripButton;
					foreach (var btn in buttons)
					{
						var button = btn as ToolStripButton;
						button.Checked = button == theSender;
					}

					this.SetRexTool((RexToolType)theSender.Tag);
				};
			}

			return buttons;
		}

		/// <summary>
		/// Only the check marks are cleared; the manager's CurrentTool is left as it was.
		/// </summary>
		public void UncheckAllTools()
		{
			var buttons = this.MainToolStrip.Items.Cast<ToolStripItem>().
				Where(tsi => tsi is ToolStripButton && tsi.Tag is RexToolType);

			foreach (ToolStripButton tool in buttons)
				tool.Checked = false;
		}

		#region RexOutputButtons

		/// <summary>
		/// One button per output type, in the order they appear on the strip after the "Create:"
		/// label.
		/// </summary>
		private RexOutputButton[] CreateRexOutputButtons()
		{
			return new[]
			{
				new { Type = RexOutputType.Space, Lbl = CoreLoc.Translated.StrLineCompSpace, ImageLabel = "Spaces" },
				new {Type = RexOutputType.Polygon, Lbl = CoreLoc.Translated.StrPolygonMarkup, ImageLabel = "Polygon"},
				new {Type = RexOutputType.AreaMeasurement, Lbl = CoreLoc.Translated.StrAreaMeasurement, ImageLabel = "MeasureArea"},
				new {Type = RexOutputType.PolylengthMeasurement, Lbl = CoreLoc.Translated.StrPolylengthMeasurement, ImageLabel = "MeasurePolylength"},
				new {Type = RexOutputType.PerimeterMeasurement, Lbl = CoreLoc.Translated.StrPerimeterMeasurement, ImageLabel = "MeasurePerimeter"},
				new {Type = RexOutputType.VolumeMeasurement, Lbl = CoreLoc.Translated.StrVolumeMeasurement, ImageLabel = "MeasureVolume"},
			}.Select(info => new RexOutputButton(info.Lbl, info.Type, info.ImageLabel)).ToArray();
		}

		/// <summary>
		/// Each output button gets the manager and asks it to create an output factory for the
		/// button's type. This runs from the constructor and again on every theme change.
		/// </summary>
		private void HookUpOutputButtons()
		{
			foreach (var item in this.MainToolStrip.Items)
			{
				if (item is RexOutputButton)
				{
					var btn = item as RexOutputButton;
					btn.RoomExtractionManager = _rexManager;
					_rexManager.CreateOutputFactory(btn, btn.RexOutputType);
				}
			}
		}

		/// <summary>
		/// First throws InvalidOperationException if no button has the given type; only the six
		/// types in CreateRexOutputButtons have one.
		/// </summary>
		public void AddOutputType(RexOutputType outputType)
		{
			OutputButtons.First(rob => rob.RexOutputType == outputType).Checked = true;
		}



		#endregion RexOutputButtons

		#region Control and UI Creation and Hookup (central code for the room extraction UI)


		#region UI elements

		/// <summary>
		/// The toolbar sits above the settings panel in a top-down flow. The panel's right padding
		/// of LOGO_WIDTH keeps its content clear of that width at the right edge.
		/// </summary>
		public override Control Content
		{
			get
			{
				if (_content == null)
				{
					_content = new FlowLayoutPanel();
					_content.FlowDirection = FlowDirection.TopDown;
					_content.AutoSizeMode = AutoSizeMode.GrowOnly;
					_content.AutoSize = false;
					_content.Controls.Add(this.MainToolStrip);
					_content.Controls.Add(this.SettingsPanel);
					SettingsPanel.Padding = new Padding(0, 0, LOGO_WIDTH, 0);
					SettingsPanel.Dock = DockStyle.Fill;
				}
				return _content;
			}
		}

		public RexFillAndBoundarySettingsCtrl SettingsPanel
		{
			get
			{
				if (_settingsPanel == null)
				{
					_settingsPanel = new RexFillAndBoundarySettingsCtrl();
					_settingsPanel.Visible = false;
				}
				return _settingsPanel;
			}
		}

		/// <summary>
		/// Items are added before the styling properties are set.
		/// </summary>
		public NorraReltrip MainToolStrip
		{
			get
			{
				if (_mainToolstrip == null)
				{
					_mainToolstrip = new NorraReltrip();
					AddToolStripCtrls(_mainToolstrip);

					_mainToolstrip.ImageScalingSize = FormsUtil.ImageScalingSize;
					_mainToolstrip.GripStyle = ToolStripGripStyle.Hidden;
					_mainToolstrip.Dock = DockStyle.None;
					_mainToolstrip.BackColor = Color.Transparent;
					_mainToolstrip.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
					_mainToolstrip.GripStyle = ToolStripGripStyle.Hidden;
				}
				return _mainToolstrip;
			}
		}

		/// <summary>
		/// Strip order: "Define:" label, tool buttons, spacer, clear drop-down, settings button,
		/// padded separator, "Create:" label, output buttons, a two-space spacer, Apply, then
		/// Close.
		/// </summary>
		private void AddToolStripCtrls(NorraReltrip toolStrip)
		{
			var define = new NorraReltripLabel();
			define.Text = CoreLoc.Translated.StrDefine + ":";
			define.Font = this.LabelFont;
			toolStrip.Items.Add(define);
			toolStrip.Items.AddRange(CreateRexToolButtons());
			AddSpacer(toolStrip);

			var deleteList = new List<NorraReltripMenuItem>();

			// The three clear items pass the flag pairs (true, true), (false, true) and (true,
			// false) to the manager's Clear.
			deleteList.Add(new NorraReltripMenuItem(
				CoreLoc.Translated.StrClearAll,
				null,
				(sender, arg) => _rexManager.Clear(true, true)));

			deleteList.Add(new NorraReltripMenuItem(
				CoreLoc.Translated.StrClearRooms,
				null,
				(sender, arg) => _rexManager.Clear(false, true)));

			deleteList.Add(new NorraReltripMenuItem(
				CoreLoc.Translated.StrClearWalls,
				null,
				(sender, arg) => _rexManager.Clear(true, false)));

			var deleteButton = new NorraReltripDropDownButton(CoreLoc.Translated.StrClearRex, "Trash",
				deleteList.ToArray());

			toolStrip.Items.Add(deleteButton);

			ToolStripButton optionsButton;
			toolStrip.Items.Add(optionsButton = new NorraReltripButton(CoreLoc.Translated.StrRexSettings,
				"Preferences", OnSettingsClick, CoreLoc.Translated.StrRexSettings));
			optionsButton.DisplayStyle = ToolStripItemDisplayStyle.Image;

			AddPaddedSeparator(toolStrip);

			var create = new NorraReltripLabel();
			create.Text = CoreLoc.Translated.StrCreate + ":";
			create.Font = this.LabelFont;
			toolStrip.Items.Add(create);
			toolStrip.Items.AddRange(CreateRexOutputButtons());
			AddSpacer(toolStrip, 2);

			// The handler is an async void lambda. Without the try/catch, an exception from
			// GenerateOutput would escape it instead of being shown as an error message.
			toolStrip.Items.Add(new NorraReltripButton("",

				null,
				async (sender, args) =>
				{
					try { await DoApplyRoomExtractionResults(); }
					catch (Exception ex) { _messageManager.DoErrorMessage(ex.Message); }
				},
				CoreLoc.Translated.StrApply));

			toolStrip.Items.Add(new NorraReltripButton(
				"",
				null,
				(sender, args) => ExitRoomExtractionMode(),
				CoreLoc.Translated.StrClose));

			// Each item gains 2 pixels of margin on both sides, so neighbouring items end up 4
			// pixels further apart than before.
			foreach (var item in toolStrip.Items.Cast<ToolStripItem>())
			{
				var margin = item.Margin;
				margin.Left += 2;
				margin.Right += 2;
				item.Margin = margin;
			}
		}

		/// <summary>
		/// Queried afresh from the strip on each read rather than cached.
		/// </summary>
		private IEnumerable<RexOutputButton> OutputButtons
		{
			get
			{
				return MainToolStrip.Items.Cast<ToolStripItem>().Where(tsi => tsi is RexOutputButton).Cast<RexOutputButton>();
			}
		}

		/// <summary>
		/// Snapshot of the checked output types in strip order. For example, with Polygon and
		/// AreaMeasurement checked it gives [Polygon, AreaMeasurement].
		/// </summary>
		private List<RexOutputType> CurrentOutputTypes
		{
			get
			{
				return OutputButtons.Where(rob => rob.Checked).Select(rob => rob.RexOutputType).ToList();
			}
		}

		private async Task DoApplyRoomExtractionResults()
		{
			// This runs from a click handler that awaits the Task and reports an exception thrown
			// here to the user.
			await _rexManager.GenerateOutput(this.CurrentOutputTypes);
		}

		private void ExitRoomExtractionMode()
		{
			_rexManager.ExitRoomExtractionMode();
		}

		/// <summary>
		/// The setter resizes the bar after showing or hiding the panel, so the hover bar grows or
		/// shrinks with it.
		/// </summary>
		public bool IsSettingsPanelVisible
		{
			get { return this.SettingsPanel.Visible; }
			set
			{
				this.SettingsPanel.Visible = value; UpdateClientSize();
			}
		}

		/// <summary>
		/// Settings are loaded into the panel only when it is about to open, so an open panel never
		/// has its values overwritten by this click.
		/// </summary>
		private void OnSettingsClick(object sender, EventArgs e)
		{
			if (this.IsSettingsPanelVisible == false)
			{
				// refresh the panel from the manager's settings
				this.SettingsPanel.Settings = _rexManager.Settings;
			}

			this.IsSettingsPanelVisible = !this.IsSettingsPanelVisible;
		}

		#endregion // UI elements

		#region UI element creation helper routines

		/// <summary>
		/// A label whose text is n spaces; for example, n = 2 gives a two-space gap.
		/// </summary>
		private static void AddSpacer(NorraReltrip toolstrip, int n = 1)
		{
			var space = new NorraReltripLabel();
			space.Text = new string(' ', n);
			toolstrip.Items.Add(space);
		}

		/// <summary>
		/// A separator with a one-space label on each side.
		/// </summary>
		private static void AddPaddedSeparator(NorraReltrip toolstrip)
		{
			AddSpacer(toolstrip);
			toolstrip.Items.Add(new NorraReltripSeparator());
			AddSpacer(toolstrip);
		}

		#endregion // UI element creation helper routines

		#endregion // Control and UI Creation and Hookup

		#region Methods called from both this form and Room Extraction Manager

		/// <summary>
		/// Sets the tool on the manager, which picks it up from there.
		/// </summary>
		private void SetRexTool(RexToolType tool)
		{
			_rexManager.CurrentTool = tool;
		}
		#endregion // Methods called from both this form and Manager

	} // RoomExtractionHoverBar
} // Mirilix.Windows.View.RoomExtraction
