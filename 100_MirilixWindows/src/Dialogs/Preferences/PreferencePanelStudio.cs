/*
 * Shows the Studio account and general preferences and writes them back. LoadSettings copies four
 * check boxes from APreferences.Keg and fills the server combo box. SaveSettings writes the check
 * boxes and the trimmed email back, saves the server list, pushes the checkout flag into the
 * Studio DMS config and switches server if the combo text differs from the stored URL. Client
 * sign-in, sign-out and auto-login events are marshaled to the invoker thread and then update the
 * single login/logout button and which controls are enabled. Handlers attached in the constructor
 * and OnLoad are removed again in Dispose.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs.Preferences;
using Mirilix.Framework.DMS;
using DradeZa;
using DradeZa.Util;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Specifications;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.Views;

namespace Mirilix.Windows.Dialogs.Preferences
{
	public class PreferencePanelStudio : Mirilix.Framework.Dialogs.Preferences.Panels.APreferencePanel
	{
		/// <summary>
		/// Serves both as this panel's Key and as the DockTabs key used to find the Studio dock
		/// tab.
		/// </summary>
		public const string KEY = "Studio";

		/// <summary>
		/// Designer component container; Dispose disposes it only when it is not null.
		/// </summary>
		private IContainer components;
		private Label labelEmail;
		private TextBox textBoxLoginEmail;
		private Button buttonLogin;
		private LinkLabel linkLabelLostPassword;
		private CheckBox checkBoxEnableFlash;
		private GroupBox groupBoxAccount;
		private GroupBox groupBoxGeneral;
		private Label labelServer;
		private CheckBox checkBoxCheckoutOnOpen;
		private CheckBox checkBoxToolbarIntegration;
		private LinkLabel linkLabelNotificationPreferences;
		private ComboBox comboBoxServer;
		private Button buttonManageServers;
		private CheckBox checkBoxProxy;

		/// <summary>
		/// Attaches OnServersChanged to the server provider with Delegate.Combine, so the combo box
		/// items are rebuilt whenever the provider raises ServersChangedEvent; Dispose detaches it
		/// with Delegate.Remove.
		/// </summary>
		public PreferencePanelStudio()
		{
			this.InitializeComponent();
			IServersProvider serversProvider = ((IStudioContainerInternal)StudioContainer.Instance).ResolveServerProvider();
			serversProvider.ServersChangedEvent = (EventHandler)Delegate.Combine(serversProvider.ServersChangedEvent, new EventHandler(this.OnServersChanged));
		}

		private void OnServersChanged(object sender, EventArgs e)
		{
			this.LoadServers();
		}

		public override string Category
		{
			get
			{
				return Resources.StrPreferencePanelStudio;
			}
		}

		public override string Key
		{
			get
			{
				return KEY;
			}
		}

		/// <summary>
		/// Requires the dock tab registered under KEY to be a DockTabStudio; the as-cast gives null
		/// otherwise, and reading StudioPanel from it would then throw.
		/// </summary>
		protected Mirilix.Windows.Tabs.Studio.StudioPanel StudioPanel
		{
			get
			{
				DockTabStudio dockTabStudio = Mirilix.Framework.Redline.Core.DockTabs[KEY] as DockTabStudio;
				return dockTabStudio.StudioPanel;
			}
		}

		protected IStudioClient StudioClient
		{
			get
			{
				return StudioManager.Client;
			}
		}

		/// <summary>
		/// Checks the raw combo text with ServerHostnameSpecification; on a mismatch it shows an
		/// error message before returning false.
		/// </summary>
		public override bool ValidateSettings()
		{
			ServerHostnameSpecification specification = new ServerHostnameSpecification();
			string text = this.comboBoxServer.Text;
			bool result = specification.IsSpecifiedBy(text);
			if (!result)
			{
				Mirilix.Framework.Redline.Core.DoErrorMessage(Resources.ErrStrPleaseCheckYourServerNameAndTryAgain);
			}
			return result;
		}

		/// <summary>
		/// Subscribes the four client events and sets the button text and server lock from the
		/// current mode; Inactive matches no case here, so the designer defaults stay until
		/// LoadSettings runs.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.StudioClient.SignedInEvent += new EventHandler<SignedInEventArgs>(this.OnSignedIn);
			this.StudioClient.SignOutEvent += new EventHandler<EventArgs>(this.OnSignOut);
			this.StudioClient.StartAutoLoginEvent += new EventHandler<EventArgs>(this.OnStartAutoLogin);
			this.StudioClient.StopAutoLoginEvent += new EventHandler<EventArgs>(this.OnStopAutoLogin);
			switch (this.StudioClient.Mode)
			{
			case StudioClientMode.Online:
				this.buttonLogin.Text = Resources.StrLogout;
				this.comboBoxServer.Enabled = false;
				break;
			case StudioClientMode.Disconnected:
			case StudioClientMode.DisconnectedOverride:
				this.buttonLogin.Text = Resources.StrLogin;
				this.comboBoxServer.Enabled = true;
				break;
			}
			// base.Controls holds only the two group boxes, and disabling a group box also
			// disables everything inside it, so while auto-login is not ready the whole panel is
			// inert until OnStopAutoLogin re-enables it.
			bool enabled = this.StudioClient.AutoLoginReady();
			foreach (Control value in base.Controls)
			{
				value.Enabled = enabled;
			}
		}

		private void OnStopAutoLogin(object sender, EventArgs e)
		{
			// When called off the invoker's thread, BeginInvoke queues the same handler with the
			// same arguments and this call returns at once; the queued call then takes the UI
			// branch.
			if (global::Revu.Application.GetInvoker().InvokeRequired)
			{
				global::Revu.Application.GetInvoker().BeginInvoke(new Action<object, EventArgs>(this.OnStopAutoLogin), new object[]
				{
					sender,
					e
				});
				return;
			}
			foreach (Control value in base.Controls)
			{
				value.Enabled = true;
			}
			// Re-applies the rule used throughout the panel: the server can be changed only while
			// the client is not Online.
			this.comboBoxServer.Enabled = (StudioManager.Client.Mode != StudioClientMode.Online);
		}

		/// <summary>
		/// Disables both group boxes for the duration of auto-login, after the same thread
		/// marshaling as the other client handlers.
		/// </summary>
		private void OnStartAutoLogin(object sender, EventArgs e)
		{
			if (global::Revu.Application.GetInvoker().InvokeRequired)
			{
				global::Revu.Application.GetInvoker().BeginInvoke(new Action<object, EventArgs>(this.OnStartAutoLogin), new object[]
				{
					sender,
					e
				});
				return;
			}
			foreach (Control value in base.Controls)
			{
				value.Enabled = false;
			}
		}

		/// <summary>
		/// Unlike OnSignedIn, this takes the button text from SignedIn rather than from a mode
		/// value.
		/// </summary>
		private void OnSignOut(object sender, EventArgs e)
		{
			if (global::Revu.Application.GetInvoker().InvokeRequired)
			{
				global::Revu.Application.GetInvoker().BeginInvoke(new Action<object, EventArgs>(this.OnSignOut), new object[]
				{
					sender,
					e
				});
				return;
			}
			this.UpdateLoginButtonText();
			this.comboBoxServer.Enabled = (StudioManager.Client.Mode != StudioClientMode.Online);
		}

		/// <summary>
		/// A single button toggles between signing in and signing out, and its caption follows
		/// SignedIn.
		/// </summary>
		private void UpdateLoginButtonText()
		{
			if (StudioManager.Client.SignedIn)
			{
				this.buttonLogin.Text = Resources.StrLogout;
				return;
			}
			this.buttonLogin.Text = Resources.StrLogin;
		}

		/// <summary>
		/// Takes the caption from the event's mode, so DisconnectedOverride counts as signed in and
		/// shows Logout. The server lock still uses the client's current Mode.
		/// </summary>
		private void OnSignedIn(object sender, SignedInEventArgs e)
		{
			if (global::Revu.Application.GetInvoker().InvokeRequired)
			{
				global::Revu.Application.GetInvoker().BeginInvoke(new Action<object, SignedInEventArgs>(this.OnSignedIn), new object[]
				{
					sender,
					e
				});
				return;
			}
			switch (e.Mode)
			{
			case StudioClientMode.Disconnected:
				this.buttonLogin.Text = Resources.StrLogin;
				break;
			case StudioClientMode.Online:
			case StudioClientMode.DisconnectedOverride:
				this.buttonLogin.Text = Resources.StrLogout;
				break;
			}
			this.comboBoxServer.Enabled = (StudioManager.Client.Mode != StudioClientMode.Online);
		}

		/// <summary>
		/// UpdateLoginButtonText runs before LoadServers, and LoadServers then overwrites the email
		/// box and the combo text. Inactive enables the server combo here, although OnLoad leaves
		/// it unchanged.
		/// </summary>
		public override void LoadSettings()
		{
			this.checkBoxCheckoutOnOpen.Checked = APreferences.Keg.DMSProjectsCheckoutOnOpen;
			this.checkBoxEnableFlash.Checked = APreferences.Keg.SessionEnableFlash;
			this.checkBoxToolbarIntegration.Checked = APreferences.Keg.StudioToolbarIntegrationOnly;
			this.checkBoxProxy.Checked = APreferences.Keg.StudioForceProxyUse;
			this.UpdateLoginButtonText();
			this.LoadServers();
			switch (this.StudioClient.Mode)
			{
			case StudioClientMode.Disconnected:
			case StudioClientMode.DisconnectedOverride:
			case StudioClientMode.Inactive:
				this.comboBoxServer.Enabled = true;
				return;
			case StudioClientMode.Online:
				this.comboBoxServer.Enabled = false;
				return;
			default:
				return;
			}
		}

		/// <summary>
		/// Rebuilds the items from the provider. A URL is added only when the list does not already
		/// hold it as an exact, case-sensitive string, so two configs sharing one URL give a single
		/// entry. The email and combo text come from the active config, or else from the
		/// credentials provider and the provider URL.
		/// </summary>
		private void LoadServers()
		{
			IServersProvider serversProvider = ((IStudioContainerInternal)StudioContainer.Instance).ResolveServerProvider();
			this.comboBoxServer.Items.Clear();
			foreach (ServerConfig current in serversProvider.Servers)
			{
				if (!this.comboBoxServer.Items.Contains(current.ServerURL))
				{
					this.comboBoxServer.Items.Add(current.ServerURL);
				}
			}
			ServerConfig active = serversProvider.Active;
			if (active != null)
			{
				this.textBoxLoginEmail.Text = active.ServerUserName;
				this.comboBoxServer.Text = active.ServerURL;
			}
			else
			{
				this.textBoxLoginEmail.Text = ((IStudioContainerInternal)StudioContainer.Instance).ResolveCredentialsProvider().UserName;
				this.comboBoxServer.Text = ((IStudioContainerInternal)StudioContainer.Instance).ResolveServerProvider().URL;
			}
			// Appended after the URLs so the separator and the manage-servers entry are always the
			// last two items. comboBoxServer_Changed and comboBoxServer_DrawItem recognise both by
			// their text.
			this.comboBoxServer.Items.Add("-");
			this.comboBoxServer.Items.Add(Resources.StrManageServersDot3X);
		}

		/// <summary>
		/// Matches ServerURL ignoring case, so text that differs from a stored URL only in letter
		/// case still finds its user name; with no match the email box is cleared.
		/// </summary>
		private void UpdateUserNameForServer()
		{
			IServersProvider serversProvider = ((IStudioContainerInternal)StudioContainer.Instance).ResolveServerProvider();
			string specifiedServer = this.comboBoxServer.Text;
			ServerConfig serverConfig = serversProvider.Servers.FirstOrDefault((ServerConfig p) => p.ServerURL.Equals(specifiedServer, StringComparison.InvariantCultureIgnoreCase));
			if (serverConfig != null)
			{
				this.textBoxLoginEmail.Text = serverConfig.ServerUserName;
				return;
			}
			this.textBoxLoginEmail.Text = string.Empty;
		}

		/// <summary>
		/// Only the first DMSStudioProjectConfig is updated, and both checkout flags receive the
		/// same preference; when none exists nothing changes.
		/// </summary>
		private void UpdateDMSConfig()
		{
			ADMSConfig config = Mirilix.Framework.Redline.Core.DMSManager.ADMSConfigs.Find((ADMSConfig p) => p is DMSStudioProjectConfig);
			if (config != null)
			{
				config.CheckoutOnOpen = APreferences.Keg.DMSProjectsCheckoutOnOpen;
				config.CheckoutOnOpenFromHyperlinks = APreferences.Keg.DMSProjectsCheckoutOnOpen;
			}
		}

		public override void SaveSettings()
		{
			// Captured before any preference is written, so the comparison below can detect
			// whether SessionRememberPassword changed during saving.
			bool sessionRememberPassword = APreferences.Keg.SessionRememberPassword;
			APreferences.Keg.DMSProjectsCheckoutOnOpen = this.checkBoxCheckoutOnOpen.Checked;
			APreferences.Keg.SessionUserEmail = this.textBoxLoginEmail.Text.Trim();
			APreferences.Keg.SessionEnableFlash = this.checkBoxEnableFlash.Checked;
			APreferences.Keg.StudioToolbarIntegrationOnly = this.checkBoxToolbarIntegration.Checked;
			APreferences.Keg.StudioForceProxyUse = this.checkBoxProxy.Checked;
			((IStudioContainerInternal)StudioContainer.Instance).ResolveServerProvider().Save();
			this.UpdateDMSConfig();
			if (sessionRememberPassword != APreferences.Keg.SessionRememberPassword && !this.StudioClient.SignedIn && !APreferences.Keg.SessionRememberPassword)
			{
				this.StudioClient.ClearPassword();
			}
			// The server switch runs last because ChangeServer clears the email box and calls
			// LoadSettings, which reloads every control from preferences. These have already been
			// written above, so no edits are lost.
			if (this.ServerChanged())
			{
				this.ChangeServer(false);
			}
		}

		private void ChangeServer(bool signIn)
		{
			this.ChangeServer(this.comboBoxServer.Text, signIn);
		}

		/// <summary>
		/// This is an ordinal, case-sensitive comparison, unlike UpdateUserNameForServer. Text that
		/// differs from StudioURL only in letter case therefore counts as a server change.
		/// </summary>
		private bool ServerChanged()
		{
			return APreferences.Keg.StudioURL != this.comboBoxServer.Text;
		}

		/// <summary>
		/// Clears the email box first and shows the wait cursor during StudioManager.ChangeServers.
		/// Any exception is reported rather than thrown, and the cursor is restored in finally
		/// whatever the outcome.
		/// </summary>
		private void ChangeServer(string server, bool signIn)
		{
			this.textBoxLoginEmail.Text = "";
			Cursor current = Cursor.Current;
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				StudioManager.ChangeServers(server, signIn, false);
				this.LoadSettings();
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex, "Failed to switch servers");
			}
			finally
			{
				Cursor.Current = current;
			}
		}

		/// <summary>
		/// Wired to SelectedIndexChanged, SelectedValueChanged and Leave, so one selection can run
		/// this more than once. Picking the manage-servers entry first puts the stored URL back in
		/// place of that text, then shows the dialog modally and reloads. The separator is likewise
		/// replaced by the stored URL before the user name is looked up.
		/// </summary>
		private void comboBoxServer_Changed(object sender, EventArgs e)
		{
			if (this.comboBoxServer.Text == Resources.StrManageServersDot3X)
			{
				this.comboBoxServer.Text = APreferences.Keg.StudioURL;
				using (DialogManageServerProfiles dialog = new DialogManageServerProfiles())
				{
					dialog.ShowDialog(this);
					this.LoadSettings();
				}
				return;
			}
			if (this.comboBoxServer.Text == "-")
			{
				this.comboBoxServer.Text = APreferences.Keg.StudioURL;
			}
			this.UpdateUserNameForServer();
		}

		/// <summary>
		/// The checkout preference is stored and pushed to the DMS config at once, so it applies to
		/// this sign-in even if the dialog is later cancelled. A changed server is switched to with
		/// sign-in requested; otherwise the button signs in or out depending on the mode.
		/// </summary>
		private void buttonLogin_Click(object sender, EventArgs e)
		{
			APreferences.Keg.DMSProjectsCheckoutOnOpen = this.checkBoxCheckoutOnOpen.Checked;
			this.UpdateDMSConfig();
			if (this.ServerChanged())
			{
				this.ChangeServer(true);
			}
			else
			{
				switch (this.StudioClient.Mode)
				{
				case StudioClientMode.Disconnected:
				case StudioClientMode.DisconnectedOverride:
				case StudioClientMode.Inactive:
					this.StudioPanel.SignInOnline();
					break;
				case StudioClientMode.Online:
					this.StudioClient.Logout();
					break;
				}
			}
			this.LoadSettings();
		}

		private void SignIn()
		{
			this.StudioPanel.SignInOnline();
			this.LoadSettings();
		}

		private void SignOut()
		{
			this.StudioClient.Logout();
			this.LoadSettings();
		}

		/// <summary>
		/// Brings the client online first: Disconnected calls SetupOnlineMode and
		/// DisconnectedOverride signs in. The request is sent only if the mode is then Online or
		/// Inactive, and nothing is shown when it is not. An empty trimmed email gives an error;
		/// otherwise the result code picks between the success message and LastError.
		/// </summary>
		private void linkLabelLostPassword_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Cursor current = Cursor.Current;
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				if (this.StudioClient != null)
				{
					switch (this.StudioClient.Mode)
					{
					case StudioClientMode.Disconnected:
						StudioManager.Client.SetupOnlineMode();
						break;
					case StudioClientMode.DisconnectedOverride:
						this.StudioPanel.SignInOnline();
						break;
					}
					if (this.StudioClient.Mode == StudioClientMode.Online || this.StudioClient.Mode == StudioClientMode.Inactive)
					{
						string text = this.textBoxLoginEmail.Text.Trim();
						if (string.IsNullOrEmpty(text))
						{
							Mirilix.Framework.Redline.Core.DoErrorMessage(Resources.StrErrorEmailRequiredForLostPassword);
						}
						else
						{
							if (this.StudioClient.LostPassword(text) == StudioResultCode.Success)
							{
								Mirilix.Framework.Redline.Core.DoMessage(string.Format(Resources.StrLostPasswordMessage, text));
							}
							else
							{
								Mirilix.Framework.Redline.Core.DoErrorMessage(this.StudioClient.LastError);
							}
						}
					}
				}
			}
			finally
			{
				Cursor.Current = current;
			}
		}

		/// <summary>
		/// Signs in online when not signed in or not Online, opens notification management, then
		/// closes the preferences dialog.
		/// </summary>
		private void linkLabelNotificationPreferences_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (this.StudioClient != null)
			{
				if (!this.StudioClient.SignedIn || this.StudioClient.Mode != StudioClientMode.Online)
				{
					this.StudioPanel.SignInOnline();
				}
				this.StudioPanel.ManageNotifications();
				this.ClosePreferencesDialog();
			}
		}

		/// <summary>
		/// Expects the panel's grandparent to be the DialogPreferences2 window; with any other
		/// parent chain nothing is closed.
		/// </summary>
		private void ClosePreferencesDialog()
		{
			Control parent = base.Parent;
			if (parent != null)
			{
				DialogPreferences2 dialogPreferences = parent.Parent as DialogPreferences2;
				if (dialogPreferences != null)
				{
					dialogPreferences.Close();
				}
			}
		}

		/// <summary>
		/// Owner-drawn items: index -1 is skipped, and disabled items use gray text. The separator
		/// item is drawn as a black line across the vertical middle of its bounds. Other items get
		/// a background and text in the parent window's font, shortened with a path ellipsis.
		/// </summary>
		private void comboBoxServer_DrawItem(object sender, DrawItemEventArgs e)
		{
			if (e.Index >= 0)
			{
				string text = this.comboBoxServer.Items[e.Index].ToString();
				Color foreColor = e.ForeColor;
				if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
				{
					foreColor = SystemColors.GrayText;
				}
				if (text != "-")
				{
					if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
					{
						e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
					}
					else
					{
						e.DrawBackground();
					}
					e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
					TextFormatFlags flags = TextFormatFlags.PathEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;
					Rectangle bounds = e.Bounds;
					// A copy of e.Bounds with the same position and size.
					Rectangle bounds2 = new Rectangle(bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
					TextRenderer.DrawText(e.Graphics, text, ((Control)(object)Mirilix.Framework.Redline.Core.ParentWindow).Font, bounds2, foreColor, flags);
					return;
				}
				e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
				Rectangle bounds3 = e.Bounds;
				// The line's y is the midpoint; for bounds with Y 40 and Height 16 it is 40 + 8 =
				// 48.
				int num = bounds3.Y + e.Bounds.Height / 2;
				e.Graphics.DrawLine(Pens.Black, e.Bounds.Left, num, e.Bounds.Right, num);
			}
		}

		/// <summary>
		/// This path does not call LoadSettings; the combo list changes only if the provider raises
		/// ServersChangedEvent.
		/// </summary>
		private void buttonManageServers_Click(object sender, EventArgs e)
		{
			using (DialogManageServerProfiles dialog = new DialogManageServerProfiles())
			{
				dialog.ShowDialog(this);
			}
		}

		/// <summary>
		/// Detaches every handler attached in the constructor and OnLoad, resolving the same
		/// provider and StudioManager.Client again, before disposing components.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				IServersProvider serversProvider = ((IStudioContainerInternal)StudioContainer.Instance).ResolveServerProvider();
				serversProvider.ServersChangedEvent = (EventHandler)Delegate.Remove(serversProvider.ServersChangedEvent, new EventHandler(this.OnServersChanged));
				this.StudioClient.SignedInEvent -= new EventHandler<SignedInEventArgs>(this.OnSignedIn);
				this.StudioClient.SignOutEvent -= new EventHandler<EventArgs>(this.OnSignOut);
				this.StudioClient.StartAutoLoginEvent -= new EventHandler<EventArgs>(this.OnStartAutoLogin);
				this.StudioClient.StopAutoLoginEvent -= new EventHandler<EventArgs>(this.OnStopAutoLogin);
			}
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. The email box is read-only, so its text changes only through code. The
		/// server combo is owner-drawn with fixed item height and sends three events to
		/// comboBoxServer_Changed.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PreferencePanelStudio));
			this.labelEmail = new Label();
			this.textBoxLoginEmail = new TextBox();
			this.buttonLogin = new Button();
			this.linkLabelLostPassword = new LinkLabel();
			this.checkBoxEnableFlash = new CheckBox();
			this.groupBoxAccount = new GroupBox();
			this.buttonManageServers = new Button();
			this.linkLabelNotificationPreferences = new LinkLabel();
			this.labelServer = new Label();
			this.comboBoxServer = new ComboBox();
			this.checkBoxCheckoutOnOpen = new CheckBox();
			this.groupBoxGeneral = new GroupBox();
			this.checkBoxProxy = new CheckBox();
			this.checkBoxToolbarIntegration = new CheckBox();
			this.groupBoxAccount.SuspendLayout();
			this.groupBoxGeneral.SuspendLayout();
			base.SuspendLayout();
			resources.ApplyResources(this.labelEmail, "label1");
			this.labelEmail.Name = "label1";
			resources.ApplyResources(this.textBoxLoginEmail, "textBoxLoginEmail");
			this.textBoxLoginEmail.Name = "textBoxLoginEmail";
			this.textBoxLoginEmail.ReadOnly = true;
			resources.ApplyResources(this.buttonLogin, "buttonLogin");
			this.buttonLogin.Name = "buttonLogin";
			this.buttonLogin.UseVisualStyleBackColor = true;
			this.buttonLogin.Click += new EventHandler(this.buttonLogin_Click);
			resources.ApplyResources(this.linkLabelLostPassword, "linkLabelLostPassword");
			this.linkLabelLostPassword.Name = "linkLabelLostPassword";
			this.linkLabelLostPassword.TabStop = true;
			this.linkLabelLostPassword.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelLostPassword_LinkClicked);
			resources.ApplyResources(this.checkBoxEnableFlash, "checkBoxEnableFlash");
			this.checkBoxEnableFlash.Name = "checkBoxEnableFlash";
			this.checkBoxEnableFlash.UseVisualStyleBackColor = true;
			this.groupBoxAccount.Controls.Add(this.buttonManageServers);
			this.groupBoxAccount.Controls.Add(this.linkLabelNotificationPreferences);
			this.groupBoxAccount.Controls.Add(this.textBoxLoginEmail);
			this.groupBoxAccount.Controls.Add(this.labelServer);
			this.groupBoxAccount.Controls.Add(this.comboBoxServer);
			this.groupBoxAccount.Controls.Add(this.labelEmail);
			this.groupBoxAccount.Controls.Add(this.linkLabelLostPassword);
			this.groupBoxAccount.Controls.Add(this.buttonLogin);
			resources.ApplyResources(this.groupBoxAccount, "groupBoxAccount");
			this.groupBoxAccount.Name = "groupBoxAccount";
			this.groupBoxAccount.TabStop = false;
			resources.ApplyResources(this.buttonManageServers, "buttonManageServers");
			this.buttonManageServers.Name = "buttonManageServers";
			this.buttonManageServers.UseVisualStyleBackColor = true;
			this.buttonManageServers.Click += new EventHandler(this.buttonManageServers_Click);
			resources.ApplyResources(this.linkLabelNotificationPreferences, "linkLabelNotificationPreferences");
			this.linkLabelNotificationPreferences.Name = "linkLabelNotificationPreferences";
			this.linkLabelNotificationPreferences.TabStop = true;
			this.linkLabelNotificationPreferences.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelNotificationPreferences_LinkClicked);
			resources.ApplyResources(this.labelServer, "labelServer");
			this.labelServer.Name = "labelServer";
			this.comboBoxServer.DrawMode = DrawMode.OwnerDrawFixed;
			this.comboBoxServer.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxServer, "textBoxServer");
			this.comboBoxServer.Name = "textBoxServer";
			this.comboBoxServer.DrawItem += new DrawItemEventHandler(this.comboBoxServer_DrawItem);
			this.comboBoxServer.SelectedIndexChanged += new EventHandler(this.comboBoxServer_Changed);
			this.comboBoxServer.SelectedValueChanged += new EventHandler(this.comboBoxServer_Changed);
			this.comboBoxServer.Leave += new EventHandler(this.comboBoxServer_Changed);
			resources.ApplyResources(this.checkBoxCheckoutOnOpen, "checkBoxCheckoutOnOpen");
			this.checkBoxCheckoutOnOpen.Name = "checkBoxCheckoutOnOpen";
			this.checkBoxCheckoutOnOpen.UseVisualStyleBackColor = true;
			this.groupBoxGeneral.Controls.Add(this.checkBoxProxy);
			this.groupBoxGeneral.Controls.Add(this.checkBoxCheckoutOnOpen);
			this.groupBoxGeneral.Controls.Add(this.checkBoxToolbarIntegration);
			this.groupBoxGeneral.Controls.Add(this.checkBoxEnableFlash);
			resources.ApplyResources(this.groupBoxGeneral, "groupBoxGeneral");
			this.groupBoxGeneral.Name = "groupBoxGeneral";
			this.groupBoxGeneral.TabStop = false;
			resources.ApplyResources(this.checkBoxProxy, "checkBoxProxy");
			this.checkBoxProxy.Name = "checkBoxProxy";
			this.checkBoxProxy.UseVisualStyleBackColor = true;
			resources.ApplyResources(this.checkBoxToolbarIntegration, "checkBoxToolbarIntegration");
			this.checkBoxToolbarIntegration.Name = "checkBoxToolbarIntegration";
			this.checkBoxToolbarIntegration.UseVisualStyleBackColor = true;
			resources.ApplyResources(this, "$this");
			base.Controls.Add(this.groupBoxGeneral);
			base.Controls.Add(this.groupBoxAccount);
			base.Name = "PreferencePanelStudio";
			this.groupBoxAccount.ResumeLayout(false);
			this.groupBoxAccount.PerformLayout();
			this.groupBoxGeneral.ResumeLayout(false);
			this.groupBoxGeneral.PerformLayout();
			base.ResumeLayout(false);
		}
	}
}
