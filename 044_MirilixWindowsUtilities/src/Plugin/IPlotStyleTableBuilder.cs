/*
 * Exposes plot style sheet names, the current StyleSheet and a short PlotStyleMode value, all
 * read-only.
 */
namespace Mirilix.Windows.Utilities.Plugin
{
  using System.Collections.Generic;

  public interface IPlotStyleTableBuilder
  {
    #region Methods

    IList<string> GetPlotStyleSheetList();

    #endregion

    #region Properties

    string StyleSheet { get; }

    short PlotStyleMode { get; }

    #endregion
  }
}
