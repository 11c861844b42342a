/*
 * Event argument types whose payloads are fixed at construction and exposed through get-only
 * properties. None of them copies what it receives, so collections such as the order cache or
 * project lists are the sender's own objects, and later changes to those objects show through to
 * handlers. ValidateInputEventArgs alone has a writable part, the Cancel flag it inherits.
 */
using System;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using System.Collections.Generic;

namespace Mirilix.Studio.Client
{
    public class DisconnectedEventArgs : EventArgs
    {
        private readonly Exception m_oException;

        public DisconnectedEventArgs(Exception pException)
        {
            // A null exception is accepted and handed back unchanged, and nothing is checked.
            m_oException = pException;
        }

        public Exception Exception
        {
            get { return m_oException; }
        }
    }

    public class FailedEventArgs : EventArgs
    {
        private readonly Exception m_oException;

        public FailedEventArgs(Exception pException)
        {
            m_oException = pException;
        }

        public Exception Exception
        {
            get { return m_oException; }
        }
    }

    public class MarkupOrderUpdatedEventArgs : EventArgs
    {
        private readonly int m_iDocumentID;
        private readonly int m_iPageIndex;
        /// <summary>
        /// Keyed by int with a double per entry. The reference is kept, not copied, so a handler
        /// that edits it changes the sender's dictionary.
        /// </summary>
        private readonly IDictionary<int, double> m_oOrderCache;

        public MarkupOrderUpdatedEventArgs(int pDocumentID, int pPageIndex, IDictionary<int, double> pOrderCache)
        {
            m_iDocumentID = pDocumentID;
            m_iPageIndex = pPageIndex;
            m_oOrderCache = pOrderCache;
        }

        public int DocumentID
        {
            get { return m_iDocumentID; }
        }

        public int PageIndex
        {
            get { return m_iPageIndex; }
        }

        public IDictionary<int, double> OrderCache
        {
            get { return m_oOrderCache; }
        }
    }

    public class MessageUpdatedEventArgs : EventArgs
    {
        private readonly string m_sMessage;

        public MessageUpdatedEventArgs(string pMessage)
        {
            m_sMessage = pMessage;
        }

        public string Message
        {
            get { return m_sMessage; }
        }
    }

    public class ProgressUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// No range is enforced here, so whatever the sender passes, such as 0.5 or 50, reaches
        /// handlers unchanged.
        /// </summary>
        private readonly double m_dProgress;

        public ProgressUpdatedEventArgs(double pProgress)
        {
            m_dProgress = pProgress;
        }

        public double Progress
        {
            get { return m_dProgress; }
        }
    }

    public class ProjectFolderListingEventArgs : EventArgs
    {
        private readonly string m_sUri;
        private readonly bool m_bEnableCollapseToProjectListing;
        /// <summary>
        /// Not marked readonly like the other fields, but only the constructor assigns it, so it
        /// behaves the same way.
        /// </summary>
        private IEnumerable<IProjectFolderNode> _projectFolders;

        public ProjectFolderListingEventArgs(string pUri, bool pEnableCollapseToProjectListing,
            IEnumerable<IProjectFolderNode> pProjectFolders)
        {
            m_sUri = pUri;
            m_bEnableCollapseToProjectListing = pEnableCollapseToProjectListing;
            _projectFolders = pProjectFolders;
        }

        public string Uri
        {
            get { return m_sUri; }
        }

        public bool EnableCollapseToProjectListing
        {
            get { return m_bEnableCollapseToProjectListing; }
        }

        /// <summary>
        /// If the sender passed a deferred query, each enumeration by a handler runs that query
        /// again.
        /// </summary>
        public IEnumerable<IProjectFolderNode> ProjectFolders
        {
            get { return _projectFolders; }
        }
    }

    public class ProjectListingEventArgs : EventArgs
    {
        private readonly string m_sUri;
        private readonly IEnumerable<StudioProjectInfo> m_oProjects;

        public ProjectListingEventArgs(string pUri, IEnumerable<StudioProjectInfo> pProjects)
        {
            m_sUri = pUri;
            m_oProjects = pProjects;
        }

        public string Uri
        {
            get { return m_sUri; }
        }

        public IEnumerable<StudioProjectInfo> Projects
        {
            get { return m_oProjects; }
        }
    }

    /// <summary>
    /// Handlers can set the inherited Cancel flag to reject InputText. Only the raising code
    /// decides what a set Cancel leads to.
    /// </summary>
    public class ValidateInputEventArgs : System.ComponentModel.CancelEventArgs
    {
        private readonly string m_sInputText;

        public ValidateInputEventArgs(string pInputText)
        {
            m_sInputText = pInputText;
        }

        public string InputText
        {
            get { return m_sInputText; }
        }
    }
}
