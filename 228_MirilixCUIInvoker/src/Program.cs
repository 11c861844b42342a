using System;
using System.IO;
using System.Linq;
using System.Reflection;


namespace Mirilix.CUIInvoker
{
	class Program
	{
		/// <summary>
		/// Expects four args in order: true/false install flag, AcCui folder, main CUI file,
		/// partial CUI file.
		/// </summary>
		static void Main(string[] args)
		{
			AppDomain vAppDomain = null;
			try
			{
				//The CUI Private Assemblies are known internal issues with assembly mixing...
				//  * The same assembly can load multiple copies that are different based on where they come from.
				//  * The same assembly can refuse to load at all if you have the wrong version target
				//  * These issues are not really solveable in-process, but by using a new AppDomain, we can avoid those issues.
				//  * Thus we run the CUIInterop code from the new Application Domain to make sure that there is no issue.
				//    NOTE: We use an argument parameter array to avoid having to reference the interop classes in this program
				string vFriendlyName = Path.GetFileName(args[1]);
				vAppDomain = AppDomain.CreateDomain(vFriendlyName);
				string vDLLTypeName = Assembly.GetExecutingAssembly().FullName;
				// This assembly must be loaded in the new domain before CreateInstanceAndUnwrap
				// can build the invoker there.
				vAppDomain.Load(vDLLTypeName); //load this assembly into the new app domain to gain access to the interop class
				object vInterOpClass =
					vAppDomain.CreateInstanceAndUnwrap(vDLLTypeName, "Mirilix.CUIInvoker.CuiInvoker");
				// Convert.ToBoolean accepts only "true" or "false" (any case); other text throws.
				bool vInstall = Convert.ToBoolean(args[0]);
				vInterOpClass.GetType().InvokeMember("Do", BindingFlags.InvokeMethod, null,
					vInterOpClass, new object[] { vInstall, args[1], args[2], args[3] });
				
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(ex);
			}
			finally
			{
				// Unloading the domain also releases AcCui.dll, which was loaded only inside it.
				if (vAppDomain != null)
					AppDomain.Unload(vAppDomain);
			}
		}
	}
}
