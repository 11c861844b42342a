/*
 * Extends the processor with PlotSettingsData results and lookups keyed by file name or page setup
 * name, including a bool transparency value read and written per page setup name.
 */
namespace Mirilix.Windows.Utilities.Plugin
{
  using System;
  using System.Collections.Generic;

  public interface IPlotSettingsReader : IDrawingProcessor<PlotSettingsData>, IDisposable
  {
    #region Methods

    IList<string> PlotConfigNames();

    PlotSettingsData GetPlotSettings(string pFileName, string pPlotSetup);

    string[] GetCustomPageSetup(string pFileName);

    PlotSettingsData GetNativePageSetup(string pFileName);

    bool GetPlotTransparency(string pageSetupName);

    void SetPlotTransparency(string pageSetupName, bool value);
    #endregion
  }
}
