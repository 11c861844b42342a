namespace Mirilix.Admin.Library.Plugin
{
	class Revit2022Plugin : RevitPlugin
	{
		public Revit2022Plugin(string pAddinsFileName, string pYear)
		{
			m_sProductName = "Revit 2022";
			m_sProductShortName = "Revit";
			m_sProductVersion = "2022";
			m_sYear = pYear;
			AppendYear(ref m_sProductName);
			m_sAddinsFileName = pAddinsFileName;
			// Every dot gets the year inserted before it, so "X.addin" with year "2022" becomes
			// "X2022.addin". A name with several dots is changed at each one.
			if (string.IsNullOrEmpty(pYear) == false)
			{
				m_sAddinsFileName = pAddinsFileName.Replace(".", pYear + ".");
			}
			m_sDescription = m_sProductName;
			m_sRevitAddinDllPath = "Pushbutton PDF\\Revit\\Revit2022\\WelvoDorAddin2022.dll";
			m_sLogPluginName = "Revit2022Plugin";
			m_sDebugAddinPath = "Source\\Mirilix Software.NET\\Plugins\\Revit\\Revit 2022\\PbPDF for Revit 2022 Addin\\bin\\Debug\\net48\\WelvoDorAddin2022.dll";
			m_bCanProcessSideBySide = true;
			Init();
		}

		public override void EnableLatestRemainingVersion(string pLatestRemainingVersion)
		{
			// A two-character version such as "21" is widened to "2021"; versions before 2020
			// are not enabled.
			if (pLatestRemainingVersion.Length == 2)
			{
				pLatestRemainingVersion = "20" + pLatestRemainingVersion;
			}
			if (int.Parse(pLatestRemainingVersion) < 2020)
			{
				return;
			}
			// Fix for revit plugin upgrade within PbA since addin name will not match with upgraded plugin
			if (m_sYear != pLatestRemainingVersion && m_sAddinsFileName.Contains("Addin" + m_sYear))
			{
				m_sAddinsFileName = m_sAddinsFileName.Replace("Addin" + m_sYear, "Addin" + pLatestRemainingVersion);
			}
			base.EnableLatestRemainingVersion(pLatestRemainingVersion);
		}
	}
}
