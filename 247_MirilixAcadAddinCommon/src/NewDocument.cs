using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.DatabaseServices;

using Mirilix.Interop.acad;
using SelviDex;
using Mirilix.Windows.Utilities.Plugin;

namespace Mirilix.AcadAddin.Common
{
  #region NativeDocumentFactory Class
  /// <summary>
  /// Provides native Acad documents.
  /// </summary>
  partial class NativeDocumentFactory : IDocumentFactory, IDrawingProcessor<NativeDocumentData>
  {
    private string m_sAddinVersion;

    /// <summary>
    /// Default constructor
    /// </summary>
    public NativeDocumentFactory(string pVersion)
    {
      m_sAddinVersion = pVersion;
    }

    #region IDocumentFactory
    /// <summary>
    /// Creates a new ANativeDoc.
    /// </summary>
    /// <param name="pPlugin">An object whose type is derived from APlugin.</param>
    /// <param name="pFileName">The file name of an open database.</param>
    /// <returns>An object of type ANativeDoc.</returns>
    public ANativeDoc CreateNativeDocument(string pFileName, APlugin pPlugin)
    {
      // The document opens its database before it is returned, so callers always get one whose
      // Process has already run.
      var nativeApp = new AcadNativeDocument(pPlugin, m_sAddinVersion);

      nativeApp.Process(pFileName);

      return nativeApp;
    }
    #endregion // IDocumentFactory

    #region IDrawingProcessor
    public string Name
    {
      get { return "DocumentFactory"; }
    }
    #endregion // IDrawingProcessor
  }
  #endregion // NativeDocumentFactory Class

  #region AcadNativeDocument Class
  /// <summary>
  /// Provides Acad native doc methods.
  /// </summary>
  partial class AcadNativeDocument : ANativeDoc, IDrawingProcessor<NativeDocumentData>
  {
    #region Fields
    private const string CLASS_NAME = "Mirilix.AcadAddin.Common.AcadNativeDocument.";
    private const string MODEL_SPACE = "MODEL"; // Model layout represents Acad's MODEL space
    private const string PAPER_SPACE = "PAPER"; // Except Model layout, all layouts represent Acad's PAPER space

    #region Sheet Filters

    private const string CURRENT_LAYOUT_TAB = "*CURRENT TAB*";
    private const string LAST_ACTIVE_LAYOUT_TAB = "*LAST ACTIVE LAYOUT*";

    private const string MODEL_LAYOUTS = "Model and Layouts";
    private const string MODEL_LAYOUTS_BY_NAME = "Model and Layouts by Name";
    private const string ALL_LAYOUTS = "All Layouts";
    private const string ALL_LAYOUTS_BY_NAME = "All Layouts by Name";
    private const string ALL_VIEWS = "All Model Views";
    private const string ALL_VIEWS_BY_NAME = "All Views by Name";

    private const string VIEW_PREFIX = "VIEW=";
    #endregion

    private string m_sCurrentSheetName;
    #region Properties

    private DatabaseMonitor m_oDatabaseMonitor;
    private Layout m_oActiveLayout;
    private string m_sAddinVersion;
    #endregion
    #endregion // Fields

    #region Constructors and Dispose

    /// <summary>
    /// Default constructor
    /// </summary>
    public AcadNativeDocument(APlugin pPlugin, string pVersion) : base(pPlugin)
    {
      m_sAddinVersion = pVersion;
    }
    #endregion // Constructors and Dispose
    #region ANativeDoc Members - General
    /// <summary>
    /// Gets the type of the current layout.
    /// </summary>
    /// <returns>'MODEL' or 'PAPER'.</returns>
    public override string CurrentPageType
    {
      get
      {
        // Reads the layout each time rather than using m_oActiveLayout, which only QueryType sets.
        var activeLayout = Utilities.GetActiveLayout(m_oDatabaseMonitor.Database);

        if (activeLayout.ModelType)
        {
          return MODEL_SPACE;
        }

        return PAPER_SPACE;
      }
    }

    /// <summary>
    /// Gets the 23 native values for the current plot setup.
    /// </summary>
    public override string[] GetNativeData(string pKey)
    {
      try
      {
        // Returns null when the read throws, so callers must handle null as well as an array.
        var data = Utilities.GetCustomPageSetup(m_oDatabaseMonitor.Database, pKey);

        return data;
      }
      catch (Exception e)
      {
        PushbuttonPub.log.Err(null, null, e);
      }

      return null;
    }

    /// <summary>
    /// Sets the native data using the new custom page setup.
    /// </summary>
    public override bool SetNativeData(string pKey, string[] pData)
    {
      try
      {
        // The stored XData is read first and passed in, so UpdatePlotSettings works against what
        // is already in the drawing.
        var resultBuffer = Utilities.GetXData(m_oDatabaseMonitor.Database);

        return Utilities.UpdatePlotSettings(m_oDatabaseMonitor.Database, resultBuffer, pKey, pData);
      }
      catch (Exception e)
      {
        PushbuttonPub.log.Err(null, null, e);
      }

      return false;
    }

    /// <summary>
    /// Retrieves an ADocument Type object from this doc.
    /// </summary>
    public override T QueryType<T>(string pType, params string[] pArgs)
    {
      try
      {
        PushbuttonPub.log.Begin(CLASS_NAME + "QueryType<" + typeof(T) + ">(" + pType + ", pArgs)");

        // Type names are matched case-insensitively; an unknown name, or "Layout" with no
        // arguments, falls through to default(T).
        if (string.Compare("ActiveLayout", pType, true) == 0)
        {
          // Each branch also replaces m_oActiveLayout, so the last queried layout is kept on this
          // object.
          m_oActiveLayout = Utilities.GetActiveLayout(m_oDatabaseMonitor.Database);

          return Interop.acad.Utilities.As<T>(m_oActiveLayout.AcadObject);
        }
        else if (string.Compare("ModelSpace", pType, true) == 0)
        {
          m_oActiveLayout = Utilities.GetModelSpaceLayout(m_oDatabaseMonitor.Database);

          return Interop.acad.Utilities.As<T>(m_oActiveLayout.AcadObject);
        }
        else if (string.Compare("Layout", pType, true) == 0 && pArgs.Length > 0)
        {
          string name = pArgs[0];

          m_oActiveLayout = Utilities.GetLayout(m_oDatabaseMonitor.Database, name);

          return Interop.acad.Utilities.As<T>(m_oActiveLayout.AcadObject);
        }
      }
      catch (Exception e)
      {
        PushbuttonPub.log.Err(null, null, e);
      }
      finally
      {
        PushbuttonPub.log.End();
      }

      return default(T);
    }

    /// <summary>
    /// Gets a system variable.
    /// </summary>
    public override object GetVariable(string pKey)
    {
      try
      {
        // Reads from the application rather than from m_oDatabaseMonitor, so the value may not
        // come from this document's file.
        return Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable(pKey);
      }
      catch (Exception e)
      {
        PushbuttonPub.log.Err(null, null, e);
      }

      return null;
    }
    #endregion // ANativeDoc Members - General
    #region IDrawingProcessor
    public void Process(string pFileName)
    {
      // Open up the database
      if (m_oDatabaseMonitor != null)
      {
        m_oDatabaseMonitor.Dispose();
      }

      m_oDatabaseMonitor = new DatabaseMonitor(pFileName);
    }
    #endregion // IDrawingProcessor

    #region ANativeDoc Members - File Specific
    /// <summary>
    /// Releases unmanaged resources 
    /// </summary>
    public override void Dispose()
    {
      // Dispose, CloseDoc and ReleaseDoc all dispose the same monitor but leave the field set, so
      // FullName and Name still read from it afterwards.
      if (m_oDatabaseMonitor != null)
        m_oDatabaseMonitor.Dispose();
    }

    /// <summary>
    /// Opens the doc specified by file name.
    /// </summary>
    /// <param name="pNativeApp">A reference to the native Acad object.</param>
    /// <param name="pFileName">The file name of the document to open.</param>
    /// <returns>true if the doc was successfully opened; otherwise false.</returns>
    public override bool OpenDoc(ref object pNativeApp, string pFileName)
    {
      // Open up the database
      if (m_oDatabaseMonitor != null)
      {
        m_oDatabaseMonitor.Dispose();
      }

      m_oDatabaseMonitor = new DatabaseMonitor(pFileName);

      return true;
    }

    /// <summary>
    /// Closes an open Acad doc.
    /// </summary>
    /// <param name="pSave">true to save the doc before closing; otherwise false.</param>
    /// <returns>true if the doc was successfully closed; false.</returns>
    public override bool CloseDoc(bool pSave)
    {
      m_oDatabaseMonitor.Dispose();

      return true;
    }

    /// <summary>
    /// Releases Acad.
    /// </summary>
    /// <returns>true if Acad was released; otherwise false.</returns>
    public override bool ReleaseDoc()
    {
      m_oDatabaseMonitor.Dispose();

      return true;
    }

    /// <summary>
    /// Gets or sets the current sheet name.
    /// </summary>
    public override string CurrentSheetName
    {
      get
      {
        return m_sCurrentSheetName;
      }
      set
      {
        m_sCurrentSheetName = value;
      }
    }

    /// <summary>
    /// Gets the full path name to the open doc. (Ex. `c:\folder\doc.pdf`)
    /// </summary>
    public override string FullName
    {
      get
      {
        if (m_oDatabaseMonitor != null)
        {
          return m_oDatabaseMonitor.Database.Filename;
        }

        return string.Empty;
      }
    }

    /// <summary>
    /// Gets the name portion only, excluding the path. (Ex. `doc.pdf`)
    /// </summary>
    public override string Name
    {
      get
      {
        if (m_oDatabaseMonitor != null)
        {
          // Despite the summary, the extension is removed: "c:\folder\doc.dwg" gives "doc".
          return System.IO.Path.GetFileNameWithoutExtension(m_oDatabaseMonitor.Database.Filename);
        }

        return string.Empty;
      }
    }

    /// <summary>
    /// Filters the sheets for a given sheet filter.
    /// </summary>
    /// <param name="pSheetFilter">A layout, or 'Model and Layouts', etc.</param>
    /// <returns><see cref="List{String}">A list of sheets</see>.</returns>
    public override List<string> FilterSheets(string pSheetFilter)
    {
      var list = new List<string>();

      try
      {
        PushbuttonPub.log.Begin(CLASS_NAME + "FilterSheets(" + pSheetFilter + ")");



        // Get layout processor from which will get all the layout properties
        var layoutProcessor = TaskFactory<LayoutData>.GetTask("Acad" + m_sAddinVersion + "Layout") as ILayoutReader;

        switch (pSheetFilter)
        {
          case ALL_LAYOUTS:
          case ALL_LAYOUTS_BY_NAME:
          // An empty or null filter is handled the same as All Layouts.
          case "":
          case null:
            if (layoutProcessor != null)
            {
              // true here and false below select which layouts the reader collects; the same
              // reader serves both filters.
              layoutProcessor.Process(m_oDatabaseMonitor.Database, true);

              var datas = layoutProcessor.GetAllData();

              list = datas.Select(layout => layout.Name).ToList();
            }
            break;

          case MODEL_LAYOUTS:
          case MODEL_LAYOUTS_BY_NAME:
            if (layoutProcessor != null)
            {
              layoutProcessor.Process(m_oDatabaseMonitor.Database, false);

              var datas = layoutProcessor.GetAllData();

              list = datas.Select(data => data.Name).ToList();
            }
            break;

          case ALL_VIEWS:
          case ALL_VIEWS_BY_NAME:
            // View entries carry the "VIEW=" prefix, e.g. "VIEW=Front", unlike layout names.
            list = GetViews(VIEW_PREFIX);
            break;

          // Special tab markers, MODEL and any other text are returned unchanged as the single
          // sheet name.
          case CURRENT_LAYOUT_TAB:
          case LAST_ACTIVE_LAYOUT_TAB:
          case MODEL_SPACE:
          default:
            list.Add(pSheetFilter);
            break;
        }
      }
      catch (Exception e)
      {
        PushbuttonPub.log.Err(null, null, e);
      }
      finally
      {
        PushbuttonPub.log.End();
      }

      // If any step throws, the list returned is whatever was built before the failure, often
      // empty.
      return list;
    }

    private List<string> GetViews(string pPrefix)
    {
      var list = new List<string>();

      try
      {
        PushbuttonPub.log.Begin(CLASS_NAME + "GetViews(" + pPrefix + ")");

        var viewProcessor = TaskFactory<ViewData>.GetTask("Acad" + m_sAddinVersion + "View");

        if (viewProcessor != null)
        {
          viewProcessor.Process(m_oDatabaseMonitor.Database);

          var datas = viewProcessor.GetAllData();

          list = datas.Select(view => pPrefix + view.Name).ToList();
        }
      }
      catch (Exception e)
      {
        PushbuttonPub.log.Err(null, null, e);
      }
      finally
      {
        PushbuttonPub.log.End();
      }

      return list;
    }

    /// <summary>
    /// Gets all the views of an Acad drawing. Each view may contain a predefined viewport.
    /// </summary>
    /// <returns>A list of view names.</returns>
    public override List<string> Views
    {
      get
      {
        // The empty prefix gives bare view names, e.g. "Front" rather than "VIEW=Front".
        var list = GetViews(string.Empty);

        return list;
      }
    }
    #endregion // ANativeDoc Members - File Specific

    string IDrawingProcessor<NativeDocumentData>.Name
    {
      get { return "NativeDocument"; }
    }
  }
  #endregion // AcadNativeDocument Class
}
