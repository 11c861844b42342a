/*
 * Keeps named reduce-file-size option sets in memory and persists them as user settings. The
 * constructor can register the manager with the preference manager under one key; LoadUserSettings
 * fills the dictionary from child elements and SaveUserSettings writes one element per entry.
 * Callers get Clone() results instead of the stored objects, and saving stores a Clone() of the
 * given options.
 */
using Mirilix.Core.Localization;
using DradeZa.PDFGraphics.Cleanse.ReduceFileSize;
using Mirilix.Types.Core.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Mirilix.Windows.Support.ReduceFileSize
{
    using Redline = Mirilix.Framework.Redline;

    public class ReduceFileSizeOptionsManager : IUserSettings
    {
        private static string KEY_REDUCEFILESIZEOPTIONS = "ReduceFileSizeOptions";
        private static string KEY_REDUCEFILESIZEOPTIONS_ITEM = "ReduceFileSizeOptionsItem";

        /// <summary>
        /// Keyed by option set name; a later save or load with the same name replaces the entry.
        /// </summary>
        private Dictionary<string, ReduceFileSizeOptions> m_oSavedItemsDict;
        
        /// <summary>
        /// Registration is skipped when Redline.Core is null or pRegister is false.
        /// </summary>
        public ReduceFileSizeOptionsManager(bool pRegister)
        {
            if (Redline.Core != null && pRegister)
                Redline.Core.PreferenceManager.Register(KEY_REDUCEFILESIZEOPTIONS, this);

            m_oSavedItemsDict = new Dictionary<string,ReduceFileSizeOptions>();
        }

        public List<string> OptionsNames
        {
            get { return m_oSavedItemsDict.Keys.ToList<string>(); }
        }

        public ReduceFileSizeOptions GetOptions(string pName)
        {
            ReduceFileSizeOptions rfsOpt;
            if (m_oSavedItemsDict.TryGetValue(pName, out rfsOpt))
                return rfsOpt.Clone();
            else
                return null;
        }

        /// <summary>
        /// pAdded is true only for a new name; the caller's object also has its Name set to pName.
        /// </summary>
        public void SaveOptions(string pName, ReduceFileSizeOptions pReduceFSOpt, out bool pAdded)
        {
            pAdded = !m_oSavedItemsDict.ContainsKey(pName);
            pReduceFSOpt.Name = pName;
            m_oSavedItemsDict[pName] = pReduceFSOpt.Clone();
        }

        /// <summary>
        /// An unknown name is ignored.
        /// </summary>
        public void RemoveItem(string pName)
        {
            m_oSavedItemsDict.Remove(pName);
        }

        #region Settings interface
        /// <summary>
        /// Items without a name are skipped; for duplicate names the last one read wins.
        /// </summary>
        public void LoadUserSettings(XElement pXel)
        {
            IEnumerable<XElement> xelItems = pXel.Elements(KEY_REDUCEFILESIZEOPTIONS_ITEM);
            if (xelItems != null)
            {
                foreach (XElement xel in xelItems)
                {
                    ReduceFileSizeOptions rpOpt = new ReduceFileSizeOptions();
                    rpOpt.LoadUserSettings(xel);
                    if (!string.IsNullOrEmpty(rpOpt.Name))
                        m_oSavedItemsDict[rpOpt.Name] = rpOpt;
                }
            }
        }

        /// <summary>
        /// Entries whose name is the empty string are not written.
        /// </summary>
        public void SaveUserSettings(XmlWriter pXmlTextWriter)
        {
            foreach (string n in m_oSavedItemsDict.Keys)
            {
                if (n != "")
                {
                    ReduceFileSizeOptions rpOpt = m_oSavedItemsDict[n] as ReduceFileSizeOptions;
                    if (rpOpt != null)
                    {
                        pXmlTextWriter.WriteStartElement(KEY_REDUCEFILESIZEOPTIONS_ITEM);
                        rpOpt.SaveUserSettings(pXmlTextWriter);
                        pXmlTextWriter.WriteEndElement();
                    }
                }
            }
        }
        #endregion
    }
}
