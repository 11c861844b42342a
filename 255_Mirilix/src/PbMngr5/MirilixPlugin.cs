/*
 * Base class for application plug-ins listed in a checked list box. Each subclass detects its host
 * from a registry path, adds or removes its menus, and states which product codes and install
 * flags it accepts. AddTo adds an initialized plug-in and records its row. Update and
 * GetProcessNames read that same row, so AddTo must run first. Update applies a changed checkbox
 * through AddMenus or DeleteMenus, and GetProcessNames returns the host process names, optionally
 * only for such pending changes.
 */
#region Using directives

using System;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Collections;

#endregion

namespace Mirilix.PbMngr5
{
  /// <summary>
  /// Summary description for MirilixPlugin
  /// </summary>
  public abstract class MirilixPlugin
  {
    /// <summary>
    /// Compared by the SupportedLicenseCode overrides.
    /// </summary>
    public const int PRODUCT_CODE_PRO     = 505;
    public const int PRODUCT_CODE_ACAD    = 102;
    public const int PRODUCT_CODE_SWLT    = 202;
    public const int PRODUCT_CODE_OFFICE  = 204;
    public const int PRODUCT_CODE_SW      = 303;
    public const int PRODUCT_CODE_SERVER  = 400;

    /// <summary>
    /// Bit flags combined with OR and tested with AND by CheckInstallFlags overrides; 3 means flags
    /// 1 and 2.
    /// </summary>
    public const int INSTALL_FLAG_OFFICE      = 1;
    public const int INSTALL_FLAG_AUTOCAD     = 2;
    public const int INSTALL_FLAG_AUTOCADLT   = 4;
    public const int INSTALL_FLAG_SOLIDWORKS  = 8;

    protected string m_sRegKeyPath;
    protected string m_sProductName;
    protected string m_sDescription;
    protected string m_sAppFolder;
    protected bool   m_bSelected;
    protected bool   m_bIsInitialized;
    /// <summary>
    /// Set by AddTo; a plug-in never added keeps 0, so Update and GetProcessNames would read the
    /// first row.
    /// </summary>
    protected int    m_index;

    /// <summary>
    /// Filled by subclasses and returned by reference from GetProcessNames, so callers share this
    /// instance.
    /// </summary>
    protected ArrayList m_oProcessList;

    public abstract bool Init();
    public abstract bool AddMenus();
    public abstract bool DeleteMenus();
    public abstract bool SupportedLicenseCode(int pProductCode);
    public abstract bool CheckInstallFlags(int pInstFlags);

    /// <summary>
    /// Fields start empty and false; a subclass's Init fills the product name, folder and
    /// selection.
    /// </summary>
    public MirilixPlugin(string pRegKeyPath)
    {
      m_oProcessList = new ArrayList();

      m_sRegKeyPath = "";
      m_sProductName = "";
      m_sAppFolder = "";
      m_bSelected = false;
      m_bIsInitialized = false;
      m_index = 0;

      m_sRegKeyPath = pRegKeyPath;
      m_sDescription = "";
    }

		public bool IsSelected      { get { return m_bSelected;      } }
		public bool IsInitialized   { get { return m_bIsInitialized; } }
		public string ProductName   { get { return m_sProductName;   } set { m_sProductName = value; } }
		public string Description   { get { return m_sDescription;   } }

    /// <summary>
    /// A null list or an uninitialized plug-in is skipped, so undetected applications never appear.
    /// </summary>
    public virtual void AddTo(CheckedListBox pList)
    {
			if (pList != null && m_bIsInitialized)
			{
        m_index = pList.Items.Add(m_sProductName);
        pList.SetItemChecked(m_index, m_bSelected);
      }
    }

    /// <summary>
    /// Returns true when nothing needs to change, otherwise the result of AddMenus or DeleteMenus.
    /// Any exception, such as an invalid row index, is logged and gives false.
    /// </summary>
    public virtual bool Update(CheckedListBox pList)
    {
      try
      {
        FormPbMngr.log.Begin("MirilixPlugin.Update");
        bool bChecked = pList.GetItemChecked(m_index);
        // Menus change only when the checkbox differs from the current state; the state is updated
        // only after the add or delete succeeds.
        if (m_bSelected != bChecked)
        {
          bool bResult = bChecked ? AddMenus() : DeleteMenus();
          if (bResult) m_bSelected = bChecked;
          return bResult;
        }
      }
      catch (Exception ex)
      {
        FormPbMngr.log.Err(null, null, ex);
        return false;
      }
      finally { FormPbMngr.log.End(null); }
      return true;
    }

    #region Helper functions

    /// <summary>
    /// With pCheckUpdated false it always returns the list. With true it returns the list only when
    /// the row's checkbox differs from the recorded selection, and null otherwise. Errors also give
    /// null.
    /// </summary>
    public ArrayList GetProcessNames(bool pCheckUpdated, CheckedListBox pList)
    {
      try
      {
        FormPbMngr.log.Begin("MirilixPlugin.GetProcessNames");
        if (pCheckUpdated)
        {
          bool bChecked = pList.GetItemChecked(m_index);
          if (m_bSelected != bChecked)
          {
            return m_oProcessList;
          }
          return null;
        }
        else
        {
          return m_oProcessList;
        }
      }
      catch (Exception ex)
      {
        FormPbMngr.log.Err(null, null, ex);
      }
      finally { FormPbMngr.log.End(null); }
      return null;
    }

    /// <summary>
    /// Any error, such as a missing File2, is logged and returns false; File1 may already have been
    /// created by then.
    /// </summary>
    public bool FileAppend(string File1, string File2)
    {
      try
      {
        FormPbMngr.log.Begin("MirilixPlugin.FileAppend");
        // Appends File2's whole text to File1, creating File1 if missing.
        using (StreamWriter sw = File.AppendText(File1))
        using (StreamReader sr = new StreamReader(File.OpenRead(File2)))
        {
          sw.Write(sr.ReadToEnd());
        }
      }
      catch (Exception ex)
      {
        FormPbMngr.log.Err(null, null, ex);
        return false;
      }
      finally { FormPbMngr.log.End(null); }
      return true;
    }

    /// <summary>
    /// The current user's roaming application-data folder.
    /// </summary>
    public string GetCurrentUserAppDataPath()
    {
      return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
    }


    #endregion
  }
}
