#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Timers;
using System.Xml;
using DradeZa.Util;
using DradeZa.Xml;
using Mirilix.Redline.Dialogs;
using Timer = System.Timers.Timer;

#endregion

namespace Mirilix.Redline.DockTabs.ToolChest
{
/// <summary>
/// A tool set stored as its own XML file. Loading, saving and editing are guarded by m_oSyncRoot.
/// Most members give up at once, returning false, when another thread holds that lock.
/// </summary>
public class ToolChestViewToolSet : ToolChestView
{
	#region fields
	
	private int m_iItemsPerRow;
	private bool m_bNumbered;
	private bool m_bMyTools;
	private long m_lTimeStamp;
	private Timer m_oGracePeriod = null;
	
	#endregion

	#region constructor
	
	/// <summary>
	/// Constructor for ToolSetView
	/// </summary>
	/// <param name="pDockTabToolChest">DockTabToolChest this toolset belongs to</param>
	/// <param name="pTitle">Tilte of this toolset</param>
	/// <param name="pNumbered">Bool determining if toolset is numbered</param>
	/// <param name="pMyTools">Bool determining if toolset is stored in my tools</param>
	/// <param name="pPath">Path of where this toolset should be saved to</param>
	public ToolChestViewToolSet(DockTabToolChest pDockTabToolChest, string pTitle, bool pNumbered,
															bool pMyTools, string pPath)
		: base(pDockTabToolChest, pTitle, pPath)
	{
		m_iItemsPerRow = -1;
		m_bNumbered = pNumbered;
		m_bMyTools = pMyTools;
		m_lTimeStamp = -1;
	}
	
	/// <summary>
	/// Constructor for ToolSetView
	/// </summary>
	/// <param name="pDockTabToolChest">DockTabToolChest this toolset belongs to</param>
	/// <param name="pPath">Path of where this toolset should be saved to</param>
	public ToolChestViewToolSet(DockTabToolChest pDockTabToolChest, string pPath)
		: base(pDockTabToolChest, null, pPath)
	{
		m_lTimeStamp = -1;
		m_bNumbered = false;
		m_bMyTools = false;
	}
	
	#endregion
	
	#region properties
	
	/// <summary>
	/// Determines if the toolSet is numbered
	/// </summary>
	public override bool IsNumbered
	{
		get { return m_bNumbered; }
	}
	
	/// <summary>
	/// Determines if the toolSet is My Tools
	/// </summary>
	public override bool IsMyTools
	{
		get { return m_bMyTools; }
	}
	
	#endregion

	#region public methods
	
	/// <summary>
	/// Loads from file.
	/// </summary>
	/// <param name="pAsynchronous">Bool to determine if load should be async or sync</param>
	public void LoadFromFile(bool pAsynchronous)
	{
		// An asynchronous load is skipped until the application is initialised.
		if (!m_oRedline.IsInitialized() && pAsynchronous)
		{
			return;
		}
		
		// Unsaved edits would be overwritten by a reload, so a dirty set is not loaded.
		if (m_eLoadStatus == ToolSetLoadStatus.Loading || m_bDirty)
			return;

		if (m_eLoadStatus != ToolSetLoadStatus.Success)
			m_eLoadStatus = ToolSetLoadStatus.Loading;

		if (IsRecents)
			return;
		
		m_eLoadStatus = ToolSetLoadStatus.Loading;

		if (pAsynchronous)
		{
			// An asynchronous load waits 1.2 seconds on a one-shot timer thread, then runs the
			// private overload.
			m_oGracePeriod = new Timer(1200);
			m_oGracePeriod.AutoReset = false;
			m_oGracePeriod.Elapsed += LoadFromFile;
			m_oGracePeriod.Start();
			return;
		}
		
		LoadFromFile(null, null);
	}

	private void LoadFromFile(object sender, ElapsedEventArgs e)
	{
		if (m_oGracePeriod != null) m_oGracePeriod.Enabled = false;
		
		lock (m_oSyncRoot)
		{
			try
			{
				if (m_bHidden)
				{
					m_eLoadStatus = ToolSetLoadStatus.Success;
					return;
				}

				string sPath = FullPath;
				// A missing My Tools file counts as an empty set that loaded successfully.
				if (IsMyTools && !File.Exists(FullPath))
				{
					m_eLoadStatus = ToolSetLoadStatus.Success;
					return;
				}
			
				if (IsRecents)
				{
					m_eLoadStatus = ToolSetLoadStatus.Success;
					return;
				}

				m_eLoadStatus = ToolSetLoadStatus.Loading;

				if (!File.Exists(sPath))
				{
					m_eLoadStatus = ToolSetLoadStatus.Error;
					throw new ArgumentException(Properties.Resources.PathToToolSetDoesntExist());
				}

				XmlDocument doc = new XmlDocument();
				// No external resources are resolved while the XML is read.
				doc.XmlResolver = null;

				doc.Load(sPath);

				XmlNode node = doc.SelectSingleNode("MirilixRevuToolSet");
				if (node == null)
				{
					m_eLoadStatus = ToolSetLoadStatus.Error;
					throw new ArgumentException(Properties.Resources.OpeningNonToolSetXMLFile());
				}
				XmlNode v = node.Attributes.GetNamedItem("Version");
				// Only checks that the version parses; a missing or bad value throws and the set
				// is marked Error.
				double.Parse(v.Value, PDFUtil.NFI);

				XmlNode titlenode = node.SelectSingleNode("Title");
				string title = titlenode != null ? titlenode.FirstChild.Value : null;
				if (title != null)
				{
					title = PDFUtil.ZippedHexStringToString(title);
				}

				if (!IsMyTools)
				{
					// My Tools keeps its own title and ignores the title stored in the file.
					m_sTitle = title;
				}

				LoadUserSettings(node);

				m_eLoadStatus = ToolSetLoadStatus.Success;

				m_oDockTabToolChest.SetToolSetNode(this);
				// Stores the file time so that UpdateTimeStamp can notice later changes by others.
				m_lTimeStamp = File.GetLastWriteTimeUtc(sPath).Ticks;
				m_bDirty = false;
				SaveToolSetToLockFile(false);
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
				m_eLoadStatus = ToolSetLoadStatus.Error;
			}
			finally
			{
				m_oGracePeriod = null;
				// Called even after an error or an early return.
				m_oDockTabToolChest.LoadingFileSucceeded();
			}
		}
	}
	
	/// <summary>
	/// Reloads when the file on disk is newer than the last load or save. Returns false when busy,
	/// hidden, in error, or never loaded (-1).
	/// </summary>
	internal override bool UpdateTimeStamp()
	{
		if (Monitor.TryEnter(m_oSyncRoot))
		{
			try
			{
				if (m_bHidden)
				{
					return false;
				}
			
				if (m_eLoadStatus == ToolSetLoadStatus.Error)
				{
					return false;
				}
			
				if (m_lTimeStamp == -1)
				{
					return false;
				}

				long time = File.GetLastWriteTimeUtc(FullPath).Ticks;
				if (m_lTimeStamp < time && !m_bDirty && m_eLoadStatus != ToolSetLoadStatus.Loading)
				{
					LoadFromFile(true);
					Redline.AddTimeMessage("Toolchest Reloaded");
					return true;
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e, "UpdateTimeStamp Error Loading Tool Set");
				ErrorMessage(m_sTitle);
			}
			finally
			{
				Monitor.Exit(m_oSyncRoot);
			}
		}
		
		return false;
	}
	
	#region output
	
	/// <summary>
	/// Saves the tool set to file.
	/// </summary>
	/// <param name="pUnlock">Bool to determine if file should be unlocked after saving</param>
	/// <param name="pPromptUser">Bool determining if user should be prompted if they really want to save</param>
	/// <returns>Bool indicating if save was successful or not</returns>
	internal bool SaveToolSetToFile(bool pUnlock, bool pPromptUser)
	{
		if (Monitor.TryEnter(m_oSyncRoot))
		{
			try
			{
				// Only a loaded, edited set that this instance holds the lock for is written.
				if (!m_bLockedByMe || !m_bDirty || m_eLoadStatus != ToolSetLoadStatus.Success)
					return false;
				
				if (!CheckLockFile(true, true))
				{
					return false;
				}

				if (!LockedByMe)
				{
					m_oRedline.DoErrorMessage(string.Format(Properties.Resources.ToolSetHasBeenEditedByAnotherUser(), m_sTitle).Replace("\\n", "\r\n"));
					return false;
				}
				
				if (m_bLockable)
				{
					if (pPromptUser)
					{
						DialogQuestion dia = new DialogQuestion();
						dia.SetRedline(m_oRedline);
						dia.SetupQuestion(Properties.Resources.SaveConfirmationHeader(),
															string.Format(Properties.Resources.SaveConfirmationQuestion(), m_sTitle),
															DialogQuestion.DialogQuestionEnum.Yes_No);
						if (dia.ShowDialog(m_oRedline) != System.Windows.Forms.DialogResult.Yes)
						{
							return false;
						}
					}
				}

				string spath = FullPath;

				Redline.AddTimeMessage("ToolSet Saved");

				string outdir = Path.GetDirectoryName(spath);

				if (!Directory.Exists(outdir))
				{
					Directory.CreateDirectory(outdir);
				}

				// Create truncates any existing file. Others may read it during the write but not
				// write to it.
				FileStream stream = new FileStream(spath, FileMode.Create,
				                                   FileAccess.ReadWrite,
				                                   FileShare.Read);
				try
				{
					XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
					writer.Formatting = Formatting.Indented;
					writer.Indentation = 2;
					writer.WriteStartDocument();
					
					writer.WriteStartElement("MirilixRevuToolSet");
					writer.WriteAttributeString("Version", 1.0.ToString(PDFUtil.NFI));
					
					writer.WriteElementString("Title", PDFUtil.StringToZippedHexString(m_sTitle));

					SaveUserSettings(writer);
					
					writer.WriteEndElement();

					writer.WriteEndDocument();
					
					writer.Close();
				}
				finally
				{
					stream.Close();
				}

				// Taking the time after the write keeps our own save from triggering a reload.
				m_lTimeStamp = File.GetLastWriteTimeUtc(spath).Ticks;
			
				m_bDirty = false;
				return true;
			}
			catch (Exception ex)
			{
				m_oRedline.DoErrorMessage(ex.Message + "\r\n" +
				                          Properties.Resources.ErrorOccoudDuringSavingOfToolSet() +
				                          " '" + m_sTitle + "'.");
				PDFUtil.Report.Err(ex, "Error Saving Tool Set " + m_sPath);
				return false;
			}
			finally
			{
				// The lock is released when asked, even when the save failed.
				if (pUnlock && m_bLockable)
					ProcessLock(false, false);
				Monitor.Exit(m_oSyncRoot);
			}
		}
		return false;
	}

	/// <summary>
	/// Marks the tool set dirty.
	/// </summary>
	internal override void SetDirty()
	{
		if (Monitor.TryEnter(m_oSyncRoot))
		{
			try
			{
				if (m_eLoadStatus != ToolSetLoadStatus.Success)
					return;
				m_bDirty = true;
			}
			finally
			{
				Monitor.Exit(m_oSyncRoot);
			}
		}
	}
	
	/// <summary>
	/// Adds an item to the tool set
	/// </summary>
	/// <param name="pToolChestItem">ToolChestItem to be added to the tool set</param>
	/// <returns>bool indicating if add was succesfull. False if not in sync response</returns>
	internal override bool AddItem(ToolChestItem pToolChestItem)
	{
		if (Monitor.TryEnter(m_oSyncRoot))
		{
			try
			{
				if (m_eLoadStatus == ToolSetLoadStatus.Error)
				{
					return false;
				}
			
				// Items go into the last row, and a first row is created when there is none.
				if (m_oRows.Count == 0)
				{
					m_oRows.Add(new ToolChestRow(this, "", false));
				}
				m_oRows[m_oRows.Count - 1].AddItem(pToolChestItem, false);
				return true;
			}
			finally
			{
				Monitor.Exit(m_oSyncRoot);
			}
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Inserts an item into the tool set
	/// </summary>
	/// <param name="pIndex">Index of where to insert item into.</param>
	/// <param name="pToolChestItem">ToolChestItem to be Inserted into the set.</param>
	/// <returns>A bool indicating the status of the Insert</returns>
	internal override bool InsertItem(int pIndex, ToolChestItem pToolChestItem)
	{
		if (Monitor.TryEnter(m_oSyncRoot))
		{
			try
			{
				if (m_eLoadStatus != ToolSetLoadStatus.Success)
				{
					return false;
				}
				
				m_bCollapsed = false;
				
				// An index past the last row adds a new row; the item always goes to the front of
				// its row.
				if (pIndex > m_oRows.Count - 1)
				{
					ToolChestRow newRow = new ToolChestRow(this, "", false);
					m_oRows.Add(newRow);
					return newRow.InsertItem(0, pToolChestItem, false);
				}
				else
				{
					return m_oRows[pIndex].InsertItem(0, pToolChestItem, false);
				}
			}
			finally
			{
				Monitor.Exit(m_oSyncRoot);
			}
		}
		else
		{
			return false;
		}
	}

	#endregion

	/// <summary>
	/// Updates the tool set binary encodings
	/// </summary>
	/// <param name="pLookup">Dictionary containing lookup Items</param>
	internal void UpdateToolSetBinaryEncodings(Dictionary<string, DockTabToolChest.ToolChestLookupItem> pLookup)
	{
		if (Monitor.TryEnter(m_oSyncRoot))
		{
			try
			{
				if (m_eLoadStatus != ToolSetLoadStatus.Success)
				{
					return;
				}
			
				foreach (ToolChestRow row in m_oRows)
				{
					foreach (ToolChestItem item in row.m_oBottomRow)
					{
						item.UpdateBinary(pLookup);
					}
				}
			}
			finally
			{
				Monitor.Exit(m_oSyncRoot);
			}
		}
	}

	/// <summary>
	/// Sets the size of the toolset and makes sure all of its items are in the correct spots
	/// </summary>
	/// <param name="x">Old X coord if needed, currently not used</param>
	/// <param name="y">Old Y coord if needed, currently not used</param>
	/// <param name="width">Current width of container</param>
	/// <param name="headerHeight">Current height of the header</param>
	/// <param name="pItemSize">Size of the item in the container</param>
	/// <param name="pItemSpacing">The spacing between each item</param>
	internal override void SetSize(int x, int y, int width, int headerHeight,
	                                       int pItemSize, int pItemSpacing)
	{
		Title = m_sTitle;
		// Example: width 200, item 32, spacing 4 gives 200 / 40 = 5 per row; at least 1.
		m_iItemsPerRow = (int)(width / (pItemSize + (pItemSpacing * 2)));
		if (m_iItemsPerRow == 0)
			m_iItemsPerRow = 1;

		if (Monitor.TryEnter(m_oSyncRoot))
		{
			try
			{
				if (m_eLoadStatus == ToolSetLoadStatus.Success)
				{
					List<ToolChestItem> l = new List<ToolChestItem>();
					foreach (ToolChestRow row in m_oRows)
					{
						l.AddRange(row.m_oBottomRow);
					}
			
					// Rebuilds the rows from the flat item list. The first row comes from AddItem
					// and later ones are started here. Items are renumbered from 1 when the set is
					// numbered.
					m_oRows = new List<ToolChestRow>();
			
					int count = 0;
					int c = 0;
					foreach (ToolChestItem item in l)
					{
						if (count >= m_iItemsPerRow)
						{
							m_oRows.Add(new ToolChestRow(this, "", false));
							count = 0;
						}
						count++;
						if (m_bNumbered)
							item.SetItemNumber(++c);
						// AddItem takes m_oSyncRoot again, which succeeds because the monitor is
						// re-entrant on this thread.
						AddItem(item);
					}
				}
			}
			finally
			{
				Monitor.Exit(m_oSyncRoot);
			}
		}
		
		base.SetSize(x, y, width, headerHeight, pItemSize, pItemSpacing);
	}
	
	#endregion

	#region save lock
	
	delegate void StringHandler(string pString);

	internal void AcquireLock()
	{
		m_eLoadStatus = ToolSetLoadStatus.Loading;
	}

	/// <summary>
	/// Marks the set loaded, owned and dirty, so the save below writes it without asking.
	/// </summary>
	internal void ReleaseLock()
	{
		//if we are here, we have no errors. TAke care of the lockfile
		m_eLoadStatus = ToolSetLoadStatus.Success;
		m_bLockedByMe = true;
		m_bDirty = true;
		SaveToolSetToFile(false, false);
	}
	
	#endregion
}
}
