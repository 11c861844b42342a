/*
 * Forwards each settings change from the session finalization UI onto the view model supplied at
 * construction, so the model holds all of the state and the controller keeps none of its own. Each
 * Enable/Disable pair writes true or false to the same model flag. The Set methods copy their
 * argument across unchanged, with no check for null or empty paths.
 */
using static DradeZa.APreferences;
using Mirilix.Studio.Client;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Sessions.Finalization;
using System.Collections.Generic;

namespace Mirilix.Windows.Tabs.Studio.Controllers
{
	public class FinalizeSessionViewController : IFinalizeSessionViewController
	{
		#region Public Members

		/// <summary>
		/// Returns the same instance passed to the constructor, so anyone reading it sees every
		/// change these methods make.
		/// </summary>
		public IFinalizeSessionViewModel Model { get { return this.finalizeSessionViewModel; } }

		#endregion Public Members

		#region Constructors

		public FinalizeSessionViewController(IFinalizeSessionViewModel pModel)
		{
			this.finalizeSessionViewModel = pModel;
		}

		#endregion Constructors

		#region Public Methods

		public void EnableGenerateReport()
		{
			this.Model.ReportEnabled = true;
		}

		public void DisableGenerateReport()
		{
			this.Model.ReportEnabled = false;
		}

		public void EnableCloseFiles()
		{
			this.Model.CloseFiles = true;
		}

		public void DisableCloseFiles()
		{
			this.Model.CloseFiles = false;
		}

		public void EnableSessionSubfolder()
		{
			this.Model.SessionSubfolderEnabled = true;
		}

		public void DisableSessionSubfolder()
		{
			this.Model.SessionSubfolderEnabled = false;
		}

		public void SetSaveOption(SaveOption pSaveOption)
		{
			this.Model.SaveOption = pSaveOption;
		}

		public void SetSpecifiedFolderPath(string pFolderPath)
		{
			this.Model.SpecifiedFolderPath = pFolderPath;
		}

		public void SetReportFolderPath(string pFolderPath)
		{
			this.Model.ReportPath = pFolderPath;
		}

		public void ValidateSettings()
		{
		}

		/// <summary>
		/// Adds and removes go straight to the model's UserIds collection, so how duplicate or
		/// absent ids are handled depends on that collection.
		/// </summary>
		public void AddUser(string pUserId)
		{
			this.Model.UserIds.Add(pUserId);
		}

		public void RemoveUser(string pUserId)
		{
			this.Model.UserIds.Remove(pUserId);
		}

		#endregion Public Methods

		#region Private Fields

		private readonly IFinalizeSessionViewModel finalizeSessionViewModel;

		#endregion Private Fields
	}
}
