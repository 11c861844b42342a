using System;
using System.Collections.Generic;
using Mirilix.Studio.API.Client.Model.SessionMarkupResources;
using Mirilix.Studio.API.Client.Model.SessionMarkups;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems
{
    /// <summary>
    /// A markup queued for upload: the session markup with the guid it is known by until the
    /// server gives it an id, its icon type and its resources with their contents.
    /// </summary>
    public class PendingMarkupDto : SessionMarkupDto
    {
        public Guid guid;

        public string IconType { get; set; }

        public List<SessionMarkupResourceWithContent> MarkupResourcesWithContent { get; set; }
    }
}
