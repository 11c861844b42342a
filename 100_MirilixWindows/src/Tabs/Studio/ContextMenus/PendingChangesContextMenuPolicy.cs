using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Windows.Tabs.Studio.ContextMenus.Abstractions;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.ContextMenus
{
    using IProjectContext = Mirilix.Studio.Client.IProjectContext;
    public class PendingChangesContextMenuPolicy : IPendingChangesContextMenuPolicy
    {
        private readonly IProjectContext projectContext;

        public PendingChangesContextMenuPolicy(IProjectContext pProjectContext)
        {
            this.projectContext = pProjectContext;
        }

        protected bool RevuEditor
        {
            get { return !Revu.Application.Reader; }
        }

        protected bool RevuRegistered
        {
            get { return Mirilix.Framework.Redline.Core.ProcessIsRegistered(); }
        }

        /// <summary>
        /// Check In the list of local pending changes.
        /// </summary>
        /// <param name="targetChanges">List of pending changes to check in.</param>
        /// <returns>True if the provided changes are acceptable for check in.</returns>
        public bool CheckIn(IEnumerable<PendingChangeItem> targetChanges)
        {
            bool result = true;
            // Each check uses &&, so it only runs while all earlier checks have passed. An empty
            // selection is refused before the All checks, because All is true for an empty list.
            result = result && this.RevuRegistered;
            result = result && targetChanges.Any();
            // Check-in needs every item checked out. Either revise or create-sessions rights are
            // enough.
            result = result && targetChanges.All(x => x.State == PendingChangeState.CheckedOut);
            result = result && (this.projectContext.Privileges.ReviseFiles || this.projectContext.Privileges.CreateSessions);
            result = result && this.projectContext.IsFeatureSupported(Feature.PendingChangesCheckIn);

            return result;
        }

        /// <summary>
        /// Check Out the provided list of pending changes.
        /// </summary>
        /// <param name="targetChanges">List of pending changes to check out.</param>
        /// <returns>True if the provided changes are acceptable for check out.</returns>
        public bool CheckOut(IEnumerable<PendingChangeItem> targetChanges)
        {
            bool result = true;
            result = result && this.RevuRegistered;
            result = result && targetChanges.Any();
            // Check-out needs every item in state None and only accepts revise rights.
            result = result && targetChanges.All(x => x.State == PendingChangeState.None);
            result = result && this.projectContext.Privileges.ReviseFiles;
            result = result && this.projectContext.IsFeatureSupported(Feature.PendingChangesCheckOut);

            return result;
        }

        /// <summary>
        /// Remove the local pending changes for the given list of targeted pending changes.
        /// </summary>
        /// <param name="targetChanges">List of pending changes to discard.</param>
        /// <returns>True if the provided changes can be discarded.</returns>
        public bool DiscardChanges(IEnumerable<PendingChangeItem> targetChanges)
        {
            var acceptable = new HashSet<PendingChangeState>
            {
                PendingChangeState.None,
                PendingChangeState.LocalNew
            };

            var result = true;
            // Not gated by registration or a feature. An empty selection gives true, because All
            // is true for an empty list.
            result = result && targetChanges.All(p => acceptable.Contains(p.State));

            return result;
        }

        /// <summary>
        /// Remove the file from the Project (ie. mark it as Deleted by the current user)
        /// </summary>
        /// <param name="targetChanges">List of pending changes to delete.</param>
        /// <returns>True if the provided changes can be reverted.</returns>
        public bool RevertChanges(IEnumerable<PendingChangeItem> targetChanges)
        {
            // An empty selection is refused, since All alone is true for an empty list. Unlike
            // UndoCheckOut, there is no check of registration, privileges or features.
            return targetChanges.Any() && targetChanges.All(p => p.State == PendingChangeState.CheckedOut);
        }

        /// <summary>
        /// Explictly Open the list of targeted pending changes.
        /// </summary>
        /// <param name="targetChanges">List of pending changes to open.</param>
        /// <returns>True if the provided changes can be opened.</returns>
        public bool Open(IEnumerable<PendingChangeItem> targetChanges)
        {
            bool result = true;
            result = result && targetChanges.Any();
            result = result && this.projectContext.IsFeatureSupported(Feature.StudioClientOpenPendingChange);
            return result;
        }

        /// <summary>
        /// Copy the target pending change to the project cache.
        /// </summary>
        /// <param name="targetChanges">List of pending changes to copy.</param>
        /// <returns>True if the provided changes can be copied.</returns>
        public bool OpenProjectCopy(IEnumerable<PendingChangeItem> targetChanges)
        {
            bool result = true;
            result = result && targetChanges.Any();
            // Uses the same feature flag as Open, so the two are always enabled together.
            result = result && this.projectContext.IsFeatureSupported(Feature.StudioClientOpenPendingChange);
            return result;
        }

        /// <summary>
        /// Save the target local file or deleted file as a custom location or filename.
        /// </summary>
        /// <param name="targetChange">Pending Change to Save As.</param>
        /// <returns>True if the local file can be saved as a custom location.</returns>
        public bool SaveAs(PendingChangeItem targetChange)
        {
            return true;
        }

        /// <summary>
        /// Display a property's dialog for the target pending change.
        /// </summary>
        /// <param name="targetChange">Pending Change for the properties dialog.</param>
        /// <returns>True if the properties dialog is supported.</returns>
        public bool ShowProperties(PendingChangeItem targetChange)
        {
            return this.projectContext.IsFeatureSupported(Feature.PendingChangesProperties);
        }

        /// <summary>
        /// Undo the checkout for the local pending change.
        /// </summary>
        /// <param name="targetChanges">List of pending changes to undo the checkout</param>
        /// <returns>True if the pending changes can be undone.</returns>
        public bool UndoCheckOut(IEnumerable<PendingChangeItem> targetChanges)
        {
            bool result = true;
            result = result && this.RevuRegistered;
            result = result && targetChanges.Any();
            result = result && targetChanges.All(a => a.State == PendingChangeState.CheckedOut);
            result = result && (this.projectContext.Privileges.ReviseFiles || this.projectContext.Privileges.CreateSessions);
            // Undo check-out is gated by the check-out feature, not a separate one.
            result = result && this.projectContext.IsFeatureSupported(Feature.PendingChangesCheckOut);

            return result;
        }
    }
}
