/*
 * Sets up a Revit plugin entry with fixed product name, version, add-in DLL paths and log name,
 * then runs Init once every field is set. EnableLatestRemainingVersion retargets the add-ins file
 * name to another year before the base class handles it.
 */
using System;
using Microsoft.Win32;
using Mirilix.PbPub;
using Mirilix.Core.Utilities;
using SelviDex;

namespace Mirilix.Admin.Library.Plugin
{
    internal class Revit2017Plugin : RevitPlugin
    {
        public Revit2017Plugin(string pAddinsFileName, string pYear)
        {
            m_sProductName = "Revit 2017";
            m_sProductShortName = "Revit";
            m_sProductVersion = "2017";
            m_sYear = pYear;
            AppendYear(ref m_sProductName);
            m_sAddinsFileName = pAddinsFileName;
            // Replace acts on every dot, so for "PbPDF.addin" and year "2017" the name becomes
            // "PbPDF2017.addin".
            if (!String.IsNullOrEmpty(pYear)) { m_sAddinsFileName = pAddinsFileName.Replace(".", pYear + "."); }
            m_sDescription = m_sProductName;
            m_sRevitAddinDllPath = @"Pushbutton PDF\Revit\Revit2017\WelvoDorAddin2017.dll";
            m_sLogPluginName = "Revit2017Plugin";
            m_sDebugAddinPath = @"Source\Mirilix Software.NET\Plugins\Revit\Revit 2017\PbPDF for Revit 2017 Addin\bin\Debug\net461\WelvoDorAddin2017.dll";
            m_bCanProcessSideBySide = true;
            Init();
        }

        public override void EnableLatestRemainingVersion(string pLatestRemainingVersion)
        {
            // "2016" returns without changes and without calling the base method. For other values
            // that differ from m_sYear, the "Addin" plus year part of the name is swapped, so
            // m_sYear "2017" with "2019" turns "Addin2017" into "Addin2019".
            if (pLatestRemainingVersion.Equals("2016"))
            { return; }
            if (m_sYear != pLatestRemainingVersion &&
                m_sAddinsFileName.Contains("Addin" + m_sYear))
            {
                m_sAddinsFileName = m_sAddinsFileName.Replace("Addin" + m_sYear, "Addin" + pLatestRemainingVersion);
            }

            base.EnableLatestRemainingVersion(pLatestRemainingVersion);
        }
    }
}
