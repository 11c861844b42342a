using System;
using System.Collections.Generic;
using Mirilix.Redline.Dialogs;
using System.Windows.Forms;
using Mirilix.Redline;
using Mirilix.Utilities.Brand;
using System.Drawing;
using System.Xml;

namespace Mirilix.Redline.Support.DialogShowAgain
{
    /// <summary>
    /// This class manages showing dialogs that the user may elect not to see again.
    /// </summary>
    public class DialogShowAgainManager : IRedlineControl
    {
        private Redline _redline;
        private Dictionary<String, bool> _dialogKeys;

        /// <summary>
        /// Instantiates an instance of <class>DialogShowAgainManager</class>
        /// </summary>
        /// <param name="pRedline">Redline object</param>
        public DialogShowAgainManager(Redline pRedline)
        {
            _redline = pRedline;
            _dialogKeys = new Dictionary<String, bool>();
        }

        /// <summary>
        /// Show the dialog (if not hidden) with product name as the title
        /// </summary>
        /// <param name="pType">The type of dialog to show</param>
        /// <param name="pMsg">Body of message</param>
        /// <param name="pKey">Unique key to identify the message</param>
        /// <param name="pEnableCancel">enables the cancel button</param>
        /// <returns>dialog result</returns>
        public DialogResult ShowDialog(DialogMessage.DialogMessageEnum pType, String pMsg, String pKey, bool pEnableCancel)
        {
            return ShowDialog(pType, null, BrandManager.ProductNameShort, pMsg, pKey, pEnableCancel);
        }

        /// <summary>
        /// Show the dialog (if not hidden)
        /// </summary>
        /// <param name="pType">The type of dialog to show</param>
        /// <param name="pTitle">Dialog title</param>
        /// <param name="pMsg">Body of message</param>
        /// <param name="pKey">Unique key to identify the message</param>
        /// <param name="pEnableCancel">enables the cancel button</param>
        /// <returns>dialog result</returns>
        public DialogResult ShowDialog(DialogMessage.DialogMessageEnum pType, String pTitle, String pMsg, String pKey, bool pEnableCancel)
        {
            return ShowDialog(pType, null, pTitle, pMsg, pKey, pEnableCancel);
        }


        /// <summary>
        /// Show the dialog (if not hidden)
        /// </summary>
        /// <param name="pType">The type of dialog to show</param>
        /// <param name="pCustomImage">a custom image to show</param>
        /// <param name="pTitle">Dialog title</param>
        /// <param name="pMsg">Body of message</param>
        /// <param name="pKey">Unique key to identify the message</param>
        /// <param name="pEnableCancel">enables the cancel button</param>
        /// <returns>dialog result</returns>
        public DialogResult ShowDialog(DialogMessage.DialogMessageEnum pType, Image pCustomImage, String pTitle, String pMsg, String pKey, bool pEnableCancel)
        {
            // Keys never seen default to showing the dialog, with OK as the result when it is
            // hidden.
            bool showAgain = true;
            DialogResult result = DialogResult.OK;

            if (_dialogKeys.ContainsKey(pKey))
                showAgain = _dialogKeys[pKey];

            if (showAgain)
            {
                using DialogMessageShowAgain2 dialog = new DialogMessageShowAgain2(_redline, pType, pTitle, pMsg);
                dialog.EnableCancel = pEnableCancel;
                if (pCustomImage != null)
                    dialog.CustomImage = pCustomImage;

                result = dialog.ShowDialog(_redline);
                // The user's choice is stored under the key every time the dialog shows. A hidden
                // dialog returns OK, so callers proceed as if confirmed.
                _dialogKeys[pKey] = dialog.ShowAgain;
            }

            return result;
        }


        #region IRedlineControl Members

        /// <summary>
        /// Set the redline
        /// </summary>
        /// <param name="pRedline">redline object</param>
        public void SetRedline(Redline pRedline)
        {
            // Registered as a local preference so show-again choices are saved per instance.
            pRedline.PreferenceManager.Register("ShowAgainDialogs", this, true);
        }

        /// <summary>
        /// Load user settings from xml
        /// </summary>
        /// <param name="pXmlNode">xml data</param>
        public void LoadUserSettings(XmlNode pXmlNode)
        {
            // Each child element name is a dialog key and its text is "True" or "False". Keys must
            // be valid XML element names because Save writes them as element names.
            foreach (XmlNode dialogNode in pXmlNode.ChildNodes)
            {
                string key = dialogNode.Name;
                // An empty element has no first child, so this throws, and the whole record is
                // dropped by the caller's catch.
                string val = dialogNode.FirstChild.Value;

                _dialogKeys[key] = Boolean.Parse(val);
            }
        }

        /// <summary>
        /// Save user settings to xml
        /// </summary>
        /// <param name="pXmlTextWriter">xml data</param>
        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            foreach (String key in _dialogKeys.Keys)
            {
                pXmlTextWriter.WriteElementString(key, _dialogKeys[key].ToString());
            }
        }

        #endregion
    }
}
