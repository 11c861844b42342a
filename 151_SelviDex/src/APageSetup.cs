/*
 * Keeps page setup settings in the inherited DataHash store and manages a table of named global
 * page setups, saved as one XML file in a per-user configuration folder. The folder comes from a
 * registry value and falls back to a program-data default. The first instance in a process copies
 * the configured folder's file over the default folder's copy. LoadGlobalPageSetups fills the
 * table from the file, first creating and saving a single "Global" entry if the file does not
 * exist, and SaveGlobalPageSetups writes the table back. Static helpers build the selectable list
 * of native, custom, application and global setups and map a chosen name back to its type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Xml;
using Mirilix.Core;
using Mirilix.Core.Brand;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using SelviDex.GUI;

namespace SelviDex
{
	public abstract class APageSetup : DataHash, IPageSetupDataHash
	{
		/// <summary>
		/// Per-user registry key path; its ConfigFolder value, when present, replaces the default
		/// global folder.
		/// </summary>
		static readonly string REG_GLOBAL_SETUP = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\PageSetup";		
		public const string GLOBAL_PAGE_SETUP_SELECTED = "GlobalPageSetupSelected";
		public const string USE_PAGE_SETUP = "UsePageSetup";		
		/// <summary>
		/// The three values written under USE_PAGE_SETUP by InitWithDefault: native, custom and
		/// global.
		/// </summary>
		public const string PAGE_SETUP_NATIVE = "0";
		public const string PAGE_SETUP_CUSTOM = "1";
		public const string PAGE_SETUP_GLOBAL = "2";
		public const string GLOBAL = "Global";
		const string KEY_GLOBAL_SETUP = "ConfigFolder";
		public const string PAGE_SETUP_NAME = "PageSetupName";

		protected pbPageSetupTypeEnu m_epbPageSetupType;
		protected bool m_bIsInitialed;
		/// <summary>
		/// Maps each global page setup name to its DataHash snapshot; GlobalPageSetupNames orders
		/// the names by each entry's "Index" value.
		/// </summary>
		protected Hashtable m_oGlobalPageSetups;
		protected string m_sDefaultPageSetup;
		protected string m_sCurrentPageSetup;
		protected string m_sConfigFolder;

		//force copying over global page setups
		static bool SYNC_GLOBAL = true;

		public abstract bool Initialize(ANativeDoc pNativeDoc);		
		public abstract bool Initialize(ANativeDoc pNativeDoc, pbPageSetupTypeEnu pPageSetupType);
		protected abstract bool Update(ANativeDoc pNativeDoc);
		public abstract void Restore();
		public abstract void SetMedia(Media pMedia);
		public abstract string NativePageSetupName { get; }
		public abstract string GlobalXMLFileName { get; }
		public abstract string CurrentPageType { get; }

		public APageSetup() : base()
		{
			m_bIsInitialed = false;
			m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
			m_oGlobalPageSetups= new Hashtable();
			// "Native" and "Custom" are the two literal names that DefaultPageSetup and
			// InitWithDefault treat specially; any other default name is looked up as a global
			// setup.
			m_sDefaultPageSetup = "Native";
			m_sCurrentPageSetup = "Native";
			m_sConfigFolder = APageSetup.GetGlobalFolder();

			//copy page setups from previous working globaldatapath to default global path
			if (SYNC_GLOBAL)
			{
				// SyncGlobal reads the abstract GlobalXMLFileName while the base constructor runs,
				// so a derived override must not depend on fields that its own constructor sets.
				SyncGlobal();
			}
		}

		void SyncGlobal()
		{
			try
			{
				String root = APageSetup.GetGlobalFolder();
				String definit = APageSetup.GetDefaultGlobalFolder();

				// The copy runs only when the registry points somewhere other than the default
				// folder, and it overwrites the file already in the default folder. A missing
				// source file raises an exception that is logged, and the default folder keeps its
				// old file.
				if (root != definit)
				{
					try
					{
						String source = Path.Combine(root, GlobalXMLFileName);
						String dest = Path.Combine(definit, GlobalXMLFileName);
						if (!Directory.Exists(definit))
						{
							Directory.CreateDirectory(definit);							
						}
						File.Copy(source, dest, true);						
					}
					catch (Exception e)
					{
						PushbuttonPub.log.Err("SelviDex.APageSetup.SyncGlobal", null, e);
					}
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("SelviDex.APageSetup.SyncGlobal", null, ex);
			}
			finally
			{
				SYNC_GLOBAL = false;
			}
		}

		static private string GetGlobalFolder()
		{
			// The default is returned whenever the registry has no value. If an exception occurs,
			// the method returns whichever path it had reached by then.
			string sPath = APageSetup.GetDefaultGlobalFolder();
			try
			{
				IBBRegistry registry = BBRegistryFactory.GetRegistry();
				// CreateSubKey opens the key, or creates it if it does not exist, so even a first
				// run gets a key to read from.
				IBBRegistryKey subKey = registry.CurrentUser.CreateSubKey(APageSetup.REG_GLOBAL_SETUP);
				if (subKey != null)
				{
					sPath = (string) subKey.GetValue(APageSetup.KEY_GLOBAL_SETUP, sPath);
					subKey.Close();
				}
				// The folder is created so that later reads and writes under it do not fail
				// because the directory is missing.
				if (!Directory.Exists(sPath))
				{
					Directory.CreateDirectory(sPath);
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("SelviDex.APageSetup.LoadGlobalFolder", null, ex);
			}
			return sPath;
		}

		private static string GetDefaultGlobalFolder()
		{
			string sPath = string.Concat(Win32Util.ProgramDataProductFolder, "\\Pushbutton PDF\\Page Setup");
			return sPath;
		}

		public void UpdateGlobalFolder(string pPath)
		{
			try
			{
				IBBRegistryKey subKey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(APageSetup.REG_GLOBAL_SETUP);
				if (subKey != null)
				{					
					// A path that does not exist is ignored: neither the field nor the registry
					// changes. The table already loaded is not reloaded from the new folder.
					if (Directory.Exists(pPath))
					{
						m_sConfigFolder = pPath;
						subKey.SetValue(KEY_GLOBAL_SETUP, m_sConfigFolder);
					}					
					subKey.Close();
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("SelviDex.APageSetup.UpdateGlobalFolder", null, ex);
			}
		}

		public bool InitializeEx(ANativeDoc pNativeDoc, int pPageSetupType)
		{
			// The int is cast straight to the enum without a range check; CurrentPageSetupName
			// treats any value it does not list as a global setup.
			return Initialize(pNativeDoc, (pbPageSetupTypeEnu)pPageSetupType);
		}

		public virtual bool InitalizeGlobal(ANativeDoc pNativeDoc, string pName)
		{
			return false;
		}

		// The four-argument form for an application page setup, named by its file and name
		// (GUI/PageSetupBase.WholeClass.cs and Batch/BatchCommandManagerRedux.cs call it). It keeps the two under the
		// keys the AutoCAD page-setup tab (094) reads them from, then initializes by type as the
		// two-argument form does.
		public virtual bool Initialize(ANativeDoc pNativeDoc, pbPageSetupTypeEnu pPageSetupType, string pFileName, string pName)
		{
			SetString(PAGE_SETUP_NAME, pName);
			SetString("PageSetupFileName", pFileName);
			return Initialize(pNativeDoc, pPageSetupType);
		}

		public bool Update(ANativeDoc pNativeDoc, string pCurrent)
		{
			// The current name is stored before the derived Update runs, so that override can read
			// it.
			m_sCurrentPageSetup = pCurrent;
			return this.Update(pNativeDoc);
		}

		public pbPageSetupTypeEnu PageSetupType
		{
			get
			{
				return m_epbPageSetupType;
			}
			set
			{
				m_epbPageSetupType = value;
			}
		}

		public bool IsInitiallized
		{
			get
			{
				return m_bIsInitialed;
			}
		}

		protected virtual List<string> PersistantList
		{
			get
			{
				return null;
			}
		}

		public virtual bool LoadDefaultGlobalPageSetup()
		{
			return false;
		}

		public string ConfigFolder
		{
			get
			{
				return m_sConfigFolder;
			}
		}

		public string CurrentPageSetupName
		{
			get
			{
				// For a global setup, the name is the one that InitWithDefault or a caller stored
				// under GLOBAL_PAGE_SETUP_SELECTED.
				switch (m_epbPageSetupType)
				{
					case pbPageSetupTypeEnu.pbNativePageSetup:
						return NativePageSetupName;
					case pbPageSetupTypeEnu.pbCustomPageSetup:
						return "Custom";
					case pbPageSetupTypeEnu.pbApplicationCustomPageSetup:
						return GetString(PAGE_SETUP_NAME);
					default:
						return GetString(GLOBAL_PAGE_SETUP_SELECTED);
				}
			}
			set
			{
			}
		}

		public string DefaultPageSetup
		{
			get
			{
				return m_sDefaultPageSetup;
			}
			set
			{
				string pSetupName = value;
				bool bDoIt = false;
				// A name is accepted only if it is one of the two literals or an entry already in
				// the table. Any other name is silently ignored, so global setups must be loaded
				// before one of their names can be made the default.
				switch(pSetupName)
				{
					case "Native":
						bDoIt = true;
						break;
					case "Custom":
						bDoIt = true;
						break;
					default:
						if (m_oGlobalPageSetups.ContainsKey(pSetupName))
						{
							bDoIt = true;
						}
						break;
				}
				if (bDoIt)
				{
					m_sDefaultPageSetup = pSetupName;
				}
			}
		}

		public void InitWithDefault()
		{
			// Example: with a default of "A4", a name that is neither literal, USE_PAGE_SETUP
			// becomes "2", "A4" is stored as the selected global setup, and the type becomes
			// global.
			switch(m_sDefaultPageSetup)
			{
				case "Native":
					Set(USE_PAGE_SETUP, "0");
					m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
					break;

				case "Custom":
					Set(USE_PAGE_SETUP, "1");
					m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
					break;

				default:
					Set(USE_PAGE_SETUP, "2");
					SetString(GLOBAL_PAGE_SETUP_SELECTED, m_sDefaultPageSetup);
					m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
					break;
			}
		}

		internal string GetConfigFile()
		{
			string text = Path.Combine(m_sConfigFolder, GlobalXMLFileName);
			return text;
		}

		internal string GetAppName(ANativeDoc pNativeDoc)
		{
			string sName = pNativeDoc.Plugin.GlobalConversionSettings.AppName;
			return sName;
		}

        public static bool IsGlobalWritable(string pAppName)
        {
            string sPath = System.IO.Path.Combine(GetGlobalFolder(), pAppName + ".xml");
            BBFileAccessResult result = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(sPath, false).CheckFileAccess();
            return result == BBFileAccessResult.FileReadWrite;
        }

        public static bool IsDefaultGlobalWritable(string pAppName)
        {
            string sPath = System.IO.Path.Combine(GetDefaultGlobalFolder(), pAppName + ".xml");
            BBFileAccessResult result = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(sPath, false).CheckFileAccess();
            return result == BBFileAccessResult.FileReadWrite;
        }

		public void UpdatePageSetupIndex(string pName, int pIndex)
		{
			DataHash hash = (DataHash)m_oGlobalPageSetups[pName];
			if (hash != null)
			{
				// The index is stored as a string, and GlobalPageSetupNames reads it back with
				// GetInt to order the list. An unknown name is ignored.
				hash.SetString("Index", pIndex);
			}
		}

		public bool ContainsGlobalPageSetup(string pName)
		{
			return m_oGlobalPageSetups.ContainsKey(pName);
		}

		public string[] GlobalPageSetupNames
		{
			get
			{
				try
				{
					string[] sets = new string[m_oGlobalPageSetups.Keys.Count];
					m_oGlobalPageSetups.Keys.CopyTo(sets, 0);
					// Names are paired with their stored indices and sorted by index. Example: "A"
					// with index 2 and "B" with index 0 come out as B, A. List.Sort is not stable,
					// so names with equal indices have no fixed order.
					List<SortItem> items = new List<SortItem>();
					for (int i = 0; i < sets.Length; i++)
					{
						string sName = sets[i];
						int iIndex = 0;
						DataHash hash = (DataHash)m_oGlobalPageSetups[sName];
						iIndex = hash.GetInt("Index");

						SortItem item = new SortItem(iIndex, sName);
						items.Add(item);
					}
					items.Sort();
					for (int i = 0; i < sets.Length; i++)
					{
						sets[i] = items[i].Name;
					}
					return sets;
				}
				catch (Exception ex)
				{					
					PushbuttonPub.log.Err("SelviDex.APageSetup.GlobalPageSetupNames", null, ex);
				}
				// Any exception, such as an entry that is not a DataHash, is logged and the
				// property returns null instead of an array.
				return null;
			}
		}

		internal class SortItem : IComparable
		{
			private int m_iIndex;
			private string m_sName;
			public SortItem(int pIndex, string pName)
			{
				m_iIndex = pIndex;
				m_sName = pName;
			}

			public int Index
			{
				get
				{
					return m_iIndex;
				}
			}

			public string Name
			{
				get
				{
					return m_sName;
				}
			}
			/// <summary>
			/// Compares by index only and casts without checking the type, so it must only be
			/// compared with other SortItem objects.
			/// </summary>
			public int CompareTo(object obj)
			{
				return Index.CompareTo(((SortItem)obj).Index);
			}
		}

		public virtual string CurrentPageSetupFileName 
		{
			get
			{
				return string.Empty;
			}
			set
			{
			}
		}

		public virtual IList<PageSetupItem> PageSetupInfo
		{
			get
			{
				return new List<PageSetupItem>();
			}

			set
			{
			}
		}

		public virtual bool GetGlobalPageSetup(string pName)
		{
			try
			{
				if (m_oGlobalPageSetups.ContainsKey(pName))
				{
					DataHash hash = (DataHash)m_oGlobalPageSetups[pName];
					// GetGlobalPageSetup calls CopyInto on this instance with the stored entry,
					// while SetGlobalPageSetup calls it on the stored entry with this instance, so
					// the two copy in opposite directions.
					this.CopyInto(hash);
					return true;
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("SelviDex.APageSetup.GetGlobalPageSetup", null, ex);
			}
			return false;
		}

		public bool SetGlobalPageSetup(string pName)
		{
			try
			{
				if (m_oGlobalPageSetups.ContainsKey(pName))
				{
					((DataHash)m_oGlobalPageSetups[pName]).CopyInto(this);
					return true;
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("SelviDex.APageSetup.SetGlobalPageSetup", null, ex);
			}
			return false;
		}

		public void AddNewGlobalPageSetup(string pName)
		{
			// Resets this instance to the defaults, snapshots it as the new entry, then restores
			// the previous settings with Restore. Hashtable.Add throws if the name already exists.
			LoadDefaultGlobalPageSetup();
			UpdateSettings();
			DataHash hash = Clone();
			m_oGlobalPageSetups.Add(pName, hash);
			this.Restore();
		}

		public void RemoveGlobalPageSetup(string pName)
		{
			if (m_oGlobalPageSetups.ContainsKey(pName))
			{
				m_oGlobalPageSetups.Remove(pName);
			}
		}

		public void LoadGlobalPageSetups(ANativeDoc pNativeDoc)
		{
			XmlTextReader textReader = null;
			try
			{
				// The table is always rebuilt from the file, so entries that were never saved are
				// lost.
				m_oGlobalPageSetups.Clear();
				string sPath = this.GetConfigFile();
				if (!File.Exists(sPath))
				{
					try
					{
						// On first use, a single "Global" entry with index 0 is written. If the
						// configured folder is not writable, the method switches to the default
						// folder and writes the file there only if that folder has no file yet.
						this.AddNewGlobalPageSetup("Global");
						((DataHash)m_oGlobalPageSetups["Global"]).Set("Index", 0);
						if (!this.SaveGlobalPageSetups(pNativeDoc))
						{
							m_sConfigFolder = GetDefaultGlobalFolder();
							sPath = this.GetConfigFile();
							if (!File.Exists(sPath))
							{
								this.SaveGlobalPageSetups(pNativeDoc);
							}
						}
					}
					catch (Exception ex)
					{
						PushbuttonPub.log.Err("SelviDex.APageSetup.LoadGlobalPageSetups", null, ex);
					}
					finally
					{						
						// The table is cleared again here so that its contents come only from
						// reading the file below, whether or not the save succeeded.
						m_oGlobalPageSetups.Clear();
					}
				}
				TextReader htmlReader = new StreamReader(sPath, Encoding.UTF8);
				textReader = new XmlTextReader(htmlReader);
				textReader.XmlResolver = null;
				XmlDocument doc = new XmlDocument();
				doc.Load(textReader);
				XmlNode docElem = doc.DocumentElement;
				XmlNode defaultNode = docElem.SelectSingleNode("Default/text()");
				// A missing Default element means "Native".
				m_sDefaultPageSetup = (defaultNode != null) ? defaultNode.Value : "Native";
				XmlNodeList pagesetupList = docElem.SelectNodes("PageSetup");
				foreach (XmlNode pageSetupNode in pagesetupList)
				{
					DataHash hash = new DataHash();
					// ReadXml returns the entry's name, and nodes without a name are skipped. A
					// duplicate name makes Hashtable.Add throw; the exception is logged and the
					// remaining nodes are not read.
					string sName = hash.ReadXml(pageSetupNode);
					if (sName != null)
					{
						m_oGlobalPageSetups.Add(sName, hash);
					}
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("SelviDex.APageSetup.LoadGlobalPageSetups", null, ex);
			}
			finally
			{
				if (textReader != null)
				{
					textReader.Close();
				}
			}
		}

		static public string GetNativePageSetupName(APlugin pPlugin)
		{
			String sPluginName = "";
			try
			{
				// Takes the application name up to its first dot. Example: "Foo.Bar" gives "
				// (Foo)" and so "Native (Foo)". If anything throws, such as a null plugin, the
				// result is plain "Native".
				sPluginName = " (" + pPlugin.GlobalConversionSettings.AppName.Split('.')[0] + ")";
			} catch (Exception)
			{
			};
			string sName = "Native" + sPluginName;

			return sName;
		}

		/// <summary>
		/// get all page setup items.
		/// </summary>
		/// <param name="pPlugin"></param>
		/// <param name="pFileName">file with attached page setup (options only)</param>
		/// <param name="pExternalFile">read write name for page setup</param>
		/// <returns>List of items</returns>
		static public List<PageSetupListItem> GetPageSetupItems(APlugin pPlugin, string pFileName = null, string pExternalFile = null)
		{
			XmlTextReader textReader = null;
			try
			{
				// general page setups
				// native
				// custom 
				// external
				List<PageSetupListItem> pNameList = new List<PageSetupListItem>();
				// The global file in the registry folder is used if it exists; otherwise the
				// default folder's file is used. The read-only flag is set from whether the chosen
				// location allows read-write access.
				string sAppName = pPlugin.GlobalConversionSettings.AppName;
				string sPath = GetGlobalFolder();
				string sXmlPath = Path.Combine(sPath, sAppName + ".xml");
				bool bReadOnly = false;
				if (!File.Exists(sXmlPath))
				{
					sXmlPath = Path.Combine(GetDefaultGlobalFolder(), sAppName + ".xml");
					bReadOnly = !IsDefaultGlobalWritable(sAppName);
				}
				else
				{
                    bReadOnly = !IsGlobalWritable(sAppName);
				}

				String sPluginName = "";
				try
				{
					sPluginName = " (" + pPlugin.GlobalConversionSettings.AppName.Split('.')[0] + ")";
				}
				catch (Exception)
				{
				};
				string sNativeName = "Native" + sPluginName;
				
				// The list order is fixed: native, custom, the setups from the attached file
				// (suffixed with the plugin name), imported setups from the external file, and
				// then the global setups sorted.
				pNameList.Add(new PageSetupListItem(pbPageSetupTypeEnu.pbNativePageSetup, sNativeName, -1, false));// can have different names
				pNameList.Add(new PageSetupListItem(pbPageSetupTypeEnu.pbCustomPageSetup, "Custom", -1, false));
				GetApplicationPageSetups(pPlugin, pFileName, pNameList, sPluginName);
				GetApplicationPageSetups(pPlugin, pExternalFile, pNameList, " (Imported)");
					

				List<PageSetupListItem> pList = new List<PageSetupListItem>();
				if (File.Exists(sXmlPath))
				{
					TextReader htmlReader = new StreamReader(sXmlPath, Encoding.UTF8);
					textReader = new XmlTextReader(htmlReader);
					textReader.XmlResolver = null;
					XmlDocument doc = new XmlDocument();
					doc.Load(textReader);
					XmlNode docElem = doc.DocumentElement;
					XmlNodeList pagesetupList = docElem.SelectNodes("PageSetup");
					foreach (XmlNode pageSetupNode in pagesetupList)
					{
						XmlNode nameNode = pageSetupNode.Attributes.GetNamedItem("Name");
						XmlNode indexNode = pageSetupNode.Attributes.GetNamedItem("Index");
						string sItemTitle = nameNode.Value;
						// Each global entry needs both Name and Index attributes. A missing
						// attribute or a non-numeric index throws, and the whole method logs the
						// exception and returns null.
						int iIndex = int.Parse(indexNode.Value);
						pList.Add(new PageSetupListItem(pbPageSetupTypeEnu.pbGlobalPageSetup, sItemTitle, iIndex, bReadOnly));
					}
					pList.Sort();
					pNameList.AddRange(pList);					
				}

				return pNameList;
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("SelviDex.APageSetup.GetPageSetupItems", null, ex);
			}
			finally
			{
				if (textReader != null)
				{
					textReader.Close();
				}
			}
			return null;
		}

		static void GetApplicationPageSetups(APlugin pPlugin, string pFileName, List<PageSetupListItem> pNameList, string pPluginName)
		{
		    if (!string.IsNullOrEmpty(pFileName))
		    {
		        IList<string> pageSetupIDs = pPlugin.GetApplicationPageSetups(pFileName);
		        foreach (string sId in pageSetupIDs)
		        {
		            pNameList.Add(new PageSetupListItem(
		                pbPageSetupTypeEnu.pbApplicationCustomPageSetup,
		                sId,
		                sId + pPluginName,
		                pFileName, -1, false));
		        }
		    }
		}

		static public pbPageSetupTypeEnu GetPageSetupTypeFromName(APlugin pPlugin, string pName, string pFileName, string pExternalFile, out bool pFoundPageSetup)
		{
			try
			{
				// If GetPageSetupItems returns null, the foreach throws and the catch reports that
				// nothing was found.
				pFoundPageSetup = true;
				List<PageSetupListItem> pItems = GetPageSetupItems(pPlugin, pFileName, pExternalFile);
				foreach (PageSetupListItem item in pItems)
				{
					if (item.Name == pName)
					{
						// The first item whose name matches wins if it passes one of four checks:
						// no file was given, it comes from that file, it comes from the external
						// file, or it has no file, which is the case for native, custom and global
						// items. File names are compared without regard to case.
						if (string.IsNullOrEmpty(pFileName))
						{
							return item.PageSetupType;
						}
						if (string.Compare(pFileName, item.FileName, true) == 0)
						{
							return item.PageSetupType;
						}
						if (string.Compare(item.FileName, pExternalFile, true) == 0)
						{
							return item.PageSetupType;
						}
						if (string.IsNullOrEmpty(item.FileName))
						{
							return item.PageSetupType;
						}
					}
				}
			}
			catch (Exception)
			{
			}
			// Unmatched names fall back to the native type, and the out flag is set to false.
			pFoundPageSetup = false;
			return pbPageSetupTypeEnu.pbNativePageSetup;
		}

		static string NormalizeSetupName(APlugin pPlugin, string pName)
		{
			String sPluginName = "";
			try
			{
				sPluginName = " (" + pPlugin.GlobalConversionSettings.AppName.Split('.')[0] + ")";
			}
			catch (Exception)
			{
			};
			string sNativeName = "Native" + sPluginName;
			// Cuts everything from the space before the first "(". Example: "Letter (Imported)"
			// has "(" at index 7 and becomes "Letter". The native name keeps its suffix.
			if (pName != sNativeName)
			{
				int iIndex = pName.IndexOf("(");
				if (iIndex != -1)
				{
					return pName.Substring(0, iIndex - 1);
				}
			}
			return pName;
		}

		public bool SaveGlobalPageSetups(ANativeDoc pNativeDoc)
		{
			XmlTextWriter xmlWriter = null;
			try
			{
				string sPath = GetConfigFile();
				String sAppName = GetAppName(pNativeDoc);
                // An inaccessible file is reported as failure without writing, and
                // LoadGlobalPageSetups relies on this to fall back to the default folder.
                if (UtilitiesFactory.Worker.CreateFileSourceFactory().Create(sPath, false).CheckFileAccess() != BBFileAccessResult.FileReadWrite)
                {
                    PushbuttonPub.log.Debug("APageSetup.SaveGlobalPageSetups()", "XML File Read-only");
                    return false;
                }

				int iIndex=0;
				// Opening the file is tried up to four times, with a 250 ms wait after each of the
				// first three failures, so it gives up after about 750 ms of waiting.
				while (true)
				{
					try
					{
						xmlWriter = new XmlTextWriter(new StreamWriter(sPath, false, Encoding.UTF8));
						break;
					}
					catch{}
					
					iIndex++;
					if (iIndex >= 4)
					{
                        PushbuttonPub.log.Err("APageSetup.SaveGlobalPageSetups()", "Error accessing XML for writing", null);
						return false;
					}

                    PushbuttonPub.log.Debug("APageSetup.SaveGlobalPageSetups()", "Could not access XML for writing, trying again");					
					System.Threading.Thread.Sleep(250);
				}

				xmlWriter.Formatting = Formatting.Indented;
				xmlWriter.Indentation = 2;
				xmlWriter.WriteStartDocument();
				// The root holds Default and Plugin elements followed by one element per entry.
				// The readers above expect each entry to be a PageSetup element with Name and
				// Index attributes.
				xmlWriter.WriteStartElement("GlobalPageSetup");
				xmlWriter.WriteElementString("Default", m_sDefaultPageSetup);
				xmlWriter.WriteElementString("Plugin", sAppName);
				foreach (string pSetupName in m_oGlobalPageSetups.Keys)
				{
					((DataHash)m_oGlobalPageSetups[pSetupName]).WriteXml(xmlWriter, pSetupName, PersistantList);
				}
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndDocument();
				return true;
			}
			catch (Exception ex)
			{				
				PushbuttonPub.log.Err("SelviDex.APageSetup.SaveGlobalPageSetups", null, ex);
			}
			finally
			{
				if (xmlWriter != null)
				{
					xmlWriter.Close();
				}
			}
			return false;
		}

		public override string ToString()
		{
			System.Text.StringBuilder sBuilder = new System.Text.StringBuilder();
			// Writes one "key=value" line for each inherited setting.
			foreach (DictionaryEntry entry in m_oSettings)
			{
				sBuilder.AppendLine(string.Format("{0}={1}", entry.Key, entry.Value));
			}
			return sBuilder.ToString();
		}
		
		protected List<Media> GetMediaList()
		{
			PrinterSettings printerSettings = new PrinterSettings();
			printerSettings.PrinterName = UtilitiesFactory.Worker.GetBrand().PrinterName;
			double width = 0.0;
			double height = 0.0;
			List<Media> pList = new List<Media>();
			foreach (PaperSize paperSize in printerSettings.PaperSizes)
			{
				// PaperSize reports sizes in hundredths of an inch. Example: 850 by 1100 becomes
				// 8.5 by 11 inches.
				width = paperSize.Width / 100.0;
				height = paperSize.Height / 100.0;
				Media pMedia = new Media("Printer", paperSize.PaperName, width, height, true, MediaUnits.Inches);
				pList.Add(pMedia);
			}

			pList.Sort();
			return pList;
		}
	}
}
