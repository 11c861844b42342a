/*
 * Plot settings processor: it lists plot configurations, reads named and native page setups from a
 * file, and gets or sets plot transparency per setup.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Utilities.Plugin
{
  public interface IPlotSettingsReader : IDrawingProcessor<PlotSettingsData>,
    IDisposable
  {
    IList<string> PlotConfigNames();
    PlotSettingsData GetPlotSettings(string pFileName, string pPlotSetup);
    string[] GetCustomPageSetup(string pFileName);
    PlotSettingsData GetNativePageSetup(string pFileName);
    bool GetPlotTransparency(string pageSetupName);
    void SetPlotTransparency(string pageSetupName, bool value);
  }
}
