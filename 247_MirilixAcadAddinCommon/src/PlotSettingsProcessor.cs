using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using Mirilix.Windows.Utilities.Plugin;
using Mirilix.Interop.acad;

namespace Mirilix.AcadAddin.Common
{
  /// <summary>
  /// Provides operations to gather all plot settings, get specific plot setting, get and set plot setting transparency
  /// </summary>
  partial class PlotSettingsProcessor : IPlotSettingsReader
  {
    /// <summary>
    /// Cache filled by GetPlotSettings(Database); GetAllData hands out this same list, not a copy.
    /// </summary>
    List<PlotSettingsData> m_oPlotSettings;

    #region Constructors

    /// <summary>
    /// Default constructor
    /// </summary>
    public PlotSettingsProcessor()
    {
      m_oPlotSettings = new List<PlotSettingsData>();
    }
    #endregion // Constructors

    #region IPlotSettingsReader
    /// <summary>
    /// Gets plot setting professor object for a given file name and plot setup name
    /// </summary>
    /// <param name="pFileName">File name on which the plot setting operation will be done</param>
    /// <param name="pPlotSetup">A Plot setup name such as PDF_Adv,DWG To PDF.pc3, etc.</param>
    public PlotSettingsData GetPlotSettings(string pFileName, string pPlotSetup)
    {
      try
      {
        // The monitor is disposed when this block ends, but the settings have already been copied
        // into PlotSettingsData first.
        using (var database = new DatabaseMonitor(pFileName))
        {
          using var plotSettings = GetPlotSetting(pPlotSetup, database.Database);

          // If the setup name is not in the dictionary, GetPlotSetting returns null, ConvertToPSD
          // throws, and this method returns null through the catch.
          return ConvertToPSD(plotSettings, pFileName);
        }
      }
      catch (Exception e)
      {
        SelviDex.PushbuttonPub.log.Err(null, null, e);
      }

      return null;
    }
    #endregion // IPlotSettingsReader

    #region IDrawingProcessor
    /// <summary>
    /// Gets the plot setting of the current open file.
    /// </summary>
    public void Process()
    {
      try
      {
        // An empty file name is passed here to mean the current open file.
        using (var database = new DatabaseMonitor(string.Empty))
        {
          GetPlotSettings(database.Database);
        }
      }
      catch (Exception e)
      {
        SelviDex.PushbuttonPub.log.Err(null, null, e);
      }
    }

    private static PlotSettingsData ConvertToPSD(PlotSettings pPlotSettings, string pFileName)
    {
      var data = new PlotSettingsData();

      data.FileName = pFileName;

      data.PlotConfigName = pPlotSettings.PlotSettingsName;

      data.ConfigName = pPlotSettings.PlotConfigurationName;

      data.CanonicalMediaName = pPlotSettings.CanonicalMediaName;

      data.Width = pPlotSettings.PlotPaperSize.X;

      data.Height = pPlotSettings.PlotPaperSize.Y;

      AcPlotRotation plotRotation = Utilities.ConvertPlotRotation(pPlotSettings);
      data.PlotRotation = (int)plotRotation;

      data.PlotType = (int)pPlotSettings.PlotType;

      data.CenterPlot = pPlotSettings.PlotCentered;

      Point2d plotOrigin = pPlotSettings.PlotOrigin;

      var rotation = pPlotSettings.PlotRotation;

      // At 90 or 270 degrees the paper axes are swapped, so the origin's X and Y are exchanged.
      // For example, origin (10, 20) at 90 degrees gives PlotOriginX 20 and PlotOriginY 10.
      if (rotation == PlotRotation.Degrees090 || rotation == PlotRotation.Degrees270)
      {
        data.PlotOriginX = plotOrigin.Y;

        data.PlotOriginY = plotOrigin.X;
      }
      else
      {
        data.PlotOriginX = plotOrigin.X;

        data.PlotOriginY = plotOrigin.Y;
      }

      data.UseStandardScale = pPlotSettings.UseStandardScale;

      // Enum values are stored as ints so that PlotSettingsData does not depend on the AutoCAD
      // types.
      data.StandardScale = (int) pPlotSettings.StdScaleType;

      data.Numerator = pPlotSettings.CustomPrintScale.Numerator;

      data.Denominator = pPlotSettings.CustomPrintScale.Denominator;

      data.PaperUnits = (int)pPlotSettings.PlotPaperUnits;

      data.PlotWithPlotStyles = pPlotSettings.PlotPlotStyles;

      data.StyleSheet = pPlotSettings.CurrentStyleSheet;

      data.ShowPlotStyles = pPlotSettings.ShowPlotStyles;

      data.PlotHidden = pPlotSettings.PlotHidden;

      data.PlotViewportsFirst = pPlotSettings.DrawViewportsFirst;

      data.PlotWithLineweights = pPlotSettings.PrintLineweights;

      data.PlotTransparency = pPlotSettings.PlotTransparency;

      data.ScaleLineweights = pPlotSettings.ScaleLineweights;

      data.PlotViewportBorders = pPlotSettings.PlotViewportBorders;

      data.LowerLeftX = pPlotSettings.PlotWindowArea.MinPoint.X;
      data.LowerLeftY = pPlotSettings.PlotWindowArea.MinPoint.Y;

      data.UpperRightX = pPlotSettings.PlotWindowArea.MaxPoint.X;
      data.UpperRightY = pPlotSettings.PlotWindowArea.MaxPoint.Y;

      data.ViewToPlot = pPlotSettings.PlotViewName;

      return data;
    }
    #endregion // IDrawingProcessor
    #region PlotTransparency

    public bool GetPlotTransparency(string pageSetupName) {
      bool result = false;

      try
      {
        bool found = false;
        // Names beginning "Native", "Custom" or "Global" all read the setting from the current
        // space's layout, not from the named setups.
        if (pageSetupName.StartsWith("Native") || pageSetupName.StartsWith("Custom") || pageSetupName.StartsWith("Global")) {
          return GetNativePageSetup(string.Empty).PlotTransparency;
        } else {
          // Reads the cached list, so Process must have run first; otherwise nothing matches and
          // the layout fallback is used.
          var plotSettings = GetAllData();

          foreach (var plotSetting in plotSettings) {
            // Only a setup whose name equals the requested name is used.
            if (pageSetupName == plotSetting.PlotConfigName) {
              result = plotSetting.PlotTransparency;
              found = true;
              break;
            }
          }
        }
        // When no named setup matches, the current layout is checked; if its name does not match
        // either, the result stays false.
        if(!found ) {
          found = GetPlotTransparencyOnLayout(pageSetupName, ref result) ;
        }
      }
      catch (Exception e) {
        SelviDex.PushbuttonPub.log.Err(null, "Failed to get PlotTransparency setting ", e);
      }

      return result;
    }

    private bool GetPlotTransparencyOnLayout(string pageSetupName, ref bool plotTransparency) {
      var result = false;
      var acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
      var acDb = acDoc.Database;
      using (Transaction myT = acDb.TransactionManager.StartTransaction()) {
        var layoutDict = LayoutManager.Current;
        var layout = myT.GetObject(layoutDict.GetLayoutId(layoutDict.CurrentLayout), OpenMode.ForRead) as Layout;
        // Only the current layout is looked at, so a page setup named after any other layout is
        // not found.
        if (layout.LayoutName != pageSetupName) {
          plotTransparency = false;
          return false;
        }
        // The layout's settings go through a temporary PlotSettings object rather than being read
        // from the layout directly.
        var plotSettingTemp = new PlotSettings(layout.ModelType);
        plotSettingTemp.CopyFrom(layout);
        plotTransparency = plotSettingTemp.PlotTransparency;
        result = true;
        myT.Commit();
      }
      return result;
    }
    private bool SetPlotTransparencyOnLayout(string pageSetupName, bool value) {
      var result = false;
      var acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
      var acDb = acDoc.Database;
      using (Transaction myT = acDb.TransactionManager.StartTransaction()) {
        var layoutDict = LayoutManager.Current;
        var layout = myT.GetObject(layoutDict.GetLayoutId(layoutDict.CurrentLayout), OpenMode.ForRead) as Layout;
        if (layout.LayoutName != pageSetupName) {
          return false;
        }
        var plotSettingTemp = new PlotSettings(layout.ModelType);
        plotSettingTemp.CopyFrom(layout);
        plotSettingTemp.PlotTransparency = value;
        result = true;
        // The layout is opened for read; write access is only requested here, after the name has
        // been checked.
        layout.UpgradeOpen();
        // The change only lasts because the transaction is committed; the early return above
        // disposes the transaction without a commit.
        layout.CopyFrom(plotSettingTemp);
        myT.Commit();
      }
      return result;
    }

    private void SetNativePlotTransparency(bool value) {
      using (var databaseMonitor = new DatabaseMonitor(string.Empty))
      using (Transaction myT = databaseMonitor.Database.TransactionManager.StartTransaction()) {
        var block = myT.GetObject(databaseMonitor.Database.CurrentSpaceId, OpenMode.ForRead) as BlockTableRecord;
        if (block != null) {
          var layout = myT.GetObject(block.LayoutId, OpenMode.ForWrite) as Layout;
          if (layout != null) {
            var plotSettingTemp = new PlotSettings(layout.ModelType);
            plotSettingTemp.CopyFrom(layout);
            plotSettingTemp.PlotTransparency = value;
            layout.CopyFrom(plotSettingTemp);
          }
        }
        myT.Commit();
      }
    }

    /// <summary>
    /// Gets and sets plot setting transparency
    /// </summary>
    /// <param name="pageSetupName">Page setup name for which plot setting transparency value will be changed</param>
    /// <param name="value">Plot setting transparency value to be set</param>
    public void SetPlotTransparency(string pageSetupName, bool value) {

      try {
        bool found = false;
        if (pageSetupName.StartsWith("Native")) {
          // This changes the current space's layout, which GetPlotTransparency reads for
          // "Native" names; the search below still runs.
          SetNativePlotTransparency(value);
        }

        var plotSettings = GetAllData();

        foreach (var plotSetting in plotSettings) {
          if (pageSetupName == plotSetting.PlotConfigName) {
            // Only the cached PlotSettingsData entry is changed; the drawing itself is changed
            // only for "Native" names and in the layout fallback.
            plotSetting.PlotTransparency = value;
            found = true;
            break;
          }
        }
        if(!found ) {
          found = SetPlotTransparencyOnLayout(pageSetupName, value) ;
        }
      }
      catch (Exception e) {
        SelviDex.PushbuttonPub.log.Err(null, "Failed to update PlotTransparency setting ", e);
      }
    }
    #endregion

    #region IDrawingProcessor

    /// <summary>
    /// Gets the plot setting of the open file with passed file name in the argument
    /// </summary>
    public void Process(string pFileName)
    {
      try
      {
        using (var database = new DatabaseMonitor(pFileName))
        {
          GetPlotSettings(database.Database);
        }
      }
      catch (Exception e)
      {
        SelviDex.PushbuttonPub.log.Err(null, null, e);
      }
    }

    /// <summary>
    /// Gets the plot setting of a file whoes database has been passed as argument
    /// </summary>
    private void GetPlotSettings(Database db)
    {
      // The cache is rebuilt on every call, so entries from an earlier file do not remain.
      m_oPlotSettings.Clear();

      using (var tr = db.TransactionManager.StartTransaction())
      {
        // Get the plot settings dictionary of the current database
        var pltSettingsDict = (DBDictionary)tr.GetObject(db.PlotSettingsDictionaryId, OpenMode.ForRead);

        // Step through the Plot Setting Dictionary and collect them
        foreach (DBDictionaryEntry item in pltSettingsDict)
        {
          string sName = item.Key;

          ObjectId id = item.Value;

          PlotSettings acPltSetting = tr.GetObject(id, OpenMode.ForRead) as PlotSettings;

          // Entries that are not PlotSettings are skipped rather than failing the whole list.
          if (acPltSetting != null)
          {
            var data = ConvertToPSD(acPltSetting, db.Filename);

            if (data != null)
            {
              m_oPlotSettings.Add(data);
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets the plot setting for the specified Plot setup and database
    /// </summary>
    /// <param name="pPlotSetup">The name of PlotSetup</param>
    /// <param name="pDatabase">Current open database</param>
    /// <returns>PlotSettings for the specified Plot Setup and database</returns>
    private PlotSettings GetPlotSetting(string pPlotSetup, Database pDatabase)
    {
      using (var tr = pDatabase.TransactionManager.StartTransaction())
      {
        // Get the plot setting dictionary from the current Database
        var plotSettingsDict = (DBDictionary)tr.GetObject(pDatabase.PlotSettingsDictionaryId, OpenMode.ForRead);

        // Checked with Contains first, because GetAt throws for a name that is not present.
        if(plotSettingsDict.Contains(pPlotSetup))
        {
          // Get the PlotSettings from PlotSettingsDictionary
          ObjectId id = plotSettingsDict.GetAt(pPlotSetup);

          var plotSettings = tr.GetObject(id, OpenMode.ForRead) as PlotSettings;

          // A copy detached from the database is returned, so callers can read it after the
          // transaction ends.
          if (plotSettings == null)
            return null;
          var copy = new PlotSettings(plotSettings.ModelType);
          copy.CopyFrom(plotSettings);
          return copy;
        }
      }
      return null;
    }

    /// <summary>
    /// Gets the 23 custom page setup values for the file named pFileName.
    /// </summary>
    /// <returns>An array of 23 custom page setups.</returns>
    public string[] GetCustomPageSetup(string pFileName)
    {
      try
      {
        using (var databaseMonitor = new DatabaseMonitor(pFileName))
        {
          // Reads the custom page setup stored under this fixed key.
          return Utilities.GetCustomPageSetup(databaseMonitor.Database, "SOLDARIX_Plots");
        }
      }
      catch (Exception e)
      {
        SelviDex.PushbuttonPub.log.Err(null, null, e);
      }

      return null;
    }

    public PlotSettingsData GetNativePageSetup(string pFileName)
    {
      try
      {
        using (var databaseMonitor = new DatabaseMonitor(pFileName))
        using (var transaction = databaseMonitor.Database.TransactionManager.StartTransaction())
        {
          // The current space's block leads to its layout, so the page setup returned belongs to
          // whichever space is active.
          var block = transaction.GetObject(databaseMonitor.Database.CurrentSpaceId, OpenMode.ForRead) as BlockTableRecord;
          if (block != null)
          {
            var layout = transaction.GetObject(block.LayoutId, OpenMode.ForRead) as Layout;
            if (layout != null)
            {
              // The file name is left empty in the returned data.
              return ConvertToPSD(layout, string.Empty);
            }
          }
        }
      }
      catch (Exception e)
      {
        SelviDex.PushbuttonPub.log.Err(null, null, e);
      }

      return null;
    }
    #endregion // IDrawingProcessor
    #region ITask
    public IList<PlotSettingsData> GetAllData()
    {
      return m_oPlotSettings;
    }
    #endregion // ITask

    #region ITask
    public string Name
    {
      get { return "PlotSettingsProcessor"; }
    }
    #endregion // ITask
  }
}
