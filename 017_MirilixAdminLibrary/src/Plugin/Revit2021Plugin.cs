/*
 * Fills the RevitPlugin fields for Revit 2021 (names, version, year, addins file name, addin DLL
 * paths, log name) and calls Init only after all of them are set.
 */
namespace Mirilix.Admin.Library.Plugin
{
	class Revit2021Plugin : RevitPlugin
	{
		public Revit2021Plugin(string pAddinsFileName, string pYear)
		{
			m_sProductName = "Revit 2021";
			m_sProductShortName = "Revit";
			m_sProductVersion = "2021";
			m_sYear = pYear;
			AppendYear(ref m_sProductName);
			m_sAddinsFileName = pAddinsFileName;
			if (string.IsNullOrEmpty(pYear) == false)
			{
				// Every dot gets the year in front of it, so with pYear "2" the name "X.addin"
				// becomes "X2.addin".
				m_sAddinsFileName = pAddinsFileName.Replace(".", pYear + ".");
			}
			// Copied after AppendYear, so the description carries any change AppendYear made to
			// the product name.
			m_sDescription = m_sProductName;
			m_sRevitAddinDllPath = "Pushbutton PDF\\Revit\\Revit2021\\WelvoDorAddin2021.dll";
			m_sLogPluginName = "Revit2021Plugin";
			m_sDebugAddinPath = "Source\\Mirilix Software.NET\\Plugins\\Revit\\Revit 2021\\PbPDF for Revit 2021 Addin\\bin\\Debug\\net48\\WelvoDorAddin2021.dll";
			m_bCanProcessSideBySide = true;
			Init();
		}
	}
}
