/*
 * Sets up a Revit plugin entry with fixed product name, version, add-in DLL paths and log name,
 * then runs Init once every field is set. EnableLatestRemainingVersion normalizes the given year,
 * ignores years before 2018, and retargets the add-ins file name before the base class handles it.
 */
using System;
using Microsoft.Win32;
using Mirilix.PbPub;
using Mirilix.Core.Utilities;
using SelviDex;

namespace Mirilix.Admin.Library.Plugin
{
    internal class Revit2018Plugin : RevitPlugin
    {
        public Revit2018Plugin(string pAddinsFileName, string pYear)
        {
            m_sProductName = "Revit 2018";
            m_sProductShortName = "Revit";
            m_sProductVersion = "2018";
            m_sYear = pYear;
            AppendYear(ref m_sProductName);
            m_sAddinsFileName = pAddinsFileName;
            // Replace acts on every dot, so for "PbPDF.addin" and year "2018" the name becomes
            // "PbPDF2018.addin".
            if (!String.IsNullOrEmpty(pYear)) { m_sAddinsFileName = pAddinsFileName.Replace(".", pYear + "."); }
            m_sDescription = m_sProductName;
            m_sRevitAddinDllPath = @"Pushbutton PDF\Revit\Revit2018\WelvoDorAddin2018.dll";
            m_sLogPluginName = "Revit2018Plugin";
            m_sDebugAddinPath = @"Source\Mirilix Software.NET\Plugins\Revit\Revit 2018\PbPDF for Revit 2018 Addin\bin\Debug\net461\WelvoDorAddin2018.dll";
            m_bCanProcessSideBySide = true;
            Init();
        }

        public override void EnableLatestRemainingVersion(string pLatestRemainingVersion)
        {
            // Two-digit years are widened, so "19" becomes "2019". Text that is not numeric makes
            // int.Parse throw.
            if (pLatestRemainingVersion.Length == 2)
            { pLatestRemainingVersion = "20" + pLatestRemainingVersion; }
            int remainingInt = int.Parse(pLatestRemainingVersion);
            if (remainingInt < 2018) //only enable years of Revit 2018 or above
            { return; }
            // If the normalized year differs from m_sYear and the name contains "Addin" plus
            // m_sYear, that part is swapped, so "Addin2018" with "2020" becomes "Addin2020". The
            // base class receives the widened year.
            if (m_sYear != pLatestRemainingVersion &&
                m_sAddinsFileName.Contains("Addin" + m_sYear))
            {
                m_sAddinsFileName = m_sAddinsFileName.Replace("Addin" + m_sYear, "Addin" + pLatestRemainingVersion);
            }

            base.EnableLatestRemainingVersion(pLatestRemainingVersion);
        }
    }
}
