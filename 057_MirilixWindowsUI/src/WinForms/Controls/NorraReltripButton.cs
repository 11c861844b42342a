/*
 * A themed ToolStripButton that takes its colors, image and font from BBTheme.Theme and applies
 * them again whenever BBTheme.ThemeChanged fires. Its image is looked up by name in the theme's
 * image set, so setting ImageName or changing the theme reloads it, and DisabledImage is a faded
 * copy kept until the image changes. An optional ICommand drives Enabled through CanExecute and
 * CanExecuteChanged, and Dispose detaches the button from both the theme and the command.
 */
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using System;
using System.ComponentModel;
using Mirilix.Windows.UI.WinForms.Controls.Interfaces;
using System.Windows.Input;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    public class NorraReltripButton : ToolStripButton, IDisabledImageItem
    {
        private bool _useCustomBackColor;
        private Image _disabledImage;
        private ICommand _command;
        private ITheme _theme;
        private string _imageName;
        private bool _useMenuFont;
        private bool _useBoldFont;
        private IContainer components;
        
        /// <summary>
        /// Changing the flag repaints the button, whereas CustomBackColor is a plain property whose
        /// setter causes no repaint.
        /// </summary>
        public bool UseCustomBackColor
        {
            get
            {
                return _useCustomBackColor;
            }
            set
            {
                if (_useCustomBackColor != value)
                {
                    _useCustomBackColor = value;
                    Invalidate();
                }
            }
        }
        
        public Color CustomBackColor { get; set; }

        /// <summary>
        /// Returns null when there is no Image. Otherwise the faded copy is built once with the
        /// theme's DisabledImageOpacity and reused until the Image setter clears it, and a theme
        /// change that reloads the image clears it too.
        /// </summary>
        public Image DisabledImage
        {
            get
            {
                if (Image == null)
                {
                    return null;
                }
                if (_disabledImage == null)
                {
                    _disabledImage = Image.SetImageOpacity(Theme.DisabledImageOpacity);
                }
                return _disabledImage;
            }
        }

        /// <summary>
        /// Hides the base Image so that assignments through this type also clear the cached
        /// disabled image. Assignments made through a ToolStripItem reference reach the base
        /// property directly and leave the cache as it is.
        /// </summary>
        public new Image Image
        {
            get
            {
                return base.Image;
            }
            protected set
            {
                _disabledImage = null;
                base.Image = value;
            }
        }

        /// <summary>
        /// The private setter means only the theme code in this class sets the font, and the
        /// attributes keep it out of the property grid and designer code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Font Font
        {
            get
            {
                return base.Font;
            }
            private set { base.Font = value; }
                
        }

        //Note that new parameters should be optional
        public NorraReltripButton(string toolTipText, string pImageName = "", string text = "") : base()
        {
            // The name is stored before Init because Init's Theme assignment runs UpdateColors,
            // which loads the image by this name.
            _imageName = pImageName;
            InitializeComponent();
            Init(toolTipText, text);
        }

        /// <summary>
        /// The image argument is an image name resolved through the theme, and onClick is attached
        /// after the whole setup has run.
        /// </summary>
        public NorraReltripButton(string toolTipText, string image, EventHandler onClick, string text = "") : this(toolTipText, image, text)
        {
            Click += onClick;
        }
        
        private void Init(string toolTipText, string text)
        {
            Theme = BBTheme.Theme;
            BBTheme.ThemeChanged += BBTheme_ThemeChanged;
            Padding = new Padding(FormsUtil.ScaleUIHiRes(6));
            Margin = new Padding(0);
            Text = text;
            // With no tooltip text given, the button text is used as the tooltip.
            ToolTipText = !string.IsNullOrEmpty(toolTipText) ? toolTipText : text;
            // Under the WinForms mnemonic convention a single ampersand marks an access key, while
            // a doubled one is shown literally. For example, "Cut & Paste" becomes "Cut && Paste",
            // and text that already contains "&& " is left unchanged.
            if (ToolTipText.Contains("& ") && !ToolTipText.Contains("&& "))
            {
                ToolTipText = ToolTipText.Replace("& ", "&& ");
            }
        }

        private ITheme Theme
        {
            get
            {
                return _theme;
            }
            // A new theme first reapplies colors, image and font and then repaints; assigning the
            // same theme again does nothing.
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

        public string ImageName
        {
            get
            {
                return _imageName;
            }
            // The image is looked up with Theme?., so with no theme the image becomes null.
            set
            {
                if (!Equals(value, _imageName))
                {
                    _imageName = value;
                    Image = Theme?.Images.GetImageFromName(_imageName);
                }
            }
        }
        
        public bool UseMenuFont
        {
            get
            {
                return _useMenuFont;
            }
            set
            {
                if(value != _useMenuFont)
                {
                    _useMenuFont = value;
                    UpdateColors();
                }
            }
        }

        /// <summary>
        /// Does nothing without a theme, and reloads the image only when a name has been set. The
        /// font becomes the menu or body font, so a bold font set by UseBoldFont is replaced here.
        /// </summary>
        private void UpdateColors()
        {
            if (_theme != null)
            {
                BackColor = Theme.UIBackgroundColor;
                ForeColor = Theme.ControlOutlineColor;
                if (_imageName != null)
                {
                    Image = Theme.Images.GetImageFromName(_imageName);
                }
                Font = _useMenuFont ? _theme.FontFactory.CreateMenuFont() : _theme.FontFactory.CreateBodyFont();
            }
        }

        public bool UseBoldFont
        {
            get { return _useBoldFont; }
            // Without a theme only the flag changes. Turning the flag off returns to the body font
            // even when UseMenuFont is set.
            set
            {
                if(_useBoldFont != value)
                {
                    _useBoldFont = value;
                    if(_theme != null)
                    {
                        Font = _useBoldFont ? _theme.FontFactory.CreateBoldFont() : _theme.FontFactory.CreateBodyFont();
                    }
                }
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
            }
        }

        public ICommand Command
        {
            get { return _command; }
            // Moves the CanExecuteChanged subscription from the old command to the new one.
            // Enabled then follows the command, and clearing the command re-enables the button.
            set
            {
                if (!Equals(value, _command))
                {
                    if (_command != null)
                    {
                        // Removing a newly created delegate works because delegates are equal when
                        // their target and method are the same.
                        _command.CanExecuteChanged -= new System.EventHandler(_command_CanExecuteChanged);
                    }

                    _command = value;
                    if (_command != null)
                    {
                        _command.CanExecuteChanged += new System.EventHandler(_command_CanExecuteChanged);
                        // Enabled is read with the current CommandParameter, and a later change to
                        // CommandParameter is not reflected until the command raises
                        // CanExecuteChanged.
                        Enabled = _command.CanExecute(CommandParameter);
                    }
                    else
                    {
                        Enabled = true;
                    }
                }
            }
        }

        public object CommandParameter { get; set; }

        private void _command_CanExecuteChanged(object sender, EventArgs e)
        {
            Enabled = _command.CanExecute(CommandParameter);
        }

        private void BBTheme_ThemeChanged(object sender, EventArgs e)
        {
            Theme = BBTheme.Theme;
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribing here stops theme and command events from reaching a disposed button.
            if (disposing)
            {
                BBTheme.ThemeChanged -= BBTheme_ThemeChanged;
                if (_command != null)
                {
                    _command.CanExecuteChanged -= new System.EventHandler(_command_CanExecuteChanged);
                }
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
