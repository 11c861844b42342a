using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using DradeZa.PDFGraphics.Cleanse.ReduceFileSize;
using Mirilix.Core;

namespace Mirilix.Framework.Support.ReduceFileSize
{
    /// <summary>
    /// Custom option manager for Reduce File Size options
    /// </summary>
    public class ReduceFileSizeOptionsManager : IUserSettings
    {

        /// <summary>
        /// Creates a new instance of the reduce filesize options manager to retreive
        /// and store user preferences/options.
        /// </summary>
        /// <param name="pRegister">Determines if manager is to register w/ core or not</param>
        public ReduceFileSizeOptionsManager(bool pRegister)
        {
            // Without a core, the manager still works but only keeps presets in memory, and they
            // are never loaded or saved.
            if (Redline.Core != null)
            {
                if (pRegister)
                    Redline.Core.PreferenceManager.Register(RFS_Key, this, false);
            }
            m_dicOptions = new Dictionary<string, ReduceFileSizeOptions>();
        }

        /// <summary>
        /// Provides access to the option names registered with the manager.
        /// </summary>
        public List<string> OptionsNames
        {
            // This returns a new list, so changes to it do not add or remove presets.
            get { return m_dicOptions.Keys.ToList(); }
        }

        /// <summary>
        /// Gets a copy of the options stored under the specified name.
        /// </summary>
        /// <param name="pName">String containing name of the options</param>
        /// <returns>A copy of the options, or null if none are stored under that name</returns>
        public ReduceFileSizeOptions GetOptions(string pName)
        {
            ReduceFileSizeOptions options;

            if (m_dicOptions.TryGetValue(pName, out options))
                return options.Clone();
            return null;
        }

        /// <summary>
        /// Stores a copy of the options under the specified name.
        /// </summary>
        /// <param name="pName">name of the options to store</param>
        /// <param name="pReduceFSOpt">ReduceFileSizeOptions containing intended values.</param>
        /// <param name="pAdded">flag indicating if these were new options or ones being updated</param>
        public void SaveOptions(string pName, ReduceFileSizeOptions pReduceFSOpt, out bool pAdded)
        {
            // This must be checked before the assignment below, because the assignment would make
            // the key exist and pAdded would always be false.
            pAdded = (m_dicOptions.ContainsKey(pName) == false);
            // The caller's object is changed too: its Name is set to the key it is stored under.
            pReduceFSOpt.Name = pName;
            // A clone is stored so that later edits to the caller's object do not alter the stored
            // preset.
            m_dicOptions[pName] = pReduceFSOpt.Clone();
        }

        /// <summary>
        /// Removes specified item from collection
        /// </summary>
        /// <param name="pName">string with name of item to remove</param>
        public void RemoveItem(string pName)
        {
            // Removing a name that is not stored does nothing.
            m_dicOptions.Remove(pName);
        }

        /// <summary>
        /// Used by the core to allow plugins to load these settings from preferences
        /// </summary>
        /// <param name="pXmlNode">Xml Node containing the data to be loaded</param>
        public void LoadUserSettings(XmlNode pXmlNode)
        {
            // This selects child elements named RFS_ItemKey, the same element name that
            // SaveUserSettings writes for each preset.
            XmlNodeList nodeList = pXmlNode.SelectNodes(RFS_ItemKey);
            if (nodeList != null)
            {
                foreach (XmlNode node in nodeList)
                {
                    ReduceFileSizeOptions option = new ReduceFileSizeOptions();
                    option.LoadUserSettings(System.Xml.Linq.XElement.Parse(node.OuterXml));
                    // Items that load without a name are dropped. If two items share a name, the
                    // later one replaces the earlier one.
                    if (string.IsNullOrEmpty(option.Name) == false)
                        m_dicOptions[option.Name] = option;
                }
            }
        }

        /// <summary>
        /// Used by the core to allow plugins to save these settings to preferences
        /// </summary>
        /// <param name="pXmlTextWriter">Xml TextWriter to use to save settings into</param>
        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            // Each preset is written as one RFS_ItemKey element. The dictionary must not be
            // changed while this loop runs, or enumeration throws.
            foreach (string KEY in m_dicOptions.Keys)
            {
                if (KEY != "")
                {
                    ReduceFileSizeOptions reduceSizeOpt = m_dicOptions[KEY];
                    if (reduceSizeOpt != null)
                    {
                        pXmlTextWriter.WriteStartElement(RFS_ItemKey);
                        reduceSizeOpt.SaveUserSettings(pXmlTextWriter);
                        pXmlTextWriter.WriteEndElement();
                    }

                }
            }
        }

        Dictionary<string, ReduceFileSizeOptions> m_dicOptions;

        /// <summary>
        /// Registration path for preferences settings
        /// </summary>
        static string RFS_Key = "ReduceFileSizeOptions";

        /// <summary>
        /// Reduce File Size option key
        /// </summary>
        static string RFS_ItemKey = "ReduceFileSizeOptionsItem";
    }
}
