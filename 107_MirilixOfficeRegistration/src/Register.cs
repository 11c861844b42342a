/*
 * Command-line tool that registers or unregisters four add-in assemblies for COM, taking their
 * folder from a local-machine registry value. Main picks the mode from the first argument and
 * passes it to ReRegisterOfficeComponents. That method reads the folder, loads every assembly,
 * then handles each one in turn through RegistrationServices. Errors are printed to the console
 * and not rethrown.
 */
using System;
using System.Reflection;

using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.IO;


namespace Mirilix.Office.Registration
{
	/// <summary>
	/// Registers or unregisters the Office add-in assemblies during installation.
	/// </summary>
	class Register
	{
		private enum pbRegisterEnum
		{
			Install,
			Unregister	
		}
		private const string OFFICE_REG_KEY =@"Software\Mirilix Software\Pushbutton PDF\Office"; 
		private const string OFFICE_WORD_ADDIN_DLL =@"MireViaAddin.dll"; 
		private const string OFFICE_EXCEL_ADDIN_DLL =@"SyneZaAddin.dll"; 
		private const string OFFICE_PPT_ADDIN_DLL =@"BelnoTiaAddin.dll"; 
		private const string OFFICE_WORD_PLUGIN_DLL =@"MireViaPlugin.dll"; 
		private const string OFFICE_EXCEL_PLUGIN_DLL =@"SyneZaPlugin.dll"; 
		private const string OFFICE_PPT_PLUGIN_DLL =@"BelnoTiaPlugin.dll"; 
		private const string OFFICE_UNINSTALL =@"Uninstall.dll"; 


		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			// Any argument count of one or more enters this branch, and arguments after the first
			// are ignored.
			if (args.Length >=1)
			{
				// Install is the default, so an unrecognized first argument such as "/foo" still
				// registers the assemblies.
				pbRegisterEnum pRegisterEnum=pbRegisterEnum.Install;
				// The comparison is lowercased, so "/UNREGISTER" and "/Unregister" both select
				// unregistration.
				if (args[0].ToLower()=="/unregister")
				{
					pRegisterEnum=pbRegisterEnum.Unregister;
				}
				else if (args[0].ToLower()=="/install")
				{
					pRegisterEnum=pbRegisterEnum.Install;
				}

				ReRegisterOfficeComponents(pRegisterEnum);
			}
			else
			{
				Console.WriteLine("Mirilix Software, Inc.");
				Console.WriteLine("Copyright 2005");
				Console.WriteLine("");
				Console.WriteLine("This utility is only to be run during the installation process.");
			}
		}

		private static void ReRegisterOfficeComponents(pbRegisterEnum pRegisterEnum)
		{
			try 
			{
				string sOfficeRegPath=OFFICE_REG_KEY;
				// The key is opened read-only under HKEY_LOCAL_MACHINE. If it is absent this
				// returns null and nothing is registered, but "Complete" is still printed.
				RegistryKey regKey=Registry.LocalMachine.OpenSubKey(sOfficeRegPath);

				if (regKey !=null)
				{					
					// If InstallFolder is missing, officePath is null and Path.Combine throws,
					// which the outer catch reports.
					string officePath=(string)regKey.GetValue("InstallFolder");
					string sOfficePath=officePath;
					regKey.Close();

					Console.WriteLine("OfficePath: "+sOfficePath);

					//get the path to the Office assemblies in the install path	
					string wordAddin= Path.Combine(sOfficePath,OFFICE_WORD_ADDIN_DLL);
					string excelAddin=Path.Combine(sOfficePath,OFFICE_EXCEL_ADDIN_DLL);
					string pptAddin=Path.Combine(sOfficePath,OFFICE_PPT_ADDIN_DLL);
					string uninstall=Path.Combine(sOfficePath,OFFICE_UNINSTALL);

					try
					{
						Console.WriteLine("Loading Assemblies...");
						// All four assemblies are loaded before any registration, so a missing
						// file stops the run before anything changes.
						Assembly wordAddinAssembly= Assembly.LoadFile(wordAddin);
						Assembly excelAddinAssembly= Assembly.LoadFile(excelAddin);
						Assembly pptAddinAssembly= Assembly.LoadFile(pptAddin);
						Assembly uninstallAssembly= Assembly.LoadFile(uninstall);

						RegistrationServices registration=new RegistrationServices();

						switch (pRegisterEnum)
						{
							case pbRegisterEnum.Unregister:
							{
								Console.WriteLine("UnRegistering Assemblies...");
								// Assemblies are processed one at a time, so a failure partway
								// leaves the earlier ones already unregistered.
								registration.UnregisterAssembly(wordAddinAssembly);
								registration.UnregisterAssembly(excelAddinAssembly);
								registration.UnregisterAssembly(pptAddinAssembly);
								registration.UnregisterAssembly(uninstallAssembly);
								break;
							}
							case pbRegisterEnum.Install:
							{
								// SetCodeBase records each file's location in the registry so COM
								// can find the assembly in the install folder.
								registration.RegisterAssembly(wordAddinAssembly,AssemblyRegistrationFlags.SetCodeBase);
								registration.RegisterAssembly(excelAddinAssembly,AssemblyRegistrationFlags.SetCodeBase);
								registration.RegisterAssembly(pptAddinAssembly,AssemblyRegistrationFlags.SetCodeBase);
								registration.RegisterAssembly(uninstallAssembly,AssemblyRegistrationFlags.SetCodeBase);
								break;
							}
						}
					}
					catch (Exception ex)
					{
						Console.WriteLine("Error: "+ex.ToString());
					}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine("Error: "+ex.ToString());
			}
			finally
			{
				// Runs on success, on error and when the key is missing, so "Complete" alone does
				// not mean success.
				Console.WriteLine("Complete");
			}
		}
	}
}
