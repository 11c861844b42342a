/*
 * Lets the user pick a document management configuration, or the local disk entry, from a list and
 * log it in or out. Each static entry method builds a dialog, sets the title and filter flags, and
 * shows it modally. The form's Load event fills the list through OnADMSStateUpdate, so flags set
 * after construction still apply. Selection changes run UpdateButtons, which also stores the
 * selected config in m_DMSConfig, and the entry methods read that field back after OK. The
 * constructor subscribes to the manager's state event, and closing unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using Mirilix.Properties;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.DMS.DMSDialogs
{
	public partial class DialogSelectDMS : Dialog
	{
		/// <summary>
		/// Config chosen by the user, written by UpdateButtons and the list handlers; it is null
		/// when the selected row is not a config.
		/// </summary>
		private ADMSConfig m_DMSConfig;
		/// <summary>
		/// Disk entry, always appended last to the list and compared by reference to tell a disk
		/// choice from a server choice.
		/// </summary>
		private ADMSConfig m_WinFileADMSConfig;
		/// <summary>
		/// When true, the list shows the project-free set and the offline flag is ignored.
		/// </summary>
		private bool m_FilterProjects;
		private bool m_AllowWorkingOffline;

		public DialogSelectDMS()
		{
			m_AllowWorkingOffline = true;
			m_FilterProjects = false;

			DMSManager manager = DMSManager.Get();

			m_DMSConfig = null;

			//add win file config for dialog only
			m_WinFileADMSConfig = manager.DMSWinFileConfig;
			m_WinFileADMSConfig.Site = Resources.StrFromDisk; //change the display text
			m_WinFileADMSConfig.Refresh();

			InitializeComponent();

			manager.OnDMSStateUpdate += new HandlerADMS( OnADMSStateUpdate );
		}

		/// <summary>
		/// Returns OK with the config only for a server entry. Choosing the disk entry gives Retry
		/// with pDMSItem null, and any other close gives Cancel.
		/// </summary>
		public static DialogResult OpenFileSelect( IWin32Window pOwner, bool pAllowWorkingOffline, bool pFilterProjects, out ADMSConfig pDMSItem )
		{
			pDMSItem = null;
			using DialogSelectDMS dialog = new DialogSelectDMS();
			dialog.Text = Resources.StrSelectDMSToOpenFileFrom;
			dialog.m_FilterProjects = pFilterProjects;
			dialog.m_AllowWorkingOffline = pAllowWorkingOffline;
			if ( dialog.ShowDialog( pOwner ) == DialogResult.OK )
			{
				if ( dialog.m_DMSConfig != dialog.m_WinFileADMSConfig ) //the function overrides Win File
				{
					pDMSItem = dialog.m_DMSConfig;
					return DialogResult.OK;
				}
				return DialogResult.Retry;
			}
			return DialogResult.Cancel;
		}
		/// <summary>
		/// Same result rules as OpenFileSelect, without the project filter.
		/// </summary>
		public static DialogResult SaveAsSelect( IWin32Window pOwner, bool pAllowWorkingOffline, out ADMSConfig pDMSItem )
		{
			pDMSItem = null;
			using DialogSelectDMS dialog = new DialogSelectDMS();
			dialog.Text = Resources.StrSelectDMSToSaveFileTo;
			dialog.m_AllowWorkingOffline = pAllowWorkingOffline;
			if ( dialog.ShowDialog( pOwner ) == DialogResult.OK )
			{
				if ( dialog.m_DMSConfig != dialog.m_WinFileADMSConfig ) //the function overrides Win File
				{
					pDMSItem = dialog.m_DMSConfig;
					return DialogResult.OK;
				}
				return DialogResult.Retry;
			}
			return DialogResult.Cancel;
		}
		/// <summary>
		/// Same result rules as OpenFileSelect, without the project filter.
		/// </summary>
		public static DialogResult FolderSelect( IWin32Window pOwner, bool pAllowWorkingOffline, out ADMSConfig pDMSItem )
		{
			pDMSItem = null;
			using DialogSelectDMS dialog = new DialogSelectDMS();
			dialog.Text = Resources.StrSelectDMSFolderToSaveFileTo;
			dialog.m_AllowWorkingOffline = pAllowWorkingOffline;
			if ( dialog.ShowDialog( pOwner ) == DialogResult.OK )
			{
				if ( dialog.m_DMSConfig != dialog.m_WinFileADMSConfig ) //the function overrides Win File
				{
					pDMSItem = dialog.m_DMSConfig;
					return DialogResult.OK;
				}
				return DialogResult.Retry;
			}
			return DialogResult.Cancel;
		}


		/// <summary>
		/// Load handler that rebuilds the list with no item to focus.
		/// </summary>
		void OnADMSStateUpdate( object sender, EventArgs e )
		{
			OnADMSStateUpdate( (ADMSConfig)null );
		}

		/// <summary>
		/// Rebuilds the list from the manager after ResetADMSItems, then selects pFocus if it is in
		/// the list. Otherwise it selects the last row, which is the disk entry because it is
		/// appended after the others. That entry is always added, so the last-row index is never
		/// negative. Ends by refreshing the buttons.
		/// </summary>
		void OnADMSStateUpdate( ADMSConfig pFocus )
		{
			//Remember columns
			FormsUtil.LayoutListViewColumns( listViewDMS );

			DMSManager manager = DMSManager.Get();
			manager.ResetADMSItems();

			listViewDMS.Items.Clear();

			List<ADMSConfig> itemsToAdd = null;
			// Project filtering takes precedence over the offline setting.
			if ( m_FilterProjects )
			{
				itemsToAdd = manager.ADMSConfigsFilteredNoProjects;
			}
			else
			{
				itemsToAdd = m_AllowWorkingOffline ? manager.ADMSConfigsFiltered : manager.ADMSConfigsFilteredNoWorkingOffline;
			}
			listViewDMS.Items.AddRange( itemsToAdd.ToArray() );

			//Add Win File config here so we dont attempt to save it
			listViewDMS.Items.Add( m_WinFileADMSConfig );

			//Select the recently added item if possible
			if ( pFocus != null && listViewDMS.Items.Contains( pFocus ) )
			{
				pFocus.Selected = true;
				listViewDMS.EnsureVisible( pFocus.Index );
			}
			else
			{
				listViewDMS.Items[ listViewDMS.Items.Count - 1 ].Selected = true;
			}

			UpdateButtons();
		}

		void DialogSelectDMS_FormClosing( object sender, FormClosingEventArgs e )
		{
			listViewDMS.Items.Clear(); //so we aren't disposed if it is registered as an ADMS Config
			DMSManager.Get().OnDMSStateUpdate -= new HandlerADMS( OnADMSStateUpdate );
		}

		/// <summary>
		/// State-change callback that may arrive off the UI thread. It re-posts itself through
		/// BeginInvoke on the parent control, and touches the buttons only once this form's handle
		/// exists.
		/// </summary>
		private void OnADMSStateUpdate( ADMS dms )
		{
			if ( Redline.Core.ParentControl.InvokeRequired )
			{
				Redline.Core.ParentControl.BeginInvoke( new HandlerADMS( OnADMSStateUpdate ), dms );
				return;
			}

			if ( this.IsHandleCreated )
			{
				UpdateButtons();
			}
		}

		/// <summary>
		/// Double-clicking a single config accepts the dialog, which closes it with m_DMSConfig as
		/// the result.
		/// </summary>
		void listViewDMS_DoubleClick( object sender, EventArgs e )
		{
			if ( listViewDMS.SelectedItems.Count == 1 )
			{
				m_DMSConfig = listViewDMS.SelectedItems[ 0 ] as ADMSConfig;
				if ( m_DMSConfig != null )
				{
					DialogResult = DialogResult.OK;
				}
			}
		}

		void listViewDMS_SelectedIndexChanged( object sender, EventArgs e )
		{
			UpdateButtons();
		}

		void buttonDMSLogin_Click( object sender, EventArgs e )
		{
			if ( listViewDMS.SelectedItems.Count == 1 )	//only one allowed to be selected
			{
				m_DMSConfig = listViewDMS.SelectedItems[ 0 ] as ADMSConfig;
				if ( m_DMSConfig != null )
				{
					// These are the same states in which UpdateButtons enables the login button.
					if ( m_DMSConfig.DMSState == DMSState.ready
							|| m_DMSConfig.DMSState == DMSState.loggedOut
							|| m_DMSConfig.DMSState == DMSState.error )
					{
						m_DMSConfig.DMS.Login();
					}
				}
			}
		}

		void buttonDMSLogout_Click( object sender, EventArgs e )
		{
			if ( listViewDMS.SelectedItems.Count == 1 )	//only one allowed to be selected
			{
				m_DMSConfig = listViewDMS.SelectedItems[ 0 ] as ADMSConfig;
				m_DMSConfig.DMS.Logout();
			}
		}

		/// <summary>
		/// Enables login, logout and OK from the selected config's refreshed state; for example,
		/// loggedIn enables only logout, and error enables login but disables OK. No selection, or
		/// a row that is not a config, disables OK.
		/// </summary>
		private void UpdateButtons()
		{
			if ( listViewDMS.SelectedItems != null && listViewDMS.SelectedItems.Count == 1 )
			{
				m_DMSConfig = listViewDMS.SelectedItems[ 0 ] as ADMSConfig;
				if ( m_DMSConfig != null )
				{
					m_DMSConfig.Refresh();
					switch ( m_DMSConfig.DMSState )
					{
						case DMSState.start:
						case DMSState.initializing:
							buttonDMSLogout.Enabled = false;
							buttonDMSLogin.Enabled = false;
							break;
						case DMSState.error:
						case DMSState.ready:
						case DMSState.loggedOut:
							buttonDMSLogin.Enabled = true;
							buttonDMSLogout.Enabled = false;
							break;
						case DMSState.loggedIn:
							buttonDMSLogout.Enabled = true;
							buttonDMSLogin.Enabled = false;
							break;
					}

					//allow out of error buttons
					this.buttonOK.Enabled = m_DMSConfig.DMSState == DMSState.error ? false : true;
					return;
				}
				this.buttonOK.Enabled = false;
				return;
			}
			//no DMS item
			buttonDMSLogin.Enabled = false;
			buttonDMSLogout.Enabled = false;
			this.buttonOK.Enabled = false;
		}

		/// <summary>
		/// Adds a new config through the edit dialog, registers it with the manager and rebuilds
		/// the list with the new item focused.
		/// </summary>
		private void buttonAdd_Click( object sender, EventArgs e )
		{
			using DialogEditDMS editDMS = new DialogEditDMS();
			editDMS.Add( listViewDMS.Items.Count, null, null );
			if ( editDMS.ShowDialog() == DialogResult.OK )
			{
				Redline.Core.DMSManager.Add( editDMS.DMSItem );
				OnADMSStateUpdate( editDMS.DMSItem );
			}
		}
	}
}
