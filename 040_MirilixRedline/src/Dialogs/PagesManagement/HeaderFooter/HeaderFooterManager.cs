using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Mirilix.Redline.Properties;

namespace Mirilix.Redline.Dialogs.PagesManagement.HeaderFooter
{
    /// <summary>
    /// Class that manages all header and footer event and data
    /// </summary>
    class HeaderFooterManager : IRedlineControl
    {
        private Dictionary<String, HeaderFooterItem> mAllItems;
        private HeaderFooterItem mCurrentItem;

        private Redline mRedline;

        internal string DateFormat = "MM/dd/yy";
        internal string PageNumberFormat = "Page 1 of n";
        internal int PageNumberStart = 1;
        internal int BatesDigits = 6;
        internal int BatesNumberStart = 1;
        internal string BatesPrefix = "";
        internal string BatesSuffix = "";
        /// <summary>
        /// Create a new HeaderFooterManager.
        /// </summary>
        internal HeaderFooterManager()
        {
            mAllItems = new Dictionary<string, HeaderFooterItem>();
            mCurrentItem = null;
        }

        /// <summary>
        /// Sets the redline being managed.
        /// </summary>
        /// <param name="pRedline">Redline to be managed.</param>
        public void SetRedline(Redline pRedline)
        {
            mRedline = pRedline;
            // Registers under the key "HeaderFooter", and SetRedline must run before loading,
            // selecting or saving because those use mRedline.
            mRedline.RedlineControlMgr.Register("HeaderFooter", this, false);
            // inialize with empty
            mCurrentItem = new HeaderFooterItem(mRedline);
            // The empty-string key always holds the blank preset; SaveUserSettings skips it, so it
            // is never written to the settings file.
            mAllItems[""] = mCurrentItem;
        }

        /// <summary>
        /// Load user defined settings.
        /// </summary>
        public void LoadUserSettings(XmlNode pXmlNode)
        {
            // Load values
            XmlNode node = pXmlNode.SelectSingleNode("DateFormat");
            DateFormat = node != null ? node.FirstChild.Value : DateFormat;
            // Lower-case "mm" means minutes in .NET format strings, so a saved "mm/dd/yy" is
            // mapped to the month form.
            if(DateFormat == "mm/dd/yy")
                DateFormat = "MM/dd/yy";

            node = pXmlNode.SelectSingleNode("PageNumberFormat");
            PageNumberFormat = node != null ? node.FirstChild.Value : PageNumberFormat;

            node = pXmlNode.SelectSingleNode("PageNumberStart");
            // Int32.Parse throws FormatException on non-numeric text, which aborts the rest of the
            // load.
            PageNumberStart = node != null ? Int32.Parse(node.FirstChild.Value) : PageNumberStart;

            node = pXmlNode.SelectSingleNode("BatesDigits");
            BatesDigits = node != null ? Int32.Parse(node.FirstChild.Value) : BatesDigits;

            node = pXmlNode.SelectSingleNode("BatesStart");
            BatesNumberStart = node != null ? Int32.Parse(node.FirstChild.Value) : BatesNumberStart;

            node = pXmlNode.SelectSingleNode("BatesPrefix");
            BatesPrefix = node != null ? node.FirstChild.Value : BatesPrefix;

            node = pXmlNode.SelectSingleNode("BatesSuffix");
            // Only the suffix checks for an empty element. An empty element for the other values
            // has no child and throws here.
            BatesSuffix = (node != null && node.FirstChild != null) ? node.FirstChild.Value : BatesSuffix;

            // Load Header Footer Items
            XmlNodeList nodeList = pXmlNode.SelectNodes("HeaderFooterItem");
            if(nodeList != null)
            {
                foreach(XmlNode n in nodeList)
                {
                    HeaderFooterItem item = HeaderFooterItem.CreateFromUserDefaults(mRedline, n);
                    // Items that fail to load are skipped, and a later item with the same name
                    // replaces an earlier one.
                    if(item != null)
                        mAllItems[item.Name] = item;
                }
            }
        }

        /// <summary>
        /// Save Settings.
        /// </summary>
        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            // Save Data
            pXmlTextWriter.WriteElementString("DateFormat", DateFormat);
            pXmlTextWriter.WriteElementString("PageNumberFormat", PageNumberFormat);
            pXmlTextWriter.WriteElementString("PageNumberStart", PageNumberStart.ToString());
            pXmlTextWriter.WriteElementString("BatesDigits", BatesDigits.ToString());
            pXmlTextWriter.WriteElementString("BatesStart", BatesNumberStart.ToString());
            // Empty prefix and suffix are not written, and a missing element keeps the current
            // value on load.
            if(!String.IsNullOrEmpty(BatesPrefix))
                pXmlTextWriter.WriteElementString("BatesPrefix", BatesPrefix.ToString());
            if(!String.IsNullOrEmpty(BatesSuffix))
                pXmlTextWriter.WriteElementString("BatesSuffix", BatesSuffix.ToString());

            // save all values
            foreach(String key in mAllItems.Keys)
            {
                if(key != "")
                {
                    HeaderFooterItem sub = mAllItems[key];
                    if(sub != null)
                    {
                        pXmlTextWriter.WriteStartElement("HeaderFooterItem");
                        sub.SaveUserDefaults(pXmlTextWriter);
                        pXmlTextWriter.WriteEndElement();
                    }
                }
            }
        }

        /// <summary>
        /// Gets all header footer item names.
        /// </summary>
        /// <value>List of names.</value>
        public List<String> HeaderFooterItemNames
        {
            get
            {
                List<String> retVal = new List<string>();
                // Includes the empty key of the blank preset, so lists built from this show an
                // empty entry.
                retVal.AddRange(mAllItems.Keys);
                return retVal;
            }
        }

        /// <summary>
        /// Gets the currently active header footer item.
        /// </summary>
        /// <value>Returns the currently active header footer item.</value>
        public HeaderFooterItem CurrentItem { get{ return mCurrentItem; } }

        /// <summary>
        /// Selects a current item.
        /// </summary>
        /// <param name="pType">
        /// Type of item 
        /// 0 for empty, otherwise the named item
        /// </param>
        /// <param name="pName">Name of item.</param>
        internal void Select(int pType, String pName)
        {
            if(pType != 0)
            {
                // Selecting a named preset works on a clone, so edits leave the stored preset
                // unchanged until it is saved again. An unknown name throws KeyNotFoundException.
                mCurrentItem = mAllItems[pName].Clone();
            }
            else
            {
                // Set as empty
                mCurrentItem = new HeaderFooterItem(mRedline);
                // Replacing the empty entry discards any edits made to the previous blank preset.
                mAllItems[""] = mCurrentItem;
            }
        }

        /// <summary>
        /// Shows the save name dialog.
        /// </summary>
        /// <param name="pOwner">Parent form.</param>
        /// <param name="oNewName">True if the name is new.</param>
        /// <param name="pSaveName">Outputs the saved name.</param>
        internal bool ShowSaveName(IWin32Window pOwner, string exitstingName, out bool oNewName, out String pSaveName)
        {
            pSaveName = null;
            oNewName = false;
            using(DialogSaveName dialog = new DialogSaveName())
            {
                dialog.SetSaveSettingList(mRedline, Resources.HeaderFooterSettings, new List<String>(mAllItems.Keys), exitstingName, false, true);
                if(dialog.ShowDialog(pOwner) == DialogResult.OK)
                {
                    pSaveName = dialog.SaveName;
                    // Tested before the store below, otherwise every name would already be present
                    // and never count as new.
                    oNewName = !mAllItems.ContainsKey(pSaveName);
                    mCurrentItem.SetName(pSaveName);
                    // The current item is stored by reference under the chosen name, so later
                    // edits to it change the stored preset too, and an existing preset with that
                    // name is overwritten.
                    mAllItems[pSaveName] = mCurrentItem;
                    return true;
                }
                else
                    return false;
            }
        }
        /// <summary>
        /// Deletes an item with the specified name.
        /// </summary>
        /// <param name="pName">Name of the Item to be deleted.</param>
        internal void DeleteItem(String pName)
        {
            // Removing a missing name does nothing. Removing "" drops the blank preset until the
            // next Select with type 0.
            mAllItems.Remove(pName);
        }
    }
}
