using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace WindowsService1
{
	/// <summary>
	/// Picked up by the installer tool because of RunInstaller; it installs the process settings
	/// and the service entry, which starts automatically at boot.
	/// </summary>
	[RunInstaller(true)]
	public class ProjectInstaller : Installer
	{
		private ServiceProcessInstaller serviceProcessInstaller;
		private ServiceInstaller serviceInstaller;
		private Container components = null;

		public ProjectInstaller()
		{
			InitializeComponent();
		}
 
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// serviceProcessInstaller
			//
			serviceProcessInstaller = new ServiceProcessInstaller();
			serviceProcessInstaller.Password = null;
			serviceProcessInstaller.Username = null;
      

			// 
			// serviceInstaller
			//
			serviceInstaller = new ServiceInstaller();
			serviceInstaller.DisplayName = "MirilixService";
			serviceInstaller.ServiceName = "MirilixService";
			serviceInstaller.StartType = ServiceStartMode.Automatic;

			//
			// ProjectInstaller
			//			
			Installers.AddRange(new Installer[] {
																					serviceProcessInstaller,
																					serviceInstaller});

		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components list is only disposed when called from Dispose(), not from the
			// finalizer.
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
