/*
 * Shows question dialogs that carry a "do not show this message again" check box and remembers,
 * per caller-supplied key, whether to show the dialog again and which result it last returned.
 * When a key is suppressed, ShowDialog returns the remembered result without showing anything, and
 * TryGetSavedDialogResult reports that result. The per-key state is stored in preferences under
 * "ShowAgainDialogs" through LoadUserSettings and SaveUserSettings, and Reset turns every prompt
 * back on.
 */
namespace Mirilix.Framework.Support.DialogShowAgain
{
  using Mirilix.Framework.Dialogs;
  using Redline;
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Windows.Forms;
  using System.Xml;

  public class DialogShowAgainManager: IUserSettings
  {
    #region Internal ShowAgainItem class

    private class ShowAgainItem
    {
      private bool m_bShowAgain;
      private DialogResult m_eDialogResult;

      public ShowAgainItem(bool pShowAgain, DialogResult pDialogResult)
      {
        ShowAgain = pShowAgain;
        DialogResult = pDialogResult;
      }

      public bool ShowAgain
      {
        get { return m_bShowAgain; }
        internal set { m_bShowAgain = value; }
      }

      public DialogResult DialogResult
      {
        get { return m_eDialogResult; }
        internal set { m_eDialogResult = value; }
      }
    }
    #endregion

    #region Constructor

    public DialogShowAgainManager()
    {
      m_dShowAgainItems = new Dictionary<String,ShowAgainItem>();

      // register the user setting
      Core.PreferenceManager.Register("ShowAgainDialogs", this, true);
    }

    #endregion
    
    #region Public Methods

    /// <summary>
    /// Turns every prompt back on but keeps each stored result, so a later dialog still starts from
    /// its last answer.
    /// </summary>
    public void Reset()
    {
      foreach (String key in m_dShowAgainItems.Keys)
      {
        m_dShowAgainItems[key].ShowAgain = true;
      }
    }

    public bool HasHiddenMessages
    {
      get
      {
        foreach (String key in m_dShowAgainItems.Keys)
        {
          if (!m_dShowAgainItems[key].ShowAgain) 
          { 
            return true;
          }
        }
        return false;
      }
    }

    /// <summary>
    /// Succeeds only for a key whose dialog is currently suppressed; otherwise pDialogResult stays
    /// None.
    /// </summary>
    public bool TryGetSavedDialogResult(String pKey, out DialogResult pDialogResult)
    {
      pDialogResult = DialogResult.None;
      ShowAgainItem item;
      if (m_dShowAgainItems.TryGetValue(pKey, out item))
      {
        if (!item.ShowAgain)
        {
          pDialogResult = item.DialogResult;
          return true;
        }
      }
      return false;
    }

    public DialogResult ShowDialog(DialogQuestion.DialogQuestionEnum pButtons, DialogMessage.DialogMessageEnum pType, String pMsg, String pKey)
    {
      // Uses the container's title; all shorter overloads pass false for the initial check box
      // state.
      return ShowDialog(pButtons, pType, null, Core.Container.Title, pMsg, pKey, false);
    }

    public DialogResult ShowDialog(DialogQuestion.DialogQuestionEnum pButtons, DialogMessage.DialogMessageEnum pType, String pTitle, String pMsg, String pKey)
    {
      return ShowDialog(pButtons, pType, null, pTitle, pMsg, pKey, false);
    }


    public DialogResult ShowDialog(DialogQuestion.DialogQuestionEnum pButtons, DialogMessage.DialogMessageEnum pType, Image pCustomImage, String pTitle, String pMsg, String pKey)
    {
      return ShowDialog(pButtons, pType, pCustomImage, pTitle, pMsg, pKey, false);
    }

    public DialogResult ShowDialog(DialogQuestion.DialogQuestionEnum pButtons, DialogMessage.DialogMessageEnum pType, Image pCustomImage, String pTitle, String pMsg, String pKey, bool pInitiallyChecked)
    {
      // Find existing or default values
      bool bShowMe = true;
      DialogResult eResult = DialogResult.None;
      ShowAgainItem item;
      if (m_dShowAgainItems.TryGetValue(pKey, out item))
      {
        bShowMe = item.ShowAgain;
        eResult = item.DialogResult;
      }

      // With no stored result, a default is taken from the button set: OK for the OK and Continue
      // kinds, Yes for the Yes kinds. Any other value leaves None.
      if (eResult == DialogResult.None)
      {
        switch (pButtons)
        {
          case DialogQuestion.DialogQuestionEnum.Continue_Cancel:
          case DialogQuestion.DialogQuestionEnum.OK:
          case DialogQuestion.DialogQuestionEnum.OK_Cancel:
          case DialogQuestion.DialogQuestionEnum.Allow_Block:
            eResult = DialogResult.OK;
            break;
          case DialogQuestion.DialogQuestionEnum.Yes_No:
          case DialogQuestion.DialogQuestionEnum.Yes_YesAll_No:
          case DialogQuestion.DialogQuestionEnum.Yes_YesAll_Cancel:
          case DialogQuestion.DialogQuestionEnum.Yes_No_Cancel:
            eResult = DialogResult.Yes;
            break;
        }
      }


      if (bShowMe)
      {
        Core.InputManager.ClearInputFlags();

        using DialogQuestion oDialog = new DialogQuestion();
        oDialog.SetupQuestion(pTitle, pMsg, pButtons);
        oDialog.DiaglogMsgType = pType;

        oDialog.CheckBoxVisible = true;
        oDialog.CheckBoxMessage = Mirilix.Properties.Resources.StrDoNotShowThisMessageAgain;
        oDialog.CheckBoxValue = pInitiallyChecked;

        if (pCustomImage != null)
        {
          oDialog.CustomImage = pCustomImage;
        }

        eResult = oDialog.ShowDialog(Core.ParentControl);

        // A Cancel is stored with ShowAgain true even if the box was checked, so cancelling is
        // never remembered as a suppressed answer. Example: checking the box and clicking Yes
        // stores (false, Yes), and later calls return Yes silently; checking it and clicking
        // Cancel stores (true, Cancel), so the dialog appears again next time.
        bool bNotCancel = true;
        if (eResult != DialogResult.Cancel)
        {
          bNotCancel = !oDialog.CheckBoxValue;
        }
        m_dShowAgainItems[pKey] = new ShowAgainItem(bNotCancel, eResult);
      }
      else if(item != null)
      {
        // A suppressed key whose stored result was None receives the default picked above, so
        // later lookups return that result.
        item.DialogResult = eResult;
      }
      return eResult;
    }


    #endregion

    #region Private Members

    private Dictionary<String, ShowAgainItem> m_dShowAgainItems;

    #endregion

    #region User Settings

    /// <summary>
    /// Each child element's name is the key, its text is parsed as a bool and its optional Result
    /// attribute is parsed as a DialogResult name, e.g. &lt;Key Result="Yes"&gt;False&lt;/Key&gt;;
    /// text that does not parse makes bool.Parse or Enum.Parse throw.
    /// </summary>
    public void LoadUserSettings(XmlNode pXmlNode)
    {
      foreach (XmlNode node in pXmlNode.ChildNodes)
      {
        String key = node.Name;
        String bShowAgain = node.FirstChild.Value;
        XmlNode resultNode = node.Attributes.GetNamedItem("Result");
        DialogResult eResult = DialogResult.None;
        if (resultNode != null)
        {
          eResult = (DialogResult)Enum.Parse(typeof(DialogResult), resultNode.Value);
        }
        m_dShowAgainItems[key] = new ShowAgainItem(bool.Parse(bShowAgain), eResult);
      }
    }

    public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
    {
      foreach (String key in m_dShowAgainItems.Keys)
      {
        ShowAgainItem item = m_dShowAgainItems[key];
        
        // The key becomes the element name, so it has to be a valid XML name for the file to be
        // written and read back.
        pXmlTextWriter.WriteStartElement(key);

        pXmlTextWriter.WriteAttributeString("Result", item.DialogResult.ToString());
        pXmlTextWriter.WriteString(item.ShowAgain.ToString());

        pXmlTextWriter.WriteEndElement();
      }
    }


    #endregion

  }
}
