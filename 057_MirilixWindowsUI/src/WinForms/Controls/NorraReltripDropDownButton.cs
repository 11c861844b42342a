/*
 * A tool-strip drop-down button that takes its colours, font and image from the current BBTheme
 * and applies them again whenever that theme changes. Every constructor runs Init, which assigns
 * the theme and hooks BBTheme.ThemeChanged; Dispose unhooks it. The Theme setter calls
 * UpdateColors, which looks the image up by ImageName unless an ImageOverride is set.
 * DisabledImage is a faded copy of Image that is built on demand and cached until the Image setter
 * clears it. Items added to the drop-down set a flag, and the next opening then evens out their
 * heights.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.WinForms.Controls.Interfaces;
using Mirilix.Windows.UI.WinForms.Controls.Utilities;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Core.Utilities.UI.Support;


namespace Mirilix.Windows.UI.WinForms.Controls
{
    public class NorraReltripDropDownButton : ToolStripDropDownButton, IViewModeToggleable, IDisabledImageItem
    {
		private ITheme _theme;
	    private string _imageName;
		private bool _useCustomBackColor;
	    private bool _useBoldFont;
	    private IContainer components;

        public NorraReltripDropDownButton(string text) : base(text)
        {
            InitializeComponent();
			Init("", text);
        }
        public NorraReltripDropDownButton(string toolTipText, string pImageName, string text = "") : base(text)
        {
            InitializeComponent();
            Init(toolTipText, text);

            // ImageName is set after Init so the theme already exists for the lookup. Init's own
            // UpdateColors ran while _imageName was still null.
            ImageName = pImageName;
        }
        public NorraReltripDropDownButton(string toolTipText, string pImageName, ToolStripItem[] dropdownItems, string text = "") : base(text)
        {
            InitializeComponent();
            Init(toolTipText, text);
            
            ImageName = pImageName;
            // Adding items fires the ItemAdded handler that Init hooked, so these items have their
            // heights adjusted the first time the menu opens.
            DropDown.Items.AddRange(dropdownItems);
        }
		public bool UseCustomBackColor
		{
			get => _useCustomBackColor;
			set
			{
				// An unchanged value returns without repainting; any change only invalidates.
				if (_useCustomBackColor == value)
				{
					return;
				}
				_useCustomBackColor = value;
				Invalidate();
			}
		}

		public Color CustomBackColor
		{
			get;
			set;
		}

		public bool UseBoldFont
		{
			get => _useBoldFont;
			set
			{
				if (_useBoldFont == value)
				{
					return;
				}
				_useBoldFont = value;

				// Without a theme the flag is only stored, and UpdateColors applies it the next
				// time a theme is assigned.
				if (_theme != null)
				{
					Font = _useBoldFont ? _theme.FontFactory.CreateBoldFont() : _theme.FontFactory.CreateBodyFont();
				}
			}
		}

        #region Image Handling
        /// <summary>
        /// Gets or sets the image that is to be displayed in the NorraReltripDropDownButton
        /// </summary>
        public new Image Image
        {
            get => base.Image;
	        // The setter is protected, so outside code changes the picture through ImageName or
	        // ImageOverride.
	        protected set
	        {
		        //this is coupled with disabled image so if we are setting a new image we need to make sure to reset
		        _disabledImage = null;
		        base.Image = value;
	        }
        }

		private Image _imageOverride;

		/// <summary>
		/// It is now recommended to use ImageName instead of ImageOverride, which will allow theme changes to take effect
		/// </summary>
		public Image ImageOverride
	    {
		    get
		    {
			    return _imageOverride;
		    }
		    set
		    {
			    //this is coupled with disabled image so if we are setting a new image we need to make sure to reset
			    _disabledImage = null;
			    // While _imageOverride is non-null, UpdateColors and the ImageName setter leave
			    // Image alone, so theme changes no longer replace it. Setting null clears Image,
			    // and the next name or theme change loads the named image again.
			    _imageOverride = value;
		        this.Image = _imageOverride;
	        }
	    }

		private Image _disabledImage;
		/// <summary>
		/// Get the NorraReltripDropDownButton image that is disabled
		/// </summary>
		public Image DisabledImage
		{
			get
			{
				if (Image == null) { return null; }

				if (_disabledImage == null)
				{
					// This is built once from the current Image at the theme's disabled opacity
					// and reused until Image or ImageOverride is set again.
					_disabledImage = Image.SetImageOpacity(_theme.DisabledImageOpacity);
				}

				return _disabledImage;
			}
		}
		#endregion

		private void Init(string toolTipText, string text)
        {
            IsMarkupModeOnly = false;
            IsActive = true;

			// Assigning the theme runs UpdateColors before the ThemeChanged handler is attached,
			// so the button starts in the current theme's colours.
			Theme = BBTheme.Theme;
            BBTheme.ThemeChanged += BBTheme_ThemeChanged;
            Padding = new Padding(FormsUtil.ScaleUIHiRes(6));
            Margin = new Padding(0);

            // When no tool tip is given, the button text is used instead.
            ToolTipText = !String.IsNullOrEmpty(toolTipText) ? toolTipText : text;
	        // A single ampersand followed by a space is doubled, so "Save & Close" becomes "Save
	        // && Close". If the text already contains "&& " anywhere, nothing is replaced.
	        if (ToolTipText.Contains("& ") && !ToolTipText.Contains("&& "))
	        {
		        ToolTipText = ToolTipText.Replace("& ", "&& ");
			}

            DropDown.ItemAdded += (sender, args) => DropDownNeedsHeightAdjustment = true;    // Cannot invoke directly, as we might be our own parent.
            DropDownOpening += (sender, args) =>
            {
                // The menu is laid out before the heights are checked. Clearing the flag first
                // means the adjustment runs once for each batch of added items.
                DropDown.PerformLayout();

                if (DropDownNeedsHeightAdjustment)
                {
                    DropDownNeedsHeightAdjustment = false;
                    NorraReltripRenderer.AdjustMenuItemHeights(DropDown.Items);
                }
            };

		}
		private bool DropDownNeedsHeightAdjustment { get; set; }

	    private ITheme Theme
	    {
		    get => _theme;
		    set
		    {
			    // An equal theme skips recolouring and repainting.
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
				this.BackColor = Theme.UIBackgroundColor;
				this.ForeColor = Theme.ControlOutlineColor;

			    Font = UseBoldFont ? _theme.FontFactory.CreateBoldFont() : _theme.FontFactory.CreateBodyFont();

			    if (_imageOverride == null)
			    {
				    Image = Theme?.Images.GetImageFromName(_imageName);
			    }
		    }
	    }

	    public String ImageName
	    {
		    get => _imageName;
		    set
		    {
			    // Setting the same name again does nothing. With no theme, the null-conditional
			    // lookup sets Image to null.
			    if (!Equals(value, _imageName))
			    {
				    _imageName = value;
				    if (_imageOverride == null)
					{
						Image = Theme?.Images.GetImageFromName(_imageName);
				    }
			    }
		    }
	    }

        /// <summary>
        /// If set, the UI component will only be visible when the viewing mode is false (ie. editMode)
        /// </summary>
        public bool IsMarkupModeOnly { get; set; }

        public bool IsActive { get; set; }

        /// <summary>
        /// In view mode the button shows only if it is active and not markup-only; outside view
        /// mode only IsActive counts. For example, an active markup-only button is hidden in view
        /// mode and shown otherwise.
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
            // Drop-down items that implement IViewModeToggleable receive the same mode, and other
            // items are skipped.
            NorraReltripMenuItem.SetToolStripItemViewMode(DropDownItems, isViewMode);
        }

        private void BBTheme_ThemeChanged(object sender, EventArgs e)
        {
            Theme = BBTheme.Theme;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unhooking the static event stops it from holding a reference to the disposed
                // button and updating it.
                BBTheme.ThemeChanged -= BBTheme_ThemeChanged;
            }
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
