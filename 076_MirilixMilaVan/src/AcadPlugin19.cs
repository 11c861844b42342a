/*
 * Version 19 plugin for the drawing application. It fixes the version numbers, revision prefix,
 * product year and printer configuration names, and it creates the version 19 document, conversion
 * settings and page setup objects. It also reads sheet set files: ProcessComplexFileTypeHelper
 * opens the sheet set database through a COM manager whose ProgID ends in the plugin version.
 * ProcessEnumerator then walks the database's components recursively and turns each plottable
 * sheet or reference into a ComplexFileData entry. Page scales come from an
 * Autocad19ScaleConverter created in the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml.Serialization;
using Mirilix.MilaVan.Interfaces19;
using Mirilix.MilaVan.Properties;
using Mirilix.Interop.acad;
using SelviDex;
using Microsoft.Win32;

namespace Mirilix.MilaVan
{
  public class AcadPlugin19 : AcadPlugin
  {
    #region constants
    /// <summary>
    /// Appended to the sheet set manager ProgID, giving "AcSmComponents.AcSmSheetSetMgr.19", and to
    /// each log source name in this class.
    /// </summary>
    private const string PLUGIN_VERSION = "19";
    internal const int VERSION_NUMBER = 19;
    #endregion constants

    #region member fields
    private IScaleConverter m_oScaleConverter;
    #endregion member fields

    #region constructors
    public AcadPlugin19(int[] pProductCodes) : base(pProductCodes)
    {
      m_oScaleConverter = new Autocad19ScaleConverter();
    }
    #endregion constructors

    #region inherited members

    #region static members

    internal override string DWFPrinterName
    {
      get
      {
        return "Mirilix DWF10.pc3";
      }
    }

    /// <summary>
    /// Derived from MinVersion: 19 + 1 gives 20.
    /// </summary>
    internal override double MaxVersion
    {
      get { return MinVersion + 1; }
    }

    internal override double MinVersion
    {
      get { return 19; }
    }
    
    #endregion static members
    #region instance members
    internal override string AcadPluginVersion
    {
      get { return PLUGIN_VERSION; }
    }

    /// <summary>
    /// These four return the AcadPageSetup19 constants, so the plugin and its page setup name the
    /// same printer configuration files.
    /// </summary>
    internal override string PC3_PS_PRINTER_HIGH
    {
      get { return AcadPageSetup19.PC3_PS_PRINTER_HIGH; }
    }

    internal override string PC3_PS_PRINTER_MED
    {
      get { return AcadPageSetup19.PC3_PS_PRINTER_MED; }
    }

    internal override string PC3_PDF_PRINTER_HIGH
    {
      get { return AcadPageSetup19.PC3_PDF_PRINTER_HIGH; }
    }

    internal override string PC3_PDF_PRINTER_MED
    {
      get { return AcadPageSetup19.PC3_PDF_PRINTER_MED; }
    }

    internal override string RevisionPrefix
    {
      get { return "R19."; }
    }

    internal override double VersionNumber
    {
      get { return VERSION_NUMBER; }
    }

    public override int GetProductYear()
    {
        return 2013;
    }

    protected override ANativeDoc CreateNativeDoc()
    {
      return new AcadNativeDoc19(this);
    }

    internal override AcadConversionSettings CreateAcadConversionSettings()
    {
      return new AcadConversionSettings19();
    }

    internal override AcadPageSetup CreatePageSetup()
    {
      return new AcadPageSetup19();
    }

    /// <summary>
    /// orig is passed by reference to SetVar while the open-partial variable is set to 0; whatever
    /// SetVar leaves in orig is kept in OpenPartial.
    /// </summary>
    internal override void SetupVariables(AcadDocument acadDoc)
    {
      short orig = 0;
      SetVar(acadDoc, AcadPlugin.KEY_OPENPARTIAL, (short)0, ref orig);
      this.OpenPartial = orig;
    }

    /// <summary>
    /// The base class check runs first; only if it fails is ps10.hdi looked for, joined to the
    /// folder with a backslash.
    /// </summary>
    internal override bool PsPrinterExists(
      string folder)
    {
      if (base.PsPrinterExists(folder))
        return true;

      if (File.Exists(folder + "\\ps10.hdi"))
        return true;

      return false;
    }

    /// <summary>
    /// Returns true without doing any work.
    /// </summary>
    internal override bool ResetPrefs()
    {
      return true;
    }
    #endregion instance members
    #endregion inherited members

    #region instance properties
    public override List<string> AvailablePageScales
    {
      get { return m_oScaleConverter.AvailablePageScales; }
    }

    public override IScaleConverter ScaleConverter
    {
      get { return m_oScaleConverter; }
    }
    #endregion instance properties

    #region instance methods
    /// <summary>
    /// Returns the sheet set's plottable entries. It returns an empty list when the database cannot
    /// be opened; any other failure is logged and the entries gathered so far are returned.
    /// </summary>
    internal override List<ComplexFileData> ProcessComplexFileTypeHelper(string filename)
    {
      List<ComplexFileData> sheetSetFiles = new List<ComplexFileData>();

      try
      {
        Type t1 = Type.GetTypeFromProgID("AcSmComponents.AcSmSheetSetMgr." + AcadPluginVersion);
        IAcSmSheetSetMgr oSheetMgr = Activator.CreateInstance(t1) as IAcSmSheetSetMgr;

        AcSmDatabase oSheetSetDbx = null;
        bool bOpenedHere = false;
        try
        {
          // A database already open in the session is reused; a failure here is only logged, so
          // opening is still tried.
          oSheetSetDbx = oSheetMgr.FindOpenDatabase(filename);
        }
        catch (Exception e)
        {
          SDK.PushbuttonPub.log.Err(null, null, e);
        }
        try
        {
          if (oSheetSetDbx == null)
          {
            oSheetSetDbx = oSheetMgr.OpenDatabase(filename, false);
            // True only when this call produced the database, which decides whether the finally
            // block closes it.
            bOpenedHere = oSheetSetDbx != null;
          }
        }
        catch (Exception e)
        {
          SDK.PushbuttonPub.log.Err(null, null, e);
          // An open failure ends the method at once with a new empty list.
          return new List<ComplexFileData>();
        }

        try
        {
          AcSmSheetSet oSheetSet = oSheetSetDbx.GetSheetSet();

          ProcessEnumerator(oSheetSet.GetSheetEnumerator(), sheetSetFiles, string.Empty);
        }
        finally
        {
          // Only a database opened by this method is closed; one already open in the session stays open.
          if (bOpenedHere)
            oSheetMgr.Close(oSheetSetDbx);
        }
      }
      catch (Exception e)
      {
        SDK.PushbuttonPub.log.Err("MilaVan.AcadPlugin." + this.AcadPluginVersion + ".ProcessComplexFileTypeHelper", null, e);
      }
      return sheetSetFiles;
    }

    /// <summary>
    /// Reads components until Next returns null, dispatching on the type name. pSubset is the
    /// enclosing subset's name, so entries in nested subsets get the innermost subset name as
    /// category, and top-level entries get an empty category.
    /// </summary>
    private void ProcessEnumerator(IAcSmEnumComponent iter, List<ComplexFileData> sheetSetFiles, string pSubset)
    {
      IAcSmComponent oTempComp = iter.Next();
      while (oTempComp != null)
      {
        String strTypeid = oTempComp.GetTypeName();
        switch (strTypeid)
        {
          case "AcSmSubset":
            {
              try
              {
                AcSmSubset oSubset = (AcSmSubset)oTempComp;
                string strSubsetName = oSubset.GetName();

                // A subset that overrides sheet publishing is skipped with all its contents; this
                // break leaves the switch.
                if (oSubset.GetOverrideSheetPublish())
                {
                  break;
                }
                // A subset with an empty name is skipped as well, including its sheets.
                if (strSubsetName.Length > 0)
                {
                  IAcSmEnumComponent iter2 = oSubset.GetSheetEnumerator();
                  ProcessEnumerator(iter2, sheetSetFiles, strSubsetName);
                }
              }
              catch (Exception e)
              {
                SDK.PushbuttonPub.log.Err("MilaVan.AcadPlugin." + this.AcadPluginVersion + ".ProcessEnumerator", null, e);
              }
              // Errors inside a subset are logged, so one bad subset does not stop its
              // siblings.
              break;
            }
          case "AcSmSheet":
            {
              try
              {
                IAcSmSheet oTempSheet = (IAcSmSheet)oTempComp;
                String strSheetName = oTempSheet.GetName();
                String strLayoutName = oTempSheet.GetLayout().GetName();
                String strFileName = oTempSheet.GetLayout().GetFileName();
                String strFullName = strSheetName + " (" + strFileName + ")";

                // Sheets marked do-not-plot and sheets with an empty name add nothing.
                if (oTempSheet.GetDoNotPlot())
                {
                  break;
                }
                if (strSheetName.Length > 0)
                {
                  var cfd = CreateComplexFileData(strFileName, pSubset, strLayoutName);
                  sheetSetFiles.Add(cfd);
                }
              }
              catch (Exception e)
              {
                SDK.PushbuttonPub.log.Err("MilaVan.AcadPlugin." + this.AcadPluginVersion + ".ProcessEnumerator", null, e);
              }
              break;
            }
          // This case and the next have no try. An exception here leaves the loop and reaches the
          // nearest enclosing catch: that is the subset case's catch when nested, otherwise the
          // one in ProcessComplexFileTypeHelper. Either way the remaining components at this level
          // are dropped.
          case "AcSmFileReference":
            {
              Mirilix.MilaVan.Interfaces19.AcSmFileReference oTempRef =
              (Mirilix.MilaVan.Interfaces19.AcSmFileReference)oTempComp;
              var cfd = CreateComplexFileData(oTempRef.GetFileName(), pSubset);
              sheetSetFiles.Add(cfd);
              break;
            }
          case "AcSmAcDbLayoutReference":
            {
              Mirilix.MilaVan.Interfaces19.AcSmAcDbLayoutReference oTempRef =
      (Mirilix.MilaVan.Interfaces19.AcSmAcDbLayoutReference)oTempComp;
              // The reference's drawing file is stored as the file name, and its name as the layout.
              var cfd = CreateComplexFileData(oTempRef.GetFileName(), pSubset, oTempRef.GetName());
              sheetSetFiles.Add(cfd);
              break;
            }
          // Unknown component types are logged by name and skipped.
          default:
            SDK.PushbuttonPub.log.Log("MilaVan.AcadPlugin." + this.AcadPluginVersion + ".ProcessEnumerator",
              "Default case: " + strTypeid);
            break;
        }

        oTempComp = iter.Next();
      }
    }

    /// <summary>
    /// Every entry is tagged with origin "DST"; pLayoutName defaults to an empty string for entries
    /// without a layout.
    /// </summary>
    private static ComplexFileData CreateComplexFileData(string pFileName, string pSubset, string pLayoutName = "")
    {
      ComplexFileData oRet = new ComplexFileData
      {
        Filename = pFileName,
        Layout = pLayoutName,
        Category = pSubset,
        Origin = "DST",
      };
      return oRet;
    }
    #endregion instance methods
  }
}
