/*
 * Defines what a plug-in document offers for plotting: media names in canonical and localized
 * form, paper size through two out values, plot device names, and switching between model space
 * and layouts, plus a bool-returning delegate that converts several source files into one target.
 */
namespace Mirilix.Windows.Utilities.Plugin
{
  using System.Collections.Generic;
  using System.Windows.Forms;

  public delegate bool ConvertFileEvent(IWin32Window pOwner, int pFileType, List<string> pSource, string pTarget, int pColorDepth, bool pSilent);

  public interface IDocument
  {
    #region Methods

    List<string> GetCanonicalMediaNames();

    string GetLocaleMediaName(string pMediaName);

    void GetPaperSize(string pMediaName, out double pWidth, out double pHeight);

    bool SetLayoutPlotterName(double version);

    void RefreshDeviceInfo();

    IList<string> GetPlotDeviceNames();

    void ActivateModelSpace();

    void ActivateActiveLayout();

    void ActivateLayout(string pLayoutName);

    #endregion

    #region Properties

    string CanonicalMediaName { get; set; }

    string ConfigName { get; set; }

    int PlotRotation { get; }

    string CurrentPageType { get; }
    #endregion
  }
}
