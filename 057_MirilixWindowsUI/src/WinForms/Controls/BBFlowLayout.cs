using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    /// <summary>
    /// FlowLayoutPanel with handling of transparent background (when viewed from extended panel)
    /// </summary>
    public class BBFlowLayout : FlowLayoutPanel, ITransparentBackgroundControl
    {
        private ITheme _theme;
        private IContainer components;

        /// <summary>
        /// Default constructor
        /// </summary>
        public BBFlowLayout()
        {
            // Applies the current theme before anything else, so BackColor and ForeColor already
            // hold theme values when the control is first laid out.
            UpdateToCurrentTheme();
            InitializeComponent();
            AutoSize = true;

            // The static event holds this handler, and through it the control, until the control
            // is disposed.
            BBTheme.ThemeChanged += OnThemeChanged;

        }

        private void OnThemeChanged(object sender, EventArgs args)
        {
            UpdateToCurrentTheme();
        }

        private void UpdateToCurrentTheme()
        {
            Theme = BBTheme.Theme;
        }
    

        /// <summary>
        /// Theme related to a flow layout
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITheme Theme
        {
            get => _theme;
            set
            {
                // Assigning the same theme again neither recolours nor repaints.
                if (!Equals(value, _theme))
                {
                    _theme = value;
                    UpdateColors();
                    Invalidate();
                }
            }
        }

    
        /// <summary>
        /// Overrides the OnParentChanged event
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // The fake background copies what the new parent shows, so it has to be rebuilt
            // whenever the control is moved to another parent.
            WinFormsUtilities.UpdateFakeTransparentBackground(this, _theme);
        }

        /// <summary>
        /// Updates background image
        /// </summary>
        public void UpdateBackground()
        {
            // Callable from outside so a parent can refresh this background after its own
            // appearance has changed.
            WinFormsUtilities.UpdateFakeTransparentBackground(this, _theme);
        }

        /// <summary>
        /// Updates colors when theme has been changed.
        /// </summary>
        private void UpdateColors()
        {
            // With no theme, the colours keep whatever was set last.
            if (_theme != null)
            {
                // Transparent, so the parent's colour or fake background shows through behind the
                // child controls.
                BackColor = Color.Transparent;
                ForeColor = _theme.PrimaryTextColor;
            }
        }

        /// <summary>
        /// Font of the control.
        /// Note: This property is only in browsable mode for the sake of preventing console error. The value is hidden.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]  //To enable to rebuilding of the *.designer.cs file.
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]  //To prevent Font property from appearing but still serializing. 
        public override Font Font
        {
            get => base.Font;
            set => base.Font = value;
        }

        /// <summary>
        /// BackColor of the control.
        /// Note: This property is only in browsable mode for the sake of preventing console error. The value is hidden.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)] //Needed to allow designer to build the designer.cs file for the control.
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]  //To prevent property from appearing but still serializing. 
        public override Color BackColor
        {
            get => base.BackColor;
            set => base.BackColor = value;
        }

        /// <summary>
        /// ForeColor of the control.
        /// Note: This property is only in browsable mode for the sake of preventing console error. The value is hidden.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)] //Needed to allow designer to build the designer.cs file for the control.
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]  //To prevent property from appearing but still serializing. 
        public override Color ForeColor
        {
            get => base.ForeColor;
            set => base.ForeColor = value;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                BBTheme.ThemeChanged -= OnThemeChanged;
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the fields of the control
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
