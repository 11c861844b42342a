/*
 * Creates and describes ProjectWise stores. Register adds one factory per installed registry key,
 * and each factory builds DMSProjectWiseConfig settings and DMSProjectWise connections for its
 * key. The path helpers turn "PW:" paths into display paths and file names. AutodetectSite offers
 * to set up a connection when the client is installed. The static s_bFirstTime is shared by all
 * these factories and is set once any config is loaded from preferences, which stops the
 * unprompted offer. The factory key decides the sort order, the priority and the labels shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;

using Mirilix;
using DradeZa;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Framework.DMS.ProjectWise
{
    public class DMSProjectWiseFactory : ADMSFactory
    {
        /// <summary>
        /// Shared by every ProjectWise factory. It is false until CreateDMSConfig loads a
        /// connection from preferences; after that, AutodetectSite no longer asks when it has no
        /// path.
        /// </summary>
        private static bool s_bFirstTime;
        private string m_sFactoryKey;

        /// <summary>
        /// Registers as many factories as GetDMSRegKeys returns, one per key. With no keys, nothing
        /// is registered.
        /// </summary>
        public static void Register()
        {
            DMSManager dms = DMSManager.Get();
            List<string> regKeys = DMSProjectWise.GetDMSRegKeys();
            foreach (string regKey in regKeys)
            {
                dms.RegisterFactory(new DMSProjectWiseFactory(dms, regKey));
            }
        }

        public DMSProjectWiseFactory(DMSManager pDMSManager, string pFactoryKey)
            : base(pDMSManager, 2.0f, 1.0f)
        {
            m_sFactoryKey = pFactoryKey;
            // The v8i and default branch repeats the values already given to the base constructor.
            // Only "ProjectWise XM" changes them, to sort order 3 and priority 2.
            switch(m_sFactoryKey)
            {
                case "ProjectWise XM":
                {
                    m_fSortOrder = 3.0f;
                    m_fPriority = 2.0f;
                    break;
                }
                case "ProjectWise v8i":
                default:
                {
                    m_fSortOrder = 2.0f;
                    m_fPriority = 1.0f;
                    break;
                }

            }
        }

        /// <summary>
        /// Returns the path for "PW:" paths in any case, and null for any other path. When the
        /// extension contains a comma, everything from the last '.' is removed. For example,
        /// "PW:ws:dt\plans\a.dgn,x" gives "PW:ws:dt\plans\a".
        /// </summary>
        public override string GetDisplayFilePath(string pFilePath)
        {
            if ((!String.IsNullOrEmpty(pFilePath)) && (pFilePath.StartsWith("PW:", StringComparison.OrdinalIgnoreCase)))
            {
                if (Path.GetExtension(pFilePath).Contains(','))
                {
                    int pos = pFilePath.LastIndexOf('.');
                    pFilePath = pFilePath.Substring(0, pos);
                }
                return (pFilePath);
            }
            return (null);
        }

        /// <summary>
        /// Trims the path the same way as GetDisplayFilePath, then returns the text after the last
        /// '/' or '\', so the example there yields "a". A non-"PW:" path, or one with no separator,
        /// gives null.
        /// </summary>
        public override string GetFileName(string pFilePath)
        {
            if ((!String.IsNullOrEmpty(pFilePath)) && (pFilePath.StartsWith("PW:", StringComparison.OrdinalIgnoreCase)))
            {
                if (Path.GetExtension(pFilePath).Contains(','))
                {
                    int pos = pFilePath.LastIndexOf('.');
                    pFilePath = pFilePath.Substring(0, pos);
                }
                int nNameStart = pFilePath.LastIndexOfAny(new char[] { '/', '\\' });
                if (nNameStart > -1)
                {
                    return(pFilePath.Substring(nNameStart + 1));
                }
            }
            return (null);
        }

        public override string Prefix { get { return ("PW:"); } }
        public override string RegKey { get { return (m_sFactoryKey); } }

        /// <summary>
        /// True for the factory of ProjectWise 2023 or later, whose logins take an authentication mode.
        /// </summary>
        public bool Is2023OrAfter { get { return m_sFactoryKey == DMSProjectWise.REG_PROJECTWISE_V2023; } }
        public override string DisplayName
        { 
            get {
                // Every key other than "ProjectWise XM" falls through to the v8i label.
                switch (m_sFactoryKey)
                {
                    case "ProjectWise XM":
                    {
                        return (Properties.Resources.StrProjectWiseV8XM);
                    }
                    case "ProjectWise v8i":
                    default:
                    {
                        return (Properties.Resources.StrProjectWiseV8i);
                    }
                }
            }
        }
        public override bool CanCreateMoreThanOne { get { return true; } }
        public override bool SelectionIntegration { get { return true; } }
        public override bool ToolbarIntegration { get { return (APreferences.Keg.DMSToolbarIntegrationOnly); } }
        public override string SiteLabel { get { return (Properties.Resources.StrDataSource); } }

        public override string[] GetPossibleDataSources()
        {
            return (ProjectWise.DMSProjectWise.GetDataSources(this));
        }
        public override bool UsePosibleDataSources { get { return (true); } }

        /// <summary>
        /// Runs when a path is given. With no path, it runs only while no config has been loaded
        /// from preferences and the auto-detect preference is on. It also needs at least one
        /// installed registry key.
        /// </summary>
        public override bool AutodetectSite(ref string pPath)
        {
            bool bReturn = false;
            if ((!String.IsNullOrEmpty(pPath)) || (!s_bFirstTime && APreferences.Keg.DMSAutoDetectProjectWise))
            {
                if (ProjectWise.DMSProjectWise.GetDMSRegKeys().Count > 0)
                {
                    DialogQuestion questionDlg = new DialogQuestion();
                    questionDlg.SetupQuestion(Properties.Resources.StrDetectedProjectWise, Properties.Resources.StrDetectedProjectWiseClientInstalled, Dialogs.DialogQuestion.DialogQuestionEnum.Yes_No);
                    // When a path is given, the condition short-circuits, so the question is never
                    // shown and the result is true. Without a path, the user's Yes decides.
                    if (!String.IsNullOrEmpty(pPath) || (questionDlg.ShowDialog(Redline.Core.ParentWindow) == DialogResult.Yes))
                    {
                        // Reduces a "PW:" path to the data source between the prefix and the first
                        // '\', and hands it back through ref pPath. For example, "PW:ws:dt\plans"
                        // becomes "ws:dt", and "PW:ws:dt" also becomes "ws:dt".
                        if (!String.IsNullOrEmpty(pPath) && (pPath.ToUpper().StartsWith("PW:")))
                        {
                            int terminatorPos = pPath.IndexOf(@"\");
                            if (terminatorPos < 0)
                            {
                                pPath = pPath.Substring(3);
                            }
                            else
                            {
                                pPath = pPath.Substring(3, terminatorPos - 3);
                            }
                        }
                        bReturn = true;
                    }
                    questionDlg.Dispose();
                    // When no path was given, the preference is switched off whatever the user
                    // answered, so the question is not offered again.
                    if (String.IsNullOrEmpty(pPath))
                    {
                        APreferences.Keg.DMSAutoDetectProjectWise = false;
                    }
                }
            }
            return (bReturn);
        }

        /// <summary>
        /// Loading from preferences sets s_bFirstTime for all ProjectWise factories. Both branches
        /// build the same config type bound to this factory.
        /// </summary>
        public override ADMSConfig CreateDMSConfig(int pIndex, bool pLoadFromPreferences)
        {
            if (pLoadFromPreferences)
            {
                s_bFirstTime = true;
            }
            switch (m_sFactoryKey)
            {
                case "ProjectWise XM":
                    return (new DMSProjectWiseConfig(pIndex, this, pLoadFromPreferences));
                case "ProjectWise v8i":
                default:
                    return (new DMSProjectWiseConfig(pIndex, this, pLoadFromPreferences));
            }
        }

        /// <summary>
        /// Only a DMSProjectWiseConfig produces a connection, initialised from that config. Any
        /// other config type gives null.
        /// </summary>
        public override ADMS CreateDMS(ADMSConfig pDMSConfigItem)
        {
            if (pDMSConfigItem is DMSProjectWiseConfig)
            {
                ADMS dmsProjectWise = new DMSProjectWise();
                dmsProjectWise.Initialize(pDMSConfigItem);
                return (dmsProjectWise);
            }

            return (null);
        }

        public override string GetBlankSiteErrorMessage()
        {
            return (Mirilix.Properties.Resources.ErrMsgEnterProjectWiseDataSource);
        }
    }
}
