/*
 * Backs the installer's setup page by mapping each bound field straight onto the shared install
 * context held by the parent window view model, so the UI edits the context directly. Every edit
 * that can change whether the install or connection test may run calls RaiseCanExecuteChanged on
 * the parent's Install command, the local TestConnection command, or both. Choosing Windows or SQL
 * authentication rewrites the credential fields and their enabled flags as one step. Validation
 * messages come from the context's own checks and reach WPF through IDataErrorInfo, but only for
 * properties that are no longer marked as initialized.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Mirilix.Studio.Installer.CustomBA.Model;
using Mirilix.Studio.Installer.CustomBA.ViewModels.Validations;

namespace Mirilix.Studio.Installer.CustomBA.ViewModels
{
	public class InstallSetupViewModel : ViewModelObject, IDataErrorInfo
	{
		/// <summary>
		/// Owner of the shared Context, the DialogService and the Install command; every settable
		/// property reads and writes through it.
		/// </summary>
		private readonly MainWindowViewModel parent;

		private X509Certificate2 selectedCertificate;
		private ImageSource helpIcon;

		#region Commands
		private Command reset;
		private Command selectCertificate;
		private Command browseInstallPath;
		private Command testConnection;
		#endregion
		#region Enabled/Disabled
		/// <summary>
		/// Nullable so that the first read can derive the flag from the context's
		/// IntegratedSecurity. After that, the value stays cached until UpdateIntegratedSecurity or
		/// the setter replaces it.
		/// </summary>
		private bool? sqlUserNameIsEnabled;
		private bool? sqlPasswordIsEnabled;
		private bool? serviceAccountNameIsEnabled;
		private bool? serviceAccountPasswordIsEnabled;
		#endregion

		public InstallSetupViewModel(MainWindowViewModel parent)
		{
			this.parent = parent;

			// Every name that the indexer validates is registered here. While a name is still
			// reported as initialized, the indexer returns no message for it.
			this.RegisterPropertyInitialized("SqlHostname");
			this.RegisterPropertyInitialized("SqlUserName");
			this.RegisterPropertyInitialized("SqlPassword");
			this.RegisterPropertyInitialized("ServiceAccountName");
			this.RegisterPropertyInitialized("ServiceAccountPassword");
			this.RegisterPropertyInitialized("UseWindowsAuthentication");
			this.RegisterPropertyInitialized("UseSQLAuthentication");
			this.RegisterPropertyInitialized("Hostname");
			this.RegisterPropertyInitialized("InstallPath");
			this.RegisterPropertyInitialized("SelectedCertificate");
			
			try
			{
				// We only allow manual selection of SSL certificates, 
				// find the configured certificate by thumbprint here.
				if (!string.IsNullOrEmpty(this.parent.Context.SSLThumbprint))
				{
					var certificateRepository = new X509CertificateRepository();
					var selectedCertificate = certificateRepository.GetCertificates().Where(certificate => certificate.Thumbprint.Equals(this.parent.Context.SSLThumbprint, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
					this.SelectedCertificate = selectedCertificate;
				}
			}
			catch
			{
				this.parent.Context.SSLThumbprint = null;
				this.SelectedCertificate = null;
			}
		}

		#region Frontend Only helper properties
		public X509Certificate2 SelectedCertificate
		{
			get
			{
				return this.selectedCertificate;
			}
			// Assigning the same instance does nothing. Assigning null clears the selection but
			// leaves the context thumbprint as it was. CertificateDisplayString is raised too,
			// because it is computed from this value.
			set
			{
				if (this.selectedCertificate != value)
				{
					this.selectedCertificate = value;
					if (value != null)
					{
						this.parent.Context.SSLThumbprint = value.Thumbprint;
					}
					this.RaisePropertyChangedEvent("SelectedCertificate");
					this.RaisePropertyChangedEvent("CertificateDisplayString");
				}
			}
		}

		public ImageSource HelpIcon
		{
			get
			{
				// Created only once, on first read. Int32Rect.Empty converts the whole icon rather
				// than a cropped region.
				if (this.helpIcon == null)
				{
					// Use the system's information icon as the help icon.
					Icon icon = SystemIcons.Information;
					this.helpIcon = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
				}
				return this.helpIcon;
			}
		}
		#endregion

		#region Commands
		public Command Reset
		{
			get
			{
				if (this.reset == null)
				{
					this.reset = new Command(() => this.RequestHostnameReset(), () => true);
				}
				return this.reset;
			}
			// A custom command can be injected only while none exists. Once the getter has lazily
			// created one, this setter throws InvalidOperationException, and a null value always
			// throws ArgumentNullException. The other command properties follow the same rule.
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				else if (this.reset != null)
				{
					throw new InvalidOperationException();
				}
				this.reset = value;
			}
		}
		/// <summary>
		/// Resolves the local machine name through DNS and stores the resolved host name via the
		/// Hostname setter, which refreshes Install. A failed lookup throws out of the command.
		/// </summary>
		private void RequestHostnameReset()
		{
			this.Hostname = Dns.GetHostEntry(Environment.MachineName).HostName;
		}

		public Command SelectCertificate
		{
			get
			{
				if (this.selectCertificate == null)
				{
					this.selectCertificate = new Command(() => this.InvokeSelectCertificate(), () => true);
				}
				return this.selectCertificate;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				else if (this.selectCertificate != null)
				{
					throw new InvalidOperationException();
				}
				this.selectCertificate = value;
			}
		}
		/// <summary>
		/// Hands this view model to the certificate dialog's view model and shows the dialog
		/// through the parent's dialog service.
		/// </summary>
		private void InvokeSelectCertificate()
		{
			var certificateViewModel = new SelectCertificateViewModel(this);
			this.parent.DialogService.ShowSelectCertificateWindow(certificateViewModel);
		}

		public string CertificateDisplayString
		{
			get
			{
				if (this.SelectedCertificate != null)
				{
					// For example, a friendly name of "Web" and a thumbprint of "AB12" give "Web
					// (AB12)". With no selection, the result is an empty string.
					return string.Format("{0} ({1})", this.SelectedCertificate.FriendlyName, this.SelectedCertificate.Thumbprint);
				}
				else
				{
					return string.Empty;
				}
			}
		}

		public Command BrowseInstallPath
		{
			get
			{
				if (this.browseInstallPath == null)
				{
					this.browseInstallPath = new Command(() => this.RequestInstallPath(), () => true);
				}
				return this.browseInstallPath;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				else if (this.browseInstallPath != null)
				{
					throw new InvalidOperationException();
				}
				this.browseInstallPath = value;
			}
		}

		public Command TestConnection
		{
			get
			{
				if (this.testConnection == null)
				{
					this.testConnection = new Command(() => this.VerifyConnection(), () => this.CanTestConnection());
				}
				return this.testConnection;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				else if (this.testConnection != null)
				{
					throw new InvalidOperationException();
				}
				this.testConnection = value;
			}
		}

		/// <summary>
		/// Stops at the first failed check. The SQL host is checked first, then only the credential
		/// pair that matches the current mode. For example, in SQL mode with a valid host and user
		/// name but an empty password, the IsSqlPasswordValid result decides, and the service
		/// account fields are never consulted.
		/// </summary>
		public bool CanTestConnection()
		{
			ValidationResultObject result = null;
			// First validate the sql server hostname
			result = parent.Context.IsSqlHostnameValid();
			if (!result.Valid)
			{
				return false;
			}
			// Then made sure the username and password are filled depends on the mode
			if (AuthenticationMode == AuthenticationMode.SQL)
			{
				result = parent.Context.IsSqlUserNameValid();
				if (!result.Valid)
				{
					return false;
				}
				result = parent.Context.IsSqlPasswordValid();
				if (!result.Valid)
				{
					return false;
				}
			}
			// Windows Authentication
			else
			{
				result = parent.Context.IsServiceAccountNameValid();
				if (!result.Valid)
				{
					return false;
				}
				result = parent.Context.IsServiceAccountPasswordValid();
				if (!result.Valid)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Delegates entirely to the parent, which owns the connection test.
		/// </summary>
		public void VerifyConnection()
		{
			parent.TestConnection();
		}
		#endregion
		#region Settable Properties (They will trigger model validations)
		public string InstallPath
		{
			get { return this.parent.Context.InstallPath; }
			// Refreshes only Install, because CanTestConnection does not look at the install path.
			// Hostname and the admin fields follow the same pattern.
			set
			{
				if (this.parent.Context.InstallPath != value)
				{
					this.parent.Context.InstallPath = value;
					this.RaisePropertyChangedEvent("InstallPath");
					this.parent.Install.RaiseCanExecuteChanged();
				}
			}
		}
		// This is special because it's managed by a file dialog not user input
		private void RequestInstallPath()
		{
			string result;
			// The current path seeds the dialog. If the dialog reports no selection, the existing
			// path stays as it is.
			if (this.parent.DialogService.TryGetInstallPath(this.InstallPath, out result))
			{
				this.InstallPath = result;
			}
		}

		public string Hostname
		{
			get { return this.parent.Context.Hostname; }
			set
			{
				if (this.parent.Context.Hostname != value)
				{
					this.parent.Context.Hostname = value;
					this.RaisePropertyChangedEvent("Hostname");
					this.parent.Install.RaiseCanExecuteChanged();
				}
			}
		}

		
		#region Sql Server Configurations
		/// <summary>
		/// Also refreshes TestConnection, since the SQL host is the first check in
		/// CanTestConnection. The other credential setters below do the same.
		/// </summary>
		public string SqlHostname
		{
			get { return this.parent.Context.SqlHostname; }
			set
			{
				if (this.parent.Context.SqlHostname != value)
				{
					this.parent.Context.SqlHostname = value;
					this.RaisePropertyChangedEvent("SqlHostname");
					this.TestConnection.RaiseCanExecuteChanged();
					this.parent.Install.RaiseCanExecuteChanged();
				}
			}
		}

		public string ServiceAccountName
		{
			// Reading this in SQL mode writes "LocalSystem" into the context as a side effect, so
			// the stored account always matches that mode whatever was entered earlier.
			get 
			{ 
				if (this.AuthenticationMode == AuthenticationMode.SQL)
				{
					this.parent.Context.ServiceAccountName = "LocalSystem";
				}
				return this.parent.Context.ServiceAccountName; 
			}
			set
			{
				if (this.parent.Context.ServiceAccountName != value)
				{
					this.parent.Context.ServiceAccountName = value;
					this.RaisePropertyChangedEvent("ServiceAccountName");
					this.TestConnection.RaiseCanExecuteChanged();
					this.parent.Install.RaiseCanExecuteChanged();
				}
			}
		}

		public bool SqlUserNameIsEnabled
		{
			get
			{
				// Once cached, this value no longer tracks IntegratedSecurity on its own. Only the
				// setter changes it, and UpdateIntegratedSecurity calls that setter on every mode
				// switch. The three sibling flags below work the same way.
				if (this.sqlUserNameIsEnabled != null)
				{
					return this.sqlUserNameIsEnabled.Value;
				}
				else
				{
					bool IntegratedSecurity = parent.Context.IntegratedSecurity;
					// SQL credentials are editable only when integrated security is off. The
					// service account flags use the opposite value.
					this.sqlUserNameIsEnabled = !IntegratedSecurity;
					return this.sqlUserNameIsEnabled.Value;
				}
			}
			set
			{
				this.sqlUserNameIsEnabled = value;
				this.RaisePropertyChangedEvent("SqlUserNameIsEnabled");
			}
		}

		public bool SqlPasswordIsEnabled
		{
			get
			{
				if (this.sqlPasswordIsEnabled != null)
				{
					return this.sqlPasswordIsEnabled.Value;
				}
				else
				{
					bool IntegratedSecurity = parent.Context.IntegratedSecurity;
					this.sqlPasswordIsEnabled = !IntegratedSecurity;
					return this.sqlPasswordIsEnabled.Value;
				}
			}
			set
			{
				this.sqlPasswordIsEnabled = value;
				this.RaisePropertyChangedEvent("SqlPasswordIsEnabled");
			}
		}

		public bool ServiceAccountNameIsEnabled
		{
			get
			{
				if (this.serviceAccountNameIsEnabled != null)
				{
					return this.serviceAccountNameIsEnabled.Value;
				}
				else
				{
					bool IntegratedSecurity = parent.Context.IntegratedSecurity;
					this.serviceAccountNameIsEnabled = IntegratedSecurity;
					return this.serviceAccountNameIsEnabled.Value;
				}
			}
			set
			{
				this.serviceAccountNameIsEnabled = value;
				this.RaisePropertyChangedEvent("ServiceAccountNameIsEnabled");
			}
		}

		public bool ServiceAccountPasswordIsEnabled
		{
			get
			{
				if (this.serviceAccountPasswordIsEnabled != null)
				{
					return this.serviceAccountPasswordIsEnabled.Value;
				}
				else
				{
					bool IntegratedSecurity = parent.Context.IntegratedSecurity;
					this.serviceAccountPasswordIsEnabled = IntegratedSecurity;
					return this.serviceAccountPasswordIsEnabled.Value;
				}
			}
			set
			{
				this.serviceAccountPasswordIsEnabled = value;
				this.RaisePropertyChangedEvent("ServiceAccountPasswordIsEnabled");
			}
		}

		public AuthenticationMode AuthenticationMode
		{
			// Derived from IntegratedSecurity alone, so there is no separate stored mode.
			get
			{
				return parent.Context.IntegratedSecurity ? AuthenticationMode.Windows : AuthenticationMode.SQL;
			}
			set
			{
				// A value other than SQL or Windows leaves IntegratedSecurity untouched, but the
				// change events and command refreshes below still fire.
				switch (value)
				{
					case AuthenticationMode.SQL:
						this.UpdateIntegratedSecurity(false);
						break;
					case AuthenticationMode.Windows:
						this.UpdateIntegratedSecurity(true);
						break;
				}
				this.RaisePropertyChangedEvent("AuthenticationMode");
				this.TestConnection.RaiseCanExecuteChanged();
				this.parent.Install.RaiseCanExecuteChanged();
			}
		}

		/// <summary>
		/// The flag is written before any field, because every credential setter refreshes
		/// TestConnection. CanTestConnection and the credential getters read AuthenticationMode, so
		/// they must already see the new mode.
		/// </summary>
		private void UpdateIntegratedSecurity(bool newValue)
		{
			this.parent.Context.IntegratedSecurity = newValue;
			if (parent.Context.IntegratedSecurity)
			{
				string currentIdentityName;
				// The identity is disposed once its name has been copied out.
				using (var currentIdentity = WindowsIdentity.GetCurrent())
				{
					currentIdentityName = currentIdentity.Name;
				}
				// In Windows mode, the SQL fields take the current Windows account and a fixed
				// password value and are locked. The service account fields take the same account
				// name with an empty password and stay editable.
				this.SqlUserName = currentIdentityName;
				this.SqlPassword = "fakepassword";
				this.SqlUserNameIsEnabled = false;
				this.SqlPasswordIsEnabled = false;

				this.ServiceAccountName = currentIdentityName;
				this.ServiceAccountPassword = string.Empty;
				this.ServiceAccountNameIsEnabled = true;
				this.ServiceAccountPasswordIsEnabled = true;

			}
			else
			{
				// In SQL mode, the SQL fields are cleared and unlocked. The service account is set
				// to "LocalSystem" with a fixed password and locked.
				this.SqlUserName = string.Empty;
				this.SqlPassword = string.Empty;
				this.SqlUserNameIsEnabled = true;
				this.SqlPasswordIsEnabled = true;

				this.ServiceAccountName = "LocalSystem";
				this.ServiceAccountPassword = "fakepassword";
				this.ServiceAccountNameIsEnabled = false;
				this.ServiceAccountPasswordIsEnabled = false;
			}
		}

		public string ServiceAccountPassword
		{
			get
			{
				// As with ServiceAccountName, reading this in SQL mode overwrites the context
				// value with the fixed password string.
				if (AuthenticationMode == AuthenticationMode.SQL)
				{
					this.parent.Context.ServiceAccountPassword = "fakepassword";
				}
				return this.parent.Context.ServiceAccountPassword;

			}
			set
			{
				if (this.parent.Context.ServiceAccountPassword != value)
				{
					this.parent.Context.ServiceAccountPassword = value;
					this.RaisePropertyChangedEvent("ServiceAccountPassword");
					this.TestConnection.RaiseCanExecuteChanged();
					this.parent.Install.RaiseCanExecuteChanged();
				}
			}
		}

		public string SqlUserName 
		{ 
			get { return this.parent.Context.SqlUserName; }
			set
			{
				if (this.parent.Context.SqlUserName != value)
				{
					this.parent.Context.SqlUserName = value;
					this.RaisePropertyChangedEvent("SqlUserName");
					this.TestConnection.RaiseCanExecuteChanged();
					this.parent.Install.RaiseCanExecuteChanged();
				}
			}
		}

		public string SqlPassword
		{
			get { return this.parent.Context.SqlPassword; }
			set
			{
				if (this.parent.Context.SqlPassword != value)
				{
					this.parent.Context.SqlPassword = value;
					this.RaisePropertyChangedEvent("SqlPassword");
					this.TestConnection.RaiseCanExecuteChanged();
					this.parent.Install.RaiseCanExecuteChanged();
				}
			}
		}
		#endregion

		#region Smtp
		/// <summary>
		/// None of the SMTP setters refresh any command. They only store the value and notify the
		/// binding.
		/// </summary>
		public string SmtpHostname
		{
			get { return this.parent.Context.SmtpHostname; }
			set
			{
				if (this.parent.Context.SmtpHostname != value)
				{
					this.parent.Context.SmtpHostname = value;
					this.RaisePropertyChangedEvent("SmtpHostname");
				}
			}
		}

		/// <summary>
		/// Unsigned, so a negative port cannot be stored. Non-numeric input fails at the binding
		/// and never reaches this setter.
		/// </summary>
		public uint SmtpPort
		{
			get { return this.parent.Context.SmtpPort; }
			set
			{
				if (this.parent.Context.SmtpPort != value)
				{
					this.parent.Context.SmtpPort = value;
					this.RaisePropertyChangedEvent("SmtpPort");
				}
			}
		}

		public string SmtpEmail
		{
			get { return this.parent.Context.SmtpEmail; }
			set
			{
				if (this.parent.Context.SmtpEmail != value)
				{
					this.parent.Context.SmtpEmail = value;
					this.RaisePropertyChangedEvent("SmtpEmail");
				}
			}
		}

		public string SmtpReplyTo
		{
			get { return this.parent.Context.SmtpReplyTo; }
			set
			{
				if (this.parent.Context.SmtpReplyTo != value)
				{
					this.parent.Context.SmtpReplyTo = value;
					this.RaisePropertyChangedEvent("SmtpReplyTo");
				}
			}
		}

		public string SmtpUserName
		{
			get { return this.parent.Context.SmtpUserName; }
			set
			{
				if (this.parent.Context.SmtpUserName != value)
				{
					this.parent.Context.SmtpUserName = value;
					this.RaisePropertyChangedEvent("SmtpUserName");
				}
			}
		}

		public string SmtpPassword
		{
			get { return this.parent.Context.SmtpPassword; }
			set
			{
				if (this.parent.Context.SmtpPassword != value)
				{
					this.parent.Context.SmtpPassword = value;
					this.RaisePropertyChangedEvent("SmtpPassword");
				}
			}
		}

		public bool SmtpEnableSSL
		{
			get { return this.parent.Context.SmtpEnableSSL; }
			set
			{
				if (this.parent.Context.SmtpEnableSSL != value)
				{
					this.parent.Context.SmtpEnableSSL = value;
					this.RaisePropertyChangedEvent("SmtpEnableSSL");
				}
			}
		}
		#endregion
		public string AdminEmail
		{
			get { return this.parent.Context.AdminEmail; }
			set
			{
				if (this.parent.Context.AdminEmail != value)
				{
					this.parent.Context.AdminEmail = value;
					this.RaisePropertyChangedEvent("AdminEmail");
					this.parent.Install.RaiseCanExecuteChanged();
				}
			}
		}

		public string AdminPassword
		{
			get { return this.parent.Context.AdminPassword; }
			set
			{
				if (this.parent.Context.AdminPassword != value)
				{
					this.parent.Context.AdminPassword = value;
					this.RaisePropertyChangedEvent("AdminPassword");
					// Also notifies AdminPasswordConfirmation, so bindings on the confirmation
					// field re-read it whenever the password changes.
					this.RaisePropertyChangedEvent("AdminPasswordConfirmation");
					this.parent.Install.RaiseCanExecuteChanged();
				}
			}
		}

		public string AdminPasswordConfirmation
		{
			get { return this.parent.Context.AdminPasswordConfirmation; }
			set
			{
				if (this.parent.Context.AdminPasswordConfirmation != value)
				{
					this.parent.Context.AdminPasswordConfirmation = value;
					this.RaisePropertyChangedEvent("AdminPasswordConfirmation");
					this.parent.Install.RaiseCanExecuteChanged();
				}
			}
		}
		#endregion

		#region IDataErrorInfo members
		/*
		 * IDataErrorInfo is WPF's mechanism for binding a validation rule to a ViewModel
		 * so that only the UI can be updated to respond to an error.
		 */
		public string Error
		{
			// There is never an object-level error. All messages are reported per property through
			// the indexer.
			get { return null; }
		}

		public string this[string columnName]
		{
			get
			{
				// As a fix for a bug whereby the error messages appear right away on startup
				// we keep track of what properties have been visited by the user/UI thread
				// and only allow validation errors to appear for those properties.
				if (this.IsPropertyInitialized(columnName))
				{
					return null;
				}
				// Each case returns the Message of the matching context check. A column with no
				// case, such as the SMTP and admin fields, gets null, and WPF treats null as no
				// error.
				switch (columnName)
				{
					case "SqlHostname":
						return this.parent.Context.IsSqlHostnameValid().Message;
					case "SqlUserName":
						return this.parent.Context.IsSqlUserNameValid().Message;
					case "SqlPassword":
						return this.parent.Context.IsSqlPasswordValid().Message;
					case "ServiceAccountName":
						return this.parent.Context.IsServiceAccountNameValid().Message;
					case "ServiceAccountPassword":
						return this.parent.Context.IsServiceAccountPasswordValid().Message;
					case "Hostname":
						return this.parent.Context.IsHostnameValid().Message;
					case "InstallPath":
						return this.parent.Context.IsInstallPathValid().Message;
					case "SelectedCertificate":
						// The certificate field is validated against the context's stored
						// thumbprint, not against the selected certificate object.
						return this.parent.Context.IsValidThumbprint().Message;
				}
				return null;
			}
		}
		#endregion
	}
}
