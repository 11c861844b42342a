using System.Windows;

namespace Mirilix.Stamp.StampEditor2
{
	public partial class App
	{
		/// <summary>
		/// The first command-line argument is the stamp file the main window opens.
		/// </summary>
		void Application_Startup(object sender, StartupEventArgs e)
		{
			if (e.Args.Length > 0)
				CommandLinePath = e.Args[0];
		}
	}
}
