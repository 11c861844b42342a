using System;
using System.Windows;
using System.Windows.Controls;
using Mirilix.Stamp.StampEditor2.Properties;

namespace Mirilix.Stamp.StampEditor2
{
	public partial class App : System.Windows.Application
	{
		private bool _contentLoaded;

		public static string CommandLinePath = "";

		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (_contentLoaded)
			{
				return;
			}
			_contentLoaded = true;

			DispatcherUnhandledException += Application_DispatcherUnhandledException;
			this.Startup += new StartupEventHandler(Application_Startup);
			this.StartupUri = new System.Uri("WindowStampEditor.xaml", System.UriKind.Relative);
			System.Uri resourceLocater = new System.Uri("/StampEditor2;component/app.xaml", System.UriKind.Relative);
			#line 1 "..\..\App.xaml"
			System.Windows.Application.LoadComponent(this, resourceLocater);
			#line default
			#line hidden
		}

		void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
		{
			e.Handled = false;
			MessageBox.Show(e.Exception.Message + "\n" + e.Exception.InnerException, Mirilix.Stamp.StampEditor2.Properties.Resources.ErrorTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[System.STAThreadAttribute()]
		public static void Main()
		{
			StampEditor2.App app = new StampEditor2.App();
			app.InitializeComponent();
			app.Run();
		}
	}
}
