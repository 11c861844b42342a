/*
 * Holds the page size, view set, background, lighting, render mode and export flags for 3D output,
 * and stores them as strings under a per-product-year key in the current user's registry hive.
 * Load and Save each open or create the same key, convert every property from or to a string
 * value, and close it. Load uses a default string for each missing value, so it can run before any
 * Save. Save also writes a fixed 3DAddFileViews value that Load never reads.
 */
using System;
using Mirilix.Core.Utilities.Dependencies;
using System.Drawing;
using Microsoft.Win32;

namespace Mirilix.AcadAddin
{
	using DradeZa.PDFGraphics3D;
	using Mirilix.Core.SharedUtilities;
	public class ThreeDSettings{
		/// <summary>
		/// The path includes the brand's ProductYear, so each product year keeps its own settings;
		/// it is built once per instance.
		/// </summary>
		String PLUGINS_AUTOCAD_SETTINGS_KEY = String.Format(@"Software\Mirilix Software\{0}\Plugins\AutoCAD", UtilitiesFactory.Worker.GetBrand().ProductYear);
		protected float _width = 11.0f;
		protected float _height = 8.5f;
		protected View3DAddType _view3DAddType = View3DAddType.StandardAxisViewsWithBothPerspAndParall;
		protected Color _background = Color.White;
		/// <summary>
		/// There is no initializer, so this starts at the enum's zero value, which is also what
		/// Load uses when the value is missing.
		/// </summary>
		protected Lighting3D.Lighting3DEnum _lighting;
		/// <summary>
		/// A new instance renders Shaded, but after Load a missing or unknown stored name gives
		/// Solid.
		/// </summary>
		protected RenderMode3D.RenderModeEnum _renderMode = RenderMode3D.RenderModeEnum.Shaded;
		protected bool _landscape = true;
		protected bool _exportPolyLines = true;

		/*______ Properties ______*/
		public float Width { get { return _width; } set { _width = value; } }
		public float Height { get { return _height; } set { _height = value; } }
		public View3DAddType View3DAddType { get { return _view3DAddType; } set { _view3DAddType = value;} }
		public Color Background { get { return _background; } set { _background = value; } }
		public Lighting3D.Lighting3DEnum Lighting { get { return _lighting; } set { _lighting = value; } }
		public RenderMode3D.RenderModeEnum RenderMode { get { return _renderMode; } set { _renderMode = value; } }
		public Boolean Landscape { get { return _landscape; } set { _landscape = value;} }
		public Boolean ExportPolyLines { get { return _exportPolyLines; } set {_exportPolyLines = value;} }

		protected bool _useAcadID = true; // Add support for ID even if file is exported.
		public Boolean UseAcadID { get { return _useAcadID; } set{ _useAcadID = value; } }


		public void Load()
		{
			// CreateSubKey opens the key writable and creates it if absent, so the first Load
			// leaves an empty key behind.
			RegistryKey key = Registry.CurrentUser.CreateSubKey(PLUGINS_AUTOCAD_SETTINGS_KEY);
			if (key == null) return;
			int parsedValue = 0;
			string value = string.Empty;

			value = (string)key.GetValue("3DWidth", "11.0");
			// Both parsing and formatting use NumberUtil.NFI, so the text Save writes parses back
			// the same way here.
			Width = (float)Convert.ToDouble(value, NumberUtil.NFI);
			value = (string)key.GetValue("3DHeight", "8.5");
			Height = (float)Convert.ToDouble(value, NumberUtil.NFI);
			value = (string)key.GetValue("3DBackground", "0");
			int.TryParse(value, out parsedValue);
			// A stored 0, or text that fails to parse, gives white; other values are ARGB
			// integers, for example -16777216 restores opaque black.
			Background = (parsedValue == 0) ? Color.White : Color.FromArgb(parsedValue);
			value = (string)key.GetValue("3DRenderMode", "Solid");
			// IsDefined is case-sensitive even though Parse ignores case, so "shaded" falls back
			// to Solid; Save writes exact enum names, which pass.
			if( Enum.IsDefined(typeof(RenderMode3D.RenderModeEnum), value))
				RenderMode = (RenderMode3D.RenderModeEnum)Enum.Parse(typeof(RenderMode3D.RenderModeEnum), value, true);
			else
				RenderMode = RenderMode3D.RenderModeEnum.Solid;
			value = (string)key.GetValue("3DLighting", "0");
			int.TryParse(value, out parsedValue);
			// The byte cast keeps only the low 8 bits, so a stored 257 becomes 1.
			Lighting = (Lighting3D.Lighting3DEnum)(byte)parsedValue;
			value = (string)key.GetValue("3DViewType", ((int)View3DAddType.StandardAxisViewsWithBothPerspAndParall).ToString());
			int.TryParse(value, out parsedValue);
			// There is no range check, so any integer becomes a View3DAddType value.
			View3DAddType = (View3DAddType)parsedValue;
			value = (string)key.GetValue("3DLandscape", "1");
			int.TryParse(value, out parsedValue);
			// Only exactly 1 means true; any other number or unparsable text gives false.
			Landscape = (parsedValue == 1);
			value = (string)key.GetValue("3DExportPolyLines", "1");
			int.TryParse(value, out parsedValue);
			ExportPolyLines = (parsedValue == 1);
			value = (string)key.GetValue("3DUseAcadID", "1");
			int.TryParse(value, out parsedValue);
			UseAcadID = (parsedValue == 1);
			key.Close();
		}

		public void Save()
		{
			RegistryKey key = Registry.CurrentUser.CreateSubKey(PLUGINS_AUTOCAD_SETTINGS_KEY);
			if (key == null) return;
			string value = string.Empty;
			value = Width.ToString(NumberUtil.NFI);
			key.SetValue("3DWidth", value);
			value = Height.ToString(NumberUtil.NFI);
			key.SetValue("3DHeight", value);
			value = Background.ToArgb().ToString();
			key.SetValue("3DBackground", value);
			value = RenderMode.ToString();
			key.SetValue("3DRenderMode", value);
			value = ((int)Lighting).ToString();
			key.SetValue("3DLighting", value);
			value = (((int)View3DAddType).ToString());
			key.SetValue("3DViewType", value);
			value = "1"; // This option no longer exists. Staying safe, but defaulting to 1 just to make sure.
			key.SetValue("3DAddFileViews", value);
			value = "0";
			if (Landscape) value = "1";
			key.SetValue("3DLandscape", value);
			value = "0";
			if (ExportPolyLines) value = "1";
			key.SetValue("3DExportPolyLines", value);
			value = "0";
			if (UseAcadID) value = "1";
			key.SetValue("3DUseAcadID", value);
			key.Close();
		}
	}
}
