/*
 * Turns an add-in on or off for a target application by reading and writing registry keys. The
 * constructor calls Init, which finds the add-in's CLSID under a machine-wide key and reads its
 * per-user startup value into m_bSelected. AddMenus writes 1 to the per-user startup key and a
 * machine-wide add-ins key, and DeleteMenus writes 0 to both. Each method catches every exception
 * and logs it, so a failure shows only in the log and the returned bool.
 */
using System;
using Microsoft.Win32;

namespace Mirilix.PbMngr5
{
   public class SolidWorksPlugin:MirilixPlugin
   {
      #region Constructors

      public SolidWorksPlugin( string pKeyPath ):base( pKeyPath )
      {
         // Init runs before the process name is added, and its result is ignored here.
         Init();

         m_oProcessList.Add( "sldworks" );
      }

      #endregion

      #region Public Methods
      public override bool Init()
      {
         try
         {
            FormPbMngr.log.Begin( "SolidWorksPlugin.Init" );

            m_sAppFolder = "";

            m_sProductName = "SolidWorks";

            m_sDescription = "SolidWorks 2004, 2005, 2006";

            RegistryKey oPmKey = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software\Pushbutton PDF\SolidWorks") ;

            if(oPmKey != null)
            {
               // If the CLSID value is missing this is null, and the concatenated path then ends
               // at the parent key with no CLSID part.
               string CLSID = (string) oPmKey.GetValue("CLSID");

               // CreateSubKey creates the key when it is absent, so even reading the state here
               // can add a per-user key.
               RegistryKey oKey = Registry.CurrentUser.CreateSubKey(@"Software\SolidWorks\AddInsStartup\"+CLSID);

               if(oKey != null)
               {
                  object _val = oKey.GetValue("");

                  // A stored 1 means selected and any other integer means not selected. A missing
                  // value defaults to selected, and a non-integer value leaves m_bSelected
                  // unchanged.
                  if(_val != null && _val is Int32)
                               m_bSelected = ((Int32)_val == 1);
                            else if(_val == null)
                               m_bSelected = true;

                  oKey.Close();
               }

               oPmKey.Close();
            }

            // This is set whenever no exception occurs, even when the machine-wide key does not
            // exist.
            this.m_bIsInitialized = true;
         }
         catch(Exception _e)
         {
            FormPbMngr.log.Err( null, null, _e );
         }
         finally
         {
            FormPbMngr.log.End( m_bIsInitialized.ToString() );
         }

         return m_bIsInitialized;
      }

      public override bool SupportedLicenseCode(Int32 pProductCode)
      {
         return pProductCode == PRODUCT_CODE_PRO || pProductCode == PRODUCT_CODE_SW || pProductCode == PRODUCT_CODE_SERVER ;
      }

      public override bool CheckInstallFlags(Int32 pInstFlags)
      {
         // Tests only the bit of value 8. For example, flags 12 gives 12 & 8 = 8, which is true,
         // while flags 4 gives 0, which is false.
         return (pInstFlags & 8) > 0;
      }

      public  override bool AddMenus()
      {
         try
         {
            FormPbMngr.log.Begin( "SolidWorksPlugin.Init" );

            RegistryKey oPmKey = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software\Pushbutton PDF\SolidWorks") ;

            if(oPmKey != null)
            {
               string CLSID = (string) oPmKey.GetValue("CLSID");

               RegistryKey oKey = Registry.CurrentUser.CreateSubKey(@"Software\SolidWorks\AddInsStartup\"+CLSID);

               if(oKey != null)
               {
                  oKey.SetValue("", 1);
                  oKey.Close();
               }

               oPmKey.Close();

               // The machine-wide key is created if missing. Without write access to that hive
               // this throws, and the method returns false.
               oKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Solidworks\AddIns\"+CLSID);

               if(oKey != null)
               {
                  oKey.SetValue("", 1);
                  oKey.Close();
               }

               oPmKey.Close();
            }
         }
         catch(Exception _e)
         {
            FormPbMngr.log.Err( null, null, _e );

            return false;
         }
         finally
         {
            FormPbMngr.log.End( null );
         }

         return true;
      }

      public override bool DeleteMenus()
      {
         try
         {
            FormPbMngr.log.Begin( "SolidWorksPlugin.DeleteMenus" );

            RegistryKey oPmKey = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software\Pushbutton PDF\SolidWorks") ;

            if(oPmKey != null)
            {
               string CLSID = (string) oPmKey.GetValue("CLSID");

               RegistryKey oKey = Registry.CurrentUser.CreateSubKey(@"Software\SolidWorks\AddInsStartup\"+CLSID);

               if(oKey != null)
               {
                  oKey.SetValue("", 0);
                  oKey.Close();
               }

               oPmKey.Close();

               // Unlike AddMenus this only opens the key for writing, so a missing machine-wide
               // key is skipped rather than created.
               oKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Solidworks\AddIns\"+CLSID, true);

               if(oKey != null)
               {
                  oKey.SetValue("", 0);
                  oKey.Close();
               }

               oPmKey.Close();
            }
         }
         catch(Exception _e)
         {
            FormPbMngr.log.Err( null, null, _e );

            // The finally block still runs before this return, so the log entry is always closed.
            return false;
         }
         finally
         {
            FormPbMngr.log.End( null );
         }

         return true;
      }

      #endregion
   }

   public enum MediaUnits
   {
      Unknown = -1,
      Inches = 0,
      Millimeters = 1,
   };

   public enum CopyFilesEnum
   {
      NoCopy = 0,
      Merge = 1,
      All = 2,
   };
}
