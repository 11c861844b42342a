/*
 * Tracks two things for studio sessions: short most-recent-first lists of groups and attendees who
 * were sent a markup alert, and the set of alerts currently shown to the user. Registered tool
 * strip parents rebuild their drop-down from the recent lists each time they open, and clicking an
 * entry sends a new alert to that group or attendee. GetAlerts syncs _displayedAlerts against the
 * web service or the local cache and publishes created, removed and updated events. Dismiss, read,
 * unread and activate calls change those same cached instances and publish matching events, so
 * views that hold the instances see the new state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;



using System.Collections;
using System.Data;
using System.Drawing;
using Mirilix.Utilities.GUI.Support;

using Mirilix.Studio;

using Mirilix.Studio.Client;
using Mirilix.Studio.Client.StudioServiceReference;

using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Windows.Tabs.Studio.Views.Controls;

using Mirilix.Core.PDF;
using Mirilix.Core.Utilities;

using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Windows.Tabs.Studio.Dialogs;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
  using StudioManager = Mirilix.Studio.Client.StudioManager;
  using ISessionAttendee = Mirilix.Studio.Client.IStudioSessionAttendee;
  using StudioClientMode = Mirilix.Studio.Client.StudioClientMode;

  public class SessionMarkupAlertManager : Mirilix.Studio.Client.ISessionMarkupAlertManager
  {
    /// <summary>
    /// Recent-group list, newest first and capped at five by RecordAlertedGroup; group events from
    /// the publisher rename or remove entries by name.
    /// </summary>
    private List<OrganizationUnit> _groups;
    /// <summary>
    /// Recent-attendee list, newest first and capped at five by RecordAlertedAttendee.
    /// </summary>
    private List<ISessionAttendee> _attendees;
    /// <summary>
    /// Every parent passed to Register is appended here; entries are only added, never removed.
    /// </summary>
    private List<ToolStripItem> _toolStripItems = new List<ToolStripItem>();
    /// <summary>
    /// Displayed alerts keyed by AlertID. UpdateAlerts copies fresh data into these instances
    /// rather than replacing them, so references held elsewhere stay current.
    /// </summary>
    private Dictionary<Int32, AlertResponse> _displayedAlerts = new Dictionary<Int32, AlertResponse>();
    private IStudioEventPublisher _publisher;

    /// <summary>
    /// Uses the shared StudioEventPublisher instance for the group rename and delete subscriptions.
    /// </summary>
    public SessionMarkupAlertManager()
        : this(StudioEventPublisher.Instance)
    {
    }

    public SessionMarkupAlertManager(IStudioEventPublisher publisher)
    {
      this._groups = new List<OrganizationUnit>();
      this._attendees = new List<ISessionAttendee>();
      this._publisher = publisher;

      // Keeps the recent-group list in step with group deletions and renames made elsewhere.
      this._publisher.DeletedGroupEvent += new EventHandler<DeletedGroupEventArgs>(this.Publisher_DeletedGroup);
      this._publisher.RenamedGroupEvent += new EventHandler<RenamedGroupEventArgs>(this.Publisher_RenamedGroup);
    }

    /// <summary>
    /// Matches by exact name, and only the first matching group is renamed.
    /// </summary>
    void Publisher_RenamedGroup(object sender, Mirilix.Studio.Client.RenamedGroupEventArgs e)
    {
      RenamedGroupEventArgs args = e;

      var ouToUpdate = this.AlertedGroups.FirstOrDefault(p => string.Equals(p.Name, args.OriginalGroupName));
      if (ouToUpdate != null)
      {
        ouToUpdate.Name = args.UpdatedGroupName;
      }
    }

    /// <summary>
    /// Removes every recent group whose name matches, not just the first.
    /// </summary>
    void Publisher_DeletedGroup(object sender, Mirilix.Studio.Client.DeletedGroupEventArgs e)
    {
      DeletedGroupEventArgs args = e;

      AlertedGroups.RemoveAll(p => string.Equals(p.Name, args.GroupName));
    }

    #region ISessionMarkupAlertManager Members

    public List<OrganizationUnit> AlertedGroups
    {
      get { return _groups; }
    }

    public List<ISessionAttendee> AlertedAttendees
    {
      get { return _attendees; }
    }

    /// <summary>
    /// Clears both recent lists, groups as well as attendees.
    /// </summary>
    public void ClearAlertedAttendees()
    {
      AlertedGroups.Clear();
      AlertedAttendees.Clear();
    }

    /// <summary>
    /// An attendee counts as a duplicate only when both Name and UserID match. For example, with
    /// five entries [A,B,C,D,E], recording F drops E and gives [F,A,B,C,D]. Recording C instead
    /// first removes the old C, leaving four entries, so nothing more is dropped and the result is
    /// [C,A,B,D,E].
    /// </summary>
    public void RecordAlertedAttendee(ISessionAttendee at)
    {
      //Remove any existing occurrences
      AlertedAttendees.RemoveAll(a => ((a.Name == at.Name) && (a.UserID == at.UserID)));

      //Make sure there are only 5
      if (AlertedAttendees.Count >= 5)
        AlertedAttendees.RemoveAt(4);

      //Insert at the top
      AlertedAttendees.Insert(0, at);
    }

    /// <summary>
    /// Same five-entry most-recent-first rule as attendees, but groups are matched by Id, ignoring
    /// case.
    /// </summary>
    public void RecordAlertedGroup(OrganizationUnit group)
    {
      //Remove any existing occurrences
      AlertedGroups.RemoveAll(p => p.Id.Equals(group.Id, StringComparison.OrdinalIgnoreCase));

      //Make sure there are only 5
      if (AlertedGroups.Count >= 5)
        AlertedGroups.RemoveAt(4);

      //Insert at the top
      AlertedGroups.Insert(0, group);
    }

    /// <summary>
    /// A value that is not a ToolStripItem reaches the typed overload as null.
    /// </summary>
    public void Register(object pParent)
    {
      Register(pParent as ToolStripItem);
    }

    public void Register(ToolStripItem pParent)
    {
      _toolStripItems.Add(pParent);

      ToolStripMenuItem menuItem = pParent as ToolStripMenuItem;
      if (menuItem != null)
      {
        // An empty placeholder entry gives the menu item a submenu to open. Its DropDownOpening
        // handler clears that entry and fills in the real items.
        menuItem.DropDownItems.Add(string.Empty);
        menuItem.DropDownOpening += new EventHandler(this.Parent_DropDown);
      }
      else
      {
        ToolStripDropDownButton button = pParent as ToolStripDropDownButton;
        if (button != null)
        {
          // A drop-down button needs no placeholder; its items are simply rebuilt each time it
          // opens.
          button.DropDownOpening += new EventHandler(ParentButton_DropDown);
        }
      }
    }

    private void Parent_DropDown(object sender, EventArgs e)
    {
      ToolStripMenuItem ourParent = sender as ToolStripMenuItem;

      populateMenus(ourParent.DropDownItems);
    }

    private void ParentButton_DropDown(object sender, EventArgs e)
    {
      ToolStripDropDownButton ourParent = sender as ToolStripDropDownButton;

      populateMenus(ourParent.DropDownItems);
    }

    /// <summary>
    /// Rebuilds the whole list on every opening, so the recent lists are always current. Groups
    /// appear only when the client is not offline and the active session is host-only. Attendees
    /// always appear. One resource text is used for the final dialog entry when other items are
    /// listed, and a different one when the menu would otherwise be empty.
    /// </summary>
    private void populateMenus(ToolStripItemCollection pParent)
    {
      pParent.Clear();

      if (StudioManager.Client.Mode != StudioClientMode.OfflineMode)
      {
        if (StudioManager.Client.ActiveSession.HostOnly)
        {
          foreach (OrganizationUnit group in AlertedGroups)
          {
            ToolStripMenuItem studioMenuItem = new ToolStripMenuItem(group.Name);
            // The Tag carries the group to the click handler, which sends the alert to it.
            studioMenuItem.Tag = group;
            studioMenuItem.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            studioMenuItem.Click += new EventHandler(AlertedGroupClickHandler);
            studioMenuItem.Image = Properties.Resources.studio_groups;
            pParent.Add(studioMenuItem);
          }
        }
      }

      foreach (ISessionAttendee ou in AlertedAttendees)
      {
        ToolStripMenuItem studioMenuItem = new ToolStripMenuItem(ou.Name);
        studioMenuItem.Tag = ou;
        studioMenuItem.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
        studioMenuItem.Click += new EventHandler(AlertedOrgUnitClickHandler);
        studioMenuItem.Image = Properties.Resources.studio_attendee;
        pParent.Add(studioMenuItem);
      }

      ToolStripMenuItem studioOtherMenuItem;
      // A separator goes in only when group or attendee entries were added, so an empty menu holds
      // just the single dialog entry.
      if (pParent.Count > 0)
      {
        pParent.Add(new ToolStripSeparator());
        studioOtherMenuItem = new ToolStripMenuItem(Properties.Resources.StrOtherDot3X);
      }
      else
      {
        studioOtherMenuItem = new ToolStripMenuItem(Properties.Resources.StrChooseDot3X);
      }
      studioOtherMenuItem.Click += new EventHandler(OtherClickHandler);
      studioOtherMenuItem.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
      pParent.Add(studioOtherMenuItem);
    }

    private void AlertedGroupClickHandler(object sender, EventArgs e)
    {
      ToolStripItem menuItem = sender as ToolStripItem;

      var group = menuItem.Tag as OrganizationUnit;
      // Alerts a single group; the attendee argument is null.
      StudioManager.Client.AlertAttendeeMarkup(null, new OrganizationUnit[] { group });
    }

    private void OtherClickHandler(object sender, EventArgs e)
    {
      // The dialog is disposed as soon as it closes.
      using (DialogAlertAttendee dlg = new DialogAlertAttendee())
      {
        dlg.ShowDialog(sender as Control);
      }
    }

    private void AlertedOrgUnitClickHandler(object sender, EventArgs e)
    {
      ToolStripItem menuItem = sender as ToolStripItem;

      var person = menuItem.Tag as ISessionAttendee;
      // Alerts a single attendee; the group argument is null.
      StudioManager.Client.AlertAttendeeMarkup(new ISessionAttendee[] { person }, null);
    }
    /// <summary>
    /// Transfer data from source to target in the AlertResponse class
    /// </summary>
    /// <param name="source">AlertResponse from which to read the data</param>
    /// <param name="target">AlertResponse to which to write the data</param>
    private void Transfer(AlertResponse source, AlertResponse target)
    {
      // AlertID is the one field not copied, so the target keeps its identity and its dictionary
      // key.
      target.Created = source.Created;
      target.Dismissed = source.Dismissed;
      target.DisplayValue = source.DisplayValue;
      target.PagePosition = source.PagePosition;
      target.Read = source.Read;
      target.SenderEmail = source.SenderEmail;
      target.SenderID = source.SenderID;
      target.SenderName = source.SenderName;
      target.SessionPublicID = source.SessionPublicID;
      target.Subjects = source.Subjects;
    }

    /// <summary>
    /// Get a list of AlertResponses from the web service or the cache.
    /// This function updates the SessionMarkupAlertManager._displayedAlerts dictionary 
    /// Corresponding events are published accordingly
    /// </summary>
    /// <returns>The list of alerts that has been saved in the dictionary</returns>
    public List<AlertResponse> GetAlerts()
    {
      //Retrieving alerts
      var comparer = new AlertComparer();
      AlertResponse[] alerts = null;
      // Offline and any other non-online mode read straight from the cache. Online results are
      // saved to the cache under the user's email, so a later cache read returns the latest fetch.
      if (StudioManager.Client.Mode == StudioClientMode.OnlineMode) //Are we online?
      {
        try
        {
          alerts = StudioManager.Client.StudioWebService.GetAlerts(); //Get from web service, save to local cache
          StudioManager.StudioCacheService.SaveAlerts(StudioManager.Credentials.Email, alerts);
        }
        catch (StudioException ex) //Can we get to the web service?
        {
          // Only this error code falls back to the cache. Any other StudioException keeps the
          // alerts already displayed and changes nothing.
          if (ex.ErrorCode == 30000) //no, get from cache
          {
            alerts = StudioManager.StudioCacheService.LoadAlerts(StudioManager.Credentials.Email);
          }
          else
          {
            return _displayedAlerts.Values.ToList();
          }
        }
      }
      else //get from cache
      {
        alerts = StudioManager.StudioCacheService.LoadAlerts(StudioManager.Credentials.Email);
      }
      
      // A missing cache result counts as an empty list, so every displayed alert is reported
      // removed.
      if (alerts == null)
      {
        alerts = new List<AlertResponse>().ToArray();
      }

      // Both sets use AlertComparer, so the set differences below compare alerts by that comparer
      // and not by reference. Example: with A, B, C displayed and B, C, D fetched, the new alerts
      // are D, the removed alerts are A, and the updated alerts are the fetched B and C.
      HashSet<AlertResponse> latestAlerts = new HashSet<AlertResponse>(alerts,comparer);  //alerts
      HashSet<AlertResponse> displayedAlerts = new HashSet<AlertResponse>(_displayedAlerts.Values, comparer);    //_displayedAlerts

      var newAlerts = latestAlerts.Except(displayedAlerts, comparer).ToList();    //alerts - _displayedAlerts
      var removedAlert = displayedAlerts.Except(latestAlerts, comparer).ToList(); //_displayedAlerts - alerts

      //The intersection of the collections will be changed instances.
      //these instances need to be swapped out with the existing instances
      //to maintain display state.
      //latestAlerts less the new alerts is that intersection, taken as the fetched instances.
      var updatedAlerts = latestAlerts.Except(newAlerts, comparer).ToList();

      //Update our collections
      AddAlerts(newAlerts);
      // Removal runs after adding, so a fresh alert is never removed. It also runs before
      // updating, so the updated alerts still find their dictionary entries by AlertID.
      RemoveAlerts(removedAlert);
      UpdateAlerts(updatedAlerts);

      return _displayedAlerts.Values.ToList();
    }

    /// <summary>
    /// The removal event covers the alerts just taken out of the dictionary plus any alert still in
    /// it that is marked dismissed. Dismissed alerts therefore stay cached but are announced as
    /// removed again on each refresh. The comparer-based set keeps an alert from appearing twice.
    /// </summary>
    private void RemoveAlerts(IEnumerable<AlertResponse> alerts)
    {
      //Remove the given alerts
      var alertsHashSet = new HashSet<AlertResponse>();
      foreach (AlertResponse alert in alerts)
      {
        _displayedAlerts.Remove(alert.AlertID);
        alertsHashSet.Add(alert);
      }

      //Include dismissed alerts
      var alertsHashSetForRemoval = new HashSet<AlertResponse>(new AlertComparer());
      alertsHashSetForRemoval.UnionWith(alertsHashSet);
      alertsHashSetForRemoval.UnionWith(_displayedAlerts.Values.Where(p => p.Dismissed));

      // Published even when there is nothing to remove.
      StudioEventPublisher.Instance.PublishRemovedAlertsEvent(new NotificationAlertsEventArgs(alertsHashSetForRemoval));
    }

    /// <summary>
    /// Assigning by key adds or overwrites, so a repeated AlertID keeps the last instance.
    /// </summary>
    private void AddAlerts(IEnumerable<AlertResponse> alerts)
    {
      var alertsHashSet = new HashSet<AlertResponse>();
      foreach (AlertResponse alert in alerts)
      {
        _displayedAlerts[alert.AlertID] = alert;
        alertsHashSet.Add(alert);
      }

      // Created and flash events fire only when at least one alert is new.
      if (alertsHashSet.Any())
      {
        StudioEventPublisher.Instance.PublishCreatedAlertsEvent(new NotificationAlertsEventArgs(alertsHashSet));
        StudioEventPublisher.Instance.PublishNotificationFlashEvent();
      }
    }

    private void UpdateAlerts(IEnumerable<AlertResponse> alerts)
    {
      var alertsHashSet = new HashSet<AlertResponse>();
      foreach (AlertResponse alert in alerts)
      {
        // Every alert passed in must already be in the dictionary under its AlertID. GetAlerts
        // ensures this by passing only alerts that match a displayed one.
        AlertResponse existing = (_displayedAlerts[alert.AlertID]);

        Transfer(alert, existing);
        alertsHashSet.Add(existing);
      }

      // Published on every sync, even when there are no updates.
      StudioEventPublisher.Instance.PublishUpdatedAlertsEvent(new NotificationAlertsEventArgs(alertsHashSet));
    }

    public void DismissAlert(Int32 alertID)
    {
      // Offline mode changes nothing, either locally or on the server.
      if (StudioManager.Client.Mode == StudioClientMode.OfflineMode) return;

      if (_displayedAlerts.ContainsKey(alertID))
      {
        AlertResponse alert = _displayedAlerts[alertID];
        List<AlertResponse> alerts = new List<AlertResponse>() { alert };

        // The server call comes before the local flag is set, so if the call throws, the cached
        // alert stays undismissed. The alert stays in the dictionary with Dismissed set.
        StudioManager.Client.StudioWebService.DismissAlert(new Int32[] { alert.AlertID });
        alert.Dismissed = true;

        StudioEventPublisher.Instance.PublishRemovedAlertsEvent(new NotificationAlertsEventArgs(alerts));
      }
    }

    public void MarkAlertRead(Int32[] pAlertIDs)
    {
      if (StudioManager.Client.Mode == StudioClientMode.OfflineMode) return;

      // Only cached alerts get their flag changed and appear in the event. The server still
      // receives every ID passed in, including IDs not in the cache.
      var unreadAlerts = _displayedAlerts.Values.Where(p => pAlertIDs.Contains(p.AlertID)).ToList();

      StudioManager.Client.StudioWebService.MarkAlertRead(pAlertIDs);
      foreach (AlertResponse alert in unreadAlerts)
      {
        alert.Read = true;
      }

      StudioEventPublisher.Instance.PublishMarkedReadEvent(new NotificationAlertsEventArgs(unreadAlerts));
    }

    public void MarkAlertUnread(Int32[] pAlertIDs)
    {
      if (StudioManager.Client.Mode == StudioClientMode.OfflineMode) return;

      // Mirrors MarkAlertRead: the server gets every ID, while only cached alerts are flipped to
      // unread and reported.
      var unreadAlerts = _displayedAlerts.Values.Where(p => pAlertIDs.Contains(p.AlertID)).ToList();

      StudioManager.Client.StudioWebService.MarkAlertUnread(pAlertIDs);

      foreach (AlertResponse alert in unreadAlerts)
      {
        alert.Read = false;
      }

      StudioEventPublisher.Instance.PublishMarkedUnreadEvent(new NotificationAlertsEventArgs(unreadAlerts));
    }
    /// <summary>
    /// Goes to the alert's location and marks the alert read.
    /// </summary>
    /// <param name="alertID">Alert ID to activate</param>
    /// <returns>true if alert is activated successfully</returns>
    public bool ActivateAlert(int alertID)
    {
      // Unknown IDs return false without activating anything or publishing an event.
      if(this._displayedAlerts.ContainsKey(alertID))
      {
        var alerts = new List<AlertResponse>() { _displayedAlerts[alertID] };
        Activate(alerts);
        StudioEventPublisher.Instance.PublishActivatedEvent(new NotificationAlertsEventArgs(alerts));
      }
      else
      {
        return false;
      }
      
      return true;
    }
    
    /// <summary>
    /// Activate a bunch of alerts
    /// </summary>
    /// <param name="alertResponses">Alert Responses to activate</param>
    public void Activate(IEnumerable<AlertResponse> alertResponses)
    {

      // The subject sequence is enumerated lazily and may be read twice: once for markup values
      // and, if none are found, again for session values.
      var alertValues = alertResponses.SelectMany(p => p.Subjects);//List of alert values
      var markupAlerts = alertValues.Select(p => p as MarkupAlertValue).Where(p => p != null).ToList();
      //Given alert values, only hold markup alert values to the newly created list above

      if(markupAlerts.Any())
      {
        // A List of MarkupAlertValue resolves to the private overload below, which downloads and
        // shows the markups. When markups are present they take priority, and session values are
        // ignored.
        Activate(markupAlerts);
      }
      else
      {
        var sessionAlerts = alertValues.Select(p => p as SessionAlertValue).Where(p => p != null).ToList();

        if(sessionAlerts.Any())
        {
          // Only the first session value's document and the first response's page position are
          // used, even when several alerts are activated together.
          string docPublicId = sessionAlerts.First().DocumentID.ToString();
          string pagePosition = alertResponses.First().PagePosition;

          OpenDocumentToPage(docPublicId, pagePosition);
        }
      }
      // Every activated alert is marked read, whichever branch ran, and even if it had no usable
      // subject. MarkAlertRead itself does nothing offline.
      MarkAlertRead(alertResponses.Select(p => p.AlertID).ToArray());
    }

    /// <summary>
    /// Activate an alert using the progress task view so that downloaded files can show up
    /// </summary>
    /// <param name="markupAlerts">Markups to activate</param>
    private void Activate(IEnumerable<MarkupAlertValue> markupAlerts)
    {
      // The task runs inside a ProgressTaskView, so download progress can be shown, with the wait
      // cursor turned off.
      var action = new ActivateAlertProgressTask(markupAlerts);
      var view = new ProgressTaskView(action);
      view.SuppressWaitCursor = true;
      view.ShowDialog(TimeSpan.FromSeconds(1));
    
    }
    private static void OpenDocumentToPage(string pDocPublicId, string pPagePosition)
    {
      // Nothing opens when the page position is null or empty.
      if (!string.IsNullOrEmpty(pPagePosition))
      {
        StudioManager.Client.ActiveSession.SessionDocuments.OpenDocument(pDocPublicId, pPagePosition,
          null,
          false);
      }
    }
    #endregion



  }
}
