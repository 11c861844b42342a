using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Web.Services;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities;
using Mirilix.Fonts;
using DradeZa;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Bar;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.PDF;
using Microsoft.Ink;

namespace Mirilix.Framework.User
{
  /// <summary>Represents a basic <see cref="Feature"/> that contains shortcuts and can be directly executed.</summary>
  public class Feature : AFeature
  {
    private EventHandler m_aClicked;
    private FeatureStateEnu m_eState;
    private List<ToolStripItem> m_aElements;
    private List<ButtonNormal> m_aRibbonElems;

    #region Shortcut

    private Keys[] m_eShortCuts;
    private static string strCtrl = Resources.StrShortcutCtrl + "+";
    private static string strShift = Resources.StrShortcutShift + "+";
    private static string strAlt = Resources.StrShortcutAlt + "+";
    private static KeysConverter keysConverter = new KeysConverter();

    /// <summary>Returns an array of keyboard shortcuts, used to execute this <see cref="Feature"/>.</summary>
    public Keys[] Shortcuts
    {
      get { return m_eShortCuts; }
    }

    /// <summary>Determines whether this <see cref="Feature"/> contains any keyboard shortcuts.</summary>
    public bool HasShorctuts
    {
      get { return m_eShortCuts != null && m_eShortCuts.Length > 0; }
    }

    /// <summary>Allows you to change the shortcuts assigned to this <see cref="Feature"/>.</summary>
    /// <param name="pShorcuts">An array of keyboard shortcuts.</param>
    public void UpdateShortcuts(Keys[] pShorcuts)
    {
      m_eShortCuts = pShorcuts;
    }

    /// <summary>
    /// Returns a human-readable <see cref="string"/> representing the keyboard shortcuts assigned to this <see
    /// cref="Feature"/>.
    /// </summary>
    public override string ShortcutString
    {
      get
      {
        if (HasShorctuts)
        {
          Keys eKeys = m_eShortCuts[0];
          Keys temp = eKeys;
          // Only the first shortcut is rendered; any further entries still trigger the feature but
          // never appear in the text.
          bool bCtrl = (eKeys & Keys.Control) == Keys.Control;
          bool bShift = (eKeys & Keys.Shift) == Keys.Shift;
          bool bAlt = (eKeys & Keys.Alt) == Keys.Alt;
          // The modifier bits are stripped with XOR only when present, so "temp" ends up holding
          // the bare key, for example Control|Shift|Add becomes Add and renders as "Ctrl+Shift+"
          // followed by the plus text.
          if (bCtrl)
            temp ^= Keys.Control;
          if (bShift)
            temp ^= Keys.Shift;
          if (bAlt)
            temp ^= Keys.Alt;
          // These keys get explicit text because the converter's name for them would not read as
          // the symbol a user sees on the keyboard.
          switch (temp)
          {
            case Keys.Add:
              return KeyStr(bCtrl, bShift, bAlt, Resources.StrPlus);
            case Keys.Subtract:
              return KeyStr(bCtrl, bShift, bAlt, Resources.StrMinus);
            case Keys.OemOpenBrackets:
              return KeyStr(bCtrl, bShift, bAlt, "[");
            case Keys.OemCloseBrackets:
              return KeyStr(bCtrl, bShift, bAlt, "]");
            default:
              return KeyStr(bCtrl, bShift, bAlt, KeyStr((object)temp));
          }
        }
        // With no shortcuts the result is empty, and ToolbarString then adds no bracketed suffix.
        return String.Empty;
      }
    }

    /// <summary>
    /// Joins the modifiers in a fixed Ctrl, Shift, Alt order, each followed by "+", ahead of the
    /// key text; with no modifiers the key text is returned unchanged.
    /// </summary>
    private string KeyStr(bool pbCtrl, bool pbShift, bool pbAlt, string pKeyString)
    {
      if (!pbCtrl && !pbShift && !pbAlt)
        return pKeyString;
      StringBuilder stringBuilder = new StringBuilder();
      if (pbCtrl)
        stringBuilder.Append(strCtrl);
      if (pbShift)
        stringBuilder.Append(strShift);
      if (pbAlt)
        stringBuilder.Append(strAlt);
      stringBuilder.Append(pKeyString);
      return stringBuilder.ToString();
    }

    /// <summary>
    /// Typed as object so it does not collide with the four-argument overload; the shared static
    /// converter turns the bare key into its display name.
    /// </summary>
    private string KeyStr(object pKey)
    {
      return keysConverter.ConvertToString(pKey);
    }

    #endregion

    /// <summary>
    /// Returns a human-readable <see cref="string"/> where all extraneous metacharacters have been removed from the
    /// <see cref="AFeature.DisplayString"/>.
    /// </summary>
    public string CleanString
    {
      // Removes every period so trailing ellipses vanish, and drops "&" accelerator markers. A
      // "(&" group such as "Open (&O)" is skipped whole up to the next ")", so that example yields
      // "Open ". A lone "&" is kept only when a space follows it, as in "Find & Replace".
      get
      {
        StringBuilder sb = new StringBuilder();
        int count = m_sDisplayString.Length;
        bool inAccelerator = false;
        for (int i = 0; i < count; i++)
        {
          char c = m_sDisplayString[i];
          switch (c)
          {
            case '.':
              continue;
            case '&':
              // The index check keeps a trailing "&" from reading past the end of the string.
              if (!inAccelerator && i < count - 1 && m_sDisplayString[i + 1] == ' ')
                sb.Append(c);
              continue;
            case '(':
              if (i < count - 1 && m_sDisplayString[i + 1] == '&')
              {
                inAccelerator = true;
                continue;
              }
              sb.Append(c);
              continue;
            case ')':
              // A ")" that does not close an accelerator group is ordinary text and is kept.
              if (inAccelerator)
              {
                inAccelerator = false;
                continue;
              }
              sb.Append(c);
              continue;
            default:
              if (!inAccelerator)
              {
                sb.Append(c);
                continue;
              }
              continue;
          }
        }
        return sb.ToString();
      }
    }

    /// <summary>
    /// Returns a human-readable <see cref="string"/> where all characters that are not appropriate in button bounds
    /// have been removed from the <see cref="AFeature.DisplayString"/>.
    /// </summary>
    public string ButtonBarString
    {
      // Only periods are removed here; unlike CleanString, "&" markers and "(&X)" groups are left
      // in.
      get
      {
        StringBuilder sb = new StringBuilder();
        int count = m_sDisplayString.Length;
        for (int i = 0; i < count; i++)
        {
          char c = m_sDisplayString[i];
          switch (c)
          {
            case '.':
              continue;
            default:
              sb.Append(c);
              continue;
          }
        }
        return sb.ToString();
      }
    }

    /// <summary>
    /// Returns a human-readable <see cref="string"/> with formatting and potentially shortcut information appropriate
    /// for use in a <see cref="ToolStripButton"/> tool tip.
    /// </summary>
    public string ToolbarString
    {
      get
      {
        // Tooltip format is the cleaned name, then the shortcut in brackets, then the disabled
        // text in brackets when the feature is locked, for example "Save (Ctrl+S) (Disabled)".
        StringBuilder sb = new StringBuilder();
        sb.Append(CleanString);
        if (HasShorctuts)
        {
          sb.Append(" (");
          sb.Append(ShortcutString);
          sb.Append(')');
        }
        if (Locked)
        {
          sb.Append(" (");
          sb.Append(Resources.StrDisabled);
          sb.Append(')');
        }
        return sb.ToString();
      }
    }

    /// <summary>
    /// The handler may be null; Execute then does nothing beyond its enabled and thread checks. An
    /// empty shortcut array counts the same as none.
    /// </summary>
    internal Feature(
      string pID,
      string pDisplayString,
      bool pLocked,
      Bitmap pIcon,
      Bitmap pIconDark,
      EventHandler pHandler,
      params Keys[] pShortCuts)
      : base(pID, pDisplayString, pLocked, pIcon, pIconDark)
    {
      m_eShortCuts = pShortCuts;
      m_aClicked = pHandler;
      m_eState = FeatureStateEnu.None;
    }

    /// <summary>
    /// Returns a <see cref="ToolStripButton"/> preconfigured for use in an application's toolbar and added to this
    /// <see cref="Feature"/>'s element list.
    /// </summary>
    public ToolStripButton BuildToolbarButton()
    {
      return this.BuildToolbarButton((object)null, false, true, this.DisplayString);
    }

    /// <summary>
    /// Returns a <see cref="ToolStripButton"/> preconfigured for use in an application's toolbar and added to this
    /// <see cref="Feature"/>'s element list.
    /// </summary>
    public ToolStripButton BuildToolbarButton(object pParameter)
    {
      return this.BuildToolbarButton(pParameter, false, true, this.DisplayString);
    }

    /// <summary>
    /// Returns a <see cref="ToolStripButton"/> preconfigured for use in an application's toolbar and added to this
    /// <see cref="Feature"/>'s element list.
    /// </summary>
    public ToolStripButton BuildToolbarButton(object pParameter, bool pTextVisible)
    {
      return this.BuildToolbarButton(pParameter, pTextVisible, true, this.DisplayString);
    }

    /// <summary>
    /// Returns a <see cref="ToolStripButton"/> preconfigured for use in an application's toolbar and added to this
    /// <see cref="Feature"/>'s element list.
    /// </summary>
    public ToolStripButton BuildToolbarButton(
      object pParameter,
      bool pTextVisible,
      bool pImageVisible,
      string pText)
    {
      // The list is created on first use so that Attached stays false until a button has actually
      // been built.
      if (m_aElements == null)
        m_aElements = new List<ToolStripItem>();
      // A button built without an image still gets ActiveIcon back on the next OnColorUpdate or
      // RefreshFeatureState, because those set the image on every element.
      Image image = pImageVisible ? (Image)ActiveIcon : (Image)null;
      ToolStripButton toolStripButton = new ToolStripButton(image);
      toolStripButton.Tag = pParameter;
      // Visible text replaces the tooltip, and AutoToolTip is turned off so the text is not echoed
      // as a tooltip too; icon-only buttons instead show the shortcut in the tooltip.
      if (pTextVisible)
      {
        toolStripButton.Text = pText;
        toolStripButton.AutoToolTip = false;
      }
      else
        toolStripButton.ToolTipText = this.ToolbarString;
      // Toolbar clicks go through the re-entrancy guard rather than straight to Execute.
      toolStripButton.Click += new EventHandler(this.OnToolbarButtonClicked);
      this.m_aElements.Add((ToolStripItem)toolStripButton);
      // New buttons copy the current enabled and check state so they match buttons built earlier;
      // an unchecked state is the ToolStripButton default and is not set.
      if (!this.m_bEnabled)
        toolStripButton.Enabled = false;
      if (this.m_eCheckState != CheckState.Unchecked)
        toolStripButton.CheckState = this.m_eCheckState;
      if (m_oSetupCallback != null)
        m_oSetupCallback(toolStripButton);
      return toolStripButton;
    }

    /// <summary>
    /// Returns a <see cref="ButtonNormal"/> preconfigured for use in the ribbon bar of the application and added to
    /// this <see cref="Feature"/>'s element list.
    /// </summary>
    public ButtonNormal BuildBarButton(Image pLargeImage)
    {
      // Ribbon buttons are kept in their own list so enabled, checked and text changes reach them
      // as well.
      if (m_aRibbonElems == null)
        m_aRibbonElems = new List<ButtonNormal>();
      ButtonNormal buttonNormal = new ButtonNormal(
        m_sID,
        this.ButtonBarString,
        pLargeImage);
      if (this.HasShorctuts)
        buttonNormal.ShortcutString = this.ShortcutString;
      // The lambda cannot be removed later, so Free has no way to detach ribbon buttons and they
      // stay in the list.
      buttonNormal.OnClick += (EventHandler)((o, e) => this.Execute(o, e));
      this.m_aRibbonElems.Add(buttonNormal);
      if (!this.m_bEnabled)
        buttonNormal.Enabled = false;
      return buttonNormal;
    }

    /// <summary>
    /// Returns a <see cref="ButtonSplit"/> preconfigured for use in the application's ribbon bar and added to this
    /// <see cref="Feature"/>'s element list.
    /// </summary>
    public ButtonSplit BuildBarSplitButton(Image pLargeImage)
    {
      return this.BuildBarSplitButton(pLargeImage, (ButtonBarDropDown)null);
    }

    /// <summary>
    /// Returns a <see cref="ButtonSplit"/> preconfigured for use in the application's ribbon bar and added to this
    /// <see cref="Feature"/>'s element list.
    /// </summary>
    public ButtonSplit BuildBarSplitButton(Image pLargeImage, ButtonBarDropDown pMenu)
    {
      // Split buttons are stored with the plain ribbon buttons because ButtonSplit is added to the
      // same ButtonNormal list.
      if (m_aRibbonElems == null)
        m_aRibbonElems = new List<ButtonNormal>();
      ButtonSplit buttonSplit = null;
      if (pMenu != null)
        buttonSplit = new ButtonSplit(
          this.m_sID,
          this.ButtonBarString,
          pLargeImage,
          pMenu);
      else
        buttonSplit = new ButtonSplit(
          this.m_sID,
          this.ButtonBarString,
          pLargeImage);
      if (this.HasShorctuts)
        buttonSplit.ShortcutString = this.ShortcutString;
      buttonSplit.OnClick += (EventHandler)((o, e) => this.Execute(o, e));
      this.m_aRibbonElems.Add(buttonSplit);
      if (!this.m_bEnabled)
        buttonSplit.Enabled = false;
      return buttonSplit;
    }

    /// <summary>
    /// Coordinates iterating over all of the rectangular button widgets (<see cref="ButtonNormal"/>) created by this
    /// <see cref="Feature"/>.
    /// </summary>
    public IEnumerable<AButtonItem> CreateButtonIterator()
    {
      // Yields nothing, rather than failing, when no ribbon button has been built.
      if (this.m_aRibbonElems != null)
      {
        foreach (AButtonItem item in this.m_aRibbonElems) {
          yield return item;
        }
      }
    }

    /// <summary>
    /// Menu items are released by the base class first; only items it does not own are looked up in
    /// the toolbar list. Each unsubscribe must name the same handler that was attached when the
    /// item was built.
    /// </summary>
    public override bool Free(ToolStripItem pItem)
    {
      if (base.Free(pItem))
      {
        ToolStripMenuItem toolStripMenuItem = pItem as ToolStripMenuItem;
        if (toolStripMenuItem != null)
          toolStripMenuItem.Click -= new EventHandler(this.Execute);
        return true;
      }
      if (this.m_aElements != null && this.m_aElements.Contains(pItem))
      {
        ToolStripButton toolStripButton = pItem as ToolStripButton;
        if (toolStripButton != null)
          toolStripButton.Click -= new EventHandler(this.OnToolbarButtonClicked);
        ToolStripSplitButton toolStripSplitButton = pItem as ToolStripSplitButton;
        if (toolStripSplitButton != null)
          toolStripSplitButton.ButtonClick -= new EventHandler(this.Execute);
        this.m_aElements.Remove(pItem);
        return true;
      }
      return false;
    }

    /// <summary>
    /// The InClick flag stops a handler that raises the click again from running the feature a
    /// second time; finally clears it even when the handler throws.
    /// </summary>
    private void OnToolbarButtonClicked(object pSender, EventArgs pE)
    {
      if (InClick)
        return;
      try
      {
        InClick = true;
        Execute(pSender, pE);
      }
      finally
      {
        InClick = false;
      }
    }

    /// <summary>
    /// Returns a <see cref="ToolStripSplitButton"/> preconfigured for use in the application's toolbar.
    /// </summary>
    public ToolStripSplitButton BuildToolStripSplitButton() { return BuildToolStripSplitButton(false); }

    /// <summary>
    /// Returns a <see cref="ToolStripSplitButton"/> preconfigured for use in the application's toolbar.
    /// </summary>
    /// <param name="pMenuItems">An array of pre-configured <see cref="ToolStripMenuItem"/> instances; may be <see
    /// langword="null"/>.</param>
    public ToolStripSplitButton BuildToolStripSplitButton(ToolStripMenuItem[] pMenuItems)
    {
      return BuildToolStripSplitButton(false, pMenuItems);
    }

    /// <summary>
    /// Returns a <see cref="ToolStripSplitButton"/> preconfigured for use in the application's toolbar and added to
    /// this <see cref="Feature"/>'s element list
    /// </summary>
    /// <param name="pCheckable">Indicates whether the button created needs to be checkable.</param>
    /// <param name="pMenuItems">An array of pre-configured <see cref="ToolStripMenuItem"/> instances; may be <see
    /// langword="null"/>.</param>
    public ToolStripSplitButton BuildToolStripSplitButton(
      bool pCheckable,
      ToolStripMenuItem[] pMenuItems)
    {
      ToolStripSplitButton toolStripSplitButton = this.BuildToolStripSplitButton(
        pCheckable);
      // The cast is needed to pick the AddRange overload that takes an array.
      toolStripSplitButton.DropDownItems.AddRange((ToolStripItem[])pMenuItems);
      return toolStripSplitButton;
    }

    /// <summary>
    /// Returns a <see cref="ToolStripSplitButton"/> preconfigured for use in the application's toolbar and added to
    /// this <see cref="Feature"/>'s element list.
    /// </summary>
    /// <param name="pCheckable">Indicates whether the button created needs to be checkable.</param>
    public ToolStripSplitButton BuildToolStripSplitButton(bool pCheckable)
    {
      if (m_aElements == null)
        m_aElements = new List<ToolStripItem>();
      ToolStripSplitButton toolStripSplitButton;
      // Only the checkable variant takes part in SetChecked and SetCheckState; the plain split
      // button is ignored there.
      if (pCheckable)
      {
        Bitmap bitmap = ActiveIcon;
        toolStripSplitButton = new ToolStripSplitButtonChecked(
          bitmap);
      }
      else
      {
        Bitmap bitmap = ActiveIcon;
        toolStripSplitButton = new NorraReltripSplitButton(
          bitmap);
      }
      // Split buttons call Execute directly, so they do not use the InClick guard that toolbar
      // buttons have.
      toolStripSplitButton.ButtonClick += new EventHandler(this.Execute);
      this.m_aElements.Add((ToolStripItem)toolStripSplitButton);
      if (!this.m_bEnabled)
        toolStripSplitButton.Enabled = false;
      if (m_oSetupCallback != null)
        m_oSetupCallback(toolStripSplitButton);
      return toolStripSplitButton;
    }

    /// <summary>
    /// Returns null, not an empty list, both when nothing was built and when none of the built
    /// items is a split button.
    /// </summary>
    public List<ToolStripSplitButton> GetToolStripSplitButtons()
    {
      if (this.m_aElements == null)
        return (List<ToolStripSplitButton>)null;
      List<ToolStripSplitButton> list = (List<ToolStripSplitButton>)null;
      foreach (ToolStripItem item in this.m_aElements)
      {
        ToolStripSplitButton toolStripSplitButton = item as ToolStripSplitButton;
        if (toolStripSplitButton != null)
        {
          if (list == null)
            list = new List<ToolStripSplitButton>();
          list.Add(toolStripSplitButton);
        }
      }
      return list;

    }

    /// <summary>
    ///  Returns a ToolStripMenuItem preconfigured for use in an application's menus and added to this <see
    ///  cref="Feature"/>'s element list.
    /// </summary>
    /// <param name="pDisplayString">The text to display in the menu.</param>
    /// <param name="pParameter">An object that should be passed as a parameter when the feature is invoked by way of
    /// the menu item.</param>
    /// <param name="pAllowInvisible">A flag indicating whether or not the menu item should be visible.</param>
    protected override ToolStripMenuItem BuildMenuItem(
      string pDisplayString,
      object pParameter,
      bool pAllowInvisible)
    {
      ToolStripMenuItem toolStripMenuItem = base.BuildMenuItem(pDisplayString, pParameter, pAllowInvisible);
      // Menu items also call Execute directly, and Free detaches this handler after the base class
      // releases the item.
      toolStripMenuItem.Click += new EventHandler(this.Execute);
      if (m_oSetupCallback != null)
        m_oSetupCallback(toolStripMenuItem);
      return toolStripMenuItem;
    }

    /// <summary>
    /// Executes the <see cref="Feature"/> without a sender or event data.
    /// </summary>
    public void Execute()
    {
      Execute(null, null);
    }

    /// <summary>
    /// Specifies the default handler for invocations of the <see cref="Feature"/>, when triggered from toolbar buttons,
    /// ribbon buttons, or menu items.
    /// </summary>
    /// <param name="pSender">The object that triggered this execution.</param>
    /// <param name="pE">A <see cref="EventArgs"/> object containing event data.</param>
    public void Execute(object pSender, EventArgs pE)
    {
      // A disabled feature, or one locked in view mode while the program is in view mode, ignores
      // every invocation, including calls made from code, before any thread marshalling happens.
      if (!IsEnabled())
        return;

      // If we are on the background thread, invoke back on to the main thread
      IMainThreadInvoker mainThreadInvoker = Redline.Core.GetInvoker();
      if (mainThreadInvoker.InvokeRequired)
      {
        // The call is posted again with the same sender and arguments, and this call returns at
        // once; the enabled check runs a second time on the main thread.
        mainThreadInvoker.Invoke(new EventHandler(Execute), new object[] { pSender, pE });
        return;
      }

      // If there is an event handler / action associated with this feature, report to the user and then execute
      if (m_aClicked != null)
      {
        // The feature ID is logged only when there is a handler to run.
        PDFUtil.Report.DebugExtended("Feature", m_sID);
        m_aClicked(pSender, pE);
      }
    }

    /// <summary>Returns a <see cref="bool"/> indicating whether this <see cref="Feature"/> is attached to any
    /// runtime-created UI components.</summary>
    public override bool Attached
    {
      // True as soon as either list exists, even if Free has since emptied it, because the lists
      // are never reset to null.
      get
      {
        bool bAttached = base.Attached;
        if (bAttached)
          return true;
        if (m_aElements != null)
          return true;
        if (m_aRibbonElems != null)
          return true;
        return false;
      }
    }

    #region Properties

    /// <summary>
    /// Determines whether or not this feature should clear input flags (most notably <see cref="Keys.Control"/>)
    /// before it begins execution. Some <see cref="Feature"/> objects may require certain flags remain present.
    /// </summary>
    public bool ClearInputFlags
    {
      get { return GetState(FeatureStateEnu.ClearInputFlags); }
      set { SetState(FeatureStateEnu.ClearInputFlags, value); }
    }

    /// <summary>
    /// Determines whether this <see cref="Feature"/> is currently in its click event.
    /// </summary>
    public bool InClick
    {
      get { return GetState(FeatureStateEnu.InClick); }
      set { SetState(FeatureStateEnu.InClick, value); }
    }

    /// <summary>
    /// The state flags are packed into one enum field; HasFlag on a single-bit value tests that
    /// bit.
    /// </summary>
    private bool GetState(FeatureStateEnu pState)
    {
      return m_eState.HasFlag(pState);
    }

    private void SetState(FeatureStateEnu pState, bool pToggle)
    {
      if (pToggle)
        m_eState |= pState;
      else
        m_eState &= ~pState;
    }

    #endregion

    protected internal override void OnColorUpdate()
    {
      base.OnColorUpdate();
      // Only icons with a dark variant can change with the color scheme, so toolbar items are
      // refreshed only in that case. Ribbon buttons are left untouched.
      if (HasDarkIcon)
      {
        Bitmap bmp = ActiveIcon;
        if (bmp != null && m_aElements != null)
          foreach (ToolStripItem item in m_aElements)
            item.Image = bmp;
      }
    }

    protected internal override void RefreshFeatureState()
    {
      base.RefreshFeatureState();
      if (m_aElements != null)
      {
        foreach (ToolStripItem item in m_aElements)
        {
          // Tooltips are rebuilt because the locked state and shortcuts both feed into
          // ToolbarString.
          item.ToolTipText = ToolbarString;
          item.Image = ActiveIcon;
        }
      }
    }

    protected internal override void SetEnabled(bool pEnabled)
    {
      base.SetEnabled(pEnabled);
      if (m_aElements != null)
      {
        foreach (ToolStripItem item in m_aElements)
          item.Enabled = pEnabled;
      }
      if (m_aRibbonElems != null)
      {
        foreach (AButtonItem item in m_aRibbonElems)
          item.Enabled = pEnabled;
      }
    }

    /// <summary>
    /// Only ToolStripButton and the checkable split button have a check state to show; other
    /// toolbar items are skipped.
    /// </summary>
    protected override void SetChecked(bool pChecked)
    {
      base.SetChecked(pChecked);
      if (m_aElements != null)
      {
        foreach (ToolStripItem item in m_aElements)
        {
          ToolStripButton toolStripButton = item as ToolStripButton;
          if (toolStripButton != null)
            toolStripButton.Checked = pChecked;
          ToolStripSplitButtonChecked pSplitButton = item as ToolStripSplitButtonChecked;
          if (pSplitButton != null)
            pSplitButton.Checked = pChecked;
        }
      }
      if (m_aRibbonElems != null)
      {
        foreach (AButtonItem item in m_aRibbonElems)
          item.Checked = pChecked;
      }
    }

    protected override void SetCheckState(CheckState pCheckState)
    {
      base.SetCheckState(pCheckState);
      if (m_aElements != null)
      {
        foreach (ToolStripItem item in m_aElements)
        {
          ToolStripButton toolStripButton = item as ToolStripButton;
          if (toolStripButton != null)
            toolStripButton.CheckState = pCheckState;
          ToolStripSplitButtonChecked toolStripSplitButtonChecked = item as ToolStripSplitButtonChecked;
          if (toolStripSplitButtonChecked != null)
            toolStripSplitButtonChecked.CheckState = pCheckState;
        }
      }
      if (m_aRibbonElems != null)
      {
        foreach (AButtonItem item in m_aRibbonElems)
          item.CheckState = pCheckState;
      }
    }

    protected override void SetDisplayString()
    {
      base.SetDisplayString();
      if (m_aElements != null)
      {
        // The string is built once outside the loop; only ToolStripButton tooltips are updated, so
        // split buttons keep whatever tooltip they had.
        string toolbarString = this.ToolbarString;
        foreach (ToolStripItem item in this.m_aElements)
        {
          ToolStripButton toolStripButton = item as ToolStripButton;
          if (toolStripButton != null)
            toolStripButton.ToolTipText = toolbarString;
        }
      }
      if (m_aRibbonElems != null)
      {
        // The loop variable is ButtonNormal because the ribbon list holds ButtonNormal and its
        // subclasses.
        foreach (ButtonNormal item in m_aRibbonElems)
          item.Text = this.ButtonBarString;
      }
    }

    /// <summary>
    /// Flags enum: each member must be a distinct power of two so GetState and SetState can test
    /// and clear bits independently.
    /// </summary>
    [Flags]
    private enum FeatureStateEnu
    {
      None = 0,
      ClearInputFlags = 1,
      InClick = 2,
    }

    /// <summary>
    /// Receives each toolbar button, split button and menu item built for the feature after it is
    /// built, to attach handlers that depend on the kind of item (the undo and redo drop-downs).
    /// </summary>
    public delegate void HandlerObject(object pUIObject);

    /// <summary>
    /// The setup callbacks run for every item built for the feature.
    /// </summary>
    private HandlerObject m_oSetupCallback;

    /// <summary>
    /// Adds a callback that receives every toolbar button, split button and menu item built for
    /// the feature from now on; items built before are not passed to it. A null callback is
    /// ignored.
    /// </summary>
    public void AddSetupCallback(HandlerObject pSetupCallback)
    {
      if (pSetupCallback != null)
        m_oSetupCallback += pSetupCallback;
    }
  }
}
