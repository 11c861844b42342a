/*
 * Reduces a project item's history list to the time of its last entry and the user of its last
 * check-in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Model;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    public class FileHistoryViewModel : ViewModel, IFileHistoryViewModel
    {
        public FileHistoryViewModel(IList<GetProjectItemHistoryResponseDto> list)
        {
            if (list == null)
                throw new ArgumentNullException("list");

            // The last entry is taken as the latest, so the list's order decides the result; an
            // empty list leaves LastModified null.
            LastModified = list.LastOrDefault()?.Timestamp.ToLocalTime();
            // Null when no entry is a check-in.
            LastCheckedInBy = list.LastOrDefault((i) => i.OperationType == RESTProjectItemOperationType.CheckIn)?.UserName;
        }

        public DateTime? LastModified { get; set; }

        public string LastCheckedInBy { get; set; }
    }
}
