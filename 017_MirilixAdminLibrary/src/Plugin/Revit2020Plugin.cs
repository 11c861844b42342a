/*
 * Fills the RevitPlugin fields for Revit 2020 (names, version, year, addins file name, addin DLL
 * paths, log name) and calls Init only after all of them are set.
 */
namespace Mirilix.Admin.Library.Plugin
{
	class Revit2020Plugin : RevitPlugin
	{
		public Revit2020Plugin(string pAddinsFileName, string pYear)
		{
			m_sProductName = "Revit 2020";
			m_sProductShortName = "Revit";
			m_sProductVersion = "2020";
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
			m_sRevitAddinDllPath = "Pushbutton PDF\\Revit\\Revit2020\\WelvoDorAddin2020.dll";
			m_sLogPluginName = "Revit2020Plugin";
			m_sDebugAddinPath = "Source\\Mirilix Software.NET\\Plugins\\Revit\\Revit 2020\\PbPDF for Revit 2020 Addin\\bin\\Debug\\net47\\WelvoDorAddin2020.dll";
			m_bCanProcessSideBySide = true;
			Init();
		}
	}
}
