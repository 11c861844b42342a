/*
 * Sets the Revit 2016 product fields, the add-in DLL path, the debug DLL path and the log name,
 * then runs Init from the constructor. Its own logic covers only moving the year-specific addins
 * file name to the latest remaining version.
 */
using System;
using System.Linq;

namespace Mirilix.Admin.Library.Plugin
{
    public class Revit2016Plugin : RevitPlugin
    {
        public Revit2016Plugin(string pAddinsFileName, string pYear)
        {
            m_sProductName = "Revit 2016";
            m_sProductShortName = "Revit";
            m_sProductVersion = "2016";
            m_sYear = pYear;
            AppendYear(ref m_sProductName);
            m_sAddinsFileName = pAddinsFileName;
            if( !string.IsNullOrEmpty( pYear ) )
            {
                // Every dot gets the year in front, e.g. "PbAddin.addin" with year "2016" becomes
                // "PbAddin2016.addin".
                m_sAddinsFileName = pAddinsFileName.Replace( ".", pYear + "." );
            }
            m_sDescription = m_sProductName;
            m_sRevitAddinDllPath = "Pushbutton PDF\\Revit\\Revit2016\\WelvoDorAddin2016.dll";
            m_sLogPluginName = "Revit2016Plugin";
            m_sDebugAddinPath = "Source\\Mirilix Software.NET\\Plugins\\Revit\\PbPDF for Revit 2016 Addin\\bin\\Debug\\WelvoDorAddin2016.dll";
            m_bCanProcessSideBySide = true;
            Init();
        }

        public override void EnableLatestRemainingVersion(string pLatestRemainingVersion)
        {
            // With year "2016" and latest "2019", "PbAddin2016.addin" becomes "PbAddin2019.addin"
            // before the base call; otherwise the name is kept.
            if (m_sYear != pLatestRemainingVersion && m_sAddinsFileName.Contains("Addin" + m_sYear))
            {
                // this is for the case where we are not removing all plugins, the 2016 Addins file needs to be "updated" with the latest Revit tha is installed. 
                m_sAddinsFileName = m_sAddinsFileName.Replace("Addin" + m_sYear, "Addin" + pLatestRemainingVersion);
            }
            base.EnableLatestRemainingVersion(pLatestRemainingVersion);
        }
    }
}
