using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Input;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.UI.WinForms.Controls.Interfaces;
using Mirilix.Windows.UI.WinForms.Controls.Utilities;

namespace Mirilix.Windows.UI.WinForms.Controls
{
	[ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.All)]
    public class NorraReltripMenuItem : ToolStripMenuItem, IViewModeToggleable, IDisabledImageItem
    {
	    private IBBCommand _command;
	    private ITheme _theme;
	    private string _imageName;
	    private IContainer components;

	    /// <summary>
	    /// Extra parameter to pass into a command
	    /// </summary>
	    public object CommandParameter { get; set; }

		/// <summary>
		/// Key name for this item to define a pin item for this item is different from 'Text'
		/// </summary>
		public string Key { get; set; }

		/// <summary>
		/// If set, the UI component will only be visible when the viewing mode is false (ie. editMode)
		/// </summary>
		public bool IsMarkupModeOnly { get; set; }

        /// <summary>
        /// When true, recursive search will skip counting this item for the purposes of raising height of the other items.
        /// Not intended for actual consumers. Can be changed - will have effect during the next layout calculation. 
        /// </summary>
        public bool CanAdjustMenuItemHeightWhenInvisible { get; set; } = true;    // Cannot be a mere field - designers only recognize properties.

		#region Designer generated constructor
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		public NorraReltripMenuItem()
		{
			InitializeComponent();

			ImageScaling = ToolStripItemImageScaling.None;
			// The default is text-only with no image scaling; the constructors that take an image
			// name use image and text, scaled to fit.
			DisplayStyle = ToolStripItemDisplayStyle.Text;

			Initialize();
		}

		public NorraReltripMenuItem(string pText) : base(pText)
		{
			InitializeComponent();
			// The displayed text doubles as the item's Name.
			Name = pText;

			ImageScaling = ToolStripItemImageScaling.None;
			DisplayStyle = ToolStripItemDisplayStyle.Text;

			Initialize();
		}

		public NorraReltripMenuItem(string pText, string pImageName, EventHandler onClick, Keys pShortcutKeys) : this(pText, pImageName, onClick) 
		{
			ShortcutKeys = pShortcutKeys;
		}

		public NorraReltripMenuItem(string text, EventHandler onClick) : this(text)
		{
			Click += onClick;
		}

		public NorraReltripMenuItem(string txt, string img) : base(txt, null, null, txt)
		{
			InitializeComponent();

			ImageScaling = ToolStripItemImageScaling.SizeToFit;
			DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;

			Initialize();

			ImageName = img;
		}

		public NorraReltripMenuItem(string text, string image, EventHandler onClick) : this(text, image)
		{
			Click += onClick;
		}

		public NorraReltripMenuItem(string pText, string pImageName, params ToolStripItem[] pToolStrips) : base(pText, null, pToolStrips)
		{
			InitializeComponent();

			ImageScaling = ToolStripItemImageScaling.SizeToFit;
			DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;

			// The items passed in were added before Initialize hooked ItemAdded, so their
			// heights are flagged for adjustment here.
			Initialize();
			DropDownNeedsHeightAdjustment = true;

			ImageName = pImageName;
		}
		#endregion Designer generated constructor

		private void Initialize()
		{
			IsMarkupModeOnly = false;
			IsActive = true;

			Theme = BBTheme.Theme;

			BBTheme.ThemeChanged += BBTheme_ThemeChanged;
			DropDown.Closing +=
				(sender, e) =>
				{
					// With AllowMultiSelect set, clicking an item leaves the drop-down open so
					// several entries can be toggled.
					if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked &&
					    AllowMultiSelect)
					{
						e.Cancel = true;
					}
				};

			// The adjustment is deferred until Opening because adding an item can happen while
			// this item is itself being built or parented.
			DropDown.ItemAdded += (sender, args) => DropDownNeedsHeightAdjustment = true;    // Cannot invoke directly, as we might be our own parent.

			DropDown.Opening += (sender, args) =>
					{
						if (DropDownNeedsHeightAdjustment)
						{
							DropDownNeedsHeightAdjustment = false;
							NorraReltripRenderer.AdjustMenuItemHeights(DropDown.Items);
						}
					};
		}
				private bool DropDownNeedsHeightAdjustment { get; set; }

				public bool AllowMultiSelect { get; set; }

	    public bool IsActive { get; set; }

	    private void BBTheme_ThemeChanged(object sender, EventArgs e)
		{
			Theme = BBTheme.Theme;
			// The image is looked up again by name because the new theme may supply a different
			// icon.
			Image = Theme.Images.GetImageFromName(_imageName);
		}
		private Image _disabledImage;

        /// <summary>
        /// Get the NorraReltripMenuItem image that is disabled
        /// </summary>
        public Image DisabledImage
		{
			get
			{
				if (Image == null) { return null; }

				if (_disabledImage == null)
				{
					// The dimmed copy is cached, and assigning Image clears it.
					_disabledImage = Image.SetImageOpacity(_theme.DisabledImageOpacity);
				}

				return _disabledImage;
			}
		}

        /// <summary>
        /// Gets or sets the image that is to be displayed in the NorraReltripMenuItem
        /// </summary>
        public new Image Image
        {
            get => base.Image;
            protected set
            {
	            _disabledImage = null;
	            base.Image = value;
            }
        }

		public String ImageName
	    {
		    get => _imageName;
		    set
		    {
			    if (_imageName != value)
			    {
				    _imageName = value;
				    if (Theme != null)
				    {
					    Image = Theme.Images.GetImageFromName(_imageName);
					}
			    }
			}
	    }

        public int VerticalTextPadding { get; set; }

	    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	    public ITheme Theme
	    {
		    get => _theme;
		    set
		    {
			    if (!Equals(value, _theme))
			    {
				    _theme = value;

				    UpdateColors();
				    Invalidate();
			    }
		    }
	    }

	    private void UpdateColors()
	    {
		    if (_theme != null)
		    {
				BackColor = Theme.UIForegroundColor;
				// The text colour is the primary text colour blended onto the background by the
				// theme's secondary-text opacity.
				ForeColor = BackColor.CalculateColorBlend(_theme.PrimaryTextColor, _theme.SecondaryTextOpacity);
				Font = _theme.FontFactory.CreateBodyFont();
		    }
	    }

		#region Overridden properties

		/// <summary>
		/// This control must handle its own font.
		/// </summary>
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), RefreshProperties(RefreshProperties.All)]
		public override Font Font
		{
			get { return base.Font; }
			set { base.Font = value; }
		}

		/// <summary>
		/// This control must handle its own background color.
		/// </summary>
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), RefreshProperties(RefreshProperties.All)]
		public override Color BackColor
		{
			get { return base.BackColor; }
			set { base.BackColor = value; }
		}

		/// <summary>
		/// This control must handle its own foreground color.
		/// </summary>
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), RefreshProperties(RefreshProperties.All)]
		public override Color ForeColor
		{
			get { return base.ForeColor; }
			set { base.ForeColor = value; }
		}
		#endregion Overridden properties

		#region Overridden methods

		protected override void OnClick(EventArgs e)
		{
			// Click handlers run first, then any bound command with CommandParameter.
			base.OnClick(e);
			_command?.Execute(CommandParameter);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				BBTheme.ThemeChanged -= BBTheme_ThemeChanged;
				if (_command != null)
				{
					_command.CanExecuteChanged -= _command_CanExecuteChanged;
				}
			}
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion Overridden methods

		public IBBCommand Command
		{
			get => _command;
			set
			{
				if (!Equals(value, _command))
				{
					if (_command != null)
					{
						// The handler is taken off the previous command so it no longer toggles
						// this item.
						_command.CanExecuteChanged -= _command_CanExecuteChanged;
					}
					_command = value;

					if (_command != null)
					{
						_command.CanExecuteChanged += _command_CanExecuteChanged;
						// Enabled is synced straight away from the command's current state; with
						// no command the item is always enabled.
						Enabled = _command.CanExecute(CommandParameter);
					}
					else
					{
						Enabled = true;
					}
				}
			}
		}

		private void _command_CanExecuteChanged(object sender, EventArgs e)
		{
			// This uses the CommandParameter current at the time the event fires.
			Enabled = _command.CanExecute(CommandParameter);
		}

        /// <summary>
        /// Depending on the boolean passed in, will show or hide the button in the ribbon
        /// </summary>
        public void SetViewMode(bool isViewMode)
        {
            if (isViewMode)
            {
                Visible = IsMarkupModeOnly == false && IsActive;
            }
            else
            {
                Visible = IsActive;
            }
        }

        /// <summary>
        /// Sets the visibility based on the markup mode flag and active state flag
        /// </summary>
        public static void SetToolStripItemViewMode(ToolStripItemCollection items, bool isViewMode)
        {
            SetToolStripItemViewMode(items.Cast<ToolStripItem>(), isViewMode);
        }

        /// <summary>
        /// Sets the visibility based on the markup mode flag and active state flag
        /// </summary>
        public static void SetToolStripItemViewMode(IEnumerable<ToolStripItem> items, bool isViewMode)
        {
            // Items that do not implement IViewModeToggleable, such as separators, are skipped.
            foreach (IViewModeToggleable item in items.Where(item => item is IViewModeToggleable))
            {
                item.SetViewMode(isViewMode);
            } 
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
