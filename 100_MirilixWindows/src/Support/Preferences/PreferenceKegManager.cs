/*
 * Stores the active preference panel and a deploy timestamp inside the user preference record
 * "PreferencesDictionary", and hands the rest of that record to Keg. On load it also imports a
 * machine-wide RevuPreferences.xml, but only when that file was written after the last import.
 * Registration happens in the constructor, so the instance must be built before the preference
 * manager loads; Register throws after that point.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;

using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Redline;
using Mirilix.Types.Core.Interfaces;

using static DradeZa.APreferences;

namespace Mirilix.Windows.Support.Preferences
{
    using Redline = Mirilix.Framework.Redline;

    public class PreferenceKegManager : IUserSettings
    {
        private const string KEY_ACTIVE_PANEL = "ActivePanel";

        private DateTime m_oDeployTimeStamp;
        private string m_sActivePanel;

        public string ActivePanel
        {
            get => m_sActivePanel;
            set => m_sActivePanel = value;
        }

        /// <summary>
        /// The defaults set here stay in place when no saved record exists, because
        /// LoadUserSettings is only called when the preference file holds this key.
        /// </summary>
        public PreferenceKegManager(IPreferenceManagerBase pPreferenceManager = null)
        {
            m_oDeployTimeStamp = DateTime.MinValue;
            m_sActivePanel = "General";
            pPreferenceManager ??= Redline.Core?.PreferenceManager;
            pPreferenceManager.Register("PreferencesDictionary", this, true);
        }

        public void LoadUserSettings(XElement pXel)
        {
            // The timestamp is stored as DateTime ticks. A missing or unparsable value resets it
            // to MinValue, which makes any existing shared file count as newer and triggers an
            // import.
            var xAlert = pXel.Element("DeployTimeStamp");
            if (xAlert != null)
            {
                if (long.TryParse(xAlert.Value, out var lRet))
                    m_oDeployTimeStamp = new DateTime(lRet);
                else
                    m_oDeployTimeStamp = DateTime.MinValue;
            }
            else
                m_oDeployTimeStamp = DateTime.MinValue;

            xAlert = pXel.Element(KEY_ACTIVE_PANEL);
            m_sActivePanel = xAlert?.Value ?? "General";

            // Keg reads the saved record first, so the import below is applied over the user's own
            // values.
            Keg.LoadUserSettings(pXel, false);
            var ssFilename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                                          $@"\Mirilix Software\Mirilix Revu\{UtilitiesFactory.Worker.GetBrand().ProductYear}\Revu", "RevuPreferences.xml");
            if (File.Exists(ssFilename))
            {
                var timeStamp = File.GetLastWriteTime(ssFilename);
                // Example: the stamp is saved at ticks for 10:00 and the shared file is rewritten
                // at 11:00. The file is imported once and the stamp moves to 11:00, so later loads
                // skip it until the file changes again.
                if (timeStamp > m_oDeployTimeStamp)
                {
                    Keg.Import(ssFilename);
                    m_oDeployTimeStamp = timeStamp;
                }
            }
        }

        public  void SaveUserSettings(XmlWriter pXmlTextWriter)
        {
            Keg.SaveUserSettings(pXmlTextWriter);

            // A MinValue stamp is not written, so a record that never imported anything has no
            // DeployTimeStamp element and reads back as MinValue.
            if (m_oDeployTimeStamp > DateTime.MinValue)
                pXmlTextWriter.WriteElementString("DeployTimeStamp", m_oDeployTimeStamp.Ticks.ToString());

            pXmlTextWriter.WriteElementString(KEY_ACTIVE_PANEL, m_sActivePanel);
        }
    }
}
