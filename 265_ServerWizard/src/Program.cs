using System;
using System.Windows.Forms;

namespace Server_Wizard
{
	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			Application.Run(new SrvWizard());
		}
	}
}
