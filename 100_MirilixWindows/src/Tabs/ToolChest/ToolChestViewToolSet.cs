/*
 * Keeps one tool set in step with its XML file: it loads the header (title, cloud id, baseline
 * scale, scale flag and user settings), tracks whether the file came from an offline cache,
 * reloads when the file's write time moves ahead, and saves by writing a temp file and copying it
 * over the target. m_oSyncRoot guards loads, saves and row edits, and most members use TryEnter,
 * so a busy lock makes them return at once instead of waiting. m_eLoadStatus gates the work:
 * dirtying, inserting and registering need Success. m_dTimeStamp and m_bDirty decide whether a
 * reload may run. Loads run inline or after a one-shot timer on a worker thread.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Redline;
using DradeZa.Annotations;
using DradeZa.Measurement;
using DradeZa.Util;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Support;
using Mirilix.Windows.View.Input;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Support;

namespace Mirilix.Windows.Tabs.ToolChest
{
	using Redline = Mirilix.Framework.Redline;

	public class ToolChestViewToolSet: ToolChestView
	{
		/// <summary>
		/// Root element of a tool set file and the child element that holds its cloud id; both are
		/// public so other code can read the same layout.
		/// </summary>
		public const string KEY_TOOLSETHEADER = "MirilixRevuToolSet";
		public const string KEY_TOOLSETCLOUDID = "CloudId";
		private const string KEY_TITLE = "Title";
		private const string KEY_DO_SCALE = "DoScale";
		private const string KEY_BASELINE_SCALE = "BaselineScale";
		private const string TOOLSET_VERSION = "Version";
		/// <summary>
		/// Written as the Version attribute on save; on load the attribute must exist and parse as
		/// a number, or the load ends in Error.
		/// </summary>
		private const double TOOLSET_VERSION_VALUE = 1.0;
		/// <summary>
		/// Items per row, computed in SetSize and never below 1 once sized; -1 until the first
		/// SetSize.
		/// </summary>
		private int m_iMaxPerRow;
		private bool m_bNumbered;
		private bool m_bMyTools;
		private bool m_bIsCached;
		/// <summary>
		/// Last write time, in UTC ticks, of the file after an online load or a save; -1 means none
		/// is known yet, and UpdateTimeStamp then skips its reload check.
		/// </summary>
		private long m_dTimeStamp;
		/// <summary>
		/// One-shot timer for a deferred load; LoadFromFileThread clears it when it finishes.
		/// </summary>
		private System.Timers.Timer m_oLoadTimer;
		/// <summary>
		/// Stays the empty Guid until it is loaded or set; the empty value is never written to the
		/// file.
		/// </summary>
		private Guid m_CloudGuid;
		
		public ToolChestViewToolSet(DockTabToolChest pDockTabToolChest, string pTitle, bool pNumbered, bool pMyTools,
			string pPath, IList<ToolChestColumn> pColumns, InputManager inputManager, IWinDMSManager dmsManager) :
			base(pDockTabToolChest, pTitle, pPath, pColumns, inputManager, dmsManager)
		{
			m_iMaxPerRow = -1;
			m_bNumbered = pNumbered;
			m_bMyTools = pMyTools;
			m_dTimeStamp = -1;
			m_oMeasureScale = null;
		}

		/// <summary>
		/// Passes a null title to the base; for a hidden set, LoadFromFileThread fills the title
		/// from the file header.
		/// </summary>
		public ToolChestViewToolSet(DockTabToolChest pDockTabToolChest, string pPath, IList<ToolChestColumn> pColumns, InputManager inputManager, IWinDMSManager dmsManager) :
			base(pDockTabToolChest, null, pPath, pColumns, inputManager, dmsManager)
		{
			m_dTimeStamp = -1;
			m_bNumbered = false;
			m_bMyTools = false;
			m_oMeasureScale = null;
		}
		
		public override bool IsNumbered
		{
			get { return m_bNumbered; }
		}

		public override bool IsMyTools
		{
			get { return m_bMyTools; }
		}

		/// <summary>
		/// My-tools paths are resolved under the preference location; other sets use the base path.
		/// </summary>
		public override string FullPath
		{
			get
			{
				if (m_bMyTools)
				{
					return Win32Util.GetFullPath(PreferenceCan.PREFERENCE_LOCATION_PATH, m_sPath);
				}
				return base.FullPath;
			}
		}

		public bool IsCached => m_bIsCached;

		/// <summary>
		/// Visible sets store the id in memory and go through the normal save, which only writes
		/// when this instance holds the lock, the set is dirty and it loaded. Hidden sets are
		/// patched on a worker thread: the CloudId element is added only if it is missing, so an id
		/// already in the file wins over value and becomes m_CloudGuid.
		/// </summary>
		public Task SetCloudGuid(Guid value)
		{
			if (!m_bHidden)
			{
				//Manually load it and save it, this applies to local or DMS
				try
				{
					m_CloudGuid = value;
					SetDirty();
					SaveToFile(false, true);
				}
				catch (Exception e)
				{
					PDFUtil.Report.Err(e, "Error setting toolset guid");
				}
				return Task.CompletedTask;
			}
			
			return Task.Run(() => 
			{
			try
			{

					lock (m_oSyncRoot)
					{
						FileStream fileStream;
						FileResourceManager.FileResourceStatusEnum _;
						if (!FileResourceManager.TryOpen(FullPath, out fileStream, out _))
						{
							m_eLoadStatus = ToolSetLoadStatus.Error;
							throw new ArgumentException(CoreLoc.Translated.StrErrorLoadingToolSetFileNotFound);
						}

						XmlDocument document = new XmlDocument();
						// A null resolver stops the XML loader from fetching external resources
						// named in the file.
						document.XmlResolver = null;
						try
						{
							document.Load(fileStream);
						}
						finally
						{
							// Closing in finally releases the file even when Load throws on
							// malformed XML.
							fileStream.Close();
						}

						XmlNode nodeHeader = document.SelectSingleNode(KEY_TOOLSETHEADER);
						if (nodeHeader != null)
						{
							XmlNode nodeId = nodeHeader.SelectSingleNode(KEY_TOOLSETCLOUDID);
							if (nodeId == null)
							{
								nodeId = document.CreateNode(XmlNodeType.Element, KEY_TOOLSETCLOUDID, "");
								nodeId.InnerXml = value.ToString();
								nodeHeader.AppendChild(nodeId);
								
								//save to temp directory
								string tempFilePath = SaveToTempFile(document);
								string targetPath = FullPath;
								File.Copy(tempFilePath, targetPath, true);
								// Recording the new write time keeps UpdateTimeStamp from treating
								// this write as an outside change and reloading.
								m_dTimeStamp = File.GetLastWriteTimeUtc(targetPath).Ticks;
								m_bDirty = false;

								// A failed delete of the temp copy is ignored because the target
								// already has the content.
								try { File.Delete(tempFilePath); }
								catch {
								}

							}

							// If the stored id is not a valid Guid, m_CloudGuid keeps its current
							// value.
							if(Guid.TryParse(nodeId.InnerXml, out var guid))
								m_CloudGuid = guid;
						}
					}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e, "Error checking/setting hidden toolset guid");
			}

			});
		}

		public Guid CloudGuid => m_CloudGuid;

		/// <summary>
		/// A cached copy is always read-only. Otherwise the access result is cast through int, so
		/// both enums must share numeric values.
		/// </summary>
		protected override BBFileAccessResult LoadFileAccess()
		{
			if (m_bIsCached)
			{
				//for LoadFile cached resource.
				return BBFileAccessResult.ReadOnly;
			}

			return (BBFileAccessResult)(int)Mirilix.Utilities.BBFileAccess.GetFileAccess(FullPath);
		}
		
		protected override string ReadOnlyErrorMessage => m_bIsCached ? CoreLoc.Translated.StrFormatIsOffline : base.ReadOnlyErrorMessage;

		/// <summary>
		/// For a cached set the lock button forgets the unavailable mark and reloads inline, so the
		/// set goes back online if the file can be reached again.
		/// </summary>
		public override void OnLockClick(object sender, MouseEventArgs e, int pScrollOffset)
		{
			if (m_bIsCached)
			{
				// clicking on a toolset when it's in the DMS cache forces a reload attempt.
				FileResourceManager.ResetUnavailableCache(FullPath);
				LoadFromFile(true);
			}
			else
			{
				base.OnLockClick(sender, e, pScrollOffset);
			}
		}

		/// <summary>
		/// A cached set can never be locked; the user sees the offline message instead.
		/// </summary>
		public override bool AskForLock()
		{
			if(m_bIsCached)
			{
				_messageManager.DoErrorMessage(string.Format(CoreLoc.Translated.StrFormatIsOffline, m_sTitle));
				return false;
			}

			return base.AskForLock();
		}

		public override string GetDisplayTitle()
		{
			// A cached set shows its title followed by the translated offline word in parentheses.
			return m_bIsCached ? string.Format("{0} ({1})", m_sTitle, CoreLoc.Translated.StrOffline) : base.GetDisplayTitle();
		}

		/// <summary>
		/// An asynchronous request made before the application finishes loading is dropped, not
		/// queued. Nothing happens while a load runs or while there are unsaved changes, so edits
		/// are never overwritten. Recents sets are never read from disk.
		/// </summary>
		public void LoadFromFile(bool pAsynchronous)
		{
			if (Revu.Application.LoadComplete || !pAsynchronous)
			{
				if (m_eLoadStatus != ToolSetLoadStatus.Loading && !m_bDirty)
				{
					if (m_eLoadStatus != ToolSetLoadStatus.Success)
					{
						m_eLoadStatus = ToolSetLoadStatus.Loading;
					}

					//We don't want to load the recents ToolSet from the hard drive.
					if (IsRecents)
					{
						return;
					}

					m_eLoadStatus = ToolSetLoadStatus.Loading;

					if (pAsynchronous)
					{
						// One load after 1200 ms; AutoReset false makes Elapsed fire only once, on
						// a thread-pool thread.
						m_oLoadTimer = new System.Timers.Timer(1200);
						m_oLoadTimer.AutoReset = false;
						m_oLoadTimer.Elapsed += LoadFromFileThread;
						m_oLoadTimer.Start();
					}
					else
					{
						LoadFromFileThread(null, null);
					}
				}
			}
		}

		/// <summary>
		/// Runs on the timer thread or inline. Under the sync root it parses the file into state,
		/// then registers items and refreshes the dock tab. Every failure is logged and leaves the
		/// status at Error.
		/// </summary>
		private void LoadFromFileThread(object sender, System.Timers.ElapsedEventArgs e)
		{
			if (m_oLoadTimer != null)
			{
				m_oLoadTimer.Enabled = false;
			}

			lock (m_oSyncRoot)
			{
				try
				{
					// A hidden set with no title reads only its header title; a hidden set that
					// already has a title counts as loaded without reading.
					bool loadHeader = m_bHidden && string.IsNullOrEmpty(m_sTitle);

					if (m_bHidden && !loadHeader)
					{
						m_eLoadStatus = ToolSetLoadStatus.Success;
						return;
					}

					string path = FullPath;

					// A missing my-tools file is not an error; the set loads empty.
					if (IsMyTools && !File.Exists(FullPath))
					{
						//It's up to the client to monitor the file location and update the tool set as needed.
						m_eLoadStatus = ToolSetLoadStatus.Success;
						return;
					}

					if (IsRecents)
					{
						//This shouldn't be stored on the user's local hard drive. Recents are exclusively handled by Recents Database.
						m_eLoadStatus = ToolSetLoadStatus.Success;
						return;
					}

					m_eLoadStatus = ToolSetLoadStatus.Loading;

					FileStream fileStream;
					if (!FileResourceManager.TryOpen(path, out fileStream, out var fileResourceStatus))
					{
						m_eLoadStatus = ToolSetLoadStatus.Error;
						throw new ArgumentException(CoreLoc.Translated.StrErrorLoadingToolSetFileNotFound);
					}

					// The open status decides the offline flag and lock icon before parsing, so a
					// cached file shows as offline even if parsing then fails.
					m_bIsCached = fileResourceStatus == FileResourceManager.FileResourceStatusEnum.Cached;
					m_oLockButton.ImageName = m_bIsCached ? "Disconnected" : "LockBlue";

					var document = new XmlDocument();
					document.XmlResolver = null;
					try
					{
						document.Load(fileStream);
					}
					finally
					{
						fileStream.Close();
					}

					var nodeHeader = document.SelectSingleNode(KEY_TOOLSETHEADER);
					if (nodeHeader == null)
					{
						m_eLoadStatus = ToolSetLoadStatus.Error;
						throw new ArgumentException(CoreLoc.Translated.StrErrorLoadingToolSetInvalidFile);
					}

					var nodeVersion = nodeHeader.Attributes.GetNamedItem(TOOLSET_VERSION);
					double.Parse(nodeVersion.Value, PDFUtil.NFI);

					var nodeTitle = nodeHeader.SelectSingleNode(KEY_TITLE);
					string title = nodeTitle != null ? nodeTitle.FirstChild.Value : null;
					if (title != null)
					{
						// The title is stored as zipped hex of UTF-8 bytes; it is decoded first,
						// then older preset names are renamed.
						title = MigrateTitle(Encoding.UTF8.GetString(PDFUtil.ZippedHexStringToByteArray(title)));
					}

					//We don't want to overwrite the title of a preset tool set.
					if (!IsMyTools)
					{
						m_sTitle = title;
					}

					if (loadHeader)
					{
						//it's just the Header flag, no scale to import
						m_eLoadStatus = ToolSetLoadStatus.Success;
						return;
					}

					var nodeId = nodeHeader.SelectSingleNode(KEY_TOOLSETCLOUDID);
					if (nodeId != null && Guid.TryParse(nodeId.InnerXml, out var guid))
					{
						m_CloudGuid = guid;
					}

					nodeTitle = nodeHeader.SelectSingleNode(KEY_BASELINE_SCALE);
					if (nodeTitle != null)
					{
						m_oMeasureScale = new Measure(Redline.Core.TempDocument);
						// Precision 100 goes into the scale definition; a ratio that will not
						// parse drops the scale.
						if (nodeTitle.FirstChild != null && !ParseDisplayRatio(m_oMeasureScale, nodeTitle.FirstChild.Value,
							    new PrecisionDecimal(100)))
						{
							m_oMeasureScale = null;
						}

						nodeTitle = nodeHeader.SelectSingleNode(KEY_DO_SCALE);
						// The scale flag holds only when the entitlement feature is on and the
						// DoScale text parses as a bool; a missing node or an empty value gives
						// false.
						if (!UtilitiesFactory.Worker.GetEntitlementService()
							    .IsFeatureEnabled("SpecialtyMarkup.CalibrateToolSets")
						    || !bool.TryParse(nodeTitle != null ? nodeTitle.FirstChild?.Value : null,
							    out m_bDoMarkupScale))
						{
							m_bDoMarkupScale = false;
						}
					}
					else
					{
						m_oMeasureScale = null;
						m_bDoMarkupScale = false;
					}

					// Read after the header fields, so user settings can rely on the title and
					// scale.
					LoadUserSettings(nodeHeader);

					m_eLoadStatus = ToolSetLoadStatus.Success;

					if (m_eLoadStatus == ToolSetLoadStatus.Success)
					{
						SetToolsItemNumber();
					}

					m_oDockTabToolChest.RegisterItems(this);

					//We're only concerned about comparing network timestamps with network timestamps.
					if (fileResourceStatus == FileResourceManager.FileResourceStatusEnum.Online)
					{
						m_dTimeStamp = File.GetLastWriteTimeUtc(path).Ticks;
					}

					m_bDirty = false;
					
					InitializeToolSet(false);
					
				}
				catch (Exception exception)
				{
					PDFUtil.Report.Err(exception);
					m_eLoadStatus = ToolSetLoadStatus.Error;
				}
				finally
				{
					// Cleared even on failure, so the next deferred load creates a new timer.
					m_oLoadTimer = null;
				}
			}

			// Refreshes outside the lock, after a success or an error alike.
			m_oDockTabToolChest.TryRefresh();
		}
		
		/// <summary>
		/// The target side of a ratio is parsed against target units and the base side against base
		/// units.
		/// </summary>
		private bool TryParseMeasureText(bool pTarget, string pMeasureText, out float pValue, out MeasureUnit pUnit)
			=> MeasureParser.TryParseMeasureText((pTarget ? MeasureUnitHelper.TargetMeasureUnits : MeasureUnitHelper.BaseMeasureUnits), pMeasureText, out pValue, out pUnit);

		/// <summary>
		/// The text left of the first '=' gives the base value and unit, the text right of it the
		/// target. Floats go through decimal before ToString, which keeps about seven significant
		/// digits: 0.1f becomes "0.1", not a long binary expansion. Returns false at the first part
		/// that fails.
		/// </summary>
		private bool ParseDisplayRatio(Measure pMeasure, string pDisplayRatio, APrecision pPrecision)
		{
			// Obtain substrings for lhs and rhs of = sign of string description of ratio
			int iIndexOfEqualSign = pDisplayRatio.IndexOf('=', 0);
			if (!MeasureUnitHelper.ParseRatioDescription(pDisplayRatio, iIndexOfEqualSign, out var sLeft, out var sRight))
			{
				return false;
			}

			if (!TryParseMeasureText(false,sLeft, out float baseValue, out MeasureUnit baseUnit))
			{
				return false;
			}

			if (!TryParseMeasureText(true, sRight, out float targetValue, out MeasureUnit targetUnit))
			{
				return false;
			}

			var definition = new MeasureDefinition(baseUnit, targetUnit, ((decimal) baseValue).ToString(),
				((decimal) targetValue).ToString(), pPrecision);

			return Measure.PopulateMeasure(pMeasure, definition);
		}

		/// <summary>
		/// Checks the tool set's file and reloads it if it was modified or marks it offline if it is cached.
		/// </summary>
		/// <returns>true if the tool set was reloaded or found offline</returns>
		internal override bool UpdateTimeStamp()
		{
			// Returns false at once while another thread holds the set, for example during a load.
			if (!Monitor.TryEnter(m_oSyncRoot))
			{
				return false;
			}

			try
			{
				if (m_bHidden)
				{
					return false;
				}

				//	Don't want to have these loaded.  We could possibly prompt during loading if the file
				//	  can't be accessed but we don't want to be irritating to the user so we'll only prompt
				//	  when they access the description.
				if (m_eLoadStatus == ToolSetLoadStatus.Error)
				{
					return false;
				}

				//	m_dTimeStamp of -1 means this was created by the user and isn't local yet.
				if (m_dTimeStamp == -1)
				{
					return false;
				}

				long timeStamp;
				FileResourceManager.FileResourceStatusEnum fileResourceStatus;
				var fileName = FullPath;
				// A cached status marks the set offline and stops there; a file that cannot be
				// found is thrown, caught below and marked corrupt.
				if (FileResourceManager.TryGetLastWriteTimeUtc(fileName, out timeStamp, out fileResourceStatus))
				{
					if (fileResourceStatus == FileResourceManager.FileResourceStatusEnum.Cached)
					{
						m_bIsCached = true;
						m_oLockButton.ImageName = m_bIsCached ? "Disconnected" : "LockBlue";
						return true;
					}
				}
				else
				{
					throw new FileNotFoundException(fileName);
				}

				// For example, loaded at tick T and the file now written at T+n: a deferred reload
				// is queued, unless there are unsaved edits or a load is already under way.
				if (m_dTimeStamp < timeStamp && !m_bDirty && m_eLoadStatus != ToolSetLoadStatus.Loading)
				{
					//The file's been modified, but we haven't reloaded it into the application.
					LoadFromFile(true);
					return true;
				}
				
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e, "UpdateTimeStamp Error Loading Tool Set");
				MarkCorrupt(m_sTitle);
			}
			finally
			{
				Monitor.Exit(m_oSyncRoot);
			}
			return false;
		}

		/// <summary>
		/// Save dirty toolsets down
		/// </summary>
		/// <returns>If the save was successfull</returns>
		internal bool SaveToFile(bool pUnlock, bool pPromptUser)
		{
			if (!Monitor.TryEnter(m_oSyncRoot))
			{
				return false;
			}

			try
			{
				if (!(m_bLockedByMe && m_bDirty && m_eLoadStatus == ToolSetLoadStatus.Success))
				{
					return false;
				}

				if (!CheckLockFile(true, true))
				{
					return false;
				}

				if (!LockedByMe)
				{
					_messageManager.DoErrorMessage(
						string.Format(CoreLoc.Translated.StrCannotSaveYouDoNotHaveALockOnTheToolSet, m_sTitle)
							.Replace("\\n", "\r\n"));
					return false;
				}

				if (m_bLockable & pPromptUser)
				{
					var dMessageBox = new DialogQuestion();
					dMessageBox.SetupQuestion(CoreLoc.Translated.StrSaveToolSet,
						string.Format(CoreLoc.Translated.StrToolSetHasUnsavedChangesWouldYouLikeToSave, m_sTitle),
						DialogQuestion.DialogQuestionEnum.Yes_No);

					if (dMessageBox.ShowDialog(Redline.Core.ParentWindow) != DialogResult.Yes)
					{
						return false;
					}
				}

				// Building the file apart and copying it over the target means a failed build does
				// not touch the existing file.
				string tempFilePath = SaveToTempFile();
				string targetPath = FullPath;
				File.Copy(tempFilePath, targetPath, true);
				m_dTimeStamp = File.GetLastWriteTimeUtc(targetPath).Ticks;
				m_bDirty = false;
				try { File.Delete(tempFilePath); }
				catch
				{
				}

				return true;
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e, "Error Saving Tool Set " + m_sPath);
				_messageManager.DoErrorMessage(e.Message + "\r\n" + string.Format(CoreLoc.Translated.StrFormatCannotSave, m_sTitle));
				return false;
			}
			finally
			{
				if (pUnlock && m_bLockable)
				{
					ProcessLock(false, false);
				}

				Monitor.Exit(m_oSyncRoot);
			}
		}

		private delegate void StringHandler(string pString);

		/// <summary>
		/// Save dirty toolsets down
		/// </summary>
		public string SaveToTempFile()
		{
			string sourceLocation = FullPath;
			string directoryName = Path.GetDirectoryName(sourceLocation);
			if (!Directory.Exists(directoryName))
			{
				Directory.CreateDirectory(directoryName);
			}

			var directory = Path.Combine(Path.GetTempPath(),
				@"Mirilix Software\Revu\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Temp");
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}

			directory = Path.Combine(directory, Path.GetFileName(sourceLocation));

			//ensure we have a unique file name in case there are multiple instances
			//both downloading new toolset definitions for possibly same titled ToolSets.

			int count = 0;
			while (File.Exists(directory))
			{
				directory = Path.Combine(Path.GetTempPath(),
					@"Mirilix Software\Revu\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Temp",
					Path.GetFileNameWithoutExtension(sourceLocation) + $" {count++}" +
					Path.GetExtension(sourceLocation));
			}

			// for DMS hidden ToolSets, we can't piece the XML together ourselves because it's
			// submitted over the network
			if (m_bHidden && File.Exists(FullPath))
			{
				File.Copy(FullPath, directory);
				return directory;
			}

			var streamWriter =
				new XmlTextWriter(
					new FileStream(directory, FileMode.Create, FileAccess.ReadWrite, FileShare.Read),
					Encoding.UTF8); //check that we can access the to file.

			try
			{
				streamWriter.Formatting = Formatting.Indented;
				streamWriter.Indentation = 2;

				streamWriter.WriteStartDocument();
				streamWriter.WriteStartElement(KEY_TOOLSETHEADER);

				streamWriter.WriteAttributeString(TOOLSET_VERSION,
					TOOLSET_VERSION_VALUE.ToString(PDFUtil.NFI)); //ToolSet version #

				streamWriter.WriteElementString(KEY_TITLE,
					PDFUtil.ByteArrayToZippedHexString(Encoding.UTF8.GetBytes(m_sTitle))); //Assign the ToolChest Title

				if (m_CloudGuid != default(Guid))
				{
					streamWriter.WriteElementString(KEY_TOOLSETCLOUDID, m_CloudGuid.ToString());
				}

				//Save Scale
				if (m_oMeasureScale != null)
				{
					// Element order does not matter to the loader, which looks nodes up by name.
					streamWriter.WriteElementString(KEY_DO_SCALE, m_bDoMarkupScale ? "true" : "false");
					streamWriter.WriteElementString(KEY_BASELINE_SCALE, m_oMeasureScale.DisplayRatio);
				}

				SaveUserSettings(streamWriter);

				streamWriter.WriteEndElement();
				streamWriter.WriteEndDocument();
			}
			finally
			{
				streamWriter.Close();
			}
			return directory;
		}
		
		/// <summary>
		/// Save toolsets down
		/// </summary>
		public string SaveToTempFile(XmlDocument doc)
		{
			string sourceLocation = FullPath;
			string directoryName = Path.GetDirectoryName(sourceLocation);
			if (!Directory.Exists(directoryName))
			{
				Directory.CreateDirectory(directoryName);
			}

			var directory = Path.Combine(Path.GetTempPath(),
				@"Mirilix Software\Revu\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Temp");
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}

			directory = Path.Combine(directory, Path.GetFileName(sourceLocation));

			using(var writer = new FileStream(directory, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
			{
				doc.Save(writer);
			}

			return directory;
		}
		
		/// <summary>
		/// Does nothing if the lock is busy or the set has not loaded, so edits made then are never
		/// marked for saving.
		/// </summary>
		public override void SetDirty()
		{
			if (!Monitor.TryEnter(m_oSyncRoot))
			{
				return;
			}

			try
			{
				if (m_eLoadStatus != ToolSetLoadStatus.Success)
				{
					return;
				}
				m_bDirty = true;
			}
			finally
			{
				Monitor.Exit(m_oSyncRoot);
			}
		}

		/// <summary>
		/// 	Add item
		/// </summary>
		/// <param name="pToolChestItem">Add this toolchest object</param>
		/// <returns>Status flag</returns>
		internal override bool AddItem(ToolChestItem pToolChestItem)
		{
			if (!Monitor.TryEnter(m_oSyncRoot))
			{
				return false;
			}

			try
			{
				if (m_eLoadStatus == ToolSetLoadStatus.Error)
				{
					return false;
				}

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

		/// <summary>
		/// 	Insert item
		/// </summary>
		/// <param name="pIndex">Between rows x and x-1</param>
		/// <param name="pToolChestItem">Add this toolchest object</param>
		/// <returns>Status flag</returns>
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

					if (pIndex > m_oRows.Count - 1)
					{
						var row = new ToolChestRow(this, "", false);
						m_oRows.Add(row);
						return row.InsertItem(0, pToolChestItem, false);

					}
					return m_oRows[pIndex].InsertItem(0, pToolChestItem, false);
				}
				finally
				{
					Monitor.Exit(m_oSyncRoot);
				}
			}
			return false;
		}

		internal void RegisterItems(ToolChestLookupTable pLookupTable)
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
						foreach (ToolChestItem item in row.Items)
						{
							pLookupTable.RegisterItems(item);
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
		/// Symbol view fits (width - spacing) / (size + 2*spacing) items per row, e.g. width 200,
		/// size 32, spacing 4 gives 196 / 40 = 4. List view shrinks the size halfway toward 24 (48
		/// becomes 36) with one item per row. Rows are then rebuilt: filtered items do not count
		/// toward row width, but every item is numbered and added.
		/// </summary>
		internal override void SetSize(int x, int y, int width, int headerHeight, int pItemSize, int pItemSpacing)
		{
			Title = m_sTitle;
			if (m_bViewSymbol)
			{
				m_iMaxPerRow = (width - pItemSpacing) / (pItemSize + (pItemSpacing * 2));
			}
			else
			{
				pItemSize = ((pItemSize - 24) / 2) + 24;
				m_iMaxPerRow = 1;
			}
			if (m_iMaxPerRow == 0)
			{
				m_iMaxPerRow = 1;
			}
			if (Monitor.TryEnter(m_oSyncRoot))
			{
				try
				{
					if (m_eLoadStatus == ToolSetLoadStatus.Success)
					{
						List<ToolChestItem> oToolsArray = new List<ToolChestItem>();
						foreach (ToolChestRow row in m_oRows)
						{
							oToolsArray.AddRange(row.Items);
						}
						m_oRows = new List<ToolChestRow>();
						int rowItems = 0;
						int i = 0;
						foreach (ToolChestItem item in oToolsArray)
						{
							if (!item.IsFiltered)
							{
								if (rowItems >= m_iMaxPerRow)
								{
									m_oRows.Add(new ToolChestRow(this, "", false));
									rowItems = 0;
								}
								rowItems++;
							}
							item.SetItemNumber(++i);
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
		
		/// <summary>
		/// The Loading status blocks SetDirty, InsertItem and RegisterItems until
		/// MigrateMyToolsEnd.
		/// </summary>
		internal void MigrateMyToolsBegin()
		{
			m_eLoadStatus = ToolSetLoadStatus.Loading;
		}

		internal void MigrateMyToolsEnd()
		{
			// Status, lock and dirty flag are forced so that SaveToFile's checks pass and it
			// writes without prompting.
			m_eLoadStatus = ToolSetLoadStatus.Success;
			m_bLockedByMe = true;
			m_bDirty = true;
			SaveToFile(false, false);
		}

		/// <summary>
		/// Unsaved changes must be saved before export; cancelling the warning or a failed save
		/// ends the export. Exporting onto the source path, compared without case, is refused, and
		/// an existing destination is deleted before the copy.
		/// </summary>
		internal void Export(Control pOwner)
		{
			if (m_bDirty)
			{
				var msg = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, string.Format(CoreLoc.Translated.WarnStrSaveToolsetBeforeExport, Path.GetFileName(FilePath)))
				{
					EnableCancel = true
				};
				if (msg.ShowDialog() == DialogResult.Cancel)
				{
					return;
				}
				if (!SaveToFile(true, true))
				{
					return;
				}
			}
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.SupportMultiDottedExtensions = true;
			dialog.RestoreDirectory = true;
			dialog.Filter = CoreLoc.Translated.StrFilterMirilixToolSet;
			dialog.FileName = Path.GetFileName(FilePath);
			dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			if (dialog.ShowDialog(pOwner) == DialogResult.OK)
			{
				string location = dialog.FileName;
				if (string.Compare(location, FullPath, StringComparison.OrdinalIgnoreCase) != 0)
				{
					if (File.Exists(location))
					{
						File.Delete(location);
					}
					File.Copy(FullPath, location);
				}
				else
				{
					_messageManager.DoErrorMessage(CoreLoc.Translated.StrCanNotExportToSourceLocation);
				}
			}
		}

		/// <summary>
		/// Renames a fixed set of older preset titles to their current names on exact,
		/// case-sensitive match; any other title is returned unchanged.
		/// </summary>
		private string MigrateTitle(string pString)
		{
			if (string.IsNullOrEmpty(pString))
			{
				return pString;
			}

			switch (pString)
			{
				case "Carpentry Punch":
					return "Punchkey Carpentry";
				case "Cleaning Punch":
					return "Punchkey Cleaning";
				case "Flooring":
					return "Punchkey Flooring";
				case "Lighting": 
					return "Punchkey Lighting";
				case "Paint Punch": 
					return "Punchkey Paint";
				case "Plumbing Punch": 
					return "Punchkey Plumbing";
				case "Punch Keys Plan":
					return "Punchkey Plan";
				case "Punch Keys Ceiling": 
					return "Punchkey Ceiling";
				case "Electrical Punch": 
					return "Punchkey Electrical";
			}
			return pString;
		}
		
		/// <summary>
		/// A null measure clears scaling; any measure turns it on. The change is kept only if
		/// SetDirty can mark the set.
		/// </summary>
		public void SetScaleMeasure(Measure pMeasure)
		{
			m_oMeasureScale = pMeasure;
			m_bDoMarkupScale = (m_oMeasureScale != null);
			SetDirty();
		}
		
		/// <summary>
		/// Numbers every item from 1 across all rows, filtered ones included: rows of 3 and 2 items
		/// get 1–3 and 4–5.
		/// </summary>
		public void SetToolsItemNumber()
		{
			List<ToolChestItem> oToolsArray = new List<ToolChestItem>();
			foreach (ToolChestRow row in m_oRows)
			{
				oToolsArray.AddRange(row.Items);
			}
			var i = 0;
			foreach (ToolChestItem item in oToolsArray)
			{
				item.SetItemNumber(++i);
			}
		}
	}
}
