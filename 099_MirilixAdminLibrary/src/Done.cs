/*
 * Holds three helpers for the admin library: a modal dialog that asks whether to copy, merge or
 * skip copying files into a destination folder; a list view item for one image resolution kept as
 * a registry value; and a holder for MIP settings stored under one machine-wide registry key. The
 * dialog's static ProcessShow builds, shows and disposes the form, then returns the choice made by
 * the button handlers. ImageResDPI items sort by their numeric value. ManageMipConfig works out
 * its key path once, and Load, Save and Remove all use that path, logging any failure instead of
 * throwing it.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Resources;
using System.Drawing;
using System.ComponentModel;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.NetworkInformation;
using System.Net.Security;

using Mirilix.Core.Logger;
using Mirilix.Core.Brand;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Microsoft.Win32;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum; // the namespace is Checksum in the SharpZipLib served (1.x)

namespace Mirilix.Admin.Library
{
   public class FormCopyFiles : System.Windows.Forms.Form
   {
      private System.Windows.Forms.Button buttonCopy;
      private System.Windows.Forms.Button buttonMerge;
      private System.Windows.Forms.Button buttonNoCopy;
      private System.Windows.Forms.Label labelTitle;
      private System.Windows.Forms.PictureBox pictureBox;
      private System.Windows.Forms.TextBox textBoxDest;
      private System.Windows.Forms.Label labelDesc;
      private System.ComponentModel.Container components = null;
      /// <summary>
      /// Starts as NoCopy and is changed only by the Copy and Merge click handlers, so the NoCopy
      /// button, Escape or closing the window all leave it at NoCopy.
      /// </summary>
      private CopyFilesEnum m_eCopyFiles;
      public FormCopyFiles()
      {
         m_eCopyFiles = CopyFilesEnum.NoCopy;
         InitializeComponent();
      }
      protected override void Dispose(bool disposing)
      {
         if (disposing && components != null)
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }
      /// <summary>
      /// The folder is created first so its attributes can be read; a read-only folder returns
      /// NoCopy without the dialog ever showing.
      /// </summary>
      public static CopyFilesEnum ProcessShow(IWin32Window pOwner, string pDescription, string pDestFolder)
      {
         if (!System.IO.Directory.Exists(pDestFolder))
         {
            System.IO.Directory.CreateDirectory(pDestFolder);
         }
         DirectoryInfo info = new DirectoryInfo(pDestFolder);
         if ((info.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
         {
            return CopyFilesEnum.NoCopy;
         }
         FormCopyFiles f = new FormCopyFiles();
         // A description such as "Fonts" is passed as "Fonts " so the format reads naturally, and
         // a null description becomes an empty string.
         f.Text = string.Format(Properties.Resources.ProgressCopyAll, pDescription == null ? "" : pDescription + " ");
         f.textBoxDest.Text = pDestFolder;
         f.ShowDialog(pOwner);
         Application.DoEvents();
         // The choice lives on the form instance, so it must be read before Dispose.
         CopyFilesEnum result = f.m_eCopyFiles;
         f.Dispose();
         return result;
      }
      public static CopyFilesEnum ProcessShow(IWin32Window pOwner, string pDestFolder)
      {
         return ProcessShow(pOwner, null, pDestFolder);
      }
      #region Windows Form Designer generated code
      /// <summary>
      /// Texts and layout come from the form's resources; Enter triggers Merge through
      /// AcceptButton, and Escape maps to NoCopy through CancelButton.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCopyFiles));
         this.buttonCopy = new System.Windows.Forms.Button();
         this.buttonMerge = new System.Windows.Forms.Button();
         this.buttonNoCopy = new System.Windows.Forms.Button();
         this.labelTitle = new System.Windows.Forms.Label();
         this.labelDesc = new System.Windows.Forms.Label();
         this.pictureBox = new System.Windows.Forms.PictureBox();
         this.textBoxDest = new System.Windows.Forms.TextBox();
         ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
         this.SuspendLayout();
         // 
         // buttonCopy
         // 
         this.buttonCopy.AccessibleDescription = null;
         this.buttonCopy.AccessibleName = null;
         resources.ApplyResources(this.buttonCopy, "buttonCopy");
         this.buttonCopy.BackgroundImage = null;
         this.buttonCopy.DialogResult = System.Windows.Forms.DialogResult.OK;
         this.buttonCopy.Font = null;
         this.buttonCopy.Name = "buttonCopy";
         this.buttonCopy.Click += new System.EventHandler(this.buttonCopy_Click);
         // 
         // buttonMerge
         // 
         this.buttonMerge.AccessibleDescription = null;
         this.buttonMerge.AccessibleName = null;
         resources.ApplyResources(this.buttonMerge, "buttonMerge");
         this.buttonMerge.BackgroundImage = null;
         this.buttonMerge.DialogResult = System.Windows.Forms.DialogResult.OK;
         this.buttonMerge.Font = null;
         this.buttonMerge.Name = "buttonMerge";
         this.buttonMerge.Click += new System.EventHandler(this.buttonMerge_Click);
         // 
         // buttonNoCopy
         // 
         this.buttonNoCopy.AccessibleDescription = null;
         this.buttonNoCopy.AccessibleName = null;
         resources.ApplyResources(this.buttonNoCopy, "buttonNoCopy");
         this.buttonNoCopy.BackgroundImage = null;
         this.buttonNoCopy.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.buttonNoCopy.Font = null;
         this.buttonNoCopy.Name = "buttonNoCopy";
         // 
         // labelTitle
         // 
         this.labelTitle.AccessibleDescription = null;
         this.labelTitle.AccessibleName = null;
         resources.ApplyResources(this.labelTitle, "labelTitle");
         this.labelTitle.Font = null;
         this.labelTitle.Name = "labelTitle";
         // 
         // labelDesc
         // 
         this.labelDesc.AccessibleDescription = null;
         this.labelDesc.AccessibleName = null;
         resources.ApplyResources(this.labelDesc, "labelDesc");
         this.labelDesc.Font = null;
         this.labelDesc.Name = "labelDesc";
         // 
         // pictureBox
         // 
         this.pictureBox.AccessibleDescription = null;
         this.pictureBox.AccessibleName = null;
         resources.ApplyResources(this.pictureBox, "pictureBox");
         this.pictureBox.BackgroundImage = null;
         this.pictureBox.Font = null;
         this.pictureBox.ImageLocation = null;
         this.pictureBox.Name = "pictureBox";
         this.pictureBox.TabStop = false;
         // 
         // textBoxDest
         // 
         this.textBoxDest.AccessibleDescription = null;
         this.textBoxDest.AccessibleName = null;
         resources.ApplyResources(this.textBoxDest, "textBoxDest");
         this.textBoxDest.BackgroundImage = null;
         this.textBoxDest.BorderStyle = System.Windows.Forms.BorderStyle.None;
         this.textBoxDest.Font = null;
         this.textBoxDest.Name = "textBoxDest";
         this.textBoxDest.ReadOnly = true;
         this.textBoxDest.TabStop = false;
         // 
         // FormCopyFiles
         // 
         this.AcceptButton = this.buttonMerge;
         this.AccessibleDescription = null;
         this.AccessibleName = null;
         resources.ApplyResources(this, "$this");
         this.BackgroundImage = null;
         this.CancelButton = this.buttonNoCopy;
         this.Controls.Add(this.textBoxDest);
         this.Controls.Add(this.pictureBox);
         this.Controls.Add(this.buttonNoCopy);
         this.Controls.Add(this.buttonMerge);
         this.Controls.Add(this.buttonCopy);
         this.Controls.Add(this.labelDesc);
         this.Controls.Add(this.labelTitle);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.Icon = null;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "FormCopyFiles";
         this.ShowInTaskbar = false;
         ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();

      }
      #endregion
      /// <summary>
      /// The button's DialogResult is OK, so the dialog closes right after this handler records the
      /// choice.
      /// </summary>
      private void buttonCopy_Click(object sender, System.EventArgs e)
      {
         m_eCopyFiles = CopyFilesEnum.All;
      }
      private void buttonMerge_Click(object sender, System.EventArgs e)
      {
         m_eCopyFiles = CopyFilesEnum.Merge;
      }
   }
   /// <summary>
   /// The registry value name is the resolution as decimal text, and the value holds flags in which
   /// bit 0 set means the entry cannot be deleted.
   /// </summary>
   public class ImageResDPI : ListViewItem, System.IComparable
   {
      private string m_sResDPI;
      private int m_iResDPI;
      private int m_iFlags;

      public ImageResDPI (SelviDex.IBBRegistryKey pKey, string pRegName) // the callers (017 ManagePrinter) hand in the SelviDex registry wrapper
      {
         m_sResDPI = pRegName;
         this.Text = pRegName;
         // Int32.Parse throws FormatException for a value name that is not a plain integer.
         m_iResDPI = Int32.Parse (pRegName);
         // The cast needs the stored value to come back as a boxed int; any other type throws.
         m_iFlags = (Int32) pKey.GetValue (pRegName);
      }

      public ImageResDPI (string pRegName, bool pDeletable)
      {
         m_sResDPI = pRegName;
         this.Text = pRegName;
         m_iResDPI = Int32.Parse (pRegName);
         // A non-deletable entry sets bit 0, which IsDeletable tests.
         m_iFlags = pDeletable ? 0 : 1;
      }

      /// <summary>
      /// Writes only when the value is missing or its flags differ, so unchanged entries cause no
      /// registry write.
      /// </summary>
      public void Save (SelviDex.IBBRegistryKey pKey)
      {
         object obj = pKey.GetValue (m_sResDPI);
         if (obj == null || ((int)obj != m_iFlags))
         {
            pKey.SetValue (m_sResDPI, m_iFlags);
         }
      }

      public bool IsDeletable
      {
         get { return ((m_iFlags & 1)==0); }
      }

      public override string ToString ()
      {
         return m_sResDPI;
      }

      #region IComparable Members

      /// <summary>
      /// Compares the parsed numbers rather than the text, so 96 sorts before 150 even though "150"
      /// &lt; "96" as strings; a null argument sorts first, and another type throws
      /// ArgumentException.
      /// </summary>
      public int CompareTo (object obj)
      {
         if (obj == null) return 1;
         if (obj.GetType () != this.GetType ())
         {
            throw new ArgumentException ();
         }
         ImageResDPI irDPI2 = (Mirilix.Admin.Library.ImageResDPI) obj;
         if (m_iResDPI > irDPI2.m_iResDPI) return 1;
         return m_iResDPI < irDPI2.m_iResDPI ? (-1) : 0;
      }

      #endregion
   }
   public class ManageMipConfig
   {
      public const string FILENAME_MIPCONFIG = "Mipcfg.Reg";

      private const string CLASS_NAME = "ManageMipConfig.";

      private AdminManager m_oAdminManager;

      private bool m_bIsMultitenant;
      private string m_sMipClientId;
      private string m_sMipTenantId;
      private string m_sMipAppName;
      private string m_sMipAppVersion;
      private string m_sRegKeyPath;

      internal ManageMipConfig (AdminManager pAdminManager)
      {
         m_oAdminManager = pAdminManager;

         m_bIsMultitenant = false;
         m_sMipAppName = "";
         m_sMipAppVersion = "";
         m_sMipClientId = "";
         m_sMipTenantId = "";

         // The key path is formatted once with the brand's product year, so each year's product
         // reads and writes its own key.
         m_sRegKeyPath = String.Format( AdminConst.REG_KEY_MIRILIX_BASE_MIP, UtilitiesFactory.Worker.GetBrand().ProductYear);
      }

      public bool IsMultitenant
      {
         get { return m_bIsMultitenant; }
         set { m_bIsMultitenant = value; }
      }

      public string AppName
      {
         get { return m_sMipAppName; }
         set { m_sMipAppName = value; }
      }
      public string AppVersion
      {
         get { return m_sMipAppVersion; }
         set { m_sMipAppVersion = value; }
      }
      public string ClientId
      {
         get { return m_sMipClientId; }
         set { m_sMipClientId = value; }
      }
      public string TenantId
      {
         get { return m_sMipTenantId; }
         set { m_sMipTenantId = value; }
      }

      /// <summary>
      /// Fields change only when the key exists. IsMultitenant is reset to false and AppVersion set
      /// to "1.1" rather than read, and a missing AppName, ClientId or TenantId value leaves that
      /// field null.
      /// </summary>
      public void Load ()
      {
         try
         {
            AdminManager.log.Begin(CLASS_NAME + "Load");

            RegistryKey key = Registry.LocalMachine.OpenSubKey(m_sRegKeyPath);
            if (key != null)
            {
               m_bIsMultitenant = false;
               m_sMipAppName = (string)key.GetValue("AppName");
               m_sMipAppVersion = "1.1";
               m_sMipClientId = (string)key.GetValue("ClientId");
               m_sMipTenantId = (string)key.GetValue("TenantId");
               key.Close();
            }
         }
         catch (Exception ex)
         {
            AdminManager.log.Err(CLASS_NAME + "Load", null, ex);
         }
      }

      /// <summary>
      /// Opens the key for writing and deletes each value; passing false means a missing value is
      /// not an error, and the key itself is kept.
      /// </summary>
      public void Remove ()
      {
         RegistryKey key = null;
         try
         {
            key = Registry.LocalMachine.OpenSubKey (m_sRegKeyPath, true);
            if (key != null)
            {
               key.DeleteValue ("IsMultitenant", false);
               key.DeleteValue ("AppName", false);
               key.DeleteValue ("AppVersion", false);
               key.DeleteValue ("ClientId", false);
               key.DeleteValue ("TenantId", false);
               key.Close ();
            }
         }
         catch (Exception ex)
         {
            if (key != null)
            {
               key.Close ();
            }
            AdminManager.log.Err(CLASS_NAME + "Remove", null, ex);
         }
      }

      /// <summary>
      /// CreateSubKey opens the key or creates it. Every setting is written as a string, the flag
      /// as "1" or "0" and nulls as "", and a failure such as missing rights to HKLM is logged, not
      /// thrown.
      /// </summary>
      public void Save()
      {
         RegistryKey key = null;
         try
         {
            key = Registry.LocalMachine.CreateSubKey(m_sRegKeyPath);
            if (key != null)
            {
               key.SetValue("IsMultitenant", m_bIsMultitenant ? "1" : "0");
               key.SetValue("AppName", m_sMipAppName ?? "");
               key.SetValue("AppVersion", m_sMipAppVersion ?? "");
               key.SetValue("ClientId", m_sMipClientId ?? "");
               key.SetValue("TenantId", m_sMipTenantId ?? "");
               key.Close();
            }
         }
         catch (Exception ex)
         {
            if (key != null)
            {
               key.Close();
            }
            AdminManager.log.Err(CLASS_NAME + "Save", null, ex);
         }
      }

   } // class ManageMipConfig
} // namespace
