/*
 * Fills the RevitPlugin fields for Revit 2023 and then calls Init. It also overrides
 * EnableLatestRemainingVersion so that the base class only sees versions from 2020 on, with the
 * addins file name first renamed to that version's year.
 */
namespace Mirilix.Admin.Library.Plugin
{
	class Revit2023Plugin : RevitPlugin
	{
		public Revit2023Plugin(string pAddinsFileName, string pYear)
		{
			m_sProductName = "Revit 2023";
			m_sProductShortName = "Revit";
			m_sProductVersion = "2023";
			m_sYear = pYear;
			AppendYear(ref m_sProductName);
			m_sAddinsFileName = pAddinsFileName;
			if (string.IsNullOrEmpty(pYear) == false)
			{
				m_sAddinsFileName = pAddinsFileName.Replace(".", pYear + ".");
			}
			m_sDescription = m_sProductName;
			m_sRevitAddinDllPath = "Pushbutton PDF\\Revit\\Revit2023\\WelvoDorAddin2023.dll";
			m_sLogPluginName = "Revit2023Plugin";
			m_sDebugAddinPath = "Source\\Mirilix Software.NET\\Plugins\\Revit\\Revit 2023\\PbPDF for Revit 2023 Addin\\bin\\Debug\\net48\\WelvoDorAddin2023.dll";
			m_bCanProcessSideBySide = true;
			Init();
		}
		/// <summary>
		/// The version may be given as two digits or four, and the base class receives the
		/// four-digit form.
		/// </summary>
		public override void EnableLatestRemainingVersion(string pLatestRemainingVersion)
		{
			// skip enabling previous version which is preRevit2020
			if (pLatestRemainingVersion.Length == 2)
			{
				// A two-digit value such as "22" becomes "2022"; values of any other length are
				// parsed as given.
				pLatestRemainingVersion = "20" + pLatestRemainingVersion;
			}
			// int.Parse throws FormatException for a non-numeric value, so the caller has to pass
			// digits only.
			int latestYear = int.Parse(pLatestRemainingVersion);
			if (latestYear < 2020)
			{
				return;
			}
			// Fix for revit plugin upgrade within PbA since addin name will not match with upgraded plugin
			if (m_sYear != pLatestRemainingVersion && m_sAddinsFileName.Contains("Addin" + m_sYear))
			{
				// With m_sYear "2023" and target "2022", "FooAddin2023.addin" becomes
				// "FooAddin2022.addin" before the base call uses the name.
				m_sAddinsFileName = m_sAddinsFileName.Replace("Addin" + m_sYear, "Addin" + pLatestRemainingVersion);
			}
			// Reached only for targets of 2020 or later, after the addins file name has been
			// updated.
			base.EnableLatestRemainingVersion(pLatestRemainingVersion);
		}
	}
}
