using System;
using System.Linq;

namespace Mirilix.Admin.Library.Plugin
{
    /// <summary>
    /// Revit 2018 add-in. The library and log paths are set here, and the base class does the work.
    /// </summary>
    class Revit2018Plugin : RevitPlugin
    {
        public Revit2018Plugin(string pAddinsFileName, string pYear)
        {
            m_sProductName = "Revit 2018";
            m_sProductShortName = "Revit";
            m_sProductVersion = "2018";
            m_sYear = pYear;
            AppendYear(ref m_sProductName);
            m_sAddinsFileName = pAddinsFileName;
            if( !string.IsNullOrEmpty( pYear ) )
            {
                m_sAddinsFileName = pAddinsFileName.Replace( ".", pYear + "." );
            }
            m_sDescription = m_sProductName;
            m_sRevitAddinDllPath = "Pushbutton PDF\\Revit\\Revit2018\\WelvoDorAddin2018.dll";
            m_sLogPluginName = "Revit2018Plugin";
            m_sDebugAddinPath = "Source\\Mirilix Software.NET\\Plugins\\Revit\\PbPDF for Revit 2018 Addin\\bin\\Debug\\WelvoDorAddin2018.dll";
            m_bCanProcessSideBySide = true;
            Init();
        }

        public override void EnableLatestRemainingVersion(string pLatestRemainingVersion)
        {
            // Nothing is moved or enabled when 2016 is the newest remaining year.
            if (pLatestRemainingVersion.Equals("2016"))	// The Revit2016 plugin will take over if Revit2018 is not installed.
            {
                return;
            }

            if (m_sYear != pLatestRemainingVersion && m_sAddinsFileName.Contains("Addin" + m_sYear))
            {
                // this is for the case where we are not removing all plugins, the 2018 Addins file needs to be "updated" with the latest Revit that is installed. 
                m_sAddinsFileName = m_sAddinsFileName.Replace("Addin" + m_sYear, "Addin" + pLatestRemainingVersion);
            }
            base.EnableLatestRemainingVersion(pLatestRemainingVersion);
        }
    }
}
