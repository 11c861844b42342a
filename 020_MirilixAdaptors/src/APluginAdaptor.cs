using System;
using System.Collections.Generic;

using Mirilix.Core.Logger;
using SelviDex;

namespace Mirilix.Adaptors {
	/// <summary>
	/// This class acts as a middle man between the Plugin and the Project.
	/// It will not depend on any DLLS specific to an application. This is an abstract class because
	/// a particular application (i.e. AutocadPlugin) must implement the functionality to communicate with
	/// it's API. This class provides common members that must be implemented for any application
	/// that the User wishes to have the ability to configure.
	/// </summary>
	public abstract class APluginAdaptor : MarshalByRefObject {
		#region Members
		/// <summary>
		/// The adaptor derives from MarshalByRefObject, so callers in another AppDomain reach it
		/// through a proxy and do not get a copy.
		/// </summary>
		private const string CLASS_NAME = "Mirilix.Adaptors.APluginAdaptor.";

		protected APlugin m_oPlugin;
		protected List<string> m_oPlotRange;
		protected ILogger m_oLog;

		// Constants
		protected const string USE_PAGE_SETUP = "UsePageSetup";
		/// <summary>
		/// These are the modes of the UsePageSetup key. Native and global reload the document's own
		/// setups before reading, and custom keeps the values already in the setup.
		/// </summary>
		protected const int PAGE_SETUP_NATIVE = 0;
		protected const int PAGE_SETUP_CUSTOM = 1;
		protected const int PAGE_SETUP_GLOBAL = 2;

		// Properties
		/// <summary>
		/// Get or set the page size to be used
		/// </summary>
		public abstract PageSize PageSize {
			get;
			set;
		}

		/// <summary>
		/// This takes BBgdOrientation and sets the appropriate value in StringHash
		/// so that the plugin knows what orientation to use
		/// </summary>
		public abstract BbOrientation Orientation {
			get;
			set;
		}

		public abstract BbScaleType ScaleType {
			get;
			set;
		}

		/// <summary>
		/// This gets the CustomScale if a ScaleType is selected
		/// </summary>
		public abstract double CustomScale {
			get;
			set;
		}

		/// <summary>
		/// Whether to transfer hyperlinks or not
		/// </summary>
		public abstract bool TransferHyperlinks {
			get;
			set;
		}

		/// <summary>
		/// Whether to transfer file properties or not
		/// </summary>
		public abstract bool TransferFileProperties {
			get;
			set;
		}

		/// <summary>
		/// Whether to transfer bookmarks or not
		/// </summary>
		public abstract bool TransferBookmarks {
			get;
			set;
		}


		#endregion

		#region Constructors

		/// <summary>
		/// Constructor sets up the Lists, and Hashes
		/// </summary>
		public APluginAdaptor(APlugin pPlugin, ILogger pLog) {
			m_oLog = pLog;
			m_oPlugin = pPlugin;
			m_oPlotRange = new List<string>();
			// This opens a log block that each subclass constructor closes with End once it has
			// logged its type.
			m_oLog.Begin("Mirilix.Adaptors.APluginAdator Constructor()");
			m_oLog.Log("Initializing...");

		}

		#endregion
		#region Public Functions

		protected void BeginPageSetup() {
			try {

				ANativeDoc doc = m_oPlugin.GetActiveDoc();
				APageSetup setup = doc.PageSetup;
				// Only modes 0 and 2 cause a reload. Mode 1 and any unknown value leave the setup
				// as it stands.
				int gdUsePagSetup = (int)(setup.GetInt(USE_PAGE_SETUP));
				switch (gdUsePagSetup) {
					case PAGE_SETUP_NATIVE:
					case PAGE_SETUP_GLOBAL:
						// Init page setup hash with attributes of existing page setups
						// We don't care of the existing file has different PDF settings.
						setup.InitializeEx(doc, 1);
						break;
				}

			}
			catch (Exception ex) {
				// Failures are logged and swallowed, so callers go on to read the setup in
				// whatever state it is in.
				m_oLog.Err("Mirilix.Adaptors.APluginAdaptor.BeginPageSetup", null, ex);
			}
		}
		protected void EndPageSetup() {
			try {

				ANativeDoc doc = m_oPlugin.GetActiveDoc();
				APageSetup setup = doc.PageSetup;
				// Commits the page setup to the document under the "Custom" name. Errors are
				// logged and then passed up to the caller.
				setup.Update(doc, "Custom");

			}
			catch (Exception ex) {
				m_oLog.Err("Mirilix.Adaptors.APluginAdaptor.EndPageSetup", null, ex);
				throw;
			}
		}
		/// <summary>
		/// Gets a value on the current ANativeDoc Page Setup
		/// </summary>
		/// <param name="pKey"></param>
		/// <returns></returns>
		public bool GetBool(string pKey) {
			// Every getter calls BeginPageSetup first, so in native or global mode each read
			// reloads the setup from the document.
			BeginPageSetup();
			return m_oPlugin.GetActiveDoc().PageSetup.GetBool(pKey);
		}

		/// <summary>
		/// Gets a value on the current ANativeDoc Page Setup
		/// </summary>
		/// <param name="pKey"></param>
		/// <returns></returns>
		public double GetDouble(string pKey) {
			BeginPageSetup();
			return m_oPlugin.GetActiveDoc().PageSetup.GetDouble(pKey);
		}

		/// <summary>
		/// Gets a value on the current ANativeDoc Page Setup
		/// </summary>
		/// <param name="pKey"></param>
		/// <returns></returns>
		public int GetInt(string pKey) {
			BeginPageSetup();
			return m_oPlugin.GetActiveDoc().PageSetup.GetInt(pKey);
		}

		/// <summary>
		/// Gets a value on the current ANativeDoc Page Setup
		/// </summary>
		/// <param name="pKey"></param>
		/// <returns></returns>
		public object Get(string pKey) {
			BeginPageSetup();
			return m_oPlugin.GetActiveDoc().PageSetup.Get(pKey);
		}

		/// <summary>
		/// Gets a value on the current ANativeDoc Page Setup
		/// </summary>
		/// <param name="pKey"></param>
		/// <returns></returns>
		public string GetString(string pKey) {
			BeginPageSetup();
			return m_oPlugin.GetActiveDoc().PageSetup.GetString(pKey);
		}

		/// <summary>
		/// Sets a value on the current ANativeDoc Page Setup
		/// </summary>
		/// <param name="pKey"></param>
		/// <param name="pVal"></param>
		public void Set(string pKey, Object pVal) {
			try {
				BeginPageSetup();
				// Each Set is a complete begin, write and update cycle, so setting several keys
				// this way writes to the document once per key.
				m_oPlugin.GetActiveDoc().PageSetup.Set(pKey, pVal);
				EndPageSetup();
			}
			catch (Exception ex) {
				// The key is added to the log message only when it is not null, so a null key does
				// not produce an incomplete message.
				if (pKey != null)
					m_oLog.Err("Mirilix.Adaptors.APluginAdaptor.Set", "Failed on Key: " + pKey, ex);
				else
					m_oLog.Err("Mirilix.Adaptors.APluginAdaptor.Set", null, ex);
				throw;
			}
		}


		#endregion

		#region Properties

		public string CurrentSheet {
			get {
				try {
					return m_oPlugin.GetActiveDoc().CurrentSheetName;
				}
				catch (Exception ex) {
					m_oLog.Err("Mirilix.Adaptors.APluginAdaptor.get_CurrentSheet", null, ex);
					return null;
				}
			}
			set {
				// The setter has no try/catch, unlike the getter, so any exception goes to the
				// caller.
				m_oPlugin.GetActiveDoc().CurrentSheetName = value;
			}
		}

		public string[] Sheets {
			get {
				try {
					// The array is sized from SheetCount and filled by index from 0 to
					// SheetCount-1. A failure part way through gives null, not a partial array.
					string[] oSheets = new string[m_oPlugin.GetActiveDoc().SheetCount];
					for (int i = 0; i < oSheets.Length; i++) {
						oSheets[i] = m_oPlugin.GetActiveDoc().GetSheetName(i);
					}
					return oSheets;
				}
				catch (Exception ex) {
					m_oLog.Err("Mirilix.Adaptors.APluginAdaptor.get_Sheets", null, ex);
					return null;
				}
			}
		}

		public virtual PageSize[] PageSizes {
			get {
				try {
					List<SelviDex.Media> limit = PushbuttonPub.GetPrinterForms();
					PageSize[] oSizes = new PageSize[limit.Count];
					for (int i = 0; i < limit.Count; i++) {
						SelviDex.Media media = limit[i];
						// Spaces in the name become underscores, and the width and height are
						// passed on without unit conversion, unlike the millimetre to inch
						// conversion in the drawing override.
						PageSize size = new PageSize((media.LocalName).Replace(" ", "_"),
													 media.Width,
													 media.Height);
						oSizes[i] = size;

					}
					return oSizes;
				}
				catch (Exception ex) {
					m_oLog.Err("Mirilix.Adaptors.APluginAdaptor.get_PageSizes", null, ex);
					return null;
				}
			}
		}

		/// <summary>
		/// Gets the pageTypes as a string array
		/// currently it is acting as a place holder
		/// </summary>
		/// <returns></returns>
		public string[] GetPages(string pPageType) {
			// The filter string is specific to each adaptor: "All Layouts" for drawings and "All
			// Sheets" for spreadsheets.
			return m_oPlugin.GetActiveDoc().FilterSheets(pPageType).ToArray();
		}

		/// <summary>
		/// Indexer that allows the current List of sheets to be plotted to be set
		/// </summary>
		public string[] PlotRange {
			get {
				// Returns a new copy, so changing the returned array does not change the range
				// that is stored.
				return m_oPlotRange.ToArray();
			}
			set {
				// The stored list is replaced, not added to. A null value throws from AddRange
				// after the list has already been cleared.
				m_oPlotRange.Clear();
				m_oPlotRange.AddRange(value);
			}
		}

		public string AppName {
			get {
				return m_oPlugin.GlobalConversionSettings.AppName;
			}
		}

		public Object NativeApp {
			get {
				return m_oPlugin.NativeApp;
			}
		}
		#endregion
	}
}
