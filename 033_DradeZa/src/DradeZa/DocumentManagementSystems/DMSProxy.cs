/*
 * Passes its overridden DMS operations on to an ADMSBridge set through Instance, with one shared
 * object created lazily by DMSProxyStudio behind a private constructor. Each call reads Instance
 * again, so the bridge can be set or replaced at any time. Until a bridge is set, the operations
 * fall back to fixed results: false for login and logout, Retry from the dialogs, null documents,
 * FileNotFound from OpenFile and an empty source path. Initialize still runs the base
 * initialization either way and, with no bridge, marks the item's DMS as initializing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DradeZa.Languages;

namespace DradeZa.DocumentManagementSystems
{
	public class DMSProxy : ADMS
	{
		#region Static DMS Interface

		#region Static Fields

		private static DMSProxy m_oDMSSingleton;

		#endregion Static Fields

		#region Static Properties

		public static DMSProxy DMSProxyStudio
		{
			get
			{
				// Created on first read and reused for every later read.
				if (m_oDMSSingleton == null)
				{
					m_oDMSSingleton = new DMSProxy();
				}
				return m_oDMSSingleton;
			}
		}
		// End DMSProxyStudio

		#endregion Static Properties

		private DMSProxy()
		{ }
		// End Constructor

		#endregion Static DMS Interface

		ADMSBridge m_oAdmsBridge;

		#region Properties

		/// <summary>
		/// Setting this to null makes every forwarding call use its fallback result again.
		/// </summary>
		public ADMSBridge Instance
		{
			set { m_oAdmsBridge = value; }
			get { return m_oAdmsBridge; }
		}
		// End Instance

		#endregion Properties

		public override Boolean Login()
		{
			return (Instance != null && Instance.Login());
		}
		// End Login()

		protected override Boolean LogoutInternal()
		{
			return (Instance != null && Instance.LogoutInternal());
		}
		// End LogoutInternal()

		protected override DialogResult OpenFilesDlg(String pInitialDirectory, Boolean pReadOnly, Boolean pMultiSelect, DMSFileFilterType pDMSFileFilter, out List<ADMSDocument> pDMSDocumentList)
		{
			if (Instance != null) { return Instance.OpenFilesDlg(pInitialDirectory, pReadOnly, pMultiSelect, pDMSFileFilter, out pDMSDocumentList); }
			
			// The out list must be assigned before returning; an empty list is given so callers
			// can iterate without a null check.
			pDMSDocumentList = new List<ADMSDocument>(); // We don't want null!

			return DialogResult.Retry;
		}
		// End OpenFilesDlg(...)

		protected override DialogResult SaveAsDlg(Document pDocument, String pFileName, bool pPromptOverwrite, bool pUseDocumentNameForOverwrite, out ADMSDocument pDMSDocument)
		{
			if (Instance != null) { return Instance.SaveAsDlg(pDocument, pFileName, pPromptOverwrite, pUseDocumentNameForOverwrite, out pDMSDocument); }
			pDMSDocument = null;
			return DialogResult.Retry;
		}
		// End SaveAsDlg(...)

		protected override Document OpenFile(String pFilePath, Boolean pCheckOut, out Documents.DocumentOpenResultEnu dore)
		{
			if (Instance != null) { return Instance.OpenFile(pFilePath, pCheckOut, out dore); }
			
			// With no bridge, the open is reported as FileNotFound and no document is returned.
			dore = Documents.DocumentOpenResultEnu.FileNotFound;

			return null;
		}
		// End OpenFile(...)

		protected override ADMSDocument OpenFileDMSDocument(String pFilePath, Boolean pCheckOut)
		{
			if (Instance != null)
			{
				DradeZa.Documents.DocumentOpenResultEnu dore;
				// The open result is discarded; the caller gets the opened document's DMS
				// document, or null if opening failed.
				Document oDocument = Instance.OpenFile(pFilePath, pCheckOut, out dore);
				return (oDocument != null ? oDocument.DMSDocument : null);
			}
			return null;
		}

		// End OpenFileDMSDocument(...)

		protected override ADMSDocument IsDMSDocument(String pFilePath)
		{
			if (Instance != null) { return Instance.IsDMSDocument(pFilePath); }
			return null;
		}
		// End IsDMSDocument(...)

		protected override ADMSDocument CheckOut(String pDMSFilePath, Boolean pSharePointReadonlyFlag = true)
		{
			// pSharePointReadonlyFlag is not forwarded; the bridge receives only the file path.
			if (Instance != null) { return Instance.CheckOut(pDMSFilePath); }
			return null;
		}
		// End CheckOut(...)

		public override void Initialize(ADMSItem pDMSItem)
		{
			base.Initialize(pDMSItem);

			// Runs after the base initialization in both cases; without a bridge, the item's DMS
			// state is set to initializing.
			if (Instance != null) { Instance.Initialize(pDMSItem); }
			else { pDMSItem.DMS.DMSState = ADMSState.initializing; }
		}
		// End Initialize(...)

		public override void Uninitialize()
		{
			if (Instance != null) { Instance.Uninitialize(); }
		}
		// End Uninitialize()

		public override String SourcePath
		{
			// An empty string is returned while no bridge is set.
			get { return (Instance != null ? Instance.SourcePath : String.Empty); }
		}
		// End SourcePath

		protected override void OpenNonPDFFile(String pFilePath, Boolean pCheckout)
		{
			if (Instance != null)
			{ Instance.OpenNonPDFFile(pFilePath, pCheckout); }
		}
		// End OpenNonPDFFile(...)
	}
	// End DMSProxy

}
// End Namespace DradeZa.DocumentManagementSystems
