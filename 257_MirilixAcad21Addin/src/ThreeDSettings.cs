using System;

using DradeZa;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities.Dependencies;

using UTILS = Mirilix.Core.Utilities;
using PDFGRAPHICS = DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D;
using Microsoft.Win32;
using static DradeZa.PDFGraphics3D.Lighting3D;
using static DradeZa.PDFGraphics3D.RenderMode3D;

namespace Mirilix.Acad21Addin
{
	/// <summary>
	/// Export settings for 3D PDF, kept per user under HKCU in a key that includes the product
	/// year.
	/// </summary>
	public class ThreeDSettings
	{
		#region Properties
		/// <summary>
		/// Get or Set the Page Width
		/// </summary>
		public float Width
		{
			get { return _width; }
			set { _width = value; }
		}

		/// <summary>
		/// Get or Set the Page Height
		/// </summary>
		public float Height
		{
			get { return _height; }
			set { _height = value; }
		}

		/// <summary>
		/// Get or set the three d view add type.
		/// </summary>
		public PDFGRAPHICS.View3DAddType View3DAddType
		{
			get { return this._view3DAddType; }
			set { this._view3DAddType = value; }
		}

		/// <summary>
		/// Get or set the three d view background color
		/// </summary>
		public System.Drawing.Color Background
		{
			get { return _background; }
			set { _background = value; }
		}
		/// <summary>
		/// Get or set the lighting type.
		/// </summary>
		public DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum Lighting
		{
			get { return this._lighting; }
			set { this._lighting = value; }
		}

		/// <summary>
		/// Gets or Sets the render mode for exported PDF 3D.
		/// </summary>
		public DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum RenderMode
		{
			get { return this._renderMode; }
			set { this._renderMode = value; }			
		}
		/// <summary>
		/// Get or set the paper orientation (landscape or portrait)
		/// </summary>
		public bool Landscape
		{
			get { return this._landscape; }
			set { this._landscape = value; }
		}
		/// <summary>
		/// Indicated if the active 3d view is to be exported as polylines.
		/// </summary>
		public bool ExportPolyLines
		{
			get { return this._exportPolyLines; }
			set { this._exportPolyLines = value; }
		}

		/// <summary>
		/// DPL use AutoCAD ID for object exchange.
		/// </summary>
		public bool UseAcadID
		{
			get { return this._useAcadID; }
			set { this._useAcadID = value; }
		}
		#endregion Properties

		#region Load/Save
		/// <summary>
		/// Loads Values
		/// </summary>
		public void Load()
		{
			// CreateSubKey creates the key if it is missing, so a first run reads every default
			// below.
			RegistryKey key = Registry.CurrentUser.CreateSubKey(PLUGINS_AUTOCAD_SETTINGS_KEY);
			if (key == null)
				return;

			int parsedValue = 0;
			string temp = string.Empty;

			temp = (string)key.GetValue("3DWidth", "11.0");
			// NumberUtil.NFI fixes the decimal separator, so values written by Save read back the
			// same under any locale.
			this.Width = (float)System.Convert.ToDouble(temp, NumberUtil.NFI);

			temp = (string)key.GetValue("3DHeight", "8.5");
			this.Height = (float)System.Convert.ToDouble(temp, NumberUtil.NFI);

			temp = (string)key.GetValue("3DBackground", "0");
			int.TryParse(temp, out parsedValue);

			// 0 stands for white. Colour.White's ARGB is not 0, so a saved white also loads as
			// white.
			this._background = (parsedValue == 0)
				? System.Drawing.Color.White : System.Drawing.Color.FromArgb(parsedValue);

			temp = (string)key.GetValue("3DRenderMode", "Solid");
			// An unknown or renamed mode falls back to Solid. The check is case-sensitive, so the
			// ignoreCase parse below only handles names that already match exactly.
			if (Enum.IsDefined(typeof(DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum),
				temp))
			{
				this.RenderMode = (DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum)
					Enum.Parse(typeof(DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum),
					temp, true);
			}
			else
			{
				this.RenderMode = DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.Solid;
			}

			temp = (string)key.GetValue("3DLighting", "0");
			int.TryParse(temp, out parsedValue);
			// Values outside a byte are truncated before the cast; a value that fails to parse
			// leaves parsedValue at 0.
			this.Lighting = (DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum)(byte)parsedValue;

			temp = (string)key.GetValue("3DViewType", ((int)PDFGRAPHICS.View3DAddType.CameraView).ToString());
			int.TryParse(temp, out parsedValue);
			// Not range-checked: any integer is cast to the enum as it stands.
			this.View3DAddType = (DradeZa.PDFGraphics3D.View3DAddType)parsedValue;

			temp = (string)key.GetValue("3DLandscape", "1");
			int.TryParse(temp, out parsedValue);
			this.Landscape = (parsedValue == 1);

			temp = (string)key.GetValue("3DExportPolyLines", "1");
			int.TryParse(temp, out parsedValue);
			this.ExportPolyLines = (parsedValue == 1);

			temp = (string)key.GetValue("3DUseAcadID", "1");
			int.TryParse(temp, out parsedValue);
			this.UseAcadID = (parsedValue == 1);

			key.Close();
		}

		/// <summary>
		/// Saves Values
		/// </summary>
		public void Save()
		{
			RegistryKey key = Registry.CurrentUser.CreateSubKey(PLUGINS_AUTOCAD_SETTINGS_KEY);
			if (key == null)
				return;

			string temp = string.Empty;
			temp = this.Width.ToString(NumberUtil.NFI);
			key.SetValue("3DWidth", temp);
			temp = this.Height.ToString(NumberUtil.NFI);
			key.SetValue("3DHeight", temp);

			temp = this.Background.ToArgb().ToString();
			key.SetValue("3DBackground", temp);
			temp = this.RenderMode.ToString();
			key.SetValue("3DRenderMode", temp);
			temp = ((int)this.Lighting).ToString();
			key.SetValue("3DLighting", temp);
			temp = ((int)this.View3DAddType).ToString();
			key.SetValue("3DViewType", temp);
			// Always writes 1; Load never reads this value.
			temp = ((int)1).ToString();
			key.SetValue("3DAddFileViews", temp);
			temp = "0";
			if (this.Landscape)
				temp = "1";
			key.SetValue("3DLandscape", temp);
			temp = "0";
			if (this.ExportPolyLines)
				temp = "1";
			key.SetValue("3DExportPolyLines", temp);
			temp = "0";
			if (this.UseAcadID)
				temp = "1";
			key.SetValue("3DUseAcadID", temp);
			key.Close();
		}
		#endregion Load

		#region Members
		protected float _width = 11f;
		protected float _height = 8.5f;
		private string PLUGINS_AUTOCAD_SETTINGS_KEY = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\AutoCAD";
		protected PDFGRAPHICS.View3DAddType _view3DAddType = PDFGRAPHICS.View3DAddType.CameraView;
		protected DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum _lighting;
		protected System.Drawing.Color _background = System.Drawing.Color.White;
		/// <summary>
		/// Before Load runs, the render mode is Wireframe, but Load falls back to Solid.
		/// </summary>
		protected DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum _renderMode  = DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.Wireframe;
		protected bool _landscape = true;
		protected bool _exportPolyLines = true;
		protected bool _useAcadID = true;
		#endregion Members

		#region Constructor
		/// <summary>
		/// Default Constructor
		/// </summary>
		public ThreeDSettings()
		{

		}
		#endregion Constructor
	}

}
