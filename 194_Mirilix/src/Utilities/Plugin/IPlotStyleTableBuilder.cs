/*
 * Exposes the available plot style sheets, the chosen sheet and its mode.
 */
using System.Collections.Generic;

namespace Mirilix.Utilities.Plugin
{
  public interface IPlotStyleTableBuilder
  {
    IList<string> GetPlotStyleSheetList();
    string StyleSheet { get; }
    short PlotStyleMode { get; }
  }
}
