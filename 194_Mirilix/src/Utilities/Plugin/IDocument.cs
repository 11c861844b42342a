/*
 * Plugin view of a drawing document: media names, paper sizes, plotter and device settings, and
 * switching between model space and layouts.
 */
using System.Collections;
using System.Collections.Generic;

namespace Mirilix.Utilities.Plugin
{
	public interface IDocument
	{
		#region Canonical Media Size

		List<string> GetCanonicalMediaNames();
		string CanonicalMediaName 
		{ get; set; }

		#endregion

		string GetLocaleMediaName(string pMediaName);
		/// <summary>
		/// Both dimensions come back through out parameters for the named media.
		/// </summary>
		void GetPaperSize(string pMediaName, out double pWidth, out double pHeight);

		bool SetLayoutPlotterName(double version);
		string ConfigName { get; set; }
		void RefreshDeviceInfo();
		IList<string> GetPlotDeviceNames();
		int PlotRotation { get; }

		void ActivateModelSpace();
		void ActivateActiveLayout();
		void ActivateLayout(string pLayoutName);
		string CurrentPageType { get; }
	}
}
