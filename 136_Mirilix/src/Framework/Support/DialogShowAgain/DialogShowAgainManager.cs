/*
 * Remembers, per string key, whether a question dialog is to be shown again and which answer it
 * last gave, and shows DialogQuestion with a "do not show again" check box. Each ShowDialog
 * overload fills in defaults and ends in the last one, which looks up the key. If the key is
 * marked suppressed, it returns the stored answer without showing anything; otherwise it shows the
 * dialog and stores the new state. Reset and HasHiddenMessages act over every key. The state is
 * saved as one XML element per key, named after the key, with a Result attribute and a boolean
 * text.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using Mirilix.Core.Utilities;
using DradeZa;
using Mirilix.Properties;
using System.Drawing;

namespace Mirilix.Framework.Support.DialogShowAgain
{
    public class DialogShowAgainManager : IUserSettings
    {
        /// <summary>
        /// One key's state; its setters are internal so that Reset and ShowDialog can change an
        /// existing entry in place.
        /// </summary>
        private class ShowAgainItem
        {
            private bool _showAgain;
            private DialogResult _dialogResult;

            public ShowAgainItem(bool pShowAgain, DialogResult pDialogResult)
            {
                ShowAgain = pShowAgain;
                DialogResult = pDialogResult;
            }

            public bool ShowAgain
            {
                get { return _showAgain; }
                internal set { _showAgain = value; }
            }

            public DialogResult DialogResult
            {
                get { return _dialogResult; }
                internal set { _dialogResult = value; }
            }
        }

        /// <summary>
        /// Entries are added or replaced by SetShowAgainState, ShowDialog and LoadUserSettings, and
        /// none is removed here.
        /// </summary>
        private Dictionary<String, ShowAgainItem> _showAgainIndex;
        
        public DialogShowAgainManager()
        {
            _showAgainIndex = new Dictionary<string, ShowAgainItem>();
            Redline.Core.PreferenceManager.Register( "ShowAgainDialogs", this, true );
        }

        /// <summary>
        /// Marks every key to be shown again but keeps its stored answer; changing an entry's
        /// property does not modify the dictionary, so the loop can enumerate the keys.
        /// </summary>
        public void Reset()
        {
            foreach (String key in _showAgainIndex.Keys)
            {
                _showAgainIndex[key].ShowAgain = true;
            }
        }

        /// <summary>
        /// True as soon as any entry is marked not to show again.
        /// </summary>
        public bool HasHiddenMessages
        {
            get
            {
                foreach (String key in _showAgainIndex.Keys)
                {
                    if (!_showAgainIndex[key].ShowAgain)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gives the stored answer and true only for a known key that is marked not to show again;
        /// otherwise the result is None and the method returns false.
        /// </summary>
        public bool TryGetSavedDialogResult(String pKey, out DialogResult pDialogResult)
        {
            pDialogResult = DialogResult.None;
            ShowAgainItem item = null;
            if (_showAgainIndex.TryGetValue(pKey, out item))
            {
                if (!item.ShowAgain)
                {
                    pDialogResult = item.DialogResult;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reports whether the prompt is to be shown again; an unknown key counts as shown again and
        /// returns false.
        /// </summary>
        public bool TryGetSavedDialogCheckState(String pKey, out bool pShowAgainState)
        {
            pShowAgainState = true;
            ShowAgainItem item = null;
            if (_showAgainIndex.TryGetValue(pKey, out item))
            {
                pShowAgainState = item.ShowAgain;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces any existing entry for the key.
        /// </summary>
        public void SetShowAgainState(String pKey, bool pShowAgain, DialogResult pDialogResult)
        {
            _showAgainIndex[pKey] = new ShowAgainItem(pShowAgain, pDialogResult);
        }

        /// <summary>
        /// Keeps the show-again choice of a dialog that was closed with OK.
        /// </summary>
        public void SetShowAgainState(String pKey, bool pShowAgain)
        {
            SetShowAgainState(pKey, pShowAgain, DialogResult.OK);
        }

        public DialogResult ShowDialog(DialogQuestion.DialogQuestionEnum pButtons, DialogMessage.DialogMessageEnum pType, String pMsg, String pKey)
        {
            // Uses the container's title, no custom image and an unchecked box, and the last
            // overload also supplies Redline.Core.ParentWindow as the parent.
            return ShowDialog( pButtons, pType, null, Redline.Core.Container.Title, pMsg, pKey, false );
        }

        public DialogResult ShowDialog(DialogQuestion.DialogQuestionEnum pButtons, DialogMessage.DialogMessageEnum pType, String pTitle, String pMsg, String pKey)
        {
            return ShowDialog(pButtons, pType, null, pTitle, pMsg, pKey, false);
        }

        public DialogResult ShowDialog(IWin32Window pParentWindow, DialogQuestion.DialogQuestionEnum pButtons, DialogMessage.DialogMessageEnum pType, String pTitle, String pMsg, String pKey)
        {
            return ShowDialog(pParentWindow, pButtons, pType, null, pTitle, pMsg, pKey, false);
        }

        public DialogResult ShowDialog(DialogQuestion.DialogQuestionEnum pButtons, DialogMessage.DialogMessageEnum pType, Image pCustomImage, String pTitle, String pMsg, String pKey)
        {
            return ShowDialog(pButtons, pType, pCustomImage, pTitle, pMsg, pKey, false);
        }

        public DialogResult ShowDialog(DialogQuestion.DialogQuestionEnum pButtons, DialogMessage.DialogMessageEnum pType, Image pCustomImage, String pTitle, String pMsg, String pKey, bool pInitiallyChecked)
        {
            return ShowDialog(Redline.Core.ParentWindow, pButtons, pType, pCustomImage, pTitle, pMsg, pKey, pInitiallyChecked);
        }

        public DialogResult ShowDialog(IWin32Window pParentWindow, DialogQuestion.DialogQuestionEnum pButtons, DialogMessage.DialogMessageEnum pType, Image pCustomImage, String pTitle, String pMsg, String pKey, bool pInitiallyChecked)
        {
            // Defaults for an unknown key: the dialog is shown and no answer is stored.
            bool showAgain = true;
            DialogResult dialogResult = DialogResult.None;
            ShowAgainItem item = null;
            
            if (_showAgainIndex.TryGetValue(pKey, out item))
            {
                showAgain = item.ShowAgain;
                dialogResult = item.DialogResult;
            }

            // With no stored answer, the default is the affirmative button of the set: for
            // example, OK_Cancel gives OK and Yes_No_Cancel gives Yes, while any other set stays
            // None. The default matters only for a suppressed key whose stored result is None,
            // such as one loaded without a Result attribute.
            if (dialogResult == DialogResult.None)
            {
                switch (pButtons)
                {
                    case DialogQuestion.DialogQuestionEnum.Continue_Cancel:
                    case DialogQuestion.DialogQuestionEnum.OK:
                    case DialogQuestion.DialogQuestionEnum.OK_Cancel:
                    case DialogQuestion.DialogQuestionEnum.Allow_Block:
                        dialogResult = DialogResult.OK;
                        break;
                    case DialogQuestion.DialogQuestionEnum.Yes_No:
                    case DialogQuestion.DialogQuestionEnum.Yes_YesAll_No:
                    case DialogQuestion.DialogQuestionEnum.Yes_YesAll_Cancel:
                    case DialogQuestion.DialogQuestionEnum.Yes_No_Cancel:
                        dialogResult = DialogResult.Yes;
                        break;
                }
            }

            if (showAgain)
            {
                Redline.Core.InputManager.ClearInputFlags();

                DialogQuestion dialog = new DialogQuestion();
                dialog.DiaglogMsgType = pType;
                dialog.SetupQuestion(pTitle, pMsg, pButtons);
                // The check box is always offered; it starts in the state given by
                // pInitiallyChecked.
                dialog.CheckBoxVisible = true;
                dialog.CheckBoxMessage = Mirilix.Properties.Resources.StrDoNotShowThisMessageAgain;
                dialog.CheckBoxValue = pInitiallyChecked;

                if (pCustomImage != null)
                    dialog.CustomImage = pCustomImage;

                dialogResult = dialog.ShowDialog( pParentWindow );

                // A Cancel answer always leaves the key shown again, whatever the check box says,
                // so a cancel is never replayed silently. Otherwise, a checked box suppresses the
                // key: for example, OK with the box checked stores (false, OK), and the next call
                // returns OK without showing the dialog.
                bool showAgainUpdated = true;
                if (dialogResult != DialogResult.Cancel)
                    showAgainUpdated = !dialog.CheckBoxValue;
                // Disposed only after CheckBoxValue has been read.
                dialog.Dispose();

                _showAgainIndex[pKey] = new ShowAgainItem( showAgainUpdated, dialogResult );
            }
            else if (item != null)
            {
                // Stores the chosen default back in the entry, so a stored None becomes the
                // affirmative answer from then on.
                item.DialogResult = dialogResult;
            }

            return dialogResult;
        }

        /// <summary>
        /// Each child element's name is the key and its first child's text goes through
        /// Boolean.Parse; Result is parsed as a DialogResult name, and a missing attribute gives
        /// None. A loaded entry replaces any existing entry with the same key.
        /// </summary>
        public void LoadUserSettings(XmlNode pXmlNode)
        {
            foreach (XmlNode node in pXmlNode.ChildNodes)
            {
                String key = node.Name;
                String value = node.FirstChild.Value;
                
                XmlNode resultAttribute = node.Attributes.GetNamedItem("Result");
                DialogResult result = DialogResult.None;               
                if (resultAttribute != null)
                {
                    result = (DialogResult)Enum.Parse(typeof(DialogResult), resultAttribute.Value);
                }
                
                _showAgainIndex[key] = new ShowAgainItem(Boolean.Parse(value), result);
            }
        }

        /// <summary>
        /// Writes what LoadUserSettings reads back: the key as the element name, Result as the enum
        /// name, and the show-again flag as "True" or "False".
        /// </summary>
        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            foreach (String key in _showAgainIndex.Keys)
            {
                ShowAgainItem item = _showAgainIndex[key];
                pXmlTextWriter.WriteStartElement(key);
                pXmlTextWriter.WriteAttributeString("Result", item.DialogResult.ToString());
                pXmlTextWriter.WriteString(item.ShowAgain.ToString());
                pXmlTextWriter.WriteEndElement();
            }
        }
    }
}
