/*
 * Draws one attendee row in the Studio session attendee list and handles the row's mouse actions.
 * Draw lays out either an icon or an offline circle, then the name with its status, the latest
 * activity and the row's buttons. The buttons show only while the row is hovered or its context
 * menu is open. Draw also records the row bounds that ShowContextMenu later uses to place the
 * menu. UpdateButtons keeps at most one follow button in the shared button list, which this class
 * locks before reading or changing it. Attendee property changes refresh or repaint the Studio
 * tab's panels, and menu and button handlers forward to view-model commands or the Markups tab.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.View;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa.Util;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
  using Redline = Mirilix.Framework.Redline;
  using DockTabMarkup = Mirilix.Framework.Tabs.DockTabMarkup;
  public class SessionAttendeeItem : BaseItem
  {
    private readonly StudioSessionAttendee _attendee;
    private readonly StudioSessionViewModel _viewModel;

    public SessionAttendeeItem( StudioSessionAttendee pAttendee, StudioSessionViewModel pViewModel, IWinDMSManager dmsManager )
      : base( dmsManager )
    {
      _attendee = pAttendee;
      _viewModel = pViewModel;

      // Created before any Draw or UpdateButtons call, because both lock on this list and lock
      // would throw on null.
      m_oButtons = new System.Collections.Generic.List<ItemButton>();

      // Attendee changes reach the UI only through this subscription, which the constructor sets
      // up.
      _attendee.PropertyChanged += AttendeeOnPropertyChanged;
    }

    /// <summary>
    /// Each case looks up the Studio dock tab by its "Studio" key. An Online change rebuilds every
    /// attendee row's buttons and flashes the attendees view. A LatestActivity change only
    /// repaints. "NameStatus" does both, because the name text and the buttons both depend on it.
    /// Any other property is ignored.
    /// </summary>
    private void AttendeeOnPropertyChanged( object pSender, System.ComponentModel.PropertyChangedEventArgs pEventArgs )
    {
      switch ( pEventArgs.PropertyName )
      {
        case nameof( StudioSessionAttendee.Online ):
          DockTabStudio tabStudio = (DockTabStudio)Redline.Core.DockTabs["Studio"];
          tabStudio.StudioPanel.SessionAttendeesPanel.UpdateItemButtons();
          tabStudio.StudioPanel.SessionView.FlashAttendees();
          break;

        case nameof( StudioSessionAttendee.LatestActivity ):
          ((DockTabStudio)Redline.Core.DockTabs["Studio"]).StudioPanel.Invalidate();
          break;

        case "NameStatus":
          ((DockTabStudio)Redline.Core.DockTabs["Studio"]).StudioPanel.SessionAttendeesPanel.UpdateItemButtons();
          ((DockTabStudio)Redline.Core.DockTabs["Studio"]).StudioPanel.Invalidate();
          break;
      }
    }

    public override string Name => _attendee.SessionName;

    public override string Path => string.Empty;

    /// <summary>
    /// Tooltip-style text. The host label is appended directly after the name with no separator.
    /// Email, status and activity each start a new line with "\r\n ". Example: a host with a status
    /// of Away gives Name + StrHost + "\r\n Status: Away", where the status prefix is the localized
    /// status word and colon.
    /// </summary>
    public override string FullPath
    {
      get
      {
        StringBuilder sb = new StringBuilder();
        sb.Append(Name);

        if ( _attendee.Host )
          sb.Append(CoreLoc.Translated.StrHost);

        if ( !string.IsNullOrEmpty(_attendee.Email) )
          sb.Append($"\r\n {_attendee.Email}");

        if ( !string.IsNullOrEmpty(_attendee.StatusMessage) )
          sb.Append($"\r\n {CoreLoc.Translated.StrStatus}{CoreLoc.Regional.StrColon} {_attendee.StatusMessage}");

        string activity = _attendee.LatestActivity;
        if ( !string.IsNullOrEmpty(activity) )
          sb.Append($"\r\n {activity}");

        return sb.ToString();
      }
    }

    private bool Followed => _attendee.ShouldUseFollowingIcon;
    /// <summary>
    /// True only when the Markups tab exists, is a DockTabMarkup and is currently filtered by this
    /// attendee's session name.
    /// </summary>
    private bool IsFiltered => Redline.Core.DockTabs["Markups"] is DockTabMarkup markups && markups.IsFilteredByAuthor(_attendee.SessionName);
    /// <summary>
    /// Example: the name "Name" with status "Away" gives "Name - Away". With no status, the name
    /// alone is used.
    /// </summary>
    private string NameStatus => !string.IsNullOrEmpty(_attendee.StatusMessage) ? _attendee.SessionName + " - " + _attendee.StatusMessage : _attendee.SessionName;

    public override int Draw( Graphics pGraphics, Font pFont, Font pFontBold, int pOffset, int pRowHeight, Rectangle pDrawRect )
      => Draw(pGraphics, pFont, pFontBold, pOffset, pRowHeight, pDrawRect, BBTheme.Theme.UIBackgroundColor );

    /// <summary>
    /// Bounds are stored on every call, even for rows scrolled out of view, so hit testing and menu
    /// placement stay current. Painting happens only when the row intersects the draw rectangle.
    /// The row height is always returned so the caller can advance its offset.
    /// </summary>
    public int Draw( Graphics pGraphics, Font pFont, Font pFontBold, int pOffset, int pRowHeight, Rectangle pDrawRect, Color pBackgroundColor )
    {
      int iRowOffset = FormsUtil.ScaleUIHiRes(4);
      m_rBounds = new Rectangle(pDrawRect.X, pOffset, pDrawRect.Width, pRowHeight);
      if ( pDrawRect.IntersectsWith(m_rBounds) )
      {
        int iButtonsWidth = 0;
        // Button space is reserved only while the buttons are visible, so a row that is not
        // hovered gives that width to the name.
        if ( m_bMouseOver || m_oContextMenu != null )
        {
          lock ( m_oButtons )
          {
            if ( m_oButtons != null )
              iButtonsWidth = m_oButtons.Count * ItemButton.BUTTON_H_OFFSET;
          }
        }

        Color cText = BBTheme.Theme.PrimaryTextColor;
        Color cEnabled = pBackgroundColor;
        // Hover or an open context menu takes priority over the followed or selected shade. The
        // fill colour is kept in cEnabled so the gray text can be blended against the real row
        // colour.
        if ( m_bMouseOver || m_oContextMenu != null )
        {
          cEnabled = ExtendedGraphics.CalculateColorBlend(pBackgroundColor, BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.HoverOpacity);
          using SolidBrush sb = new SolidBrush(cEnabled);
          pGraphics.FillRectangle(sb, m_rBounds);
        }
        else if ( _attendee.IsFollowedBySelf || m_bSelected )
        {
          cEnabled = ExtendedGraphics.CalculateColorBlend(pBackgroundColor, BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.SelectedOpacity);
          using SolidBrush sb = new SolidBrush(cEnabled);
          pGraphics.FillRectangle(sb, m_rBounds);
        }

        var gray = ExtendedGraphics.CalculateColorBlend(cEnabled, BBTheme.Theme.PrimaryTextColor, BBTheme.Theme.DisabledTextOpacity);

        // When more than one state applies, the filter icon wins over the follow icon, which wins
        // over the plain icon.
        Image img = IsFiltered ? BBTheme.Theme.Images.StudioAttendeeFilter
                  : Followed ? BBTheme.Theme.Images.StudioAttendeeFollow
                  : BBTheme.Theme.Images.StudioAttendee;

        Size szImage = FormsUtil.ImageScalingSize;

        int iRowSpacing = FormsUtil.ScaleUIHiRes(10); // Horizontal spacing between Name and Activity.
        int iActivityMinWidth = FormsUtil.ScaleUIHiRes(60); // Smallest width for Activity text.
        // Text width left for name and activity after the fixed spacings. Example with each scaled
        // value equal to its input and a 16-pixel icon: a width of 300 gives 300-10-4-16-4-20 =
        // 246.
        int iRemainingWidth = pDrawRect.Width
                            - iRowSpacing // Space before activity.
                            - iRowOffset // Space before name.
                            - szImage.Width
                            -FormsUtil.ScaleUIHiRes(4) // Space between icon and Name.
                            - FormsUtil.ScaleUIHiRes(20); // Space before control
        int iNameLeft = iRowOffset + szImage.Width + FormsUtil.ScaleUIHiRes(4);
        int iNameWidth;
        int iActivityWidth;

        // Activity is dropped when it would get less than its minimum width, when the attendee is
        // offline, or when there is no activity text. Only in this branch are the button widths
        // taken from the name.
        if ( iRemainingWidth < iActivityMinWidth 
             || !_attendee.Online 
             || string.IsNullOrWhiteSpace(_attendee.LatestActivity) ) // No room for Activity; Name takes the remaining width.
        {
          iNameWidth = iRemainingWidth - iButtonsWidth;
          iActivityWidth = 0;
        }
        else // Name takes the minimum width plus 30% of the rest; Activity takes what remains.
        {
          // Continuing the example: 246-60 = 186. The name gets 60 + (int)(186*0.3) = 60+55 = 115.
          // With no buttons, activity gets 300 - 115 - 24 = 161, where 24 is iNameLeft.
          iRemainingWidth = iRemainingWidth - iActivityMinWidth;
          iNameWidth = iActivityMinWidth + (int)(iRemainingWidth * 0.3f);
          iActivityWidth = pDrawRect.Width
                          - iNameWidth
                          - iNameLeft
                          - iButtonsWidth;
        }

        // Uses the same left position as iNameLeft, plus the draw rectangle's X, because iNameLeft
        // is relative to the row.
        Rectangle rName = new Rectangle(iRowOffset + pDrawRect.X + szImage.Width + FormsUtil.ScaleUIHiRes(4), pOffset, iNameWidth, pRowHeight);
        // The icon is centred vertically: pOffset + (rowHeight - iconHeight) / 2.
        Rectangle rImage = new Rectangle(new Point(iRowOffset + pDrawRect.X, pOffset + (pRowHeight - szImage.Height) / 2), szImage);
        // Offline attendees get a gray 2-pixel circle half the icon's size, centred where the icon
        // would be. Smoothing is restored afterwards because the Graphics object is shared with
        // later drawing.
        if ( _attendee.Online )
          pGraphics.DrawImage(img, rImage);
        else
        {
          using Pen p = new Pen(gray, 2);
          SmoothingMode originalMode = pGraphics.SmoothingMode;
          Rectangle ellipse = new Rectangle(rImage.X + rImage.Width / 4, rImage.Y + rImage.Height / 4, rImage.Width / 2, rImage.Height / 2);
          pGraphics.SmoothingMode = SmoothingMode.AntiAlias;
          pGraphics.DrawEllipse(p, ellipse);
          pGraphics.SmoothingMode = originalMode;
        }

        // NoPrefix keeps an '&' in a name or status from being drawn as a mnemonic underline.
        TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;
        TextRenderer.DrawText(pGraphics, NameStatus, pFont, rName, _attendee.Online ? cText : gray, flags);

        if ( _attendee.Online ) // No LatestActivity when offline.
        {
          Rectangle rLatestActivity = new Rectangle(iRowOffset + pDrawRect.X + szImage.Width + FormsUtil.ScaleUIHiRes(4) + iNameWidth + iRowSpacing, pOffset, iActivityWidth, pRowHeight);
          flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;
          TextRenderer.DrawText(pGraphics, _attendee.LatestActivity, pFont, rLatestActivity, _attendee.Online ? cText : gray, flags);
        }

        // Buttons are right-aligned: button i sits at X + Width - (i+1)*BUTTON_H_OFFSET, so index
        // 0 is the rightmost. When hidden, the first button's checked state is cleared so it does
        // not reappear checked.
        lock ( m_oButtons )
        {
          if ( m_oButtons != null )
          {
            if ( m_bMouseOver || m_oContextMenu != null )
            {
              for ( int i = 0; i < m_oButtons.Count; i++ )
                m_oButtons[i].Draw(pGraphics, new Point(pDrawRect.Width - (i + 1) * ItemButton.BUTTON_H_OFFSET + pDrawRect.X, pOffset + (pRowHeight - m_oButtons[i].Height) / 2));
            }
            else if ( m_oButtons.Count > 0 )
            {
              m_oButtons[0].Checked = false;
            }
          }
        }
      }
      return pRowHeight;
    }

    /// <summary>
    /// async void, so any failure is caught and logged here rather than passed to the caller. Add
    /// methods do nothing while a button exists, and removal always drops index 0. Together these
    /// keep at most one follow button. Removal does not depend on the following setting. When the
    /// session has gone, the catch returns without logging.
    /// </summary>
    public async void UpdateButtons()
    {
      try
      {
        if( _viewModel.Session == null ) return;

        bool othersAreOnline = await _attendee.OtherAttendeesAreOnline();
        if ( _viewModel.StudioViewModel.Descriptor.StudioBehaviors.SessionFollowingEnabled )
        {
          // Another attendee who is online gets a follow-attendee button. Your own row gets a
          // follow-me button only with full control and while someone else is online.
          if ( !_attendee.Self && _attendee.Online  )
            AddFollowAttendeeButton();

          if ( _attendee.Self && _viewModel.Session.MyPermissions.FullControl && othersAreOnline )
            AddFollowMeButton();
        }

        // The button is removed when another attendee goes offline, or when you keep full control
        // but are the only one online.
        if ( !_attendee.Self && !_attendee.Online )
          RemoveFollowAttendeeOrFollowMeButton();

        if ( _attendee.Self && _viewModel.Session.MyPermissions.FullControl && !othersAreOnline )
          RemoveFollowAttendeeOrFollowMeButton();
      }
      catch ( Exception e )
      {
        if( _viewModel.Session == null ) return;
        _viewModel?.StudioViewModel?.StudioLogger?.WarnException?.Invoke("Exception updating attendee buttons", e );
      }
    }

    private void RemoveFollowAttendeeOrFollowMeButton()
    {
      lock ( m_oButtons )
      {
        // Only index 0 is removed, because the add methods below never let more than one button
        // exist.
        if ( ButtonCount > 0 )
        {
          // should only be a follow attendee or follow me button
          RemoveButtonAt(0);
        }
      }
    }
    private void AddFollowMeButton()
    {
      lock ( m_oButtons )
      {
        // Returning when any button already exists keeps follow-me and follow-attendee from
        // stacking on one row.
        if ( ButtonCount > 0 )
          return;

        //Create the real-time follow me button
        ItemButton oItemBtn = new ItemButton("StudioAttendeeFollow", CoreLoc.Translated.StrRequestAttendeesFollowMe, ButtonFollowMe);
        AddButton(oItemBtn);
      }
    }
    private void AddFollowAttendeeButton()
    {
      lock ( m_oButtons )
      {
        if ( ButtonCount > 0 )
          return;

        // Create the real-time follow attendee button
        ItemButton oItemBtn = new ItemButton("StudioAttendeeFollow", CoreLoc.Translated.StrFollowUser, ButtonFollowAttendee);
        AddButton(oItemBtn);
      }
    }
    private void ButtonFollowAttendee( object pSender, MouseEventArgs pEventArgs, int pScrollOffset )
    {
      _viewModel.FollowAttendeeCommand.ExecuteAsync(_attendee);
    }
    private void ButtonFollowMe( object pSender, MouseEventArgs pEventArgs, int pScrollOffset )
    {
      // Follow-me takes no attendee argument, because it targets everyone following you.
      _viewModel.FollowMeCommand.ExecuteAsync(null);
    }

    /// <summary>
    /// async void override: the await keeps the selection command running after the mouse handler
    /// returns.
    /// </summary>
    protected override async void OnMouseSelect( object pSender, MouseEventArgs pEventArgs )
    {
      await _viewModel.AttendeeSelectedCommand.ExecuteAsync(_attendee);
    }

    /// <summary>
    /// Order of items: follow and email, shown for other attendees only; then filter and select,
    /// shown when a document is active; then allow or deny. Allow and deny appear only with full
    /// control, for another attendee who is not the host, while the studio is online, and are
    /// enabled only when the access feature is entitled. A separator precedes them only if earlier
    /// items exist.
    /// </summary>
    public override void ShowContextMenu( object pSender, MouseEventArgs pEventArgs, int pScrollOffset )
    {
      var items = new System.Collections.Generic.List<ToolStripItem>();
      var docContext = Redline.Core.ActiveDocumentContext;

      if ( !_attendee.Self )
      {
        if ( _viewModel.StudioViewModel.Descriptor.StudioBehaviors.SessionFollowingEnabled && _attendee.Online )
          items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrFollowUser, "StudioAttendeeFollow", MenuItemFollowAttendee));

        if ( !string.IsNullOrEmpty(_attendee.Email) )
          items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrEmail, MenuItemEmailAttendee));
      }

      if ( docContext != null )
      {
        // The check mark mirrors the current author filter, so choosing the item toggles it.
        var itemFilter = new NorraReltripMenuItem(CoreLoc.Translated.StrFilterMarkups, MenuItemFilterMarkups) { Checked = IsFiltered };
        items.Add(itemFilter);
        items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrSelectMarkups, MenuItemSelectMarkups));
      }

      if ( (_viewModel.Session.MyPermissions.FullControl && !_attendee.Self && !_attendee.Host && _viewModel.StudioViewModel.Online) )
      {
        NorraReltripMenuItem itemAllow = new NorraReltripMenuItem(CoreLoc.Translated.StrAllow, MenuItemAllowAttendee);
        NorraReltripMenuItem itemDeny = new NorraReltripMenuItem(CoreLoc.Translated.StrDeny, MenuItemDenyAttendee);

        bool enabled = _viewModel.StudioViewModel.Descriptor.EntitlementService.IsFeatureEnabled("Collaboration.SessionAttendeeAccess");
        itemAllow.Enabled = enabled;
        itemDeny.Enabled = enabled;

        switch ( _attendee.RestrictedStatus )
        {
          case SessionRestrictedStatus.NoIdea:  //If you're the host, you'll never get an update, so just don't show buttons
            break;
          case SessionRestrictedStatus.AllowedToEditMarkups:
            if( items.Count > 0 ) items.Add( new NorraReltripSeparator() );
            // &= keeps the entitlement gate. Allow stays enabled only when the feature is entitled
            // and the attendee has not transferred markups.
            itemAllow.Enabled &= !_attendee.TransferredMarkups;
            items.Add( itemAllow );
            break;
          case SessionRestrictedStatus.NotAllowedToEditMarkups:
            if( items.Count > 0 ) items.Add( new NorraReltripSeparator() );
            items.Add( itemDeny );
            break;
          case SessionRestrictedStatus.WaitingForApproval:
            if( items.Count > 0 ) items.Add( new NorraReltripSeparator() );
            items.Add( itemAllow );
            items.Add( itemDeny );
            break;
          default:
            // nothing to do, invalid value
            break;
        }
      }

      // While this field is non-null, Draw treats the row like a hovered row, keeping it
      // highlighted with its buttons shown. The Closed handler clears it.
      m_oContextMenu = new BBContextMenuStrip();
      m_oContextMenu.Items.AddRange(items.ToArray());

      var ctrl = pSender as Control;
      m_oContextMenu.Closed += SubfolderContextMenu_Closed;
      // The menu opens at the row's bottom edge from the last Draw, shifted by the scroll offset
      // into control coordinates. The menu is attached to the sender only if the sender is a
      // Control.
      m_oContextMenu.Show(ctrl, new Point(2, m_rBounds.Bottom - pScrollOffset));
    }

    private void MenuItemFollowAttendee( object pSender, EventArgs pEventArgs )
    {
      // The setting is checked again at click time, since it may have changed while the menu was
      // open.
      if (!_viewModel.StudioViewModel.Descriptor.StudioBehaviors.SessionFollowingEnabled)
      {
        return;
      }
      _viewModel.FollowAttendeeCommand.ExecuteAsync(_attendee);
    }

    private void MenuItemEmailAttendee( object pSender, EventArgs pEventArgs )
    {
      try
      {
        if ( !string.IsNullOrEmpty(_attendee.Email) )
        {
          // A mailto URI opens the system's mail handler. Any failure is reported instead of
          // escaping the menu click.
          System.Diagnostics.Process.Start("mailto:" + _attendee.Email);
        }
      }
      catch ( Exception ex )
      {
        PDFUtil.Report.Err(ex);
      }
    }

    private void MenuItemFilterMarkups( object pSender, EventArgs pEventArgs )
    {
      var docContext = Redline.Core.ActiveDocumentContext;
      if ( docContext != null )
      {
        var markups = Redline.Core.DockTabs["Markups"] as DockTabMarkup;
        // This does nothing without an active document or a Markups tab of the expected type.
        markups?.FilterByAuthorToggle(_attendee.SessionName);
      }
    }

    private void MenuItemSelectMarkups( object pSender, EventArgs pEventArgs )
    {
      var docContext = Redline.Core.ActiveDocumentContext;
      if ( docContext != null )
      {
        docContext.SelectAnnotationsByAuthor(_attendee.SessionName, true);
        // Focus moves to the document view so the newly selected markups are the active selection.
        docContext.DocumentView.Focus();
      }
    }
    private void MenuItemAllowAttendee( object pSender, EventArgs pEventArgs )
    {
      _viewModel.ChangeSessionAttendeeAccessCommand.Execute(_attendee);
    }

    private void MenuItemDenyAttendee( object pSender, EventArgs pEventArgs )
    {
      _viewModel.ChangeSessionAttendeeAccessCommand.Execute(_attendee);
    }
    /// <summary>
    /// Records the close time and clears the menu reference so Draw stops treating the row as
    /// hovered. It also unchecks the first button and refreshes its hover state with an empty
    /// point.
    /// </summary>
    private void SubfolderContextMenu_Closed( object pSender, ToolStripDropDownClosedEventArgs pEventArgs )
    {
        m_oContextMenuClosed = DateTime.Now;
        m_oContextMenu = null;

        lock ( m_oButtons )
        {
          if ( m_oButtons != null && m_oButtons.Count > 0 )
          {
            m_oButtons[0].Checked = false;
            m_oButtons[0].CheckOverChanged(null, Point.Empty);
          }
        }
    }

    // public properties
    public bool Online => _attendee.Online;
  }
}
