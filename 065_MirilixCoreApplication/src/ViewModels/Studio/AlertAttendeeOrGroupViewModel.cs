/*
 * Backs a dialog for sending alerts to chosen session attendees and groups. On construction it
 * fills Attendees from the session list without the MyAttendee entry. When the user is host and
 * online, it also fetches every group and keeps those with members; load failures are only traced.
 * SendAlertCommandExecute splits the current selection into attendee recipients and group names,
 * stamping each with the alert time. It attaches them to every supplied alert DTO together with
 * chat history entries, then sends each alert with its matching pending GUID.
 */
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Threading;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Sessions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Localization;
using Mirilix.Studio.API.Model;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    public class AlertAttendeeOrGroupViewModel : AStudioBaseViewModel
    {
        public AlertAttendeeOrGroupViewModel(StudioViewModel pViewModel) : base(pViewModel)
        {
            _attendees = new ObservableCollection<StudioSessionAttendee>();
            _groups = new ObservableCollection<StudioGroup>();
            _selectedItems = new List<object>();
            SelectedItems = _selectedItems;

            // The attendee part of the load runs synchronously up to the first await, so Attendees
            // is filled before the constructor continues; only Groups may arrive later.
            LoadAttendeesAndGroupsAsync().Ignore(ex => System.Diagnostics.Trace.TraceError($"Loading attendees and groups failed: {ex}"));
            SendAlertCommand = new RelayCommandAsync<object>(SendAlertCommandExecute, SendAlertCommandCanExecute);
        }

        public RelayCommandAsync<object> SendAlertCommand { get; private set; }

        private List<object> _selectedItems;
        public List<object> SelectedItems
        {
            get { return _selectedItems; }
            set
            {
                // The setter stores a copy, so later changes to the assigned list are not seen,
                // while mutating the list returned by the getter does change the selection.
                _selectedItems = new List<object>(value);
                NotifyPropertyChanged(nameof(SelectedItems));
            }
        }

        private ObservableCollection<StudioSessionAttendee> _attendees;
        public ObservableCollection<StudioSessionAttendee> Attendees
        {
            get { return _attendees; }
            set
            {
                // Assigning replaces the collection with a copy, so bound views pick it up only
                // through the property notification.
                _attendees = new ObservableCollection<StudioSessionAttendee>(value);
                NotifyPropertyChanged(nameof(Attendees));
            }
        }

        private ObservableCollection<StudioGroup> _groups;
        public ObservableCollection<StudioGroup> Groups 
        {
            get { return _groups; }
            set
            {
                _groups = new ObservableCollection<StudioGroup>(value);
                NotifyPropertyChanged(nameof(Groups));
            }
        }

        public async Task LoadAttendeesAndGroupsAsync()
        {
            // add attendees
            var lAttendees = StudioViewModel.SessionViewModel.SessionAttendeesList;
            if (lAttendees != null)
            {
                List<StudioSessionAttendee> lAttendeesCpy = new List<StudioSessionAttendee>(lAttendees);
                // Drops entries of the nested MyAttendee type from the copy; the session's own
                // list is left untouched.
                lAttendeesCpy.RemoveAll(a => a is StudioSessionAttendee.MyAttendee);
                Attendees = new ObservableCollection<StudioSessionAttendee>(lAttendeesCpy);
            }

            // add groups (if host)
            if (!StudioViewModel.SessionViewModel.IsHost || !StudioViewModel.Online)
            {
                return;
            }
            ObservableCollection<StudioGroup> lOwnersGroup = new ObservableCollection<StudioGroup>();
            var lGroups = await StudioViewModel.GetGroups();
            foreach (var lGroup in lGroups)
            {
                // Each group is fetched again by name, one await at a time, to get its members;
                // groups that come back null or with no members are left out.
                var lGroupInfo = await StudioViewModel.GetGroup(lGroup.Name);

                if (lGroupInfo != null && lGroupInfo.GroupMembers.Count > 0)
                {
                    lOwnersGroup.Add(lGroupInfo);
                }
            }
            Groups = lOwnersGroup;
        }

        public string DocumentID { get; set; }

        public async Task SendAlertCommandExecute(object pSelectedMarkUpAndPendingGuids)
        {
            // The parameter must be a List<object> whose first element is a List<AlertCreateDto>
            // and whose last is the matching List<Guid>; any other shape returns without sending.
            List<object> lParams = pSelectedMarkUpAndPendingGuids as List<object>;
            if (lParams == null)
            {
                return;
            }
            List<object> lSelectedItems = SelectedItems;

            List<AlertRecipient> lRecipients = new List<AlertRecipient>();
            List<string> lGroupNames = new List<string>();
            foreach (object obj in lSelectedItems)
            {
                var lAttendee = obj as StudioSessionAttendee;
                if (lAttendee != null)
                {
                    lAttendee.Alerted = DateTime.Now;
                    lRecipients.Add(new AlertRecipient { ID = lAttendee.UserID, Name = lAttendee.Name });
                    continue;
                }

                var lGroup = obj as StudioGroup;
                if (lGroup != null)
                {
                    lGroup.Alerted = DateTime.Now;
                    lGroupNames.Add(lGroup.Name);
                }
            }

            List<AlertCreateDto> lDtos = lParams.First() as List<AlertCreateDto>;
            List<Guid> lPendingGuids = lParams.Last() as List<Guid>;
            if (lDtos == null || lPendingGuids == null)
            {
                return;
            }
            for (int index = 0; index < lDtos.Count; index++)
            {
                var lDto = lDtos[index];
                // The GUID list is indexed by DTO position, so it must hold at least as many
                // entries as there are DTOs.
                Guid lGuid = lPendingGuids[index];

                lDto.GroupNames = lGroupNames;
                lDto.Recipients = lRecipients.Select(a => a.ID).ToList();
                // Union removes duplicates, so a group and an attendee with the same name yield a
                // single chat entry.
                var lChats = lGroupNames.Union(lRecipients.Select(a => a.Name)).ToList();
                // Select is lazy: the history DTOs are built only when Alert enumerates the
                // sequence.
                var lHistoryDtos = lChats.Select(a =>
                {
                    ChatCreateDto lHistoryDto =
                        new ChatCreateDto();
                    lHistoryDto.ChatMessage = $"{CoreLoc.Translated.StrAlertVerb} {a} ( {lDto.DisplayValue} )";
                    // Only the first subject is checked; MarkupIDs is set only when its Type is
                    // exactly "MarkupID".
                    lHistoryDto.MarkupIDs = lDto.Subjects.First().Type == "MarkupID" ? new int[] { lDto.Subjects.First().Value } : null;
                    lHistoryDto.ChatType = "Alert";
                    lHistoryDto.PagePosition = lDto.PagePosition;
                    lHistoryDto.DocumentID = this.DocumentID;
                    return lHistoryDto;
                });

                await StudioViewModel.StudioUser.Alert(lDto, lGuid, lHistoryDtos);

                // Recipients and group names were gathered before the loop, so clearing the
                // selection here does not change what later DTOs receive.
                SelectedItems.Clear();
                StudioViewModel.Descriptor.DialogService.DismissAlertAttendeeDialog();
            }
        }

        public bool SendAlertCommandCanExecute(object pObject)
        {
            // Enabled only when at least one attendee or group is selected.
            return SelectedItems != null && SelectedItems.Count > 0;
        }

        /// <summary>
        /// Carries an attendee's ID for the DTO's Recipients and its name for the chat history
        /// lines.
        /// </summary>
        internal struct AlertRecipient
        {
            internal int ID;
            internal string Name;
        }
    }
}
