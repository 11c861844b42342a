/*
 * Shows question dialogs with a do-not-show-again check box and remembers, per string key, whether
 * each should appear again and which result it last gave. Every ShowDialog overload ends in the
 * eight-parameter one. That overload either shows the dialog and stores the outcome or, for a
 * hidden key, returns the remembered result without showing anything. The table is registered with
 * the preference manager under "ShowAgainDialogs" and persisted through LoadUserSettings and
 * SaveUserSettings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.View.Input;

namespace Mirilix.Windows.Support.DialogShowAgain
{
  public class DialogShowAgainManager : IUserSettings, IManageDialogShowState
  {
    #region Members

    private class ShowAgainItem
    {
      public ShowAgainItem(bool pShowAgain, DialogResult pDialogResult)
      {
        ShowAgain = pShowAgain;
        DialogResult = pDialogResult;
      }

      public bool ShowAgain { get; internal set; }
      public DialogResult DialogResult { get; internal set; }
    }

    /// <summary>
    /// Per-key state; a key with no entry behaves as shown again with no stored result.
    /// </summary>
    private Dictionary<string, ShowAgainItem> m_oShowAgainHash;
    private readonly InputManager _inputManager;

    #endregion

    public DialogShowAgainManager(InputManager inputManager)
    {
      m_oShowAgainHash = new Dictionary<string, ShowAgainItem>();
      _inputManager = inputManager;
      Redline.Core.PreferenceManager.Register("ShowAgainDialogs", this, true);
    }
    /// <summary>
    /// Makes every dialog appear again but keeps each stored DialogResult.
    /// </summary>
    public void Reset()
    {
      foreach (var key in m_oShowAgainHash.Keys)
      {
        m_oShowAgainHash[key].ShowAgain = true;
      }
    }
    public bool HasHiddenMessages
    {
      get
      {
        foreach (var key in m_oShowAgainHash.Keys)
        {
          if (!m_oShowAgainHash[key].ShowAgain)
            return true;
        }
        return false;
      }
    }
    /// <summary>
    /// Succeeds only for a key that is currently hidden; a known key that still shows returns false
    /// with None.
    /// </summary>
    public bool TryGetSavedDialogResult(string pKey, out DialogResult pDialogResult)
    {
      pDialogResult = DialogResult.None;

      ShowAgainItem item;
      if (m_oShowAgainHash.TryGetValue(pKey, out item) && !item.ShowAgain)
      {
        pDialogResult = item.DialogResult;
        return true;
      }

      return false;
    }
    /// <summary>
    /// Succeeds for any known key, hidden or not; for an unknown key the out value is true.
    /// </summary>
    public bool TryGetSavedDialogCheckState(string pKey, out bool pShowAgainState)
    {
      pShowAgainState = true;

      ShowAgainItem item;
      if (m_oShowAgainHash.TryGetValue(pKey, out item))
      {
        pShowAgainState = item.ShowAgain;
        return true;
      }

      return false;
    }
    public void SetShowAgainState(string pKey, bool pShowAgain, DialogResult pDialogResult)
    {
      m_oShowAgainHash[pKey] = new ShowAgainItem(pShowAgain, pDialogResult);
    }
    public void SetShowAgainState(string pKey, bool pShowAgain)
    {
      // Records OK as the result, which a later call for a hidden key then returns.
      SetShowAgainState(pKey, pShowAgain, DialogResult.OK);
    }
    public DialogResult ShowDialog(DialogQuestionEnum pButtons, DialogMessage.DialogMessageEnum pType, string pMsg, string pKey)
    {
      // Passes the application title and a null image; the seven-parameter overload then adds the
      // main parent window and an unchecked box.
      return ShowDialog(pButtons, pType, null, Revu.Application.Title, pMsg, pKey);
    }
    public DialogResult ShowDialog(DialogQuestionEnum pButtons, DialogMessage.DialogMessageEnum pType, string pTitle, string pMsg, string pKey)
    {
      return ShowDialog(pButtons, pType, null, pTitle, pMsg, pKey);
    }
    public DialogResult ShowDialog(IWin32Window pParentWindow, DialogQuestionEnum pButtons,
      DialogMessage.DialogMessageEnum pType, string pTitle, string pMsg, string pKey)
    {
      // Passes no custom image and an unchecked box.
      return ShowDialog(pParentWindow, pButtons, pType, null, pTitle, pMsg, pKey, false);
    }

    public DialogResult ShowDialog(DialogQuestionEnum pButtons, DialogMessage.DialogMessageEnum pType,
      System.Drawing.Image pCustomImage, string pTitle, string pMsg, string pKey)
    {
      return ShowDialog(pButtons, pType, pCustomImage, pTitle, pMsg, pKey, false);
    }

    public DialogResult ShowDialog(DialogQuestionEnum pButtons, DialogMessage.DialogMessageEnum pType,
      System.Drawing.Image pCustomImage, string pTitle, string pMsg, string pKey, bool pInitiallyChecked)
    {
      // Uses Redline.Core.ParentWindow as the owner.
      return ShowDialog(Redline.Core.ParentWindow, pButtons, pType, pCustomImage, pTitle, pMsg, pKey, pInitiallyChecked);
    }

    public DialogResult ShowDialog(IWin32Window pParentWindow, DialogQuestionEnum pButtons, DialogMessage.DialogMessageEnum pType, 
      System.Drawing.Image pCustomImage, string pTitle, string pMsg, string pKey, bool pInitiallyChecked)
    {
      var showAgain = true;
      var dialogResult = DialogResult.None;

      ShowAgainItem item;
      if (m_oShowAgainHash.TryGetValue(pKey, out item))
      {
        showAgain = item.ShowAgain;
        dialogResult = item.DialogResult;
      }

      // Serialized Dialog Result dominates over current showDialogAgain state
      if (dialogResult == DialogResult.None)
      {
        // With no stored result, a default is picked from the buttons: OK for the OK-style sets
        // and Yes for the Yes-style sets, while any other set keeps None. A hidden key returns
        // this default; a shown dialog replaces it with the user's answer.
        switch (pButtons)
        {
          case DialogQuestionEnum.Continue_Cancel:
          case DialogQuestionEnum.OK:
          case DialogQuestionEnum.OK_Cancel:
          case DialogQuestionEnum.Allow_Block:
            dialogResult = DialogResult.OK;
            break;
          case DialogQuestionEnum.Yes_No:
          case DialogQuestionEnum.Yes_YesAll_No:
          case DialogQuestionEnum.Yes_YesAll_Cancel:
          case DialogQuestionEnum.Yes_No_Cancel:
            dialogResult = DialogResult.Yes;
            break;
        }
      }

      if (showAgain)
      {
        // Pending input flags are cleared before the modal dialog opens.
        _inputManager.ClearInputFlags();
        using var questionDialog = new DialogQuestion();
        questionDialog.DiaglogMsgType = pType;
        questionDialog.SetupQuestion(pTitle, pMsg, pButtons);
        questionDialog.CheckBoxVisible = true;
        questionDialog.CheckBoxMessage = Mirilix.Core.Localization.CoreLoc.Translated.StrDoNotShowThisMessageAgain;
        questionDialog.CheckBoxValue = pInitiallyChecked;

        if (pCustomImage != null)
        {
          questionDialog.CustomImage = pCustomImage;
        }

        dialogResult = questionDialog.ShowDialog(pParentWindow);

        var showDlgAgain = true;
        // A Cancel answer always keeps the dialog showing, so checking the box and cancelling
        // never makes Cancel the remembered answer; for any other answer a checked box hides the
        // dialog from then on.
        if (dialogResult != DialogResult.Cancel)
        {
          showDlgAgain = !questionDialog.CheckBoxValue;
        }
        // The whole item is replaced, so the earlier stored result is dropped.
        m_oShowAgainHash[pKey] = new ShowAgainItem(showDlgAgain, dialogResult);
      }
      else if (item != null)
      {
        // Reached only for a hidden key, and a stored None becomes the default picked above; for
        // example, a hidden Yes_No key with result None returns Yes and stores Yes.
        item.DialogResult = dialogResult;
      }

      return dialogResult;
    }

    public void LoadUserSettings(XElement pXel)
    {
      // Each child element's name is the key, and its text is the ShowAgain flag read by
      // bool.Parse. An optional Result attribute holds the DialogResult read by Enum.Parse, a
      // missing attribute gives None, and text that does not parse throws.
      foreach (var xel in pXel.Elements())
      {
        string sKey = xel.Name.ToString();
        string sVal = xel.Value;

        var xatt = xel.Attribute("Result");

        var dlgResult = DialogResult.None;
        if (xatt != null)
        {
          dlgResult = (DialogResult)Enum.Parse(typeof(DialogResult), xatt.Value);
        }

        m_oShowAgainHash[sKey] = new ShowAgainItem(bool.Parse(sVal), dlgResult);
      }
    }
    public void SaveUserSettings(XmlWriter pXmlTextWriter)
    {
      // Writes the format LoadUserSettings reads: an element named by the key, a Result attribute
      // and True or False as text. Each key must therefore be a valid XML element name.
      foreach (var key in m_oShowAgainHash.Keys)
      {
        var agnDlg = m_oShowAgainHash[key];
        pXmlTextWriter.WriteStartElement(key);
        pXmlTextWriter.WriteAttributeString("Result", agnDlg.DialogResult.ToString());
        pXmlTextWriter.WriteString(agnDlg.ShowAgain.ToString());
        pXmlTextWriter.WriteEndElement();
      }
    }
  }
}
