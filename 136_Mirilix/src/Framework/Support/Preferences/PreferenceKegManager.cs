/*
 * Stores the preferences panel last shown and the time a shared preferences file was last
 * imported, alongside the settings of APreferences.Keg. When built, it registers itself with the
 * core preference manager under "PreferencesDictionary". Loading reads both values and hands the
 * node to the keg. It then imports a shared file from the common application data folder when that
 * file's write time is newer than the stored one, so each new version of the file is imported
 * once. Saving writes the keg settings and then the two values.
 */
#region Using

using System;
using System.IO;
using System.Xml;

using Mirilix.Core.PDF;
using DradeZa;

#endregion

namespace Mirilix.Framework.Support.Preferences
{
    public class PreferenceKegManager : IUserSettings
    {
        #region Member Variables

        /// <summary>
        /// MinValue means no shared import has been recorded, so any existing shared file counts as
        /// newer.
        /// </summary>
        private DateTime deployTimeStamp;

        private string activePanel;
        #region Properties

        public string ActivePanel
        {
            get
            {
                return (activePanel);
            }
            set
            {
                activePanel = value;
            }
        }
        #endregion // Properties

        #endregion // Member Variables

        #region Methods

        public PreferenceKegManager()
        {
            deployTimeStamp = DateTime.MinValue;
            // The default panel, also used when loading finds no ActivePanel text.
            activePanel = "General";
            Redline.Core.PreferenceManager.Register("PreferencesDictionary", this, true);
        }

        /// <summary>
        /// Reads the same settings from a preferences element, the form PreferenceCan.Initialize returns.
        /// </summary>
        public void LoadUserSettings(System.Xml.Linq.XElement pXel)
        {
            // Reparsed as an XmlDocument so both overloads share the XmlNode logic.
            XmlDocument oDocument = new XmlDocument();
            oDocument.LoadXml(pXel.ToString());
            LoadUserSettings(oDocument.DocumentElement);
        }

        public void LoadUserSettings(XmlNode pXmlNode)
        {
            XmlNode timestampNode = pXmlNode.SelectSingleNode("DeployTimeStamp");
            if (timestampNode != null)
            {
                long ticks;
                // Holds the ticks written by SaveUserSettings; unparsable text resets the stamp to
                // MinValue, which imports the shared file again.
                bool parseSuccess = long.TryParse(timestampNode.FirstChild.Value, out ticks);

                if (parseSuccess)
                {
                    deployTimeStamp = new DateTime(ticks);
                }
                else
                {
                    deployTimeStamp = DateTime.MinValue;
                }
            }
            else
            {
                deployTimeStamp = DateTime.MinValue;
            }

            XmlNode activePanelNode = pXmlNode.SelectSingleNode("ActivePanel");
            if (activePanelNode != null && activePanelNode.FirstChild != null)
            {
                activePanel = activePanelNode.FirstChild.Value;
            }
            else
            {
                activePanel = "General";
            }

            // The keg loads its stored settings before the shared import, so the import is applied
            // on top of them.
            APreferences.Keg.LoadUserSettings(System.Xml.Linq.XElement.Parse(pXmlNode.OuterXml), false);

            string appPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string sharedPref = Path.Combine(appPath + "\\Mirilix Software\\Mirilix Revu\\Revu", "RevuPreferences.xml");
            if (File.Exists(sharedPref))
            {
                DateTime lastWrite = File.GetLastWriteTime(sharedPref);
                // Example: with a stamp of MinValue and a file on disk, the file is imported and
                // its write time recorded. The next load with that saved stamp skips the file
                // until it is written again.
                if (lastWrite > deployTimeStamp)
                {
                    APreferences.Keg.Import(sharedPref);
                    deployTimeStamp = lastWrite;
                }
            }
        }

        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            APreferences.Keg.SaveUserSettings(pXmlTextWriter);
            // Left out when no import has happened; loading then falls back to MinValue.
            if (deployTimeStamp > DateTime.MinValue)
                pXmlTextWriter.WriteElementString("DeployTimeStamp", deployTimeStamp.Ticks.ToString());

            pXmlTextWriter.WriteElementString("ActivePanel", activePanel);
        }
        #endregion // Methods
    }
}
