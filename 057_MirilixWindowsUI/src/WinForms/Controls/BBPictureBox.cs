/*
 * PictureBox whose colors, font and image come from the global BBTheme. Callers pick an image by
 * ImageName, and the name is resolved through the current theme's image set. On each theme change,
 * UpdateColors resolves the name again so the picture follows the theme. Dispose detaches the
 * ThemeChanged handler.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;

namespace Mirilix.Windows.UI.WinForms.Controls
{
	public class BBPictureBox : PictureBox
	{
		private ITheme _theme;
		private string _imageName;

		/// <summary>
		/// Hides PictureBox.Image behind a protected setter, so code using this type reads Image
		/// but chooses pictures through ImageName.
		/// </summary>
		public new Image Image
		{
			get { return base.Image; }
			protected set { base.Image = value; }
		}

		public BBPictureBox()
		{
			InitializeComponent();
			Theme = BBTheme.Theme;
			BBTheme.ThemeChanged += OnThemeChanged;
		}

		private void OnThemeChanged(object sender, System.EventArgs e)
		{
			Theme = BBTheme.Theme;
		}

		private ITheme Theme
		{
			get { return _theme; }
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
			get { return _imageName; }
			set
			{
				if (!Equals(value, _imageName))
				{
					_imageName = value;
					// With no theme the image becomes null; it is resolved again once a theme is
					// set.
					Image = Theme?.Images.GetImageFromName(_imageName);
				}
			}
		}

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

				Font = _theme.FontFactory.CreateBodyFont();
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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

		#region Component Designer generated code

		private System.ComponentModel.IContainer components;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
