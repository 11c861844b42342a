using System;
using System.Windows.Forms;
using Mirilix.Utilities;

namespace Server_Config_Tool
{
	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			ServerConfigTool.log = new Lager();
			Application.Run(new ServerConfigTool());
		}
	}
}
