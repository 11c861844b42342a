using System;
using System.Collections;
using System.IO;
using System.Xml;

using SelviDex;

using Mirilix.Interop.sldworks;

namespace Mirilix.AltaTia
{
	/// <summary>
	/// The document's sheets, views and plotting of one sheet. A drawing has its own sheets; a part
	/// or an assembly is one sheet named after its active configuration.
	/// </summary>
	public partial class SwNativeDoc
	{
		public override int SheetCount
		{
			get
			{
				if (m_iDocType == (int)swDocumentTypes_e.swDocDRAWING)
				{
					return ((DrawingDoc)m_oSwDoc).GetSheetCount();
				}
				return 1;
			}
		}

		public override string GetSheetName(int pSheetNum)
		{
			if (m_iDocType == (int)swDocumentTypes_e.swDocDRAWING)
			{
				string[] sheetNames = (string[])((DrawingDoc)m_oSwDoc).GetSheetNames();
				return sheetNames[pSheetNum];
			}
			return CurrentSheetName;
		}

		public override string CurrentSheetName
		{
			get
			{
				if (m_iDocType == (int)swDocumentTypes_e.swDocDRAWING)
				{
					return ((Sheet)((DrawingDoc)m_oSwDoc).GetCurrentSheet()).GetName();
				}
				Configuration theConfig = (Configuration)m_oSwDoc.GetActiveConfiguration();
				return theConfig != null ? theConfig.Name : Name;
			}
			set
			{
				SwitchLayout(value);
			}
		}

		/// <summary>
		/// The callers pass page points already, so the point is kept as it is.
		/// </summary>
		public override bool TranslateCoordinates(double pXpos, double pYpos, out double pX, out double pY)
		{
			pX = pXpos;
			pY = pYpos;
			return true;
		}

		public APlugin Plugin
		{
			get { return m_oPlugin; }
		}

		/// <summary>
		/// Makes the named sheet of a drawing the current one. Other documents have one sheet, and
		/// a null or empty name keeps the current sheet.
		/// </summary>
		private bool SwitchLayout(string pLayout)
		{
			if (m_iDocType != (int)swDocumentTypes_e.swDocDRAWING || pLayout == null || pLayout.Length == 0)
			{
				return false;
			}
			if (pLayout == CurrentSheetName)
			{
				return true;
			}
			return ((DrawingDoc)m_oSwDoc).ActivateSheet(pLayout);
		}

		/// <summary>
		/// Listens to the document (closing, selection, saving, its storage and new views) and
		/// tracks its open views, so a point or rectangle can be picked in them.
		/// </summary>
		private bool Attach()
		{
			m_oSwDoc.DestroyNotify += new DModelDocEvents_DestroyNotifyEventHandler(OnDestroy);
			m_oSwDoc.NewSelectionNotify += new DModelDocEvents_NewSelectionNotifyEventHandler(OnNewSelection);
			m_oSwDoc.FileSaveNotify += new DModelDocEvents_FileSaveNotifyEventHandler(OnFileSave);
			m_oSwDoc.LoadFromStorageNotify += new DModelDocEvents_LoadFromStorageNotifyEventHandler(OnLoadFromStorage);
			m_oSwDoc.SaveToStorageNotify += new DModelDocEvents_SaveToStorageNotifyEventHandler(OnSaveToStorage);
			m_oSwDoc.ViewNewNotify2 += new DModelDocEvents_ViewNewNotify2EventHandler(OnNewView);
			for (ModelView theView = (ModelView)m_oSwDoc.GetFirstModelView(); theView != null; theView = (ModelView)theView.GetNext())
			{
				OnNewView(theView);
			}
			return true;
		}

		public bool Detach()
		{
			if (m_oSwDoc != null)
			{
				m_oSwDoc.DestroyNotify -= new DModelDocEvents_DestroyNotifyEventHandler(OnDestroy);
				m_oSwDoc.NewSelectionNotify -= new DModelDocEvents_NewSelectionNotifyEventHandler(OnNewSelection);
				m_oSwDoc.FileSaveNotify -= new DModelDocEvents_FileSaveNotifyEventHandler(OnFileSave);
				m_oSwDoc.LoadFromStorageNotify -= new DModelDocEvents_LoadFromStorageNotifyEventHandler(OnLoadFromStorage);
				m_oSwDoc.SaveToStorageNotify -= new DModelDocEvents_SaveToStorageNotifyEventHandler(OnSaveToStorage);
				m_oSwDoc.ViewNewNotify2 -= new DModelDocEvents_ViewNewNotify2EventHandler(OnNewView);
			}
			foreach (SwView theView in new ArrayList(m_oViews.Values))
			{
				theView.Detach();
			}
			m_oViews.Clear();
			return true;
		}

		/// <summary>
		/// Prints one sheet through the page setup's printer to a PostScript file and adds it to
		/// the document as a page. The host's settings are put back afterwards.
		/// </summary>
		private AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string pSheetName, JobOpts pJobOptions,
			bool Silent, bool PlotByView, XmlTextWriter pXw)
		{
			SwitchLayout(pSheetName);

			SwPageSetup thePageSetup = (SwPageSetup)m_oPageSetup;
			thePageSetup.SaveNativePageSetup(this, pSheetName, Silent, 0, pJobOptions);
			try
			{
				string psFileName = pubDoc.GetTempPsFileName() + ".ps";
				m_oSwDoc.PrintOut2(0, 0, 1, false, m_oSwDoc.Printer, 0, true, psFileName);
				if (!File.Exists(psFileName))
				{
					return AddToPubDocResultEnu.pbAddPstoPubDocFailed;
				}

				int addPageResult = pubDoc.AddPage(psFileName, 1, pJobOptions, 0, pSheetName);
				if (addPageResult != 0)
				{
					PushbuttonPub.log.Err(CLASS_NAME + "PlotLayoutToPubDoc()", "Add postscript to pubdoc failed with code: " + addPageResult, null);
					return AddToPubDocResultEnu.pbAddPstoPubDocFailed;
				}

				if (pXw != null)
				{
					pXw.WriteStartElement("SheetName");
					pXw.WriteString(pSheetName);
					pXw.WriteEndElement();
				}
				return AddToPubDocResultEnu.pbAddToPubDocSuccessful;
			}
			finally
			{
				thePageSetup.ResetSolidWorksSettings(this);
			}
		}
	}
}
