/*
 * Wraps one open CAD model document for the plugin host and exposes its name, sheets, views and
 * configurations through the ANativeDoc contract. Initialize binds the document, caches its path
 * and type, reloads per-document application data from the document's third-party storage into
 * m_oNativeData, and prepares page setup. OnSaveToStorage writes that table back in the same line
 * format. Views reported through OnNewView are wrapped as SwView objects in m_oViews, and point
 * and rectangle picks go through the active one. Publishing runs from PlotLayoutToPubDocStub,
 * which marshals onto the progress form's thread, into PlotLayoutToPubDoc, which copies properties
 * and then plots sheet by sheet with progress and cancel checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;

using Microsoft.Win32;


using SelviDex;

using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Dependencies;

using Mirilix.Interop.sldworks;

namespace Mirilix.AltaTia
{
	/// <summary>
	/// Summary description for SwNativeDoc.
	/// </summary>
	public partial class SwNativeDoc : ANativeDoc

	{
		private const string CLASS_NAME = "AltaTia.SwNativeDoc.";

		/// <summary>
		/// Return code handed back by the event-style handlers below; every shown handler returns
		/// it, even after logging an error.
		/// </summary>
		private const int SWE_SUCCESS = 0;

		/// <summary>
		/// Set by Initialize; most members dereference it without a null check, so Initialize must
		/// run first.
		/// </summary>
		private ModelDoc2 m_oSwDoc = null;
		/// <summary>
		/// Captured once in Initialize; GetActiveView, GetDependancies, LoadConfigurations and
		/// GetModelText branch on it, while PlotLayoutToPubDoc queries the document afresh.
		/// </summary>
		private int m_iDocType = 0;

		//USED TO SERIALIZE APPLICATION DATAMEMBERS TO DOCUMENT
		private const string SERIALIZATION_KEY = "PBPDF3";

		/// <summary>
		/// Maps a key string to a string array; the contents persist through the storage stream,
		/// and keys must be non-null for Hashtable.Add.
		/// </summary>
		private Hashtable m_oNativeData = null;
		/// <summary>
		/// Maps each ModelView to the SwView wrapper created in OnNewView; entries are removed in
		/// ReleaseView.
		/// </summary>
		private Hashtable m_oViews = null;

		//CACHE FILENAME DURING SAVE OPERATIONS WHERE THE DOC IS UNAVAILABLE
		private string m_oCachedPathName = "";
		/// <summary>
		/// Set at the end of a successful Initialize; OpenDoc checks it so that only the first open
		/// registers this object with the plugin.
		/// </summary>
		private bool m_bInitialized = false;

		/// <summary>
		/// Registry path under the current user holding the KEY_ENABLE_FILE_PROPERTIES value read
		/// by TransferFileProperties; the path includes the product year, so each year reads its
		/// own key.
		/// </summary>
		public readonly static string REG_FILE_PROPERTIES = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\SwFileProperties";
		public const string KEY_ENABLE_FILE_PROPERTIES = "EnableFileProperties";

		/// <summary>
		/// Returns the full path, or the title when the path is empty (an unsaved document), or ""
		/// for a null document or when either call throws.
		/// </summary>
		public static string GetTheDocName(ModelDoc2 pSwDoc)
		{
			string docName = "";
			if (pSwDoc != null)
			{
				try
				{
					docName = pSwDoc.GetPathName();

					if (docName.Length == 0)
					{
						docName = pSwDoc.GetTitle();
					}
				}
				catch (Exception)
				{
					docName = "";
				}

			}
			return docName;
		}

        /// <summary>
        /// Progress window captured by PlotLayoutToPubDocStub; when it is null, progress text,
        /// increments and cancel checks are all skipped.
        /// </summary>
        IProgressCallback m_oCallback;

		public SwNativeDoc(APlugin pPlugin): base(pPlugin)
		{
			m_oNativeData = new Hashtable();
			m_oViews = new Hashtable();

			// The event is raised through Control.Invoke in PlotLayoutToPubDocStub, so this
			// subscription lets that call run PlotLayoutToPubDoc on the form's thread.
			PlotLayoutToPubDocEvent += new PlotLayoutToPubDocDelegate(this.PlotLayoutToPubDoc);

            m_oCallback = null;
		}

		//PROCEDURE_BEGIN
		public override bool Initialize(Object pCadDoc)
		{
			try
			{
			PushbuttonPub.log.Begin(CLASS_NAME + "Initialize()");
			// Rebinding and Attach happen only when a different document is passed; storage data
			// and page setup are still reloaded on every call.
			if (pCadDoc != m_oSwDoc)
			{
				m_oSwDoc = (ModelDoc2)pCadDoc;
				m_oCachedPathName = m_oSwDoc.GetPathName();
				m_iDocType = m_oSwDoc.GetType();

				//CHECK TO SEE IF WE ATTACH TO THIS DOCUMENT
				Attach();
			}

			//LOAD APP STATE
			OnLoadFromStorage();

			//CREATE NEW PAGE SETUP MANAGER
			if (m_oPageSetup == null)
			{
				// The page setup object is created once and reused, but it is reinitialized with
				// this document on every call.
				m_oPageSetup = new SwPageSetup();
			}
			m_oPageSetup.Initialize(this);

			// Reached only when every step succeeded; an exception leaves the flag unchanged and
			// returns false.
			m_bInitialized = true;
			return true;
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err("","",e);
				return false;
			}
			finally
			{
				PushbuttonPub.log.End();
			}
		}
		//PROCEDURE END

		public string CachedPathName
		{
			get
			{
				return m_oCachedPathName;
			}
		}


		public override bool CloseDoc(bool pSave)
		{
			try
			{
                PushbuttonPub.log.Begin(CLASS_NAME + "CloseDoc()");
                APlugin.LogCallStack("CloseDoc");
                ISldWorks oApp = (ISldWorks)m_oPlugin.NativeApp;
				// With pSave the document is saved silently and then closed by title; otherwise it
				// is closed through QuitDoc with no save attempted.
				if (pSave)
				{
					int theErrors = 0;
					int theWarnings = 0;
					// If the silent save fails or reports errors, the document stays open and
					// false is returned.
					if (!m_oSwDoc.Save3((int)swSaveAsOptions_e.swSaveAsOptions_Silent, ref theErrors, ref theWarnings) || theErrors != 0)
					{
						return false;
					}
					oApp.CloseDoc(m_oSwDoc.GetTitle());
				}
				else
				{
					oApp.QuitDoc(m_oSwDoc.GetTitle());
				}
				
				return true;
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err("","",e);
				return false;
			}
			finally
			{
				PushbuttonPub.log.End();
			}
		}

		public override bool ReleaseDoc()
		{
			return Detach();
		}

        public override string CurrentPageType
        {
            get
            {
                return null;
            }
        }

		public override bool ExeCmd(string pCmd, string pArgs)
		{
			return false;
		}

		public override string FullName
		{
			get
			{
                return GetTheDocName(m_oSwDoc);
			}
		}

        public override bool GetDoc(ref object pNativeApp, ref object pDoc)
        {
            return false;
        }

        public override string[] GetNativeData(string pKey)
		{
			// Returns the stored array itself, so a caller that edits it changes the cached data
			// without marking the document modified.
			if ( m_oNativeData.Contains(pKey) )
			{
				return (string[])m_oNativeData[pKey];
			}
			return null;
		}

		public override bool SetNativeData(string pKey, string[] pData)
		{
			try
			{
					// Replaces an existing entry or adds a new key; a null pKey makes Contains
					// throw, which is caught and gives false.
					if ( m_oNativeData.Contains(pKey) )
					{
						m_oNativeData[pKey] = pData;
					}
					else
					{
						m_oNativeData.Add(pKey,pData);
					}
					// Marks the document modified so the host will save it; the table reaches the
					// document only through OnSaveToStorage.
					m_oSwDoc.SetSaveFlag();
					return true;
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err(CLASS_NAME + "SetNativeData()",null, e);
				return false;
			}
		}

		public override bool GetPoint(out double pXpos, out double pYpos, string pLayout)
		{
			// The simple overloads switch layout first, then pick with no cursor bitmap, the
			// hotspot at the origin, no scaling and scale 1.0; without an active registered view
			// the outputs are zeroed and the method returns false.
			SwitchLayout(pLayout);

			SwView theView = GetActiveView();
			if ( theView != null )
			{
				return theView.GetPoint(out pXpos, out pYpos, null, new Point(0,0), false, 1.0);
			}
			pXpos = 0.0;
			pYpos = 0.0;
			return false;
		}

		public override bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2, string pLayout)
		{
			SwitchLayout(pLayout);

			SwView theView = GetActiveView();
			if ( theView != null )
			{
				return theView.GetRectangle(out pX1, out pY1, out pX2, out pY2, null, new Point(0,0), false, 1.0);
			}
			pX1 = 0.0;
			pY1 = 0.0;
			pX2 = 0.0;
			pY2 = 0.0;
			return false;
		}

		

		public override bool GetPoint(out double pXpos, out double pYpos, object pImage, object pHotSpot, bool pScaleBitmap, double pBitmapScale, string pLayout)
		{
			// Outputs are assigned up front so every return path, including a failed Bitmap or
			// Point cast, leaves defined values.
			pXpos = 0.0;
			pYpos = 0.0;

			try
			{
				PushbuttonPub.log.Begin(CLASS_NAME + "GetPoint()");

				SwitchLayout(pLayout);

				SwView theView = GetActiveView();
				if ( theView != null && pImage != null )
				{
					try
					{
						Bitmap theBitmap = (Bitmap)pImage;
						Point hotSpot = (Point)pHotSpot;

						return theView.GetPoint(out pXpos, out pYpos, theBitmap, hotSpot, pScaleBitmap, pBitmapScale);

					}
					catch (Exception e)
					{
						PushbuttonPub.log.Err(null,null,e);
						return false;
					}
				}
				// Reached when there is no active registered view or no image; for parts and
				// assemblies GetActiveView always gives null.
				PushbuttonPub.log.Err(null,"View or Image was null",null);
				return false;
			}
			finally
			{
				PushbuttonPub.log.End();
			}
		}

		public override bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2, object pImage, object pHotSpot, bool pScaleBitmap, double pBitmapScale, string pLayout)
		{
			pX1 = 0.0;
			pY1 = 0.0;
			pX2 = 0.0;
			pY2 = 0.0;

			try
			{
				PushbuttonPub.log.Begin(CLASS_NAME + "GetRectangle()");

				SwitchLayout(pLayout);

				SwView theView = GetActiveView();
				if ( theView != null && pImage != null )
				{
					try
					{
						Bitmap theBitmap = (Bitmap)pImage;
						Point hotSpot = (Point)pHotSpot;

						return theView.GetRectangle(out pX1, out pY1, out pX2, out pY2, theBitmap, hotSpot, pScaleBitmap, pBitmapScale);

					}
					catch (Exception e)
					{
						PushbuttonPub.log.Err(null,null,e);
						return false;
					}
				}
				PushbuttonPub.log.Err(null,"View or Image was null",null);
				return false;
			}
			finally
			{
				PushbuttonPub.log.End();
			}
		}

		public override bool IsActive
		{
			get
			{
				return false;
			}
		}

		public override string Name
		{
			get
			{
				if (m_oSwDoc != null)
				{
					// A saved document yields its file name without extension; for example, a path
					// ending in "Bracket.slddrw" gives "Bracket".
					string pathName = m_oSwDoc.GetPathName();
					if (pathName != null && pathName != "")
					{
						return Path.GetFileNameWithoutExtension(pathName);
					}
					string title = m_oSwDoc.GetTitle();
					// An unsaved document uses its title cut before the first " - ", so "Draw1 -
					// Sheet1" gives "Draw1"; dashIndex > 0 keeps a title that starts with " - "
					// whole.
					int dashIndex = title.IndexOf(" - ");
					if (dashIndex > 0)
					{
						title = title.Substring(0, dashIndex);
					}
					return title;
				}
				return null;
			}
		}

		public override bool OpenDoc(ref object pNativeApp, string pFileName)
		{
			return OpenDoc(ref pNativeApp, pFileName, false);
		}


		public override bool OpenDoc(ref object pNativeApp, string pFileName, bool pViewOnly)
		{
			try
			{
                APlugin.LogCallStack("OpenDoc");
                ISldWorks oApp = (ISldWorks)pNativeApp;
				string dir = Path.GetDirectoryName(pFileName);
				oApp.SetCurrentWorkingDirectory(dir);

				int docType = (int)swDocumentTypes_e.swDocNONE;

				// The extension is lower-cased, so ".SLDDRW" maps too; unknown extensions leave
				// swDocNONE as the type.
				string ext = Path.GetExtension(pFileName).ToLower();
				switch (ext)
				{
					case ".sldprt":
					case ".prt":
						docType = (int)swDocumentTypes_e.swDocPART; break;
					case ".sldasm":
					case ".asm":
						docType = (int)swDocumentTypes_e.swDocASSEMBLY; break;
					case ".slddrw":
					case ".drw":
						docType = (int)swDocumentTypes_e.swDocDRAWING; break;
				}

				// Documents always open read-only with the model loaded; pViewOnly adds the
				// view-only flag on top.
				int options = (int)swOpenDocOptions_e.swOpenDocOptions_ReadOnly +
					(int)swOpenDocOptions_e.swOpenDocOptions_LoadModel;
				if (pViewOnly)
				{
					options += (int)swOpenDocOptions_e.swOpenDocOptions_ViewOnly;
				}

				int errorCode = 0;
				int warning = 0;
				// Error and warning codes are collected but not inspected; only a null result
				// counts as failure.
				ModelDoc2 theSwDoc = oApp.OpenDoc6(pFileName, docType, options , "", ref errorCode, ref warning);

				if ( theSwDoc == null ) return false;

				// Only the first successful open binds this object: it initializes, joins the
				// plugin's document list and raises the open and then the activate notification
				// with the file name. Later opens still open the file but leave this object bound
				// to its earlier document.
				if ( !m_bInitialized )
				{
					Initialize(theSwDoc);

					((List<ANativeDoc>)m_oPlugin.NativeDocList).Add(this);
					
					m_oPlugin.OnDocOpenStub(pFileName);
					m_oPlugin.OnDocActivateStub(pFileName);
				}
				return true;
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err(CLASS_NAME + "OpenDoc()",null,e);
				return false; 
			}
		}
		
		internal delegate AddToPubDocResultEnu PlotLayoutToPubDocDelegate(PubDoc pubDoc, string[] pSheetNames, JobOpts pJobOptions, bool Silent, bool PlotByView, XmlTextWriter pXw, string pOutputFile);
		internal event PlotLayoutToPubDocDelegate		PlotLayoutToPubDocEvent;

		public AddToPubDocResultEnu PlotLayoutToPubDocStub(PubDoc pubDoc, string[] pSheetNames, JobOpts pJobOptions,
			bool Silent, bool PlotByView, XmlTextWriter pXw, string pOutputFile, Form pCallback)
		{
			// The form must implement IProgressCallback, or this cast throws; it is stored so the
			// plot loop can report progress.
			m_oCallback = (IProgressCallback)pCallback;
			
			// Control.Invoke runs the event handler synchronously on the thread that owns the form
			// and returns its boxed result, which is unboxed here to the enum.
			AddToPubDocResultEnu addToPubDocResult
				= (AddToPubDocResultEnu)pCallback.Invoke(this.PlotLayoutToPubDocEvent, new object[] { pubDoc, pSheetNames, pJobOptions, Silent, PlotByView, pXw, pOutputFile });
			return addToPubDocResult;
		}

		public override AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string[] pSheetNames, JobOpts pJobOptions, 
			bool Silent, bool PlotByView, XmlTextWriter pXw, string pOutputFile)
		{
			int sheetCount = SheetCount;
			int docType = m_oSwDoc.GetType();
			string modelText = "";

			//GET MODEL TYPE TO DISPLAY IN PROGRESS WINDOW
			switch (docType)
			{
					case (int)swDocumentTypes_e.swDocDRAWING:
						modelText = "Drawing";
						break;
					case (int)swDocumentTypes_e.swDocPART:
						modelText = "Part";
						break;
					case (int)swDocumentTypes_e.swDocASSEMBLY:
						modelText = "Assembly";
						break;
					default:
						modelText = "";
						break;
			}

			// Document and custom properties are copied into the publication before any sheet is
			// plotted.
			TransferFileProperties(pubDoc);

			// Integer division happens before the conversion to double: 3 sheets give 100/4 = 25
			// per step, so three steps total 75, and 2 sheets give 33. The divisor uses
			// SheetCount, not the number of requested sheets.
			double increment = 100 / (sheetCount + 1);

			// If pSheetNames is empty, this zero value is what gets returned.
			AddToPubDocResultEnu results = (AddToPubDocResultEnu)0;
			foreach (string sheetName in pSheetNames)
			{
                if (m_oCallback != null)
                {
                    m_oCallback.SetText("SolidWorks " + modelText + " : " + sheetName);
                }

                try
                {
                    // Each sheet gets a DrawingInfo element holding the URL-encoded output file
                    // name; the finally closes it even when plotting throws, so the XML stays
                    // balanced as the exception propagates.
                    if (pXw != null)
                    {
                        pXw.WriteStartElement("DrawingInfo");
                        pXw.WriteStartElement("FileName");
                        pXw.WriteString(WebUtil.BBUrlEncode(Path.GetFileName(pOutputFile)));
                        pXw.WriteEndElement();
                    }

				    // Each sheet receives its own copy of the job options, so changes made while
				    // plotting one sheet don't carry over to the next.
				    results = PlotLayoutToPubDoc(pubDoc, sheetName, pJobOptions.Copy(), Silent, PlotByView, pXw);
                }
                finally
                {
                    if (pXw != null)
                    {
                        pXw.WriteEndElement();
                    }
                }
                
                // The first failing sheet stops the loop and its result is returned; cancellation
                // is checked only after a sheet succeeds.
                if (results != AddToPubDocResultEnu.pbAddToPubDocSuccessful)
                {
                    return results;
                }

                if (m_oCallback != null)
                {
                    if (m_oCallback.IsAborting) return AddToPubDocResultEnu.pbUserCancelled;
                    m_oCallback.Increment(increment);
                }

                // Pumps pending window messages between sheets so the progress window repaints and
                // its cancel can register.
                Application.DoEvents();
            }

            return results;
        }

		/// <summary>
		/// Plots one sheet without writing XML by forwarding a null writer.
		/// </summary>
		private AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string pSheetName, JobOpts pJobOptions, 
			bool Silent, bool PlotByView)
		{
			return PlotLayoutToPubDoc(pubDoc, pSheetName, pJobOptions, Silent, PlotByView, null);
		}

        public override bool ConvertToU3D(string pOutFile)
        {
            // Drawings are refused, and the target must end in ".u3d" in any letter case;
            // otherwise SaveAs4 writes to that path with no options, ignores errors and warnings,
            // and only its success flag is returned.
            if (DocType == (int)swDocumentTypes_e.swDocDRAWING)
            {
                return false;
            }

            if (Path.GetExtension(pOutFile).ToLower() != ".u3d")
            {
                return false;
            }

            int errors = 0;
            int warnings = 0;
            return m_oSwDoc.SaveAs4(pOutFile, (int)swSaveAsVersion_e.swSaveAsCurrentVersion
                , 0, ref errors, ref warnings);
        }


		private void TransferFileProperties(PubDoc pPubDoc)
		{
			// Defaults to enabled. CreateSubKey opens or creates the key; if the value is absent,
			// the "" default makes Boolean.Parse throw, which is logged and leaves the flag true.
			bool enableProperties = true;
			try
			{
				RegistryKey rkFileProperties = Registry.CurrentUser.CreateSubKey(REG_FILE_PROPERTIES);
				if(rkFileProperties != null)
                {
                    string theValue = (string)rkFileProperties.GetValue(KEY_ENABLE_FILE_PROPERTIES, "");
                    rkFileProperties.Close();
                    enableProperties = Boolean.Parse(theValue); 
				}
			}
			catch(Exception e)
            {
				PushbuttonPub.log.Err("","",e);
			}

			try
			{
				//BASIC DOCUMENT PROPERTIES
				SetDocProperties(pPubDoc);

				// Custom properties are copied when either the global setting or the registry flag
				// is true, so the global setting decides only when the registry value parses as
				// false.
				if (m_oPlugin.GlobalConversionSettings.GetBool(AConversionSettings.TRANSFER_FILE_PROPERTIES) || enableProperties)
				{
					//CONFIGURATION CUSTOM PROPERTIES
					string theConfigName;
					int count;
					string[] nameArray;
					// The active configuration's own custom properties are added first, then the
					// document-level ones, all into the same publication.
					Configuration theConfig = (Configuration)m_oSwDoc.GetActiveConfiguration();
					if (theConfig != null)
					{
						theConfigName = theConfig.Name;
						count = m_oSwDoc.GetCustomInfoCount2(theConfigName);
						nameArray = (string[])m_oSwDoc.GetCustomInfoNames2(theConfigName);
						for (int i = 0; i < count; i++)
						{
							string theProp = (string)m_oSwDoc.get_CustomInfo2(theConfigName, nameArray[i]);
							string theKey = (string)nameArray[i];
							pPubDoc.AddCustomInfo(theKey, theProp);
						}
					}

					//DOCUMENT CUSTOM PROPERTIES
					count = m_oSwDoc.GetCustomInfoCount2(null);
					nameArray = (string[])m_oSwDoc.GetCustomInfoNames2(null);
					for (int i = 0; i < count; i++)
					{
						string theProp = (string)m_oSwDoc.get_CustomInfo2(null, nameArray[i]);
						string theKey = nameArray[i];
						// Document-level names containing "_PID_HLINKS" in any letter case are
						// skipped.
						if (nameArray[i].ToUpper().IndexOf("_PID_HLINKS") == -1)
						{
							pPubDoc.AddCustomInfo(theKey, theProp);
						}
					}
				}
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err("","ADDING FILE PROPERTIES FAILED",e);
			}
		}

		private void SetDocProperties(PubDoc pPubDoc)
		{
			try
			{
				// Summary fields are read from the document; an empty title falls back to the file
				// name from FullName, so a path ending in "Bracket.slddrw" gives "Bracket.slddrw".
				string title = m_oSwDoc.get_SummaryInfo((int)swSummInfoField_e.swSumInfoTitle);
				string author = m_oSwDoc.get_SummaryInfo((int)swSummInfoField_e.swSumInfoAuthor);
				string subject = m_oSwDoc.get_SummaryInfo((int)swSummInfoField_e.swSumInfoSubject);
				string lastSavedBy = m_oSwDoc.get_SummaryInfo((int)swSummInfoField_e.swSumInfoSavedBy);
				string keywords = m_oSwDoc.get_SummaryInfo((int)swSummInfoField_e.swSumInfoKeywords);
				string comment = m_oSwDoc.get_SummaryInfo((int)swSummInfoField_e.swSumInfoComment);


				if (title == null || title.Length == 0)
				{
					title = Path.GetFileName(this.FullName);
				}

				// Created and modified dates are both set to the time of publishing, not taken
				// from the document.
				pPubDoc.SetDocInfo(title, author, DateTime.Now, DateTime.Now);
				pPubDoc.AddCustomInfo("Creator", PushbuttonPub.APP_NAME + " " + PushbuttonPub.Version);

				// Optional fields are added only when non-empty; an exception is logged, and any
				// fields not yet added are skipped.
				if (comment != null && comment.Length > 0)
				{
					pPubDoc.AddCustomInfo("Comments", comment);
				}
				if (keywords != null && keywords.Length > 0)
				{
					pPubDoc.AddCustomInfo("Keywords", keywords);
				}
				if (lastSavedBy != null && lastSavedBy.Length > 0)
				{
					pPubDoc.AddCustomInfo("LastSavedBy", lastSavedBy);
				}
				if (subject != null && subject.Length > 0)
				{
					pPubDoc.AddCustomInfo("Subject", subject);
				}
			}
			catch (Exception exp)
			{
				PushbuttonPub.log.Err(null, "Error Setting Properties!", exp);
			}
		}

		public override bool Refresh()
		{
			return false;
		}

		public override PbWindowStateEnu WindowState
		{
			get	{ return PbWindowStateEnu.pbNorm ; }
		
			set {;}
		}

		public override List<string> FilterSheets(string pSheetFilter)
		{
			List<string> filters = new List<string>();

			// A string switch can match null, so null, "", "All Sheets" and "All Sheets by Name"
			// all list every sheet by index. "*Current*" gives only the current sheet, and any
			// other text passes through as a single sheet name without a check that it exists.
			switch (pSheetFilter)
			{
				case "*Current*":
					filters.Add(CurrentSheetName);
					break;
				case "All Sheets by Name":
				case "All Sheets":
				case "":
				case null:
					for (int i = 0; i < SheetCount; i++)
					{
						filters.Add(GetSheetName(i));
					}
					break;
				default:
					filters.Add(pSheetFilter);
						break;
			}

			return filters;
		}

		public Hashtable GetDependancies(bool pTraverse)
		{
			// Only drawings report dependencies; other document types return null.
			if (m_iDocType != (int)swDocumentTypes_e.swDocDRAWING)
				return null;

			string[] deps = (string[])m_oSwDoc.GetDependencies2(pTraverse, false, false);

			if (deps.Length == 0)
				return null;

			Hashtable depHash = new Hashtable();
			// The result is a flat array read in pairs, deps[0] to deps[1], deps[2] to deps[3], so
			// four entries give two table entries; a repeated even-position entry makes
			// Hashtable.Add throw.
			for (int i = 0; i < deps.Length; i+=2)
			{
				depHash.Add(deps[i],deps[i+1]);
			}
			return depHash;
		}

		public List<string> LoadConfigurations()
		{
			List<string> configList = new List<string>();
			// Drawings, and documents without configurations, return null rather than an empty
			// list.
			if (m_iDocType == (int)swDocumentTypes_e.swDocDRAWING)
				return null;

			string[] configNames = (string[])m_oSwDoc.GetConfigurationNames();

			if (configNames.Length == 0)
				return null;

			foreach (string i in configNames)
			{
				configList.Add(i);
			}
			return configList;
		}

		public List<string> LoadConfigurations(string pPath)
		{
			List<string> configList = new List<string>();

            // Walks the documents open in the application and matches pPath by exact,
            // case-sensitive comparison; a path that isn't open returns null.
            for (ModelDoc2 swDoc = (ModelDoc2)((ISldWorks)m_oPlugin.NativeApp).GetFirstDocument(); swDoc != null; swDoc = (ModelDoc2)swDoc.GetNext())
			{
				if (swDoc.GetPathName() == pPath)
				{
                    string[] configNames = (string[])swDoc.GetConfigurationNames();

					if (configNames.Length == 0)
						return null;

					foreach (string i in configNames)
					{
						configList.Add(i);
					}
					return configList;
				}
			}
			return null;
		}

		public string GetActiveConfiguration(string pPath)
		{
            // Same walk as LoadConfigurations(string); the first open document whose path matches
            // returns the name of its active configuration.
            for (ModelDoc2 swDoc = (ModelDoc2)((ISldWorks)m_oPlugin.NativeApp).GetFirstDocument(); swDoc != null; swDoc = (ModelDoc2)swDoc.GetNext())
			{
				if (swDoc.GetPathName() == pPath)
				{
                    return ((Configuration)swDoc.GetActiveConfiguration()).Name;
				}
			}
			return null;
		}


		public string GetModelText()
		{
			switch (m_iDocType)
			{
				case (int)swDocumentTypes_e.swDocDRAWING:
					return "Drawing";
				case (int)swDocumentTypes_e.swDocPART:
					return "Part";
				case (int)swDocumentTypes_e.swDocASSEMBLY:
					return "Assembly";
				default:
					return "";
			}
		}

		public bool ReleaseView(ModelView pView)
		{
			try
			{
				// Drops the wrapper for the view and returns true whether or not the view was
				// registered.
				if (m_oViews.Contains(pView))
				{
					SwView theView = (SwView)m_oViews[pView];
					m_oViews.Remove(pView);
					pView = null;
				}

				return true;
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err(CLASS_NAME + "ReleaseView()", null, e);
				return false;
			}
		}


		public bool DestroyDoc()
		{
			try
			{
				((List<ANativeDoc>)m_oPlugin.NativeDocList).Remove(this);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}


		public ModelDoc2 SwDoc
		{
			get { return m_oSwDoc; }
		}

		public int DocType
		{
			get { return m_iDocType; }
		}


		public int OnDestroy()
		{
			// Detaches, then removes this object from the plugin's list, and reports success
			// whatever either step returned.
			Detach();
			DestroyDoc();
			return SWE_SUCCESS;
		}

		public int OnNewSelection()
		{
			return SWE_SUCCESS;
		}


		private int OnFileSave(string pFileName)
		{
			// Forwards the saved file name to the plugin.
			m_oPlugin.OnDocSaveStub(pFileName);
			return SWE_SUCCESS;
		}

		//SERIALIIZATION  - NATIVE DATA
		public int OnLoadFromStorage()
		{
			try
			{
				// The table is cleared first, so a document without stored data ends with an empty
				// table.
				m_oNativeData.Clear();
				if (m_oSwDoc != null)
				{
					// Opened for reading; the finally releases the storage on every path, pairing
					// with this get.
					SwStream theStream = new SwStream((System.Runtime.InteropServices.ComTypes.IStream)m_oSwDoc.IGet3rdPartyStorage(SERIALIZATION_KEY, false));
					if (theStream != null)
					{
						StreamReader theReader = new StreamReader(theStream);

						// The first line is a version number, and data written below 3.0 is
						// ignored. With an empty stream ReadLine gives null and Double.Parse
						// throws ArgumentNullException, which is handled below as having no data.
						if (!(Double.Parse(theReader.ReadLine()) < 3.0))
						{
							string theProp = null;

							// Each record is a key line, a count line and then that many value
							// lines; for example "A", "2", "x", "y" adds A mapped to {x, y}.
							while ((theProp = theReader.ReadLine()) != null)
							{
								int count = int.Parse(theReader.ReadLine());
								string[] theData = new string[count];
								for (int i = 0; i < count; i++)
								{
									theData[i] = theReader.ReadLine();
								}
								m_oNativeData.Add(theProp,theData);
							}
						}
						theReader.Close();
					}
				}
				return SWE_SUCCESS;
			}
			catch (ArgumentNullException)
			{
				//WE'LL JUST IGNORE THIS ERROR BECAUSE THERE'S PROBABLY
				//NO APPLICATION DATA
				return SWE_SUCCESS;
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err(CLASS_NAME + "OnLoadFromStorage()",null,e);
				// Failures are only logged; the handler still returns success.
				return SWE_SUCCESS;
			}
			finally
			{
				if (m_oSwDoc != null)
				{
					m_oSwDoc.IRelease3rdPartyStorage(SERIALIZATION_KEY);
				}
			}
		}

		private int OnSaveToStorage()
		{
			try
			{
				if (m_oSwDoc != null)
				{
					// Opened for writing, producing the layout OnLoadFromStorage reads: "3.0",
					// then for each key its name, its value count and its values.
					SwStream theStream = new SwStream((System.Runtime.InteropServices.ComTypes.IStream)m_oSwDoc.IGet3rdPartyStorage(SERIALIZATION_KEY, true));
					if (theStream != null)
					{
						StreamWriter theWriter = new StreamWriter(theStream);

						//FORMAT IDENTIFIER, UPDATE WHEN NEW INFORMATION IS ADDED
						theWriter.WriteLine("3.0");
						foreach (string theKey in m_oNativeData.Keys)
						{
							string[] theArray = (string[])m_oNativeData[theKey];
							theWriter.WriteLine(theKey);
							theWriter.WriteLine(theArray.Length);
							foreach (string theProp in theArray)
							{
								theWriter.WriteLine(theProp);
							}
						}
						// Closing the writer flushes buffered text into the stream before the
						// finally releases the storage.
						theWriter.Close();
					}
				}
				return SWE_SUCCESS;
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err(CLASS_NAME + "OnSaveToStorage()",null,e);
				return SWE_SUCCESS;
			}
			finally
			{
				if (m_oSwDoc != null)
				{
					m_oSwDoc.IRelease3rdPartyStorage(SERIALIZATION_KEY);
				}
			}
		}

		private int OnNewView(object viewBeingAdded)
		{
			ModelView theView = (ModelView)viewBeingAdded;
			// A view gets only one wrapper; repeated notifications for the same view are ignored.
			if (!m_oViews.Contains(theView))
			{
				SwView theSwView = new SwView(this,theView);
				theSwView.Attach();
				m_oViews.Add(theView,theSwView);
			}
			return SWE_SUCCESS;
		}

		private SwView GetActiveView()
		{
			// Only drawing documents resolve an active view, and only if it was registered through
			// OnNewView; parts and assemblies always get null.
			if (m_iDocType == (int)swDocumentTypes_e.swDocDRAWING)
			{
				ModelView theView = (ModelView)m_oSwDoc.ActiveView;
				if (m_oViews.Contains(theView))
				{
					return (SwView)m_oViews[theView];
				}
				return null;
			}
			return null;
		}
	}
}
